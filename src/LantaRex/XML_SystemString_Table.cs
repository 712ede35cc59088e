using System.Collections.Generic;

namespace LantaRex
{
    /// <summary>
    /// One message of the game's own screens, by number; path holds the text itself.
    /// </summary>
    [System.Serializable]
    public class XML_SystemString : XML_Base
    {
        public int                  index                   ;
        public int                  type                    ;
        public string               path                    ;
    }

    /// <summary>
    /// The system messages, as a list and, after Complete, by index.
    /// </summary>
    [System.Serializable]
    public class XML_SystemString_Table : XML_Base
    {
        public List<XML_SystemString>               str     = new List<XML_SystemString>();

        private Dictionary<int, XML_SystemString> _mapStr = new Dictionary<int, XML_SystemString>();

        public Dictionary<int, XML_SystemString> mapStr
        {
            get
            {
                return _mapStr;
            }
        }

        /// <summary>
        /// Rebuilds mapStr; the first row of an index wins.
        /// </summary>
        public override void Complete()
        {
            _mapStr.Clear();
            for (int i = 0; i < str.Count; i++)
            {
                if (!_mapStr.ContainsKey(str[i].index))
                    _mapStr.Add(str[i].index, str[i]);
            }
        }
    }
}
