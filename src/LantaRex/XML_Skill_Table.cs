/*
 * Describes skills as a nested tree. XML_Skill_Table.skill holds each XML_Skill, and its
 * level_info wraps a list of XML_Level_Info rows, one per skill level. Each level row groups its
 * active effects by kind in sk_effect and its stat bonuses in sk_passive_effect, and each active
 * effect lists the areas it reaches in skill_target_info. getLevelInfo is the only logic here: it
 * searches the first level_info entry for the row of a given level. Every type derives from
 * XML_Base and is serializable, so XML_Convert.XmlToByte can write the whole tree with
 * BinaryFormatter.
 */
using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// The area that a skill effect reaches and who in it is hit. Lengths are in tenths of a
    /// world unit, as the skill's attack_distance.
    /// </summary>
    [System.Serializable]
    public class XML_Skill_Effect_Area : XML_Base
    {
        public E_SKILL_EFFECT_TARGET_TYPE       skill_effect_target_type                ;
        public E_SKILL_TARGET_CLASS             skill_target_class                      ;
        public int                              offset                                  ;
        /// <summary>
        /// By the tenths rule above, radius 30 reaches 3 world units. offset, width and length use
        /// the same unit.
        /// </summary>
        public int                              radius                                  ;
        public int                              angle                                   ;
        public int                              width                                   ;
        public int                              length                                  ;
    }

    /// <summary>
    /// One effect of a skill level: damage, a buff or debuff, a stun or a summon, with the area it
    /// reaches. Which of the fields count depends on the list it sits in.
    /// </summary>
    [System.Serializable]
    public class XML_Skill_Effect : XML_Base
    {
        public int                              damage                                  ;
        public int                              buff_index                              ;
        public int                              buff_time                               ;
        public string                           buff_attr_type_1                        ;
        public int                              buff_attr_value_1                       ;
        public string                           buff_attr_type_2                        ;
        public int                              buff_attr_value_2                       ;
        public string                           buff_attr_type_3                        ;
        public int                              buff_attr_value_3                       ;
        public int                              stun_prob                               ;
        public int                              stun_time                               ;
        public int                              summon_npc_index                        ;
        public int                              summon_npc_lifetime                     ;

        /// <summary>
        /// An effect can list several areas. An empty list means the effect names no area of its
        /// own.
        /// </summary>
        public List<XML_Skill_Effect_Area>      skill_target_info = new List<XML_Skill_Effect_Area>();
    }

    /// <summary>
    /// The effects of one skill level, grouped by kind.
    /// </summary>
    [System.Serializable]
    public class XML_Skill_Effect_Table : XML_Base
    {
        /// <summary>
        /// Nine lists, one per kind of effect. Each list is empty when the level has no effect of
        /// that kind. The list a row sits in decides which XML_Skill_Effect fields matter.
        /// </summary>
        public List<XML_Skill_Effect>           se_damage                       = new List<XML_Skill_Effect>();
        public List<XML_Skill_Effect>           se_damage_object                = new List<XML_Skill_Effect>();
        public List<XML_Skill_Effect>           se_buff                         = new List<XML_Skill_Effect>();
        public List<XML_Skill_Effect>           se_buff_party_object            = new List<XML_Skill_Effect>();
        public List<XML_Skill_Effect>           se_buff_party_object_healing    = new List<XML_Skill_Effect>();
        public List<XML_Skill_Effect>           se_debuff                       = new List<XML_Skill_Effect>();
        public List<XML_Skill_Effect>           se_stun                         = new List<XML_Skill_Effect>();
        public List<XML_Skill_Effect>           se_summon_damage                = new List<XML_Skill_Effect>();
        public List<XML_Skill_Effect>           se_summon_object                = new List<XML_Skill_Effect>();
    }

    /// <summary>
    /// One stat bonus of a passive skill level; attr_type_N names an ATTRIBUTE_TYPE member in
    /// lower case and value_N is its amount. The field names are read by reflection.
    /// </summary>
    [System.Serializable]
    public class XML_Skill_Passive : XML_Base
    {
        /// <summary>
        /// Three attr_type/value pairs. The names are looked up by reflection, so renaming a field
        /// or breaking the _N numbering cuts the link to its bonus.
        /// </summary>
        public string                           attr_type_1                             ;
        public int                              value_1                                 ;
        public string                           attr_type_2                             ;
        public int                              value_2                                 ;
        public string                           attr_type_3                             ;
        public int                              value_3                                 ;
        public int                              buff_time                               ;
    }

    /// <summary>
    /// A wrapper that holds the passive bonuses of one level. XML_Level_Info.sk_passive_effect is a
    /// list of these.
    /// </summary>
    [System.Serializable]
    public class XML_Skill_Passive_Effect : XML_Base
    {
        public List<XML_Skill_Passive>          se_passive      = new List<XML_Skill_Passive>();
    }

    /// <summary>
    /// One level of a skill: what learning it costs, what using it spends, and its effects.
    /// level counts from 1, as a player's skill level.
    /// </summary>
    [System.Serializable]
    public class XML_Level_Info : XML_Base
    {
        /// <summary>
        /// getLevelInfo compares this value with the requested skill level, so it should be unique
        /// within a skill. If two rows share a level, the first one in the list is returned.
        /// </summary>
        public int                              level                                   ;
        /// <summary>
        /// The three conditions for learning the level are the player's level, skill points and
        /// gold. spend_type and spend_value below give the cost of each use instead.
        /// </summary>
        public int                              cond_player_level_for_learn             ;
        public int                              cond_skill_point_for_learn              ;
        public int                              cond_gold_for_learn                     ;
        public string                           spend_type                              ;
        public int                              spend_value                             ;
        public string                           skill_effect_desc                       ;

        /// <summary>
        /// Both are lists of wrappers, and either one may be empty.
        /// </summary>
        public List<XML_Skill_Effect_Table>     sk_effect           = new List<XML_Skill_Effect_Table>();
        public List<XML_Skill_Passive_Effect>   sk_passive_effect   = new List<XML_Skill_Passive_Effect>();
    }

    [System.Serializable]
    public class XML_Skill_Level : XML_Base
    {
        /// <summary>
        /// The level rows of one skill. getLevelInfo reads only the level list of the first
        /// XML_Skill_Level in level_info.
        /// </summary>
        public List<XML_Level_Info>             level           = new List<XML_Level_Info>();
    }

    /// <summary>
    /// One skill: its motion and effects on screen, its targeting and its levels. Times are in
    /// units of 1/10000 s unless the field says otherwise.
    /// </summary>
    [System.Serializable]
    public class XML_Skill : XML_Base
    {
        public int                              index                                   ;
        public string                           name_string                             ;
        public string                           skill_desc                              ;
        public string                           icon_name                               ;
        public int                              class_type                              ;
        /// <summary>
        /// The class appears twice: class_type as an int and _class as text. The underscore here,
        /// like the one on _default, is needed because class and default are C# keywords.
        /// </summary>
        public string                           _class                                  ;
        public string                           turn                                    ;
        public int                              _default                                ;
        public int                              main_skill_index                        ;
        public int                              parent_skill_index                      ;
        /// <summary>
        /// Index links to other XML_Skill rows: a main skill, a parent and two children.
        /// </summary>
        public int                              child_skill_index_1                     ;
        public int                              child_skill_index_2                     ;
        public int                              max_level                               ;
        public string                           attacktype                              ;
        public int                              target_type                             ;
        public int                              guardian_skill                          ;
        public int                              attack_distance                         ;
        public int                              max_target_count                        ;
        public int                              Skill_ShowRange                         ;
        /// <summary>
        /// By the class rule this is in 1/10000 s, so cool_time 15000 is 1.5 seconds.
        /// casting_loop_time uses the same unit.
        /// </summary>
        public int                              cool_time                               ;
        public int                              casting_loop_time                       ;
        public int                              get_rage                                ;
        public int                              max_rage                                ;

        public string                           motionname                              ;
        public string                           motionhittime                           ;
        public string                           motioncameratime                        ;
        public string                           motionsoundtime                         ;
        public string                           motionsoundnum                          ;
        public int                              motionjoomtime                          ;
        public int                              motionjoomrate                          ;
        public int                              motionjoomspeed                         ;
        public int                              motionjoomstaytime                      ;
        public int                              motionblacktime                         ;
        public int                              motionblackstaytime                     ;
        public float                            camerashakeskill                        ;
        public float                            cameratimeskill                         ;

        public int                              attacked_effect                         ;
        public string                           hiteffectPath1                          ;
        public string                           hiteffectPath2                          ;
        public string                           elementhiteffectPath                    ;
        public int                              elementhiteffectSound                   ;

        /// <summary>
        /// This is a list, but getLevelInfo reads only its first entry and ignores the rest.
        /// </summary>
        public List<XML_Skill_Level>            level_info      = new List<XML_Skill_Level>();

        /// <summary>
        /// The level row for a skill level, or null when the skill has no such level.
        /// </summary>
        public XML_Level_Info getLevelInfo(int skillLevel)
        {
            // Guards the [0] below. Without it, an empty level_info would throw
            // ArgumentOutOfRangeException instead of returning null.
            if (level_info.Count == 0)
                return null;
            // List.Find returns the first row whose level matches, or null when none does. For
            // example, with rows for levels 1, 2 and 3, getLevelInfo(2) gives the second row and
            // getLevelInfo(4) gives null, so callers must check for null.
            return level_info[0].level.Find(s => s.level == skillLevel);
        }
    }

    [System.Serializable]
    public class XML_Skill_Table : XML_Base
    {
        /// <summary>
        /// Holds every skill row. Nothing here builds a map by index, so finding a skill means
        /// searching this list.
        /// </summary>
        public List<XML_Skill>                  skill           = new List<XML_Skill>();
    }
}
