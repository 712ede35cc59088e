/*
 * Runs the achievement window. Awake reads the achievement table, keeps only entries with maintype
 * 1 and groups them by category into UIAchievementData records filled from
 * ClientAchievementManager. It also sums each tab's claimed and maximum steps and builds one grade
 * item per level-up row. Tab 0 (GRADE) shows the grade strip and level bar, while other tabs reuse
 * a pool of list items moved between ListGrid and hideObj. RefreshData, CatergoryNewInfo and
 * RefresgGradelevel update single entries, tab new-markers and tab counts as state changes.
 */
using UnityEngine;
using System.Collections.Generic;
using VelveVio;
using LantaRex;

public class UIAchievement : MonoBehaviour
{
    private static UIAchievement _instance = null;
    public static UIAchievement instance { get { return _instance; } }

    public UIGrid               ListGrid;
    public UIGrid               GradeGrid;
    public GameObject           hideObj;

    public GameObject           ListObj;
    public GameObject           GradeObj;

    public UISprite             gradeBar;
    public UILabel              expLabel;

    /// <summary>
    /// categoryTabs is indexed by (int)category, so this order must match the tab array; GRADE is
    /// 0.
    /// </summary>
    public enum ACHIEVEMENT_CATEGORY
    {
        GRADE,
        COMBAT,
        ADVENTURE,
        CHARACTER,
        ITEM,
        SOCIAL,
        SPEND,
    };

    /// <summary>
    /// The number of items shown for the current tab; AllRequest walks only that many.
    /// </summary>
    private int currListSize;
    public UITabBase[] categoryTabs;
    int currCategory;

    /// <summary>
    /// Setting index reloads progress from ClientAchievementManager, so assigning the same index
    /// again refreshes it. An index the manager lacks reads as step 1 with no progress.
    /// </summary>
    public class UIAchievementData
    {
        int _index;
        public int index {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
                AchievementData data;
                if(MonoSingleton<ClientAchievementManager>.instance.AchievementList.TryGetValue(index, out data))
                {
                    step = data.step;
                    count = data.Value;
                    isComplete = data.isComplete;
                    isReward = data.isReward;
                }
                else
                {
                    step = 1;
                    count = 0;
                    isComplete = false;
                    isReward = false;
                }
            }
        }
        public int step;
        public int count;
        public bool isComplete;
        public bool isReward;
    }
    Dictionary<ACHIEVEMENT_CATEGORY, List<UIAchievementData>> uiAchievementDataList = new Dictionary<ACHIEVEMENT_CATEGORY, List<UIAchievementData>>();
    List<UIAchievementGradeItem> gradeItemList = new List<UIAchievementGradeItem>();

    /// <summary>
    /// A pool of list items that grows but is never destroyed; surplus items are parked under
    /// hideObj.
    /// </summary>
    public List<UIAchievementListItem> uiActItemList = new List<UIAchievementListItem>();

    void Awake()
    {
        _instance = this;

        for (int i = 0; i < categoryTabs.Length; i++)
        {
            categoryTabs[i].NonActive();
        }

        XML_Achievement_Table Table = TableManager.instance.GetTable<XML_Achievement_Table>() as XML_Achievement_Table;

        for (int i = 0; i < Table.achievement.Count; i++)
        {
            if (Table.achievement[i].maintype != 1)
                continue;

            UIAchievementData tmpUIData = new UIAchievementData();
            tmpUIData.index = Table.achievement[i].index;

            ACHIEVEMENT_CATEGORY tmpUIDataCategory = GetCategory(Table.achievement[i].category_type);

            List<UIAchievementData> findList = null;
            if(!uiAchievementDataList.TryGetValue(tmpUIDataCategory, out findList))
            {
                findList = new List<UIAchievementData>();
                uiAchievementDataList.Add(tmpUIDataCategory, findList);
            }
            findList.Add(tmpUIData);

            UIAchieveTab categoryTabTmp = categoryTabs[(int)tmpUIDataCategory] as UIAchieveTab;

            // MaxCount sums max_step, and currCount counts claimed steps. Example with max_step 5:
            // step 3 adds 2, step 5 rewarded adds 5, and step 5 unrewarded adds 4.
            categoryTabTmp.MaxCount += Table.achievement[i].max_step;

            if (tmpUIData.step == Table.achievement[i].max_step)
            {
                if (tmpUIData.isReward)
                {
                    categoryTabTmp.currCount += tmpUIData.step;
                }
                else
                {
                    categoryTabTmp.currCount += tmpUIData.step - 1;
                }
            }
            else
            {
                categoryTabTmp.currCount += tmpUIData.step - 1;
            }

            // An achievement that is complete but unclaimed raises its tab's new counter.
            if (tmpUIData.isComplete && !tmpUIData.isReward)
            {
                CatergoryNewInfo(tmpUIDataCategory, true);
            }
        }

        RefreshGrade();

        XML_GameData_Table GradeTable = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        
        List<LantaRex.XML_GameData_achievement_levelup_info> gradeLevelInfo = GradeTable.tabledata[0].achievement_levelup_info[0].achievement_levelup;

        GameObject gradePrefab = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIAchievementGradeItem") as GameObject;
        for (int i = 0; i < gradeLevelInfo.Count; i++)
        {
            GameObject gradeObj = GameObject.Instantiate(gradePrefab);
            gradeObj.transform.parent = GradeGrid.transform;
            CommonUtil.InitTransform(gradeObj.transform);
            UIAchievementGradeItem gradeItem = gradeObj.GetComponent<UIAchievementGradeItem>();
            gradeItem.SetInfo(gradeLevelInfo[i]);

            gradeItemList.Add(gradeItem);
        }

        UIAchieveTab categoryGradeTabTmp = categoryTabs[(int)ACHIEVEMENT_CATEGORY.GRADE] as UIAchieveTab;
        // Grade tab progress is the current achievement level out of the number of level-up rows.
        categoryGradeTabTmp.currCount = ObjectManager.instance.playerData.achievement_level;
        categoryGradeTabTmp.MaxCount = gradeLevelInfo.Count;
        categoryGradeTabTmp.SetProgressBar();

        GradeGrid.Reposition();

        GradeGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    void OnEnable()
    {
        for (int i = 0; i < categoryTabs.Length; i++)
        {
            UIAchieveTab categoryTabTmp = categoryTabs[i] as UIAchieveTab;
            categoryTabTmp.SetProgressBar();
        }

        // Each opening resets the window to the GRADE tab.
        currCategory = 0;
        categoryTabs[currCategory].Active();

        SetGradeList();
    }

    /// <summary>
    /// Any unknown category string maps to GRADE.
    /// </summary>
    public ACHIEVEMENT_CATEGORY GetCategory(string act_type)
    {
        ACHIEVEMENT_CATEGORY retVal;

        switch (act_type)
        {
            case "act_combat":
                retVal = ACHIEVEMENT_CATEGORY.COMBAT;
                break;

            case "act_adventure":
                retVal = ACHIEVEMENT_CATEGORY.ADVENTURE;
                break;

            case "act_character":
                retVal = ACHIEVEMENT_CATEGORY.CHARACTER;
                break;

            case "act_item":
                retVal = ACHIEVEMENT_CATEGORY.ITEM;
                break;

            case "act_social":
                retVal = ACHIEVEMENT_CATEGORY.SOCIAL;
                break;

            case "act_spend":
                retVal = ACHIEVEMENT_CATEGORY.SPEND;
                break;
            default:
                retVal = ACHIEVEMENT_CATEGORY.GRADE;
                break;
        }

        return retVal;
    }

    public void ChangeTab(string name)
    {
        // The tab name must be its category index as a number string; int.Parse throws otherwise.
        int clickedCategory = int.Parse(name);

        if (currCategory == clickedCategory)
            return;

        categoryTabs[currCategory].Toggle();
        currCategory = clickedCategory;
        categoryTabs[currCategory].Toggle();

        if (currCategory != 0)
        { 
            SetList();
        }
        else
        {
            SetGradeList();
        }
    }

    /// <summary>
    /// Parks every list item under hideObj. From level 3 up, the strip is shifted 300 units per
    /// level, so level 4 gives x -900 and clip offset 900. Moving the transform and clipOffset in
    /// opposite directions keeps the clip area over the same content while scrolling it.
    /// </summary>
    public void SetGradeList()
    {
        RefreshGrade();

        GradeObj.SetActive(true);
        ListObj.SetActive(false);

        for (int i = 0; i < uiActItemList.Count; i++)
        {
            uiActItemList[i].transform.parent = hideObj.transform;
        }

        UIScrollView gradeScrollView = GradeGrid.transform.parent.GetComponent<UIScrollView>();

        if (ObjectManager.instance.playerData.achievement_level >= 3)
        {
            gradeScrollView.transform.localPosition = new Vector3(-300 * (ObjectManager.instance.playerData.achievement_level - 1), 0, 0);
            gradeScrollView.panel.clipOffset = new Vector2(300 * (ObjectManager.instance.playerData.achievement_level - 1), 0);
        }
        else
        {
            gradeScrollView.ResetPosition();
        }
        
    }

    /// <summary>
    /// Sizes the pool to the tab's list. For example, 8 entries with 5 items creates 3 more, and 3
    /// entries with 5 items parks the last 2. Then the first list.Count items are moved under
    /// ListGrid and filled. A category with no entries gives an empty list, which hides all items.
    /// </summary>
    public void SetList()
    {
        GradeObj.SetActive(false);
        ListObj.SetActive(true);

        List<UIAchievementData> list = null;
        if (!uiAchievementDataList.TryGetValue((ACHIEVEMENT_CATEGORY)currCategory, out list))
        {
            list = new List<UIAchievementData>();
        }

        int listSize = list.Count;
        int gridSize = uiActItemList.Count;

        int diffSize = listSize - gridSize;

        // 부족 한 경우에 추가 생성
        if (diffSize >= 0) 
        {
            GameObject prefab = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIAchieveListItem") as GameObject;
            for (int i = 0; i < diffSize; i++)
            {
                GameObject gradeObj = GameObject.Instantiate(prefab);
                gradeObj.transform.parent = ListGrid.transform;
                CommonUtil.InitTransform(gradeObj.transform);
                uiActItemList.Add(gradeObj.GetComponent<UIAchievementListItem>());
            }
        }
        else // 넘치는 경우에 hide
        {
            for(int i = 0; i < Mathf.Abs(diffSize); i++)
            {
                uiActItemList[uiActItemList.Count-(i+1)].transform.parent = hideObj.transform;
            }
        }
        
        currListSize = list.Count;
        for (int i = 0; i < list.Count; i++)
        {
            uiActItemList[i].transform.parent = ListGrid.transform;
            uiActItemList[i].SetData(list[i]);
        }

        ListGrid.Reposition();

        ListGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    public void RefreshGrade()
    {
        // The next level's row is found by index equal to level+1; at the top level no row exists,
        // so both values are 0.
        int nextLevel = ObjectManager.instance.playerData.achievement_level + 1;

        XML_GameData_Table GradeTable = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        XML_GameData_achievement_levelup_info nextLevelInfo = GradeTable.tabledata[0].achievement_levelup_info[0].achievement_levelup.Find(s => s.index == nextLevel);

        int maxExp = 0;
        int currExp = 0;
        if (nextLevelInfo != null)
        {
            maxExp = nextLevelInfo.exp;
            
            currExp = ObjectManager.instance.playerData.achievement_exp;
        }
        else
        {
            maxExp = 0;  
            currExp = 0;
        }

        // With no next level both values are 0, so the rate is kept at 0 instead of dividing.
        float expRate = maxExp > 0 ? (float)currExp / maxExp : 0f;
        gradeBar.fillAmount = expRate;

        expLabel.text = "Lv." + ObjectManager.instance.playerData.achievement_level + " " +
            CommonUtil.ConvertValueStringFormat(currExp, STRINGFORMATTYPE.NUMBERING) + " / " + CommonUtil.ConvertValueStringFormat(maxExp, STRINGFORMATTYPE.NUMBERING) +
            "(" + CommonUtil.ConvertValueStringFormat(expRate * 10000, STRINGFORMATTYPE.PER) + ")";
    }

    /// <summary>
    /// Acts only when the current tab is this achievement's category. refreshType 1 sets the tab's
    /// new marker. refreshType 2 clears one new count and adds one claimed step to the tab.
    /// refreshType 0 only refreshes the item.
    /// </summary>
    public void RefreshData(int index, byte refreshType = 0)
    {
        if (currCategory == (int)ACHIEVEMENT_CATEGORY.GRADE)
            return;

        // 현재 리스트와 일치하는지 체크하여 일치하면 갱신
        XML_Achievement_Table Table = TableManager.instance.GetTable<XML_Achievement_Table>() as XML_Achievement_Table;
        XML_Achievement achievement = Table.achievement.Find(s => s.index == index);

        if (achievement == null)
            return;

        ACHIEVEMENT_CATEGORY achievementCategory = GetCategory(achievement.category_type);

        if (currCategory != (int)achievementCategory)
            return;

        List<UIAchievementData> list = null;
        if (!uiAchievementDataList.TryGetValue(achievementCategory, out list))
        {
            return;
        }

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].index == index)
            {
                // Reassigning the same index makes the setter reload the entry's progress.
                list[i].index = index;
                // Looks up the pooled item currently showing this index and redraws it.
                uiActItemList.Find(s => s.uiachieveData.index == index).SetData(list[i]);
                break;
            }
        }
        
        if (refreshType == 1)
        {
            CatergoryNewInfo(achievementCategory, true);
        }
        else if (refreshType == 2)
        {
            CatergoryNewInfo(achievementCategory, false);

            UIAchieveTab categoryTabTmp = categoryTabs[(int)achievementCategory] as UIAchieveTab;
            categoryTabTmp.currCount++;
            categoryTabTmp.SetProgressBar();
        }
    }

    /// <summary>
    /// Claims every shown item that is complete but unrewarded, then shows message 6202 if none was
    /// found or 15 otherwise.
    /// </summary>
    public void AllRequest()
    {
        bool isRequest = false;
        for (int i = 0; i < currListSize; i++)
        {
            if(uiActItemList[i].uiachieveData.isComplete && !uiActItemList[i].uiachieveData.isReward)
            {
                uiActItemList[i].OnClickItem(true);
                isRequest = true;
            }
        }

        if(!isRequest)
        {
            CommonUtil.OpenWarningMsg(6202, false); // 보상을 받을 수 있는 업적이 없습니다.
        }
        else
        {
            CommonUtil.OpenWarningMsg(15, false); // 보상이 완료 되었습니다.
        }
    }

    /// <summary>
    /// The counter is floored at 0, and the tab's "new" child is shown while it is above 0.
    /// </summary>
    public void CatergoryNewInfo(ACHIEVEMENT_CATEGORY categoryNum, bool check)
    {   
        UIAchieveTab categoryTabTmp = categoryTabs[(int)categoryNum] as UIAchieveTab;

        if (check)
        {
            categoryTabTmp.NewInfoCount++;
        }
        else
        {
            categoryTabTmp.NewInfoCount--;

            if (categoryTabTmp.NewInfoCount < 0)
                categoryTabTmp.NewInfoCount = 0;
        }

        Transform newTransform = CommonUtil.FindChild(categoryTabs[(int)categoryNum].transform, "new");

        if (newTransform != null)
        {
            if (categoryTabTmp.NewInfoCount > 0)
            {
                newTransform.gameObject.SetActive(true);
            }
            else
            {
                newTransform.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Highlights only the grade item for the current level, then refreshes the bar and the grade
    /// tab's count.
    /// </summary>
    public void RefresgGradelevel()
    {
        for (int i = 0; i < gradeItemList.Count; i++)
        {
            gradeItemList[i].activeSpr.gameObject.SetActive(false);

            if(gradeItemList[i].infoLevel == ObjectManager.instance.playerData.achievement_level)
            {
                gradeItemList[i].activeSpr.gameObject.SetActive(true);
            }
        }

        RefreshGrade();

        UIAchieveTab categoryTabTmp = categoryTabs[(int)ACHIEVEMENT_CATEGORY.GRADE] as UIAchieveTab;
        categoryTabTmp.currCount = ObjectManager.instance.playerData.achievement_level;
        categoryTabTmp.SetProgressBar();
    }

    void OnDestroy()
    {
        // When the window is destroyed, UIGame rechecks achievements.
        UIGame.instance.AchieveCheck();
    }
}
