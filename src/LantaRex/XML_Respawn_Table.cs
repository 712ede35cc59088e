using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// Where an NPC or monster of a field map stands: a rectangle (resp_type "respt_rectangle",
    /// left/right/bottom/top) or a circle ("respt_circle", circle_pos_x/y and circle_radius), in
    /// tenths of a world unit. area_num 99 keeps it off the world map's lists.
    /// </summary>
    [System.Serializable]
    public class XML_Respawn_Npc : XML_Base
    {
        public int              npc                     ;
        public int              area_num                ;
        public string           resp_type               ;
        public int              left                    ;
        public int              right                   ;
        public int              bottom                  ;
        public int              top                     ;
        public int              circle_pos_x            ;
        public int              circle_pos_y            ;
        public int              circle_radius           ;
    }

    /// <summary>
    /// The spawns of one field map.
    /// </summary>
    [System.Serializable]
    public class XML_Respawn_Map : XML_Base
    {
        public int                      map             ;
        public List<XML_Respawn_Npc>    resp            = new List<XML_Respawn_Npc>();
    }

    [System.Serializable]
    public class XML_Respawn_Table : XML_Base
    {
        public List<XML_Respawn_Map>    respawn         = new List<XML_Respawn_Map>();
    }
}
