// Stand-in for NGUI (Tasharen's UI package): UILabel, a widget that keeps its text, font size and
// encoding flag. There is no font and no layout: no natural size to measure, no URL under a point.
using UnityEngine;

public class UILabel : UIWidget
{
    [HideInInspector][SerializeField] protected string mText = "";
    [HideInInspector][SerializeField] protected int mFontSize = 16;
    [HideInInspector][SerializeField] protected bool mEncoding = true;

    /// <summary>The label's text; null is kept as an empty string.</summary>
    public string text { get => mText; set => mText = value ?? ""; }

    public int fontSize { get => mFontSize; set => mFontSize = Mathf.Clamp(value, 0, 256); }

    /// <summary>Whether [RRGGBB] colour codes and [url=...] links in the text are interpreted.</summary>
    public bool supportEncoding { get => mEncoding; set => mEncoding = value; }

    /// <summary>NGUI sizes the label to its printed text when it has a font; without one the size stays.</summary>
    public void AssumeNaturalSize() { }

    /// <summary>The [url=...] link printed under a world position; nothing is printed, so none.</summary>
    public string GetUrlAtPosition(Vector3 worldPos) => null;
}
