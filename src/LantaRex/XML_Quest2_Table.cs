using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// One task of a quest. task_type says which fields count: npc for a talk, monster and
    /// monster_count for a kill or destroy, item and item_count for item tasks (item_main and
    /// item_sub for equipping), map_id for a dungeon or a map to reach, level for a level,
    /// pos_x/y/z (world units) for a place. map_id -1 means no map to go to. scene and
    /// bundle name a cut scene that plays on the task, accept_scene and accept_bundle one that plays
    /// when the quest is taken; tutorial is the system guide that the task waits for.
    /// </summary>
    [System.Serializable]
    public class XML_Quest2_Task_Info : XML_Base
    {
        public E_TASK_TYPE2                 task_type           ;
        public int                          taskstring          ;
        public int                          contents_string     ;
        public int                          npc                 ;
        public int                          monster             ;
        public int                          monster_count       ;
        public int                          area_num            ;
        public int                          item                ;
        public int                          item_count          ;
        public string                       item_main           ;
        public string                       item_sub            ;
        public int                          level               ;
        public int                          map_id              ;
        public int                          move_map            ;
        public float                        pos_x               ;
        public float                        pos_y               ;
        public float                        pos_z               ;
        public string                       scene               ;
        public string                       bundle              ;
        public string                       accept_scene        ;
        public string                       accept_bundle       ;
        public int                          tutorial            ;
    }

    [System.Serializable]
    public class XML_Quest2_Task : XML_Base
    {
        public List<XML_Quest2_Task_Info>   task                = new List<XML_Quest2_Task_Info>();
    }

    /// <summary>
    /// What a quest gives: exp, money and up to three items (item_index_0N, item_num_0N, read by
    /// reflection; index 0 is an empty slot).
    /// </summary>
    [System.Serializable]
    public class XML_Quest2_Reward_Info : XML_Base
    {
        public int                          exp                 ;
        public int                          money               ;
        public int                          item_index_01       ;
        public int                          item_num_01         ;
        public int                          item_index_02       ;
        public int                          item_num_02         ;
        public int                          item_index_03       ;
        public int                          item_num_03         ;
    }

    [System.Serializable]
    public class XML_Quest2_Reward : XML_Base
    {
        public List<XML_Quest2_Reward_Info> reward              = new List<XML_Quest2_Reward_Info>();
    }

    /// <summary>
    /// A talk that a quest starts with: task_order 1 plays talk_start (an XML_GameTalk index)
    /// when the quest is taken.
    /// </summary>
    [System.Serializable]
    public class XML_Quest2_Task_Desc_Info : XML_Base
    {
        public int                          task_order          ;
        public int                          talk_start          ;
    }

    [System.Serializable]
    public class XML_Quest2_Task_Desc : XML_Base
    {
        public List<XML_Quest2_Task_Desc_Info>  task_desc       = new List<XML_Quest2_Task_Desc_Info>();
    }

    /// <summary>
    /// One quest: its kind, chapter and level, its name and text (XML_String_Table indices), its
    /// tasks and reward, and the quest that follows it (0 for none).
    /// </summary>
    [System.Serializable]
    public class XML_Quest2 : XML_Base
    {
        public int                          index               ;
        public E_QUEST_TYPE                 quest_type          ;
        public int                          quest_chapter       ;
        public int                          lv                  ;
        public int                          namestring          ;
        public List<XML_Quest2_Task_Desc>   task_desc           = new List<XML_Quest2_Task_Desc>();
        public int                          next_quest          ;
        public List<XML_Quest2_Task>        task                = new List<XML_Quest2_Task>();
        public List<XML_Quest2_Reward>      reward              = new List<XML_Quest2_Reward>();
    }

    [System.Serializable]
    public class XML_Quest2_Table : XML_Base
    {
        public List<XML_Quest2>             quest               = new List<XML_Quest2>();
    }
}
