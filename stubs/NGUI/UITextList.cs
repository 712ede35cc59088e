// Stand-in for NGUI (Tasharen's UI package): UITextList, a list of paragraphs shown on a label, as
// many lines as the label's height holds. Without a font a paragraph breaks only at its own line
// breaks; a Chat list shows its newest lines, a Text list its first ones.
using System.Text;
using UnityEngine;

public class UITextList : MonoBehaviour
{
    public enum Style { Text, Chat }

    public UILabel textLabel;
    public UIProgressBar scrollBar;
    public Style style = Style.Text;
    public int paragraphHistory = 100;

    protected class Paragraph
    {
        public string text;
        public string[] lines;
    }

    protected char[] mSeparator = new char[] { '\n' };
    protected BetterList<Paragraph> mParagraphs = new BetterList<Paragraph>();
    protected float mScroll = 0f;
    protected int mTotalLines = 0;
    protected int mLastWidth = 0;
    protected int mLastHeight = 0;

    public bool isValid => textLabel != null;

    /// <summary>The label's line height: its font size (there is no extra spacing).</summary>
    protected float lineHeight => (textLabel != null) ? textLabel.fontSize : 20f;

    public void Clear()
    {
        mParagraphs.Clear();
        mTotalLines = 0;
        UpdateVisibleText();
    }

    void Start()
    {
        if (textLabel == null) textLabel = GetComponentInChildren<UILabel>();
        mScroll = (style == Style.Chat) ? 1f : 0f;
        UpdateVisibleText();
    }

    /// <summary>A change of the label's size lays the lines out again.</summary>
    void Update()
    {
        if (isValid && (textLabel.width != mLastWidth || textLabel.height != mLastHeight))
        {
            mLastWidth = textLabel.width;
            mLastHeight = textLabel.height;
            Rebuild();
        }
    }

    public void Add(string text) { Add(text, true); }

    /// <summary>Adds a paragraph at the end; once the history is full the oldest one goes.</summary>
    protected void Add(string text, bool updateVisible)
    {
        Paragraph ce = null;
        if (mParagraphs.size < paragraphHistory)
        {
            ce = new Paragraph();
        }
        else
        {
            ce = mParagraphs[0];
            mParagraphs.RemoveAt(0);
        }
        ce.text = text;
        mParagraphs.Add(ce);
        if (updateVisible) Rebuild();
    }

    /// <summary>Splits every paragraph into its lines, counts them and shows the visible ones.</summary>
    protected void Rebuild()
    {
        if (!isValid) return;
        mTotalLines = 0;
        for (int i = 0; i < mParagraphs.size; ++i)
        {
            Paragraph p = mParagraphs.buffer[i];
            p.lines = (p.text ?? "").Split(mSeparator);
            mTotalLines += p.lines.Length;
        }
        UpdateVisibleText();
    }

    protected void UpdateVisibleText()
    {
        if (!isValid) return;
        if (mTotalLines == 0)
        {
            textLabel.text = "";
            return;
        }
        int maxLines = Mathf.FloorToInt((float)textLabel.height / lineHeight);
        int sh = Mathf.Max(0, mTotalLines - maxLines);
        int offset = Mathf.Max(0, Mathf.RoundToInt(mScroll * sh));
        StringBuilder final = new StringBuilder();
        for (int i = 0, imax = mParagraphs.size; maxLines > 0 && i < imax; ++i)
        {
            Paragraph p = mParagraphs.buffer[i];
            if (p.lines == null) continue;
            for (int b = 0, bmax = p.lines.Length; maxLines > 0 && b < bmax; ++b)
            {
                string s = p.lines[b];
                if (offset > 0)
                {
                    --offset;
                }
                else
                {
                    if (final.Length > 0) final.Append("\n");
                    final.Append(s);
                    --maxLines;
                }
            }
        }
        textLabel.text = final.ToString();
    }
}
