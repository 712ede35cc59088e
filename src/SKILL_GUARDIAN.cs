/// <summary>
/// Skill table guardian_skill. 0 is a skill that needs no guardian target.
/// </summary>
public enum SKILL_GUARDIAN //: int
{
	GUARDIAN_RELATED		= 1,
}
