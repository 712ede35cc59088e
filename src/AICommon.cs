/// <summary>
/// NPC kinds and NPC ids as the /quest chat command names them. It sends them as the quest type
/// and step of a quest accept, so SHOP is the main-quest type and HX_01 the first step.
/// </summary>
public static class AICommon
{
	public static class NPC_TYPE
	{
		public const byte SHOP = 1;				// QUEST_TYPE.QT_MAIN
	}

	public enum NPC_LIST
	{
		HX_01 = 0,
	}
}
