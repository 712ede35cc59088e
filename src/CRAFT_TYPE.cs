/// <summary>
/// Craft table craft_type. Type 0 is item crafting, the one that counts toward the crafting
/// achievement.
/// </summary>
public enum CRAFT_TYPE //: int
{
	ITEM					= 0,
}
