using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// The monster groups of the Plane Dungeon maps, in the form of XML_Single_Dungeon_Table.
    /// </summary>
    [System.Serializable]
    public class XML_Plane_Dungeon_Table : XML_Base
    {
        public List<XML_Respawn_mapData>    respawn     = new List<XML_Respawn_mapData>();
    }
}
