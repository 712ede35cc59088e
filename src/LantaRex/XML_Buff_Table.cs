using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// One buff or debuff: where it comes from (a skill or an item, buff_by_index), how it shows
    /// (icon, effect prefabs or "none", colour direction) and how it acts. property holds the
    /// E_BUFF_PROPERTY name, e.g. "pt_debuff"; special_effect an E_BUFF_SPECIAL_EFFECT value.
    /// </summary>
    [System.Serializable]
    public class XML_Buff : XML_Base
    {
        public int                      index                   ;
        /// <summary>
        /// The same number as index, under the name the buff-state handler looks it up by.
        /// </summary>
        public int                      buff_index              ;
        public string                   name_string             ;
        public E_BUFF_TYPE              buff_by_type            ;
        public int                      buff_by_index           ;
        public string                   property                ;
        public string                   buff_icon               ;
        public string                   effectPrefab1           ;
        public string                   effectPrefab2           ;
        public string                   start_effect_prefab     ;
        public E_BUFF_DIRECTION_TYPE    buff_direction          ;
        public int                      special_effect          ;
        public string                   special_tooltip         ;
        public int                      save                    ;
        public int                      can_cancel              ;
    }

    [System.Serializable]
    public class XML_Buff_Table : XML_Base
    {
        public List<XML_Buff>           buff        = new List<XML_Buff>();
    }
}
