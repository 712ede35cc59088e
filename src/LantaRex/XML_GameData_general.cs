using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// One named constant of the game (const_type, e.g. "gct_general_1") and its values; what each
    /// value_N means depends on the constant.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_general_const_value : XML_Base
    {
        public string           const_type          ;
        public int              value_1             ;
        public int              value_2             ;
        public int              value_3             ;
        public int              value_4             ;
        public int              value_5             ;
        public int              value_6             ;
        public int              value_7             ;
        public int              value_8             ;
        public int              value_9             ;
        public int              value_10            ;
        public int              value_11            ;
        public int              value_12            ;
        public int              value_13            ;
        public int              value_14            ;
        public int              value_15            ;
        public int              value_16            ;
        public int              value_17            ;
        public int              value_18            ;
        public int              value_19            ;
        public int              value_20            ;
    }

    /// <summary>
    /// The general_const_value section of XML_GameData.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_general : XML_Base
    {
        public List<XML_GameData_general_const_value>   const_value     = new List<XML_GameData_general_const_value>();
    }

    /// <summary>
    /// The experience that a character level needs.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_level_exp : XML_Base
    {
        public int              level               ;
        public int              value               ;
    }

    /// <summary>
    /// The level_up_exp section of XML_GameData.
    /// </summary>
    [System.Serializable]
    public class XML_GameData_level : XML_Base
    {
        public List<XML_GameData_level_exp>     exp             = new List<XML_GameData_level_exp>();
    }
}
