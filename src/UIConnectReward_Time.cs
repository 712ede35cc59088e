/*
 * Drives one slot of the day reward tab, named by its 1-based position. Awake finds the child
 * widgets by name, greys the slot out when dayRewardInfoList already marks it claimed, and fills
 * its icon and count from the attendance_keep_connection table. Update polls the same entry to
 * apply the claimed look once after a later claim. Its button passes the count text and item to
 * UIConnectReward.ToolTipButtonClick with type 0.
 */
using UnityEngine;
using LantaRex;
using VelveVio;

public class UIConnectReward_Time : MonoBehaviour {

    UISprite itemIconSprite;
    UILabel itemCountLabel;
    UILabel dayLabel;

    GameObject completeObj;

    int myDayName;

    bool isSetDone;

    XML_Item xml_item;

    void Awake()
    {
        int.TryParse(this.gameObject.name, out myDayName);

        for (int i = 0; i < this.gameObject.transform.childCount; i++)
        {
            if (this.gameObject.transform.GetChild(i).name.Equals("complete"))
            {
                completeObj = this.gameObject.transform.GetChild(i).gameObject;
                break;
            }
        }
        

        // This pass also assigns completeObj, so if more than one child is named complete, the
        // last one found is kept.
        for (int i = 0; i < this.gameObject.transform.childCount; i++)
        {
            if (this.gameObject.transform.GetChild(i).name.Equals("complete"))
            {
                completeObj = this.gameObject.transform.GetChild(i).gameObject;
            }
            if (this.gameObject.transform.GetChild(i).name.Equals("Label"))
            {
                dayLabel = this.gameObject.transform.GetChild(i).GetComponent<UILabel>();
            }

            if (this.gameObject.transform.GetChild(i).name.Equals("Reward"))
            {
                itemIconSprite = this.gameObject.transform.GetChild(i).GetComponent<UISprite>();
            }

            if (this.gameObject.transform.GetChild(i).name.Equals("Count_label"))
            {
                itemCountLabel = this.gameObject.transform.GetChild(i).GetComponent<UILabel>();
            }

        }

        // myDayName - 1 indexes the shared list, so the object's name must be a number from 1 up
        // to the list's count.
        if (ConnectRewardData.instance.dayRewardInfoList[myDayName - 1].isClickDone && ConnectRewardData.instance.dayRewardInfoList[myDayName - 1].isRewardDone)
        {
            completeObj.SetActive(true);
            itemCountLabel.color = new Color(124f / 255f, 133f / 255f, 135f / 255f);
            dayLabel.color = new Color(124f / 255f, 133f / 255f, 135f / 255f);
            isSetDone = true;
        }

        SetRewardUI();
    }

    void Update()
    {
        // isSetDone keeps the claimed look from being re-applied every frame.
        if (ConnectRewardData.instance.dayRewardInfoList[myDayName - 1].isClickDone && ConnectRewardData.instance.dayRewardInfoList[myDayName - 1].isRewardDone && !isSetDone)
        {
            completeObj.SetActive(true);
            itemCountLabel.color = new Color(124f / 255f, 133f / 255f, 135f / 255f);
            dayLabel.color = new Color(124f / 255f, 133f / 255f, 135f / 255f);
            isSetDone = true;
        }
    }



    public void TimeRewardButtonClick()
    {
        UIConnectReward.instance.//일별 - 보상
            ToolTipButtonClick(myDayName, 0, itemCountLabel.text, xml_item);//Type => 0 = 일(일별), 1= 주(주.월별)
    }

    /// <summary>
    /// Returns without change if no row matches myDayName. xml_item stays null when the item id is
    /// missing from mapItem, and the tooltip then ignores the click.
    /// </summary>
    public void SetRewardUI()
    {
        XML_GameData_Table xmlGameTable = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        XML_Item_Table itemTable = TableManager.instance.GetTable<XML_Item_Table>() as XML_Item_Table;

        XML_GameData_attendance_keep_connection_info rewardInfo = xmlGameTable.tabledata[0].attendance_keep_connection_info[0].attendance_keep_connection.Find(s => s.index == myDayName);
        if (rewardInfo == null)
        {
            return;
        }

        if (itemTable.mapItem.TryGetValue(rewardInfo.reward_item_index_1, out xml_item))
        {
            itemIconSprite.atlas = UIGame.instance.GetAtlas(xml_item.atlas);
            itemIconSprite.spriteName = xml_item.itemicon;
            itemCountLabel.text = CommonUtil.ConvertValueStringFormat(rewardInfo.reward_item_num_1, STRINGFORMATTYPE.NUMBERING);
        }
    }
}
