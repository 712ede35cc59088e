/*
 * Drives one week reward slot, named by its 1-based day. Awake finds its child widgets by name,
 * greys the slot out if weekRewardInfoList already marks the day claimed, and fills icons and
 * counts from the attendance_week table. Update polls the entry to apply the claimed look once
 * after a later claim. Only the slot named "7" has a bonus item, shown from the row's second
 * reward fields. Both buttons forward the label text and the looked-up item to
 * UIConnectReward.ToolTipButtonClick.
 */
using UnityEngine;
using LantaRex;
using VelveVio;

public class UIConnectReward_Week : MonoBehaviour {

    UISprite itemIconSprite;
    UILabel itemCountLabel;
    UILabel dayLabel;

    UISprite bonusItemIconSprite;
    UILabel bonusItemCountLabel;

    GameObject completeObj;

    int myDayName;

    bool isSetDone;

    XML_Item xml_item;
    XML_Item xml_item2;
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
        

        // This pass reassigns completeObj as well, so the last child named complete is the one
        // kept.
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

            // Bonus widgets are looked up only on slot 7, so on every other slot they stay null.
            if (this.gameObject.name.Equals("7"))
            {
                if (this.gameObject.transform.GetChild(i).name.Equals("Bonus_Reward"))
                {
                    bonusItemIconSprite = this.gameObject.transform.GetChild(i).GetComponent<UISprite>();
                }

                if (this.gameObject.transform.GetChild(i).name.Equals("Bonus_Count_label"))
                {
                    bonusItemCountLabel = this.gameObject.transform.GetChild(i).GetComponent<UILabel>();

                }
            }
           

        }

        // myDayName - 1 indexes the shared week list. Grey (124, 133, 135) marks a claimed day,
        // and on slot 7 the bonus count greys too.
        if (ConnectRewardData.instance.weekRewardInfoList[myDayName - 1].isClickDone && ConnectRewardData.instance.weekRewardInfoList[myDayName - 1].isRewardDone)
        {
            completeObj.SetActive(true);
            itemCountLabel.color = new Color(124f / 255f, 133f / 255f, 135f / 255f);
            dayLabel.color = new Color(124f / 255f, 133f / 255f, 135f / 255f);

            if (this.gameObject.name.Equals("7"))
            {
                bonusItemCountLabel.color = new Color(124f / 255f, 133f / 255f, 135f / 255f);
            }
            isSetDone = true;
        }
        SetRewardUI();
    }

    void Update()
    {
        // Polling catches claims made after Awake; isSetDone limits the change to a single
        // application.
        if (ConnectRewardData.instance.weekRewardInfoList[myDayName - 1].isClickDone && ConnectRewardData.instance.weekRewardInfoList[myDayName - 1].isRewardDone && !isSetDone)
        {
            completeObj.SetActive(true);
            itemCountLabel.color = new Color(124f / 255f, 133f / 255f, 135f / 255f);
            dayLabel.color = new Color(124f / 255f, 133f / 255f, 135f / 255f);
            if (this.gameObject.name.Equals("7"))
            {
                bonusItemCountLabel.color = new Color(124f / 255f, 133f / 255f, 135f / 255f);
            }
            isSetDone = true;
        }
    }


    public void WeekRewardButtonClick()
    {
        UIConnectReward.instance.//주 요일의 보상//type => 0 = 일(일별), 1= 주(주.월별)
          ToolTipButtonClick(myDayName, 1, itemCountLabel.text, xml_item);
    }

    /// <summary>
    /// Reads bonusItemCountLabel, which is set only on slot 7.
    /// </summary>
    public void WeekBonusRewardButtonClick()
    {
        UIConnectReward.instance.//주 보너스
           ToolTipButtonClick(myDayName, 1, bonusItemCountLabel.text, xml_item2);
    }


    /// <summary>
    /// Finds the attendance_week row with index myDayName in the first table entry. No row leaves
    /// the slot unchanged; an unknown item id leaves the matching widgets untouched and its xml
    /// item null.
    /// </summary>
    public void SetRewardUI()
    {
        XML_GameData_Table xmlGameTable = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        XML_Item_Table itemTable = TableManager.instance.GetTable<XML_Item_Table>() as XML_Item_Table;

        XML_GameData_attendance_week_info rewardInfo = xmlGameTable.tabledata[0].attendance_week_info[0].attendance_week.Find(s => s.index == myDayName);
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

        // Row 7 also fills the bonus widgets from reward_item_index_2 and reward_item_num_2.
        if (rewardInfo.index == 7)
        {
            if (itemTable.mapItem.TryGetValue(rewardInfo.reward_item_index_2, out xml_item2))
            {
                bonusItemIconSprite.atlas = UIGame.instance.GetAtlas(xml_item2.atlas);
                bonusItemIconSprite.spriteName = xml_item2.itemicon;
                bonusItemCountLabel.text = CommonUtil.ConvertValueStringFormat(rewardInfo.reward_item_num_2, STRINGFORMATTYPE.NUMBERING);
            }
        }
    }
}
