/*
 * Builds a class's stats for a given level from rows read from XML. getStatus takes the first row
 * whose pc_class matches and clones it. It then writes the six stats of the best level row over
 * the clone. getMoveSpeed_Base turns the stored run speed into world units per second. The table
 * has no Complete override, so both lookups scan classdata on every call.
 */
using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// What a class has at one level, where it differs from the class's base row.
    /// </summary>
    [System.Serializable]
    public class XML_ClassData_level_Data : XML_Base
    {
        public int              level                       ;
        public int              max_hp                      ;
        public int              max_mp                      ;
        public int              physical_dmg                ;
        public int              magic_dmg                   ;
        public int              physical_ac                 ;
        public int              magic_ac                    ;
    }

    /// <summary>
    /// One class's base stats. Percentages and rates are in 1/10000 units; move_speed_base_run is
    /// in tenths of a world unit per second.
    /// </summary>
    [System.Serializable]
    public class XML_ClassData : XML_Base
    {
        public int              pc_class                    ;
        /// <summary>
        /// Both lookups here match on pc_class only; this field is not read in this file.
        /// </summary>
        public int              _class                      ;
        public int              get_Rage                    ;
        /// <summary>
        /// The only float stat: XML_Base parses it with the invariant culture, so the XML must
        /// write it with a '.' decimal point.
        /// </summary>
        public float            damage_critical_coefficient ;

        public int              max_hp                      ;
        public int              max_hp_per                  ;
        public int              max_mp                      ;
        public int              max_mp_per                  ;
        public int              recovery_hp                 ;
        public int              recovery_mp                 ;
        public int              hp_absorb                   ;
        public int              mp_reduced_per              ;
        public int              physical_dmg                ;
        public int              physical_dmg_per            ;
        public int              magic_dmg                   ;
        public int              magic_dmg_per               ;
        public int              physical_ac                 ;
        public int              physical_ac_per             ;
        public int              magic_ac                    ;
        public int              magic_ac_per                ;
        public int              critical_prob               ;
        public int              critical_prob_per           ;
        public int              critical_prob_resist        ;
        public int              critical_prob_resist_per    ;
        public int              critical_dmg                ;
        public int              critical_dmg_resist         ;
        public int              dmg_all_per                 ;
        public int              dmg_all_reduced_per         ;
        public int              dmg_disregard               ;
        public int              dmg_fixed_decrease          ;
        public int              accuracy                    ;
        public int              accuracy_per                ;
        public int              dodge                       ;
        public int              dodge_per                   ;
        public int              gold_inc                    ;
        public int              exp_inc                     ;
        public int              penetrate                   ;
        public int              resilience                  ;
        public int              attack_speed                ;
        public int              move_speed                  ;
        public int              move_speed_base_run         ;
        public int              skill_cooltime_dec          ;
        public int              slow_resist                 ;
        public int              stun_resist                 ;

        /// <summary>
        /// One &lt;level_data&gt; child element of a &lt;classdata&gt; element per entry. Rows need
        /// not be sorted by level, because getStatus searches all of them.
        /// </summary>
        public List<XML_ClassData_level_Data>   level_data  = new List<XML_ClassData_level_Data>();

        internal XML_ClassData Copy()
        {
            // The clone is shallow. Its scalar stats are its own, but its level_data is the same
            // list object as the table row's.
            return (XML_ClassData)MemberwiseClone();
        }
    }

    [System.Serializable]
    public class XML_ClassDataTable : XML_Base
    {
        /// <summary>
        /// Each &lt;classdata&gt; child of the root element adds one row. A pc_class that appears
        /// twice is only ever found in its first row.
        /// </summary>
        public List<XML_ClassData>  classdata   = new List<XML_ClassData>();

        /// <summary>
        /// A new copy of the class's stats at a level: the base row with the values of the highest
        /// level row not above level. The caller may add to it freely. Null for an unknown class.
        /// </summary>
        public XML_ClassData getStatus(int pcClass, int level)
        {
            XML_ClassData row = classdata.Find(s => s.pc_class == pcClass);
            if (row == null)
                return null;

            XML_ClassData status = row.Copy();
            XML_ClassData_level_Data levelData = null;
            for (int i = 0; i < row.level_data.Count; i++)
            {
                // Keeps the qualifying row with the highest level. With rows for levels 1, 10 and
                // 20, level 15 picks 10 and level 25 picks 20. Because the comparison is strict,
                // the first of two rows with the same level wins.
                if (row.level_data[i].level <= level && (levelData == null || row.level_data[i].level > levelData.level))
                    levelData = row.level_data[i];
            }
            // No row qualifies when level is below every row's level, for example level 0 with
            // rows starting at 1. The clone then keeps the base values.
            if (levelData != null)
            {
                // Only these six stats come from the level row. Every other field, such as
                // critical_prob or move_speed, keeps the base row's value.
                status.max_hp = levelData.max_hp;
                status.max_mp = levelData.max_mp;
                status.physical_dmg = levelData.physical_dmg;
                status.magic_dmg = levelData.magic_dmg;
                status.physical_ac = levelData.physical_ac;
                status.magic_ac = levelData.magic_ac;
            }
            return status;
        }

        /// <summary>
        /// The class's base run speed in world units per second, 0 for an unknown class.
        /// </summary>
        public float getMoveSpeed_Base(int pcClass)
        {
            XML_ClassData row = classdata.Find(s => s.pc_class == pcClass);
            if (row == null)
                return 0f;
            // For example, a stored 65 gives 6.5 units per second.
            return row.move_speed_base_run * 0.1f;
        }
    }
}
