/// <summary>
/// Sub-codes of the C2G_GUARDIAN requests, numbered as GUARDIAN_PROTOCOL.
/// </summary>
public enum CHARACTER_PROTOCOL //: int
{
	CP_GUARDIAN_LEVELUP			= 2,		// GDP_LEVEL_UP
	CP_GUARDIAN_GRADEUP			= 3,		// GDP_GRADE_UP
	CP_GUARDIAN_SUMMON			= 4,		// GDP_SUMMON_GUARDIAN
}
