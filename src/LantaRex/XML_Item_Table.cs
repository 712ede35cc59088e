/*
 * Item data. XML_Item rows carry item fields and a use_effect list of XML_Item_Effect, and each of
 * those groups effect rows by kind in six lists. XML_Item_Table keeps the rows in item. When
 * Complete runs, it sets each row's userclass from its use_class string and fills a dictionary
 * from index to row. Complete must run after item is filled: until then mapItem is empty, and rows
 * added later stay out of the map until Complete runs again.
 */
using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// Attribute effect row: three attr/value pairs whose attr fields are typed E_ITEM_ATTR_TYPE.
    /// XML_Item_Effect_Buff has fields with the same names, but there they are strings.
    /// </summary>
    [System.Serializable]
    public class XML_Item_Effect_Attr : XML_Base
    {
        public E_ITEM_ATTR_TYPE                 attr_01                                 ;
        public int                              value_01                                ;
        public E_ITEM_ATTR_TYPE                 attr_02                                 ;
        public int                              value_02                                ;
        public E_ITEM_ATTR_TYPE                 attr_03                                 ;
        public int                              value_03                                ;
    }

    [System.Serializable]
    public class XML_Item_Effect_Skill_point_Book : XML_Base
    {
        public int                              skill_point_value                       ;
    }

    [System.Serializable]
    public class XML_Item_Effect_Guardian_Card : XML_Base
    {
        public int                              guardian_index                          ;
    }

    /// <summary>
    /// Buff row: buff_index and buff_level plus three string attr/int value pairs.
    /// </summary>
    [System.Serializable]
    public class XML_Item_Effect_Buff : XML_Base
    {
        public int                              buff_index                              ;
        public int                              buff_level                              ;
        public string                           attr_01                                 ;
        public int                              value_01                                ;
        public string                           attr_02                                 ;
        public int                              value_02                                ;
        public string                           attr_03                                 ;
        public int                              value_03                                ;
    }

	/// <summary>
	/// Random box row: random_box_index and random_box_get_count, both int.
	/// </summary>
	[System.Serializable]
	public class XML_Item_Effect_RandomBox : XML_Base
	{
		public int                              random_box_index                        ;
		public int                              random_box_get_count                    ;
	}

    /// <summary>
    /// One list per effect kind. iut_potion_hp and iut_potion_mp share the XML_Item_Effect_Attr row
    /// type. One effect object can hold rows in several lists at once; nothing here limits it to a
    /// single kind.
    /// </summary>
    [System.Serializable]
    public class XML_Item_Effect : XML_Base
    {
        public List<XML_Item_Effect_Attr>               iut_potion_hp                     = new List<XML_Item_Effect_Attr>();
        public List<XML_Item_Effect_Attr>               iut_potion_mp                     = new List<XML_Item_Effect_Attr>();
        public List<XML_Item_Effect_Skill_point_Book>   iut_skill_point_book              = new List<XML_Item_Effect_Skill_point_Book>();
        public List<XML_Item_Effect_Guardian_Card>      iut_guardian_card                 = new List<XML_Item_Effect_Guardian_Card>();
        public List<XML_Item_Effect_Buff>               iut_buff                          = new List<XML_Item_Effect_Buff>();
		public List<XML_Item_Effect_RandomBox>          iut_random_box                    = new List<XML_Item_Effect_RandomBox>();

    }
    
    [System.Serializable]
    public class XML_Item : XML_Base
    {
        public int                              index                                   ;
        public string                           name                                    ;
        public string                           main_type                               ;
        public string                           sub_type                                ;
        public string                           item_explain                            ;
        /// <summary>
        /// Complete sets this when use_class matches one of six known strings. Otherwise it keeps
        /// its existing value, which is 0 on a new object.
        /// </summary>
        public int                              userclass                               ;
        public string                           use_class                               ;
        public string                           slot_type                               ;
        public string                           path1                                   ;
        public string                           path2                                   ;
        public string                           atlas                                   ;
        public string                           itemicon                                ;
        /// <summary>
        /// iconeffect, trade and notice are bytes, so each holds only 0 to 255.
        /// </summary>
        public byte                             iconeffect                              ;
        public int                              grade                                   ;
        public int                              skilltype                               ;
        public int                              maxcombo                                ;
        public int                              sell_price                              ;
        public int                              item_levelup_exp                        ;
        public int                              item_levelup_gold                       ;
        public byte                             trade                                   ;
        public byte                             notice                                  ;
        public int                              nps                                     ;
        public int                              gradeup_item_index                      ;
        /// <summary>
        /// Three main/value pairs, each a string and an int, numbered 01 to 03.
        /// </summary>
        public string                           main_01                                 ;
        public int                              value_01                                ;
        public string                           main_02                                 ;
        public int                              value_02                                ;
        public string                           main_03                                 ;
        public int                              value_03                                ;
        public int                              transcend_prob                          ;
        public int                              signature_skill_up_prob                 ;
        public int                              signature_skill_up_fail_bonus           ;
        public int                              decomposition_item_index                ;
        public int                              decomposition_item_num                  ;

        public List<XML_Item_Effect>            use_effect       = new List<XML_Item_Effect>();
    }    

    [System.Serializable]
    public class XML_Item_Table : XML_Base
    {
        public List<XML_Item>       item            = new List<XML_Item>();

        /// <summary>
        /// Filled only by Complete, keyed by XML_Item.index.
        /// </summary>
        private Dictionary<int, XML_Item> _mapItem = new Dictionary<int, XML_Item>();

        /// <summary>
        /// Returns the dictionary the table keeps, not a copy. A caller that adds or removes
        /// entries changes the table's lookup, and the next Complete wipes those changes.
        /// </summary>
        public Dictionary<int, XML_Item> mapItem
        {
            get
            {
                return _mapItem;
            }
        }

        /// <summary>
        /// Makes one pass over item in list order: for each row it sets userclass and then adds the
        /// row to the map. Clearing first lets Complete run again without earlier entries causing
        /// duplicate-key failures.
        /// </summary>
        public override void Complete()
        {
            _mapItem.Clear();
            for (int i = 0; i < item.Count; i++)
            {
                // String == is exact and case-sensitive, so "Lancer" or " lancer" matches no
                // branch. A null use_class also matches none, without throwing.
                if(item[i].use_class == "exiless")
                {
                    item[i].userclass = (int)MiroZa.PC_CLASS.PC_EXILESS;
                }
                else if (item[i].use_class == "edgewalker")
                {
                    item[i].userclass = (int)MiroZa.PC_CLASS.PC_EDGEWALKER;
                }
                else if (item[i].use_class == "lancer")
                {
                    item[i].userclass = (int)MiroZa.PC_CLASS.PC_LANCER;
                }
                else if (item[i].use_class == "gunner")
                {
                    // Both gunner and mystic map to the same class value, PC_GUNNER.
                    item[i].userclass = (int)MiroZa.PC_CLASS.PC_GUNNER;
                }
                else if (item[i].use_class == "mystic")
                {
                    item[i].userclass = (int)MiroZa.PC_CLASS.PC_GUNNER;
                }
                else if (item[i].use_class == "all")
                {
                    // "all" uses PC_ALL as the value for no class restriction.
                    item[i].userclass = (int)MiroZa.PC_CLASS.PC_ALL;
                }
                // Dictionary.Add throws ArgumentException when the key is already present.
                // Catching it keeps the first row with that index in the map and skips later ones.
                // Example: rows at positions 0 and 3 that both have index 1001 leave 1001 mapped
                // to row 0 and log "Error Add = 3". The skipped row stays in item and has already
                // had its userclass set.
                try
                {
                    _mapItem.Add(item[i].index, item[i]);
                }
                catch(System.ArgumentException)
               {
                    // Logs the list position i, not the repeated index value.
                    UnityEngine.Debug.Log("Error Add = " + i);
                }
            }
        }
    }
}
