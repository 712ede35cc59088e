/*
 * Holds the rows of PvP opponents that stand in for players, as plain data. XML_DummyPlayer_Table
 * keeps them in the pvpdummy list. Each XML_DummyPlayer carries one opponent's identity, six skill
 * slots and a flat block of stats. No code here looks anything up. Both types derive from
 * XML_Base, so XML_Convert.XmlToByte can fill them from XML and write them out with
 * BinaryFormatter, and that is why each is marked [System.Serializable].
 */
using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// A PvP opponent that stands in for a player: its ranking, look, gear, skills and stats.
    /// Percent fields are in 1/10000 units.
    /// </summary>
    [System.Serializable]
    public class XML_DummyPlayer : XML_Base
    {
        public int              pid                         ;
        public string           name                        ;
        /// <summary>
        /// The leading underscore is needed because class is a C# keyword. The class is held here
        /// as an int.
        /// </summary>
        public int              _class                      ;
        public int              level                       ;
        public int              rank                        ;
        public int              score                       ;
        public int              combat_point                ;
        public int              weapon                      ;
        public int              costume                     ;
        public int              enchant                     ;
        /// <summary>
        /// Skill slots come in pairs, skill_N with skill_N_level, for N from 1 to 6. A slot's level
        /// belongs only to the skill beside it.
        /// </summary>
        public int              skill_1                     ;
        public int              skill_1_level               ;
        public int              skill_2                     ;
        public int              skill_2_level               ;
        public int              skill_3                     ;
        public int              skill_3_level               ;
        public int              skill_4                     ;
        public int              skill_4_level               ;
        public int              skill_5                     ;
        public int              skill_5_level               ;
        public int              skill_6                     ;
        public int              skill_6_level               ;

        /// <summary>
        /// Most stats come as a flat amount plus a partner with the _per suffix, and the partner is
        /// in 1/10000 units. For example, max_hp_per 500 stands for 5 percent.
        /// </summary>
        public int              max_hp                      ;
        public int              max_hp_per                  ;
        public int              max_mp                      ;
        public int              max_mp_per                  ;
        public int              recovery_hp                 ;
        public int              recovery_mp                 ;
        public int              hp_absorb                   ;
        public int              mp_absorb                   ;
        public int              physical_dmg                ;
        public int              physical_dmg_per            ;
        public int              magic_dmg                   ;
        public int              magic_dmg_per               ;
        public int              physical_ac                 ;
        public int              physical_ac_per             ;
        public int              magic_ac                    ;
        public int              magic_ac_per                ;
        public int              critical_prob               ;
        public int              critical_prob_resist        ;
        public int              critical_dmg                ;
        public int              critical_dmg_resist         ;
        public int              dmg_all_per                 ;
        public int              dmg_all_reduced_per         ;
        public int              accuracy                    ;
        public int              dodge                       ;
        public int              gold_inc                    ;
        public int              exp_inc                     ;
        public int              skill_cooltime_dec          ;
        public int              attack_speed                ;
        public int              move_speed                  ;
    }

    /// <summary>
    /// BinaryFormatter needs every type it writes to be serializable, so both this table and its
    /// row type carry the attribute. List&lt;T&gt; already qualifies.
    /// </summary>
    [System.Serializable]
    public class XML_DummyPlayer_Table : XML_Base
    {
        /// <summary>
        /// Starts as an empty list, so a new table reads as having no opponents rather than holding
        /// a null list.
        /// </summary>
        public List<XML_DummyPlayer>    pvpdummy    = new List<XML_DummyPlayer>();
    }
}
