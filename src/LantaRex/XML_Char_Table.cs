namespace LantaRex
{
    /// <summary>
    /// One playable body: the class and race it is for, its model prefab and the height of the
    /// damage numbers over it.
    /// </summary>
    [System.Serializable]
    public class XML_Char : XML_Base
    {
        public int                  class_type              ;
        public int                  race                    ;
        public string               path                    ;
        public int                  dmguiheight             ;
    }

    [System.Serializable]
    public class XML_Char_Table : XML_Base
    {
        public System.Collections.Generic.List<XML_Char>    character   = new System.Collections.Generic.List<XML_Char>();
    }
}
