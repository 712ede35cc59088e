// Stand-in for Unity's uGUI package (UnityEngine.UI): the Text the scripts set.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }
}
