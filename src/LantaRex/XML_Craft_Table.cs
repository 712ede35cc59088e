using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// One recipe: the item it makes from up to three materials and gold, and how often it can be
    /// made. craft_type 0 is item crafting; the others are event exchanges.
    /// </summary>
    [System.Serializable]
    public class XML_Craft_Data : XML_Base
    {
        public int                      index                   ;
        public string                   name                    ;
        public int                      craft_type              ;
        public int                      craft_item_index        ;
        public int                      max_count               ;
        public int                      cost_gold               ;
        public int                      material_item_index_01  ;
        public int                      material_item_num_01    ;
        public int                      material_item_index_02  ;
        public int                      material_item_num_02    ;
        public int                      material_item_index_03  ;
        public int                      material_item_num_03    ;
    }

    [System.Serializable]
    public class XML_Craft_Table : XML_Base
    {
        public List<XML_Craft_Data>     craft       = new List<XML_Craft_Data>();
    }
}
