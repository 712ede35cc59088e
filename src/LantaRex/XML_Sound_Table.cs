namespace LantaRex
{
    /// <summary>
    /// One sound: its number and the path of its clip under Resources.
    /// </summary>
    [System.Serializable]
    public class XML_Sound : XML_Base
    {
        public int                  index                   ;
        public string               path1                   ;
    }

    [System.Serializable]
    public class XML_Sound_Table : XML_Base
    {
        public System.Collections.Generic.List<XML_Sound>   lagacy_sound    = new System.Collections.Generic.List<XML_Sound>();
    }
}
