using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// One NPC or monster: what it looks and sounds like, its stats and its skills. hclass is
    /// "npc" or "monster"; boss is 0 for a common one, 1 for an elite and 2 for a boss.
    /// Ranges are in tenths of a world unit.
    /// </summary>
    [System.Serializable]
    public class XML_Npc : XML_Base
    {
        public int              index                       ;
        public string           name                        ;
        public string           name_index                  ;
        public string           hclass                      ;
        public byte             boss                        ;
        public int              level                       ;
        public int              map_id                      ;
        public string           path                        ;
        public string           portrait                    ;
        public float            scale                       ;
        public int              dmguiheight                 ;
        public string           directionBundle             ;
        public string           directionScene              ;

        public int              max_hp                      ;
        public int              physical_dmg                ;
        public int              magic_dmg                   ;
        public int              physical_ac                 ;
        public int              magic_ac                    ;
        public int              critical_prob               ;
        public int              critical_dmg                ;
        public int              accuracy                    ;
        public int              dodge                       ;
        public int              attack_type                 ;
        public int              move_speed_base_run         ;
        public int              move_speed_base_walk        ;
        public int              aggro_radius                ;
        public int              chase_range                 ;
        public int              attack_range                ;
        /// <summary>
        /// What killing it gives: exp, and drop_count of the item drop_item (0: nothing).
        /// </summary>
        public int              exp                         ;
        public int              drop_item                   ;
        public int              drop_count                  ;

        public int              Hit_sound                   ;
        public int              Hit_voice                   ;
        public string           crush_effect                ;
        public string           attacked_effect_1           ;
        public string           attacked_effect_2           ;
        public string           attacked_effect_3           ;
        public string           attacked_effect_4           ;

        public List<XML_Npc_Skill>  skill_list  = new List<XML_Npc_Skill>();
    }

    /// <summary>
    /// The NPC table; mapNpc holds the rows by index after Complete.
    /// </summary>
    [System.Serializable]
    public class XML_Npc_Table : XML_Base
    {
        public List<XML_Npc>    npc     = new List<XML_Npc>();

        private Dictionary<int, XML_Npc> _mapNpc = new Dictionary<int, XML_Npc>();

        public Dictionary<int, XML_Npc> mapNpc
        {
            get
            {
                return _mapNpc;
            }
        }

        /// <summary>
        /// Rebuilds mapNpc; the first row of an index wins.
        /// </summary>
        public override void Complete()
        {
            _mapNpc.Clear();
            for (int i = 0; i < npc.Count; i++)
            {
                if (!_mapNpc.ContainsKey(npc[i].index))
                    _mapNpc.Add(npc[i].index, npc[i]);
            }
        }
    }
}
