/// <summary>
/// Skill table target_type. 0 is a skill that does not turn to its target.
/// </summary>
public enum SKILL_TARGET_TYPE //: int
{
	TARGET_CHASE			= 1,
}
