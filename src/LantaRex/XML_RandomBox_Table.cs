using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// An item that a random box may give.
    /// </summary>
    [System.Serializable]
    public class XML_RandomBox_Item : XML_Base
    {
        public int                          item_index          ;
    }

    [System.Serializable]
    public class XML_RandomBox_List : XML_Base
    {
        public List<XML_RandomBox_Item>     random_item_info    = new List<XML_RandomBox_Item>();
    }

    /// <summary>
    /// One random box: fix_count items drawn from its list; direct 1 gives them without the
    /// opening screen.
    /// </summary>
    [System.Serializable]
    public class XML_RandomBox : XML_Base
    {
        public int                          index               ;
        public int                          fix_count           ;
        public int                          direct              ;
        public List<XML_RandomBox_List>     random_list         = new List<XML_RandomBox_List>();
    }

    [System.Serializable]
    public class XML_RandomBox_Table : XML_Base
    {
        public List<XML_RandomBox>          random_box          = new List<XML_RandomBox>();
    }
}
