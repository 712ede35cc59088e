/*
 * Talk data: XML_GameTalk_Table.talk holds XML_GameTalk rows, each with an index, an E_TALK_TYPE
 * value, npc_name and npc_icon strings, and talk_index and talk_position ints.
 */
namespace LantaRex
{
	[System.Serializable]
	public class XML_GameTalk : XML_Base 
	{				
		public int						index					;
		public E_TALK_TYPE				talk_type				;
		public string					npc_name				;
		public string					npc_icon				;
		public int						talk_index				;
		public int						talk_position			;
	}
	
	[System.Serializable]
	public class XML_GameTalk_Table : XML_Base
	{
		public System.Collections.Generic.List<XML_GameTalk>	talk	= new System.Collections.Generic.List<XML_GameTalk>();
	}
}
