/*
 * Drives one month reward slot whose GameObject name is its 1-based day number. Awake finds its
 * child widgets by name, greys the slot out if ConnectRewardData already marks the day claimed,
 * and fills icons and counts from the month attendance table through SetRewardUI. Update polls the
 * same entry each frame to grey the slot out once after a later claim. Slots on days 7, 14, 21 and
 * 28 also carry a bonus item. Its buttons forward the label text and looked-up item to
 * UIConnectReward.ToolTipButtonClick.
 */
using UnityEngine;
using LantaRex;
using VelveVio;

public class UIConnectReward_Month : MonoBehaviour {

    UISprite itemIconSprite;
    UILabel itemCountLabel;
    UILabel dayLabel;

    UISprite bonusItemIconSprite;
    UILabel bonusItemCountLabel;

    GameObject completeObj;

    /// <summary>
    /// Days that hold a bonus item, filled in Awake as multiples of 7: 7, 14, 21, 28.
    /// </summary>
    int[] bonusDayNum;
    /// <summary>
    /// Day parsed from the object's name; it serves both as index + 1 into monthRewardInfoList and
    /// as the table row index.
    /// </summary>
    int myDayName;

    /// <summary>
    /// Set once the claimed look is applied, so Update applies it only once.
    /// </summary>
    bool isSetDone;

    /// <summary>
    /// Items found by SetRewardUI. They stay null when a lookup fails, and the tooltip then ignores
    /// the click.
    /// </summary>
    XML_Item xml_item;
    XML_Item xml_item2;
    void Awake()
    {
        // The object's name must parse to the day number, since every later lookup uses it.
        int.TryParse(this.gameObject.name, out myDayName);
        
        bonusDayNum = new int[4];
        for (int i = 0; i < bonusDayNum.Length; i++)
        {
            bonusDayNum[i] = (i+1) * 7;
        }
        
        // Child widgets are matched by exact name. The bonus widgets are collected only when this
        // slot's name is a bonus day, so on other days they stay null.
        for (int i = 0; i < this.gameObject.transform.childCount; i++)
        {
            if (this.gameObject.transform.GetChild(i).name.Equals("complete"))
            {
                completeObj = this.gameObject.transform.GetChild(i).gameObject;
            }
            if (this.gameObject.transform.GetChild(i).name.Equals("Day_label"))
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
            for (int j = 0; j < bonusDayNum.Length; j++)
            {
                if (this.gameObject.name.Equals(bonusDayNum[j].ToString()))
                {
                    
                    if (this.gameObject.transform.GetChild(i).name.Equals("Bonus_Reward"))
                    {
                        bonusItemIconSprite = this.gameObject.transform.GetChild(i).GetComponent<UISprite>();
                    }

                    if (this.gameObject.transform.GetChild(i).name.Equals("Bonus_Count_label"))
                    {
                        bonusItemCountLabel = this.gameObject.transform.GetChild(i).GetComponent<UILabel>();

                    }
                    break;
                }
            }
            
            

        }

        // Grey (124, 133, 135) marks a claimed slot; the bonus count label is greyed only on bonus
        // days, the only days where it was found.
        if (ConnectRewardData.instance.monthRewardInfoList[myDayName - 1].isClickDone && ConnectRewardData.instance.monthRewardInfoList[myDayName - 1].isRewardDone)
        {
            completeObj.SetActive(true);
            itemCountLabel.color = new Color(124f / 255f, 133f / 255f, 135f / 255f);
            dayLabel.color = new Color(124f / 255f, 133f / 255f, 135f / 255f);
            for (int i = 0; i < bonusDayNum.Length; i++)
            {
                if (this.gameObject.name.Equals(bonusDayNum[i].ToString()))
                {
                    bonusItemCountLabel.color = new Color(124f / 255f, 133f / 255f, 135f / 255f);
                    break;
                }
            }
            isSetDone = true;
        }
        SetRewardUI();
    }

    void Update()
    {
        // Polling catches claims made in UIConnectReward after Awake; isSetDone stops the work
        // from repeating every frame.
        if (ConnectRewardData.instance.monthRewardInfoList[myDayName - 1].isClickDone && ConnectRewardData.instance.monthRewardInfoList[myDayName - 1].isRewardDone && !isSetDone)
        {
            completeObj.SetActive(true);
            itemCountLabel.color = new Color(124f / 255f, 133f / 255f, 135f / 255f);
            dayLabel.color = new Color(124f / 255f, 133f / 255f, 135f / 255f);
            for (int i = 0; i < bonusDayNum.Length; i++)
            {
                if (this.gameObject.name.Equals(bonusDayNum[i].ToString()))
                {
                    bonusItemCountLabel.color = new Color(124f / 255f, 133f / 255f, 135f / 255f);
                    break;
                }
            }
            isSetDone = true;
        }
    }


    public void MonthRewardButtonClick()
    {
        UIConnectReward.instance.//월별 - 보상
            ToolTipButtonClick(myDayName, 1, itemCountLabel.text, xml_item);//Type => 0 = 일(일별), 1= 주(주.월별)
    }

    /// <summary>
    /// Reads bonusItemCountLabel, which is set only on bonus-day slots.
    /// </summary>
    public void MonthBonusRewardButtonClick()
    {
        UIConnectReward.instance.//월별만
            ToolTipButtonClick(myDayName, 1, bonusItemCountLabel.text, xml_item2);//Type => 0 = 일(일별), 1= 주(주.월별)
    }

    /// <summary>
    /// Reads the first tabledata and attendance_month_info entries and finds the row whose index
    /// equals myDayName; if no row exists, it returns without change. An item id missing from
    /// mapItem leaves that icon and count as they were.
    /// </summary>
    public void SetRewardUI()
    {
        XML_GameData_Table xmlGameTable = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        XML_Item_Table itemTable = TableManager.instance.GetTable<XML_Item_Table>() as XML_Item_Table;

        XML_GameData_attendance_month_info rewardInfo = xmlGameTable.tabledata[0].attendance_month_info[0].attendance_month.Find(s => s.index == myDayName);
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

        // The bonus item is filled only when the row's index is a bonus day; for example, row 14
        // fills the bonus widgets from reward_item_index_2 and reward_item_num_2.
        for (int i = 0; i < bonusDayNum.Length; i++)
        {
            if (rewardInfo.index == bonusDayNum[i])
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
}
