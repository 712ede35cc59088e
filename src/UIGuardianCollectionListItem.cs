/*
 * Builds one row of the guardian collection list from a collection table entry. The row shows its
 * owned and total guardian counts, up to three stat bonuses, and a status icon. ClickItem and
 * Deselect toggle that icon, while UIGuardianCollectionPage keeps track of which row is selected.
 */
using UnityEngine;

public class UIGuardianCollectionListItem : MonoBehaviour
{
    public UISprite statusIcon;
    public UILabel titleLabel;
    public UILabel statLabel;
    public string baseSprName;
    public LantaRex.XML_GameData_guardian_collection_infoData collectionData;
    public int clearCount;
    public void SetData(LantaRex.XML_GameData_guardian_collection_infoData data)
    {
        collectionData = data;

        int currCount = 0;
        int maxcount = 0;
        // Reflection reads the fields guardian_index_01 to guardian_index_10, because D2 pads the
        // number, so i=3 gives guardian_index_03. A value of 0 marks an empty slot and is not
        // counted. If the data class lacks one of these fields, GetField returns null and the call
        // throws.
        for (int i = 1; i < 11; i++)
        {
            string key = string.Format("guardian_index_{0:D2}", i);
            int value = (int)data.GetType().GetField(key).GetValue(data);
            if (value != 0)
            {
                VelveVio.GuardianData getdata = null;
                if (ObjectManager.instance.playerData.GuardianList.TryGetValue(value, out getdata))
                {
                    currCount++;
                }
                maxcount++;
            }
        }
        clearCount = currCount;
        string attrType = "attr_type_";
        string attrvalue = "attr_value_";
        statLabel.text = string.Empty;
        for (int i = 1; i <= 3; i++)
        {
            string att = data.GetType().GetField(attrType + i).GetValue(data) as string;
            int val = (int)data.GetType().GetField(attrvalue + i).GetValue(data);
            if (!string.IsNullOrEmpty(att) && val != 0)
            {
                // The first shown bonus has no leading newline, and each later one starts on a new
                // line.
                if (i >= 2)
                {
                    statLabel.text += "\n";
                }
                statLabel.text += CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(att));
                statLabel.text += " + "+ CommonUtil.ConvertValueStringFormat(val, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(att)));
            }
        }

        // A row counts as complete when every non-empty slot is owned. For example, 9 of 9 gets
        // the complete icon and blue-grey text, and 7 of 9 gets grey text reading "desc (7 / 9)".
        // The bracket codes are NGUI colour tags. A row with all ten slots empty also counts as
        // complete, since 0 >= 0.
        if(currCount>=maxcount)
        {
            baseSprName = "icon_guardian_complete";
            statLabel.text = ("[7C9FB2]")+statLabel.text+("[-]");
            titleLabel.text = ("[7C9FB2]") + data.desc + " ("+clearCount+" / "+ maxcount + ")[-]";
        }
        else
        {
            baseSprName = "icon_guardian_normal";
            statLabel.text = ("[808080]") + statLabel.text + ("[-]");
            titleLabel.text = ("[808080]") + data.desc + " (" + clearCount + " / " + maxcount + ")[-]";
        }
        
        

        statusIcon.spriteName = baseSprName;
        statusIcon.MakePixelPerfect();

    }

    /// <summary>
    /// The icon switches to the open sprite before the page is told. If this row was already
    /// selected, the page calls Deselect, which puts baseSprName back.
    /// </summary>
    public void ClickItem()
    {
        statusIcon.spriteName = "icon_guardian_open";
        statusIcon.MakePixelPerfect();
        UIGuardianBookManager.instance.guardianCollectionPage.SelectItem(this);
    }

    public void Deselect()
    {
        statusIcon.spriteName = baseSprName;
        statusIcon.MakePixelPerfect();
    }
}
