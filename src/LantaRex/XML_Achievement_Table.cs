using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// One step of an achievement: the count it needs (of need_index, 0 for any) and the points it
    /// gives.
    /// </summary>
    [System.Serializable]
    public class XML_Achievement_Step_info : XML_Base
    {
        public int                          step                ;
        public string                       name                ;
        public string                       desc                ;
        public int                          need_index          ;
        public int                          complete_count      ;
        public int                          complete_exp        ;
    }

    [System.Serializable]
    public class XML_Achievement_Step : XML_Base
    {
        public List<XML_Achievement_Step_info>  step            = new List<XML_Achievement_Step_info>();
    }

    /// <summary>
    /// One achievement: its ACHIEVEMENT_TYPE value, its tab and its steps.
    /// </summary>
    [System.Serializable]
    public class XML_Achievement : XML_Base
    {
        public int                          index               ;
        public int                          achievement_type    ;
        public byte                         maintype            ;
        public string                       category_type       ;
        public byte                         money_type          ;
        public int                          max_step            ;
        public List<XML_Achievement_Step>   achievement_step_info   = new List<XML_Achievement_Step>();
    }

    /// <summary>
    /// The achievements, as a list and, after Complete, by index.
    /// </summary>
    [System.Serializable]
    public class XML_Achievement_Table : XML_Base
    {
        public List<XML_Achievement>        achievement         = new List<XML_Achievement>();

        private Dictionary<int, XML_Achievement> _mapAchievement = new Dictionary<int, XML_Achievement>();

        public Dictionary<int, XML_Achievement> mapAchievement
        {
            get
            {
                return _mapAchievement;
            }
        }

        /// <summary>
        /// Rebuilds mapAchievement; the first row of an index wins.
        /// </summary>
        public override void Complete()
        {
            _mapAchievement.Clear();
            for (int i = 0; i < achievement.Count; i++)
            {
                if (!_mapAchievement.ContainsKey(achievement[i].index))
                    _mapAchievement.Add(achievement[i].index, achievement[i]);
            }
        }
    }
}
