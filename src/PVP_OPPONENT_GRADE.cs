/// <summary>
/// Grades for a PvP opponent, ordered from high (0) to low (2).
/// </summary>
public enum PVP_OPPONENT_GRADE //: int
{
	POG__HIGH				= 0,
	POG__MIDDLE				= 1,
	POG__LOW				= 2,
}
