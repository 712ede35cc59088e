using UnityEngine;
using MiroZa;
using LantaRex;
using System.Collections.Generic;

/// <summary>
/// Achievement window for the daily, weekly and monthly tabs; data is grouped by main type and item
/// rows are pooled and reused across tabs.
/// </summary>
public class UIQuestSubMenu : MonoBehaviour
{
	//--------------------------------------------
	//퀘스트 컨텐츠 항목 항목 갯수.
	public UIGrid ListGrid;
	//UI 업적 진행도UI.
	public UILabel progressLabel;
	//업적 진행도바.
	public UISprite progressBar;
	//업적 항목 리스트.
	public List<UIAchievementListItem> uiItemList = new List<UIAchievementListItem>();
	//업적 데이터 리스트.
	Dictionary<byte, List<UIAchievement.UIAchievementData>> uiAchievementDataList = new Dictionary<byte, List<UIAchievement.UIAchievementData>>();
	public GameObject hideObj;
	private int currListSize;
	//--------------------------------------------
	//퀘스트 완료시 보상 정보 ( 완료 버튼 옆 보상 정보).
	public UIPopupItemIcon clearItemIcon;
	//완료시 보상과 항목 완료를 몇 개를 하면 보상하는 정보 해당.
	public UILabel clearLabel;
	//현재 선택한 항목 상위 타입 정보.
	private byte currType;
	//클리어 할 수 있는 항목의 최대값.
	private int ClearMaxCount;
	//현재 클리어 한 항목 수.
	private int currClearCount;
	//----------------------------------------------
	private static UIQuestSubMenu _instance = null;
	public static UIQuestSubMenu instance
	{
		get
		{
			return _instance;
		}
	}
	void Awake()
	{
		_instance = this;
	}
	/// <summary>
	/// Builds the per-type lists from the achievement table, skipping main type 1; calling it again
	/// rebuilds the lists from scratch.
	/// </summary>
	public void DataLoading()
	{
		uiAchievementDataList.Clear();
		XML_Achievement_Table xml_at = MonoSingleton<TableManager>.instance.GetTable<XML_Achievement_Table>() as XML_Achievement_Table;
		for (int i = 0; i < xml_at.achievement.Count; ++i)
		{
			if (xml_at.achievement[i].maintype == 1)
			{
				continue;
			}
			UIAchievement.UIAchievementData data = new UIAchievement.UIAchievementData();
			data.index = xml_at.achievement[i].index;
			// A freshly built entry only has its index set, so this check reads whatever state
			// UIAchievementData derives from that index.
			if (data.isComplete && !data.isReward)
			{
				NewinfoCountSet(xml_at.achievement[i].maintype, true);
			}
			List<UIAchievement.UIAchievementData> tempList = null;
			if (!uiAchievementDataList.TryGetValue(xml_at.achievement[i].maintype, out tempList))
			{
				tempList = new List<UIAchievement.UIAchievementData>();
				uiAchievementDataList.Add(xml_at.achievement[i].maintype, tempList);
			}
			tempList.Add(data);
		}
	}
	public void LoadList()
	{
		List<UIAchievement.UIAchievementData> tempList = null;
		// Tab 0 is the quest tab, so achievement tab N maps to main type N+1 (tab 1 is main type
		// 2).
		currType = (byte)(UIQuestTop.instance.currTypeTab + 1);
		if (!uiAchievementDataList.TryGetValue(currType, out tempList))
		{
			return;
		}

		// Rows are pooled: a positive difference instantiates new rows, a negative one parks the
		// surplus under hideObj instead of destroying it.
		int addCount = tempList.Count - uiItemList.Count;
		if (addCount >= 0)
		{
			GameObject prefabItem = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIQuestSubItem") as GameObject;
			for (int i = 0; i < addCount; ++i)
			{
				GameObject obj = Instantiate(prefabItem) as GameObject;
				obj.transform.parent = ListGrid.transform;
				CommonUtil.InitTransform(obj.transform);
				uiItemList.Add(obj.GetComponent<UIAchievementListItem>());
			}
		}
		else
		{
			for (int i = 0; i < Mathf.Abs(addCount); ++i)
			{
				// Parks rows from the end of the pool, e.g. 8 rows for 5 entries moves rows 7, 6
				// and 5 to hideObj.
				uiItemList[uiItemList.Count - 1 - i].transform.parent = hideObj.transform;
			}
		}
		// Bounds later loops to the rows in use, because the pool can hold more rows than the
		// current tab has entries.
		currListSize = tempList.Count;
		//**********************
		//추가 보상 업적 처리.
		ClearMaxCount = 0;
		currClearCount = 0;                                       //초기화.
		//수치값 읽어옴.
		XML_GameData_Table tbl = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
		// The bonus-reward values for all three periods live in one constant row; value_1..9 map
		// to item, count and required clears per period as the switch shows.
		XML_GameData_general_const_value constVal = tbl.tabledata[0].general_const_value[0].const_value.Find(s => s.const_type == "gct_general_2");
		ItemData item_data = new ItemData();
		//현재 타입에 해당하는 수치값 설정.
		switch ((ACHIEVEMENT_MAIN_TYPE)currType)
		{
			case ACHIEVEMENT_MAIN_TYPE.AMT_DAILY: //일간 업적에 해당하는 경우.
				ClearMaxCount = constVal.value_7; //클리어 업적 횟수.
				item_data.index = constVal.value_1; //아이템 인덱스.
				item_data.itemCount = constVal.value_2; //아이템 갯수.
				clearLabel.text = "일일 업적 모두 완료 시 추가 보상 획득 가능"; //문구.
				break;
			case ACHIEVEMENT_MAIN_TYPE.AMT_WEEKLY: //주간 업적에 해당되는 경우.
				ClearMaxCount = constVal.value_8;
				item_data.index = constVal.value_3;
				item_data.itemCount = constVal.value_4;
				clearLabel.text = "주간 업적 모두 완료 시 추가 보상 획득 가능";
				break;
			case ACHIEVEMENT_MAIN_TYPE.AMT_MONTHLY: //월간 업적에 해당하는 경우.
				ClearMaxCount = constVal.value_9;
				item_data.index = constVal.value_5;
				item_data.itemCount = constVal.value_6;
				clearLabel.text = "월간 업적 모두 완료 시 추가 보상 획득 가능";
				break;
		}
		clearItemIcon.SetIcon(item_data);
		//모든 목록 UI 정보 지정.
		for (int i = 0; i < tempList.Count; ++i)
		{
			// Re-parents each used row under the grid, since an earlier tab may have moved it to
			// hideObj.
			uiItemList[i].transform.parent = ListGrid.transform;
			uiItemList[i].SetData(tempList[i]);
			if (tempList[i].isReward)
			{
				++currClearCount;
			}
		}
		//진행도 보여주기.
		progressLabel.text = "진행도 " + currClearCount + " / " + ClearMaxCount;
		// ClearMaxCount comes from table data; if it is 0 the division gives NaN or infinity for
		// the fill.
		progressBar.fillAmount = (float)currClearCount / (float)ClearMaxCount;
		ListGrid.Reposition();
		ListGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}
	/// <summary>
	/// Claims every completed but unclaimed row in the current tab, one request per row.
	/// </summary>
	public void OnClickAllRequest() //모두 획득 버튼 누를 시.
	{
		bool find = false;
		for (int i = 0; i < currListSize; ++i)
		{
			if (uiItemList[i].uiachieveData.isComplete && !uiItemList[i].uiachieveData.isReward)
			{
				uiItemList[i].OnClickItem(true);
				find = true;
			}
		}
		if (!find) //보상을 획득할 목록이 없는 경우.
		{
			//"수령 가능한 보상이 없습니다."
			CommonUtil.OpenWarningMsg(6202);
		}
		else
		{
			//보상 획득 중.
			CommonUtil.OpenWarningMsg(15);
		}
	}
	/// <summary>
	/// The local count check gates the request, and the per-period received flag on playerData
	/// prevents claiming twice.
	/// </summary>
	public void OnClickClearRequest() //추가 보상 수령 버튼 누를 시.
	{
		//클리어에 필요한 횟수를 충족하는 경우.
		if (currClearCount >= ClearMaxCount)
		{
			int currAllSize;
			List<UIAchievement.UIAchievementData> tempList = null;
			if (!uiAchievementDataList.TryGetValue(currType, out tempList))
			{
				//"추가 보상을 수령 가능한 상태가 아닙니다."
				CommonUtil.OpenWarningMsg(6203);
				return;
			}
			currAllSize = tempList.Count;

			//업적 타입에 따른 처리.
			switch ((ACHIEVEMENT_MAIN_TYPE)currType)
			{
				case ACHIEVEMENT_MAIN_TYPE.AMT_DAILY:
					if (ObjectManager.instance.playerData.achievement_reward_daily_all_receive == 0)
						Network_Send.Instance.C2G_Achievement_Daily_All_Complete((byte)currClearCount, (byte)currAllSize);
					else
						CommonUtil.OpenWarningMsg(6203); //추가 보상을 수령 가능한 상태가 아닙니다..
					break;
				case ACHIEVEMENT_MAIN_TYPE.AMT_WEEKLY:
					if (ObjectManager.instance.playerData.achievement_reward_weekly_all_receive == 0)
						Network_Send.Instance.C2G_Achievement_Weekly_All_Complete((byte)currClearCount, (byte)currAllSize);
					else
						CommonUtil.OpenWarningMsg(6203);
					break;
				case ACHIEVEMENT_MAIN_TYPE.AMT_MONTHLY:
					if (ObjectManager.instance.playerData.achievement_reward_monthly_all_receive == 0)
						Network_Send.Instance.C2G_Achievement_Monthly_All_Complete((byte)currClearCount, (byte)currAllSize);
					else
						CommonUtil.OpenWarningMsg(6203);
					break;
			}
		}
		else
		{
			//"추가 보상을 수령 가능한 상태가 아닙니다."
			CommonUtil.OpenWarningMsg(6203);
		}
	}
	/// <summary>
	/// Updates one achievement after a server message; refreshType RECV raises the new-marker
	/// count, any other nonzero value lowers it, and 0 leaves it unchanged.
	/// </summary>
	public void RefreshData(int index, byte refreshType = 0) //업적 정보 갱신.
	{
		XML_Achievement_Table xml_at = MonoSingleton<TableManager>.instance.GetTable<XML_Achievement_Table>() as XML_Achievement_Table;
		XML_Achievement temp = xml_at.achievement.Find(s => s.index == index);
		if (temp == null)
		{
			return;
		}
		List<UIAchievement.UIAchievementData> dataList = null;
		if (uiAchievementDataList.TryGetValue(temp.maintype, out dataList))
		{
			UIAchievement.UIAchievementData uiData = dataList.Find(s => s.index == index);
			if (uiData == null)
			{
				return;
			}
			uiData.index = index;
			if (temp.maintype == currType)
			{
				// Assumes a visible row with this index exists when the type matches the current
				// tab; Find returning null would throw here.
				uiItemList.Find(s => s.uiachieveData.index == index).SetData(uiData);
				if (uiData.isReward)
				{
					// Counts up once per call with isReward set, so a repeated refresh for the
					// same index advances progress again.
					++currClearCount;
					progressLabel.text = "진행도 " + currClearCount + " / " + ClearMaxCount;
					progressBar.fillAmount = (float)currClearCount / (float)ClearMaxCount;
				}
			}
		}
		if (refreshType == (int)UIItem_Quest.UIQuestRefreshType.RECV)
		{
			//새로운 정보 카운트 증가.
			NewinfoCountSet(temp.maintype, true);
		}
		else if (refreshType != 0)
		{
			//새로운 정보 카운트 감소.
			NewinfoCountSet(temp.maintype, false);
		}
		NewinfoAllCheck();
	}
	/// <summary>
	/// Adjusts a tab's new-item count and its "new" marker, then clears the menu's quest marker
	/// when no tab shows one.
	/// </summary>
	void NewinfoCountSet(byte type, bool check)
	{
		// Main type N sits at typeTab[N-1], the reverse of the mapping in LoadList.
		UIAchieveTab tab = UIQuestTop.instance.typeTab[type - 1] as UIAchieveTab;
		//새로운 정보 카운트 증가.
		if (check)
		{
			++tab.NewInfoCount;
		}
		else
		{
			--tab.NewInfoCount;
		}
		//업적 카테고리 탭 표시.
		Transform renewInfoObj = CommonUtil.FindChild(tab.transform, "new");
		if (renewInfoObj != null)
		{
			if (tab.NewInfoCount > 0)
			{
				renewInfoObj.gameObject.SetActive(true);
			}
			else
			{
				renewInfoObj.gameObject.SetActive(false);
			}
		}
		bool find = false;
		//퀘스트 new 표시.
		for (int i = 0; i < UIQuestTop.instance.typeTab.Length; ++i)
		{
			renewInfoObj = CommonUtil.FindChild(UIQuestTop.instance.typeTab[i].transform, "new");
			if (renewInfoObj != null && renewInfoObj.gameObject.activeSelf)
			{
				find = true;
				break;
			}
		}
		if (!find)
		{
			//퀘스트 할 새로운 정보가 없으므로 끔.
			UIGame.instance.UIMenuNewInfo(UIGameMenu.UI_TYPE.QUEST, false);
		}
	}
	void NewinfoAllCheck()
	{
		// Starts at 1, so the quest tab at index 0 is not counted when deciding whether to clear
		// the quest menu marker.
		for (int i = 1; i < UIQuestTop.instance.typeTab.Length; ++i)
		{
			UIAchieveTab tab = UIQuestTop.instance.typeTab[i] as UIAchieveTab;
			if (tab.NewInfoCount > 0)
			{
				return;
			}
		}
		//퀘스트 할 새로운 정보가 없으므로 끔.
		UIGame.instance.UIMenuNewInfo(UIGameMenu.UI_TYPE.QUEST, false);
	}
}
