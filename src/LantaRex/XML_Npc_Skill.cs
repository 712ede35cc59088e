/*
 * NPC skill data: XML_Npc_Skill.skill holds XML_Npc_Skill_Info rows of seven int fields, from
 * level to perhp.
 */
using System.Collections.Generic;

namespace LantaRex
{
	[System.Serializable]
	public class XML_Npc_Skill_Info : XML_Base
	{
		public int level;
		public int index;
		public int weight;
		public int exetime;
		public int prob;
		public int cycle;
		public int perhp;
	}

	[System.Serializable]
	public class XML_Npc_Skill : XML_Base
	{
		public List<XML_Npc_Skill_Info> skill = new List<XML_Npc_Skill_Info>();
	}
}
