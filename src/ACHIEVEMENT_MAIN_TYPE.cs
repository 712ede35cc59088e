/// <summary>
/// Achievement categories by reset cycle: none, main, daily, weekly, monthly (0 to 4).
/// </summary>
public enum ACHIEVEMENT_MAIN_TYPE //: int
{
	AMT_NONE         = 0,
	AMT_MAIN		 = 1,
	AMT_DAILY		 = 2,
	AMT_WEEKLY       = 3,
	AMT_MONTHLY		 = 4,
}
