/// <summary>
/// need_index of the skill level-up achievements, as ObjectManager.GetPlayerTotalSkillLevel takes
/// it.
/// </summary>
public enum PLAYERSKILLTYPE //: int
{
	ACTIVE					= 1,
	PASSIVE					= 2,
}
