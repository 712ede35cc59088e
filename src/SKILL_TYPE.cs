/// <summary>
/// Skill table _default values of the learnable skills: 2 is active, 4 passive.
/// </summary>
public enum SKILL_TYPE //: int
{
	A_S						= 2,
	P_S						= 4,
}
