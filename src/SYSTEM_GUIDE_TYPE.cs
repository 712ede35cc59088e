/// <summary>
/// System guide indices accepted by name. Guides 1 to 5 follow level and quests, and 7 is the
/// compose guide.
/// </summary>
public enum SYSTEM_GUIDE_TYPE //: int
{
	UI_ACTIVE_GRADEUP		= 6,
	ITEM_CRAFT				= 8,
}
