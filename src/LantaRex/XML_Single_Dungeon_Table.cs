using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// One monster group of a dungeon wave: which NPC, how many (min to max - 1), where (as
    /// XML_Respawn_Npc; isarea 0 puts them on the corner or centre, else at random inside), facing
    /// dir, and for which difficulty, class, day of week, tower floor and wave.
    /// </summary>
    [System.Serializable]
    public class XML_Respawn_Data : XML_Base
    {
        public int              npc                     ;
        public int              min                     ;
        public int              max                     ;
        public int              difficulty              ;
        public int              classtype               ;
        public int              dayofweek               ;
        public int              floor                   ;
        public int              wave                    ;
        public int              isarea                  ;
        public string           resp_type               ;
        public float            left                    ;
        public float            right                   ;
        public float            bottom                  ;
        public float            top                     ;
        public float            circle_pos_x            ;
        public float            circle_pos_y            ;
        public float            circle_radius           ;
        public int              dir                     ;
    }

    /// <summary>
    /// The monster groups of one dungeon map.
    /// </summary>
    [System.Serializable]
    public class XML_Respawn_mapData : XML_Base
    {
        public int                      map             ;
        public List<XML_Respawn_Data>   resp            = new List<XML_Respawn_Data>();
    }

    [System.Serializable]
    public class XML_Single_Dungeon_Table : XML_Base
    {
        public List<XML_Respawn_mapData>    respawn     = new List<XML_Respawn_mapData>();
    }
}
