/*
 * Makes a summoned unit use its NPC's skills in a fixed cycle. Start looks up the NPC entry whose
 * index matches obj.charID, merges all of its skill groups into one list, and starts RunSkill.
 * RunSkill then repeats forever, sending a hit check for each skill that exists in the skill
 * table, one skill per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SummonAI : MonoBehaviour
{
   CharAnimator _charAnimator = null;
   private List<LantaRex.XML_Npc_Skill_Info> _skillList = new List<LantaRex.XML_Npc_Skill_Info>();
   /// <summary>
   /// Must be assigned before Start, because charID selects the NPC table entry.
   /// </summary>
   public ObjectData obj;
   // Start is called before the first frame update
   void Start()
   {
      _charAnimator = GetComponent<CharAnimator>();
      var npcList = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Npc_Table>() as LantaRex.XML_Npc_Table;
      var found =  npcList.npc.Find(s => s.index == obj.charID);
      for(int i=0; i<found.skill_list.Count; i++)
      {
         for (int j = 0; j < found.skill_list[i].skill.Count; j++)
         {
            _skillList.Add(found.skill_list[i].skill[j]);
         }
      }
      StartCoroutine("RunSkill");
   }

   IEnumerator RunSkill()
   {
        LantaRex.XML_Skill_Table skillTable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Skill_Table>() as LantaRex.XML_Skill_Table;
        LantaRex.XML_Skill currentSkill = null;
        while (true)
        {
            // For example, with 3 skills each one fires about every 3 seconds: one second per
            // skill, plus one frame between cycles.
            for (int i = 0; i < _skillList.Count; i++)
            {
                // Skills missing from the skill table still use up their one-second slot, but
                // nothing is sent for them.
                currentSkill = skillTable.skill.Find(s => s.index == _skillList[i].index);
                if (currentSkill != null && _charAnimator != null)
                {
                    _charAnimator.SendHitCheck(_skillList[i].index);
                }
                yield return new WaitForSeconds(1f);
            }
            yield return null;
        }
    }
}
