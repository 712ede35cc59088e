using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// A name the code knows (e.g. Key_Instant_HpPotion_01) and the table index it stands for.
    /// </summary>
    [System.Serializable]
    public class XML_StringToIndex : XML_Base
    {
        public string               key                     ;
        public int                  index                   ;
    }

    /// <summary>
    /// Names to indices; indexList is filled by Complete.
    /// </summary>
    [System.Serializable]
    public class XML_StringToIndex_Table : XML_Base
    {
        public List<XML_StringToIndex>              str         = new List<XML_StringToIndex>();

        private Dictionary<string, int> _indexList = new Dictionary<string, int>();

        public Dictionary<string, int> indexList
        {
            get
            {
                return _indexList;
            }
        }

        /// <summary>
        /// Rebuilds indexList; the first row of a name wins.
        /// </summary>
        public override void Complete()
        {
            _indexList.Clear();
            for (int i = 0; i < str.Count; i++)
            {
                if (!_indexList.ContainsKey(str[i].key))
                    _indexList.Add(str[i].key, str[i].index);
            }
        }
    }
}
