/// <summary>
/// Quest categories 0 to 5: none, main, daily, weekly, monthly and sub.
/// </summary>
public enum QUEST_TYPE //: int
{
	QT_NONE					= 0,
	QT_MAIN					= 1,
	QT_DAILY				= 2,
	QT_WEEKLY				= 3,
	QT_MONTHLY				= 4,
	QT_SUB					= 5,
}
