/*
 * Extends the scrolling text list so that new paragraphs go in at the front, giving newest-first
 * order. It also shows the scrollbar only when the text fills the label, and sizes the label to
 * the paragraph count.
 */
using UnityEngine;
public class UIChatTextList : UITextList
{
    public void CheckScrollBar()
    {
        // Number of whole lines the label can show. For example, height 200 and lineHeight 22 give
        // 9.09, floored to 9, so the scrollbar appears once mTotalLines reaches 9.
        int num = Mathf.FloorToInt(this.textLabel.height / this.lineHeight);
        if (this.mTotalLines >= num)
        {
            this.scrollBar.gameObject.SetActive(true);
        }
        else
        {
            this.scrollBar.gameObject.SetActive(false);
        }
    }

    public void ReverseAdd(string text)
    {
        this.ReverseAdd(text, true);
    }

    /// <summary>
    /// Passing false skips Rebuild, so a caller can insert several paragraphs and then call
    /// ListRebuild once.
    /// </summary>
    public void ReverseAdd(string text, bool updateVisible)
    {
        UITextList.Paragraph paragraph = null;
        // Once history is full, the oldest paragraph, at the back, is reused after removal, so the
        // count stays at paragraphHistory plus one.
        if (this.mParagraphs.size <= this.paragraphHistory)
        {
            paragraph = new UITextList.Paragraph();
        }
        else
        {
            paragraph = this.mParagraphs[this.mParagraphs.size - 1];
            this.mParagraphs.RemoveAt(this.mParagraphs.size - 1);
        }
        paragraph.text = text;
        // Inserting at index 0 puts the newest text first, which is why trimming takes from the
        // end.
        this.mParagraphs.Insert(0, paragraph);
        if (updateVisible)
        {
            this.Rebuild();
        }
    }
    public void ListRebuild()
    {
        this.Rebuild();
    }
    private void LabelClick()
    {
        UILabel component = base.GetComponent<UILabel>();
        if (component != null)
        {
            string urlAtPosition = component.GetUrlAtPosition(UICamera.lastHit.point);
            if (!string.IsNullOrEmpty(urlAtPosition))
            {
            }
        }
    }
    public void LabelSizeRebuild()
    {
        // The height is the paragraph count times lineHeight plus 5, with the sum truncated before
        // multiplying. For example, lineHeight 20.6 becomes 25, so 10 paragraphs give 250.
        this.textLabel.SetDimensions(this.textLabel.width, this.mParagraphs.size * (int)(this.lineHeight + 5f));
    }
}
