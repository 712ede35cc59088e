namespace LantaRex
{
    /// <summary>
    /// One quest or dialogue text; path holds the text itself.
    /// </summary>
    [System.Serializable]
    public class XML_String : XML_Base
    {
        public int                  index                   ;
        public string               path                    ;
    }

    [System.Serializable]
    public class XML_String_Table : XML_Base
    {
        public System.Collections.Generic.List<XML_String>  str     = new System.Collections.Generic.List<XML_String>();
    }
}
