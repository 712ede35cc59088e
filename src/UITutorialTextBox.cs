/*
 * Draws the tutorial speech box. SetText looks up a system string by index, turns "#n" into line
 * breaks and lays the box out on the right or left. Off hides it.
 */
using UnityEngine;
using LantaRex;

public class UITutorialTextBox : MonoBehaviour
{
    public UISprite npcIcon;
    public UISprite Bg;
    public UILabel textLabel;
    public GameObject touchIcon;

    public void SetText(int systemIndex, bool isRight = true)
    {
        //시스템 스트림 인덱스 0이면 텍스트 없는 메시지
        if(systemIndex == 0)
        {
            // Index 0 means a step with no message, so the box is hidden instead of filled.
            Off();
            return;
        }

        textLabel.text = string.Empty;
        XML_SystemString_Table strTable = MonoSingleton<TableManager>.instance.GetTable<XML_SystemString_Table>() as XML_SystemString_Table;
        XML_SystemString str = strTable.str.Find(s => s.index == systemIndex);
        // When the index has no string, the label stays empty and the box keeps its current active
        // state and layout.
        if (str == null)
        {
            return;
        }

        this.gameObject.SetActive(true);
        string sentence = str.path;
        sentence = sentence.Replace("#n", "\n");
        textLabel.text = sentence;

        // The right side places the box at x = 264, the icon at 240 and the text at -80. The left
        // side negates every x value and flips both sprites horizontally, so the two layouts
        // mirror each other.
        if (isRight)
        {
            Bg.flip = UIBasicSprite.Flip.Nothing;
            npcIcon.flip = UIBasicSprite.Flip.Nothing;
            this.transform.localPosition = new Vector3(264, 0, 0);
            npcIcon.gameObject.transform.localPosition = new Vector3(240, 45, 0);
            textLabel.gameObject.transform.localPosition = new Vector3(-80, 0, 0);
            Bg.gameObject.transform.localPosition = new Vector3(-50, 0, 0);
        }
        else
        {
            Bg.flip = UIBasicSprite.Flip.Horizontally;
            npcIcon.flip = UIBasicSprite.Flip.Horizontally;
            this.transform.localPosition = new Vector3(-264, 0, 0);
            npcIcon.gameObject.transform.localPosition = new Vector3(-240, 45, 0);
            textLabel.gameObject.transform.localPosition = new Vector3(80, 0, 0);
            Bg.gameObject.transform.localPosition = new Vector3(50, 0, 0);
        }
    }

    public void Off()
    {
        this.gameObject.SetActive(false);
    }
}
