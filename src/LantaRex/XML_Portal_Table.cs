using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// One portal on a map: the map it leads to, its name and where it stands (in world units).
    /// </summary>
    [System.Serializable]
    public class XML_Portal_Data : XML_Base
    {
        public int                      map                     ;
        public string                   name                    ;
        public float                    pos_x                   ;
        public float                    pos_z                   ;
    }

    [System.Serializable]
    public class XML_Portal_Info : XML_Base
    {
        public List<XML_Portal_Data>    portal_data     = new List<XML_Portal_Data>();
    }

    /// <summary>
    /// The portals of one map.
    /// </summary>
    [System.Serializable]
    public class XML_Portal : XML_Base
    {
        public int                      map                     ;
        public List<XML_Portal_Info>    portal_info     = new List<XML_Portal_Info>();
    }

    [System.Serializable]
    public class XML_Portal_Table : XML_Base
    {
        public List<XML_Portal>         portal          = new List<XML_Portal>();
    }
}
