using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// One spawn of a raid step: max monsters of npc.
    /// </summary>
    [System.Serializable]
    public class XML_Execute_Info : XML_Base
    {
        public int                          npc                 ;
        public int                          max                 ;
    }

    [System.Serializable]
    public class XML_Execute_List : XML_Base
    {
        public List<XML_Execute_Info>       execute             = new List<XML_Execute_Info>();
    }

    /// <summary>
    /// One step of a raid: what it spawns, and the door (counted from 1, 0 for none) that opens
    /// when they are all down.
    /// </summary>
    [System.Serializable]
    public class XML_Step_Info : XML_Base
    {
        public int                          step                ;
        public int                          door                ;
        public List<XML_Execute_List>       execute_list        = new List<XML_Execute_List>();
    }

    [System.Serializable]
    public class XML_Step_Info_List : XML_Base
    {
        public List<XML_Step_Info>          trigger_step_info   = new List<XML_Step_Info>();
    }

    /// <summary>
    /// The steps of one raid dungeon and its boss NPC.
    /// </summary>
    [System.Serializable]
    public class XML_Trigger : XML_Base
    {
        public int                          index               ;
        public int                          boss                ;
        public List<XML_Step_Info_List>     trigger_step_info_list  = new List<XML_Step_Info_List>();
    }

    [System.Serializable]
    public class XML_Trigger_Table : XML_Base
    {
        public List<XML_Trigger>            trigger             = new List<XML_Trigger>();
    }
}
