/*
 * Runs a guardian collection page: a grid of guardian cards, equip slots, and a detail panel with
 * a 3D model for the selected guardian. Awake pools 20 card widgets and splits the guardian table
 * into seven lists, where list 0 holds only owned guardians and lists 1–6 hold every guardian of
 * that grade, either the player's owned object or a placeholder built from the table row. OnEnable
 * resets the skill-type filter, shows tab 0, rebuilds the piece list and selects the first filled
 * equip slot. SetList lays cards out for the current tab, and ClickEquipItem fills the detail
 * panel. Server callbacks patch the lists in place and lay the grid out again. Equip changes write
 * playerData.UseGuardianList and then call StarGateManager.SaveUsedGuardian.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using LantaRex;
using VelveVio;
using MiroZa;

public class UIGuardianInfoPage : MonoBehaviour
{

	/// <summary>
	/// Assigned in Awake, so it stays null until the page has awoken once.
	/// </summary>
	private static UIGuardianInfoPage _instance = null;
	public static UIGuardianInfoPage instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// Owned guardians are the same GuardianData objects found in playerData.GuardianList and
	/// appear in both list 0 and their grade list, so a replacement must be made in both lists.
	/// </summary>
	private List<List<GuardianData>> guardianByListGrade = new List<List<GuardianData>>(); //등급별 가디언 리스트
	public List<ItemData> pieceList = new List<ItemData>();
	public List<UIGuardianBookItem> bookItemList = new List<UIGuardianBookItem>();
	public XML_Guardian_Table guardianTable;
	public int currIndex; // 0 == 전가디언리스트, 1 == normal ~ 6 == hero
	public UIGrid ListGrid;
	public UIGuardianBookItem selectItem;
	public UiGuardianLevelupResultPopup levelupResult; // 가디언 레벨업 연출용 프리팹
	public UIGuardianGradeUpResultPopup gradeupResult; // 가디언 등급업 연출용 프리팹

	public UITabBase autoSummonBtn;
	public GameObject hideObj;
	/// <summary>
	/// Card prefab loaded once in Awake. SetList instantiates it again whenever the pool runs
	/// short.
	/// </summary>
	private GameObject cashingObj = null;

	public GameObject sortWindow;
	public UIGuardianBookItem[] guardianEquipSlot;
	public Transform guardianModelPos;
	public GameObject currSelectInfo;
	public UILabel currSelectEquipItemNameLabel;
	public UILabel currSelectEquipItemGradeLabel;
	public UILabel[] currSelectEquipItemStatTitleArray;
	public GameObject uiSkillBtn;
	public UISprite skillIcon;
	public UILabel skillInfoLabel;
	public UILabel ticketCountLabel;
	/// <summary>
	/// Sum of all summon ticket stacks, recomputed by OnRecvRefreshTicketData. OnClickSummon only
	/// checks that it is above zero.
	/// </summary>
	public int ticketCount;
	public GameObject LevelupPopupObj;
	public GameObject GradeupPopupObj;
	public UILabel equipBtnLabel;
	public UILabel upBtnLabel;
	public UIInventorySignatureSkillInfo skillinfo;
	public GameObject guide;
	/// <summary>
	/// Model for the current selection. It is destroyed on disable, on an empty selection, or
	/// before a different guardian's model is spawned.
	/// </summary>
	private GameObject currViewGuardianModel;

	enum E_GUARDIANGRADEINFO
    {
		NORMAL = 1,
		MAGIC = 2,
		RARE = 3,
		UNIQ = 4,
		LEGEND = 5,
		HERO = 6,
    }

	private void Awake()
	{
		_instance = this;

		cashingObj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIGuardianBookItem") as GameObject;
		// Pre-builds 20 cards under hideObj. Parking a card under hideObj is how SetList hides a
		// card it does not need.
		for (int i = 0; i < 20; ++i)
		{
			GameObject obj = Instantiate(cashingObj) as GameObject;
			obj.transform.parent = hideObj.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;

			bookItemList.Add(obj.GetComponent<UIGuardianBookItem>());
		}

		guardianTable = MonoSingleton<TableManager>.instance.GetTable<XML_Guardian_Table>() as XML_Guardian_Table;

		for (int i = 0; i < 7; ++i) //0 == 전가디언, 1 ~ 6 == 등급별가디언
		{
			List<GuardianData> list = new List<GuardianData>();
			guardianByListGrade.Add(list);
		}

		// An owned guardian is flagged and added to list 0 and to its grade list. An unowned one
		// gets a fresh table-built object in its grade list only. The grade indexes the list
		// directly, so it must be 1–6.
		for (int i = 0; i < guardianTable.guardian.Count; ++i)
		{
			int index = guardianTable.guardian[i].index;
			GuardianData gdata = null;
			if (ObjectManager.instance.playerData.GuardianList.TryGetValue(index, out gdata))
			{
				gdata.ishave = true;//소장여부
				guardianByListGrade[0].Add(gdata);
			}
			else
			{
				gdata = new GuardianData();
				gdata.setTableData(guardianTable.guardian[i]);
			}
			guardianByListGrade[gdata.grade].Add(gdata);
		}
		// Sorts all seven lists once. Later, only list 0 is re-sorted, after a grade-up appends to
		// it.
		SortGuardianList();
	}
	void OnEnable()
	{
		selectItem = null;
		// The filter is cleared before ClickTab so that SetList shows every guardian on tab 0.
		currSortType = -1;
		for (int i = 0; i < sortTabs.Length; ++i)
			sortTabs[i].NonActive();

		ClickTab("0");

		// Shows the empty guide only when the player owns no guardian.
		if (guardianByListGrade[0].Count > 0)
			guide.SetActive(false);
		else 
			guide.SetActive(true);
		
		// 피스정보 갱신
		RefreshPieceData();
		levelupResult.OnClickOk();
		gradeupResult.OnClickOk();
		sortWindow.SetActive(false);

		bool eSelect = false;
		// UseGuardianList is read at each equip slot index and must be at least as long as
		// guardianEquipSlot. An entry of 0 means an empty slot. The first non-empty slot becomes
		// the selection, and with none, ClickEquipItem(null) hides the panel.
		for (int i = 0; i < guardianEquipSlot.Length; ++i)
		{
			if (ObjectManager.instance.playerData.UseGuardianList[i] != 0)
			{
				// The indexer throws if the equipped index is missing from GuardianList.
				guardianEquipSlot[i].SetGuardianData(ObjectManager.instance.playerData.GuardianList[ObjectManager.instance.playerData.UseGuardianList[i]], true);
				guardianEquipSlot[i].gameObject.SetActive(true);
				if (!eSelect)
				{
					eSelect = true;
					ClickEquipItem(guardianEquipSlot[i]);
				}
			}
		}
		if (!eSelect)
			ClickEquipItem(null);

		if (ObjectManager.instance.playerData.guardian_autoSummonCheck)
			autoSummonBtn.CheckImage.gameObject.SetActive(true);
		else
			autoSummonBtn.CheckImage.gameObject.SetActive(false);
	}
	private void OnDisable()
	{
		// Unity's null comparison treats the destroyed object as null afterwards, so the field can
		// be left as is.
		if (currViewGuardianModel != null)
		{
			DestroyImmediate(currViewGuardianModel);
		}
	}

	public void OpenSortWindow()
	{
		sortWindow.SetActive(true);
		// Also registers the window in UIGameMenu's popup list.
		UIGameMenu.instance.uiPopupObjList.Add(sortWindow);
	}
	public void CloseSortWindow()
	{
		sortWindow.SetActive(false);
	}

	/// <summary>
	/// The tab name is parsed as an integer 0–6. Text that is not a number throws FormatException.
	/// </summary>
	public void ClickTab(string name)
	{
		int index = int.Parse(name);
		currIndex = index;
		SetList(currIndex);
		sortWindow.SetActive(false);
	}

	/// <summary>
	/// Walks the tab's list and skips guardians whose ui_skillicon_type differs from an active
	/// filter. Each shown guardian goes into the next pooled card (inc), and the pool grows when it
	/// runs out. For example, a tab with 25 guardians and a pool of 20 instantiates 5 more cards. A
	/// later tab showing 8 parks cards 8–24 under hideObj.
	/// </summary>
	public void SetList(int currIndex)
	{
		int inc = 0;
		if (guardianByListGrade[currIndex].Count > 0)
		{
			for (int i = 0; i < guardianByListGrade[currIndex].Count; ++i)
			{
				if (currSortType >= 0 && guardianByListGrade[currIndex][i].ui_skillicon_type != currSortType)
					continue;

				UIGuardianBookItem item = null;
				if (inc < bookItemList.Count)
				{
					item = bookItemList[inc];
				}
				else
				{
					GameObject obj = Instantiate(cashingObj) as GameObject;
					item = obj.GetComponent<UIGuardianBookItem>();
					bookItemList.Add(item);
				}

				item.gameObject.transform.parent = ListGrid.gameObject.transform;
				CommonUtil.InitTransform(item.gameObject.transform);

				item.SetGuardianData(guardianByListGrade[currIndex][i]);

				++inc;

				// If the list is non-empty but the filter excludes everything, the guide is left
				// in whatever state it was in.
				if (guide.activeSelf)
					guide.SetActive(false);
			}
		}
		else
		{
			if (!guide.activeSelf)
				guide.SetActive(true);
		}	

		if (inc < bookItemList.Count)
		{
			for (int i = inc; i < bookItemList.Count; ++i)
			{
				if (i >= 0) bookItemList[i].transform.parent = hideObj.transform;
			}
		}
		ListGrid.Reposition();
		// The grid's parent must carry a UIScrollView. It is reset after the relayout so the view
		// starts from the top.
		ListGrid.gameObject.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}


	/// <summary>
	/// Sorts by grade descending, then by the first character of the name. For example, grade 5
	/// "Bee" comes before grade 3 "Ant", and within grade 3 "Ace" comes before "Cat". Names sharing
	/// a first character have no fixed order, and an empty name throws. With allSort false, the
	/// loop returns at li 1, so only list 0 is sorted.
	/// </summary>
	public void SortGuardianList(bool allSort = true)
	{
		for (int li = 0; li < guardianByListGrade.Count; ++li)
		{
			if(!allSort && li > 0) return;
			guardianByListGrade[li].Sort(delegate (GuardianData A, GuardianData B)
			{
				if (A.grade == B.grade)
					return A.name[0].CompareTo(B.name[0]);
				return B.grade.CompareTo(A.grade);
			});
		}
	}

	/// <summary>
	/// Swaps the received object in for the entry with the same index in list 0 and in its grade
	/// list. data.grade picks that list, so it must equal the grade the guardian already had. The
	/// first matching card is then updated, and SetList rebuilds the grid anyway.
	/// </summary>
	public void OnRecvGuardianLevelup(GuardianData data)
	{
		{
			for (int i = 0; i < guardianByListGrade[0].Count; ++i)
			{
				if (guardianByListGrade[0][i].index == data.index)
				{
					guardianByListGrade[0][i] = data;
					break;
				}
			}
		}
		{
			for (int i = 0; i < guardianByListGrade[data.grade].Count; ++i)
			{
				if (guardianByListGrade[data.grade][i].index == data.index)
				{
					guardianByListGrade[data.grade][i] = data;
					break;
				}
			}
		}

		for (int b = 0; b < bookItemList.Count; ++b)
		{
			UIGuardianBookItem item = bookItemList[b];
			if (item.guardianData.index == data.index)
			{
				item.SetGuardianData(data);
				break;
			}
		}
		SetList(currIndex);
	}



	public void OnRecvRefreshPieceData()
	{
		RefreshPieceData();
	}
	/// <summary>
	/// Rebuilds pieceList from scratch with a new ItemData filled via CopyData for each guardian
	/// piece stack, sorted by ascending itemCount. ClickUpBtn only checks that the list is
	/// non-empty.
	/// </summary>
	public void RefreshPieceData()
	{
		pieceList.Clear();
		foreach (var item in ObjectManager.instance.playerData.itemList)
		{
			if (item.Value.sub_type == "isc_guardian_piece")
			{
				ItemData d = new ItemData();
				d.CopyData(item.Value);
				pieceList.Add(d);
			}
		}
		SortpieceList();
	}
	public void SortpieceList()
	{
		pieceList.Sort(delegate (ItemData a, ItemData b)
		{
			return a.itemCount.CompareTo(b.itemCount);
		});
	}


	/// <summary>
	/// Reads the grade-up target from gdIndex's table row; Find returns null if no row matches, and
	/// reading the field then throws. If the player now owns the target, it is appended to list 0
	/// and replaces the table placeholder with the same index in its grade list. Only list 0 is
	/// re-sorted, because the append broke its order. Returns the target index.
	/// </summary>
	public int OnRecvGuardianGradeUP(int gdIndex)
	{
		int upgradeIndex = guardianTable.guardian.Find(s => s.index == gdIndex).gradeup_guardian_index;
		GuardianData data;
		if (ObjectManager.instance.playerData.GuardianList.TryGetValue(upgradeIndex, out data))
		{
			guardianByListGrade[0].Add(data);
			for (int i = 0; i < guardianByListGrade[data.grade].Count; ++i)
			{
				if (guardianByListGrade[data.grade][i].index == data.index)
				{
					guardianByListGrade[data.grade][i] = data;
					break;
				}
			}
		}

		SortGuardianList(false);
		SetList(currIndex);

		// Passing selectItem to itself makes createModel false, so the text refreshes and the
		// model stays.
		ClickEquipItem(selectItem);

		return upgradeIndex;
	}

	/// <summary>
	/// The toggle reads the check image's visibility, not the saved flag. Warning 20078 appears
	/// only when switching on.
	/// </summary>
	public void OnClickAutoSummon()
	{
		if(autoSummonBtn.CheckImage.gameObject.activeSelf)
		{
			ObjectManager.instance.playerData.guardian_autoSummonCheck = false;
			autoSummonBtn.CheckImage.gameObject.SetActive(false);
		}
		else
		{
			ObjectManager.instance.playerData.guardian_autoSummonCheck = true;
			autoSummonBtn.CheckImage.gameObject.SetActive(true);
			CommonUtil.OpenWarningMsg(20078);
		}

		StarGateManager.SaveUsedGuardian();
	}

	/// <summary>
	/// Returns the first card for this index, or null. activeSelf looks only at the card itself,
	/// not at its parent.
	/// </summary>
	public UIGuardianBookItem GetGuardianItem(int index)
	{
		for (int i = 0; i < bookItemList.Count; ++i)
		{
			if (bookItemList[i].gameObject.activeSelf &&  bookItemList[i].guardianData.index == index)
			{
				return bookItemList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Reselecting the current item skips rebuilding the model. Null clears the selection, destroys
	/// the model and hides the panel. Any other item also refreshes the ticket count.
	/// </summary>
	public void ClickEquipItem(UIGuardianBookItem equipItem)
	{
		bool createModel = true;
		if(selectItem == equipItem)
			createModel = false;
		selectItem = equipItem;
		
		if (equipItem == null)
		{
			//nodata page
			if (currViewGuardianModel != null)
			{
				DestroyImmediate(currViewGuardianModel);
			}
			currSelectInfo.SetActive(false);
			return;
		}
		else
		{
			currSelectInfo.SetActive(true);
			OnRecvRefreshTicketData();
		}
		var data = equipItem.guardianData;
		currSelectEquipItemNameLabel.text = "Lv."+ data.level + " "+data.name;
		currSelectEquipItemGradeLabel.text = CommonUtil.GetGradeNameColor(CommonUtil.GetItemGradeFullNameText(data.grade), data.grade);
		// Reads public fields by name, appending i + 1. For example, the third label reads main_03
		// and value_03. A stat whose main text is empty hides its label, and value fields must be
		// int for the unboxing cast to work.
		string _fieldName1 = "main_0";
		string _fieldName2 = "value_0";
		for (int i = 0; i < currSelectEquipItemStatTitleArray.Length; ++i)
		{
			string text = (string)data.GetType().GetField(_fieldName1 + (i + 1)).GetValue(data);
			if (string.IsNullOrEmpty(text))
			{
				currSelectEquipItemStatTitleArray[i].gameObject.SetActive(false);
			}
			else
			{
				int value = (int)data.GetType().GetField(_fieldName2 + (i + 1)).GetValue(data);
				currSelectEquipItemStatTitleArray[i].gameObject.SetActive(true);
				currSelectEquipItemStatTitleArray[i].text = CommonUtil.GetAttributeText(CommonUtil.GetAttributeTextIndex(text));
				currSelectEquipItemStatTitleArray[i].transform.GetChild(0).GetComponent<UILabel>().text = "+" + CommonUtil.ConvertValueStringFormat(value, CommonUtil.GetAttributeTextFormatType(CommonUtil.GetAttributeTextIndex(text)));
			}
		}

		skillInfoLabel.text = string.Empty;
		if (data.skill_index != 0)
		{
			uiSkillBtn.SetActive(true);
			XML_Skill_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
			XML_Skill skillTableData = table.skill.Find(s => s.index == data.skill_index);
			skillIcon.spriteName = skillTableData.icon_name;
			// Always shows the skill at level 1, matching the level that ClickSkillBtn passes to
			// skillinfo.
			skillInfoLabel.text = "Lv.1\n";
			skillInfoLabel.text += skillTableData.name_string;
		}
		else
		{
			uiSkillBtn.SetActive(false);
		}

		// Level 30 is the same threshold ClickUpBtn uses: below it the level-up popup opens, and
		// at 30 or above the grade-up path is taken.
		if (selectItem.guardianData.level >= 30)
		{
			upBtnLabel.text = "승급";
		}
		else
		{
			upBtnLabel.text = "레벨업";
		}

		//퀵슬롯장착하기 // 퀵슬롯해제
		bool isEquip = false;
		// Same membership test as OnclickEquip, so the label matches what the button will do.
		for (int i = 0; i < ObjectManager.instance.playerData.UseGuardianList.Length; ++i)
        {
			if(ObjectManager.instance.playerData.UseGuardianList[i] == selectItem.guardianData.index)
            {
				isEquip = true;
				break;
            }
        }
		if(isEquip)
        {
            equipBtnLabel.text = "퀵슬롯해제";
		}
        else
        {
            equipBtnLabel.text = "퀵슬롯등록";
		}

		if (createModel)
		{
			if (currViewGuardianModel != null)
				DestroyImmediate(currViewGuardianModel);

			GameObject obj = null;
			// Loads the prefab from the bundle when it opens, otherwise through ResourceManager.
			// If neither gives a prefab, the method returns with the old model already destroyed,
			// so no model is shown.
			AssetBundleManager.AssetInfo info = MonoSingleton<AssetBundleManager>.instance.OpenAsssetBundle("vb_monster_fantasy.dat");
			if (info != null)
				obj = info.bundle.LoadAsset(equipItem.guardianData.path + ".prefab") as GameObject;
			else
				obj = MonoSingleton<ResourceManager>.instance.Load(equipItem.guardianData.path + ".prefab") as GameObject;
			if (obj == null)
				return;

			currViewGuardianModel = Instantiate(obj) as GameObject;
			currViewGuardianModel.transform.parent = guardianModelPos;
			CommonUtil.InitTransform(currViewGuardianModel.transform);

			XML_Guardian gdata = guardianTable.guardian.Find(s => s.index == equipItem.guardianData.index);
			// The table stores scale and offset in hundredths. For example, ui_scale 120 gives 1.2
			// and ui_pos_x 50 gives 0.5. These values go on the holder guardianModelPos, not on
			// the model.
			float scale = gdata.ui_scale * 0.01f;
			guardianModelPos.transform.localScale = new Vector3(scale, scale, scale);
			guardianModelPos.transform.localPosition = new Vector3(gdata.ui_pos_x * 0.01f, gdata.ui_pos_y * 0.01f, 0f);
			guardianModelPos.transform.localRotation = Quaternion.identity;

			// Moves the model and all of its children onto the UI_Char layer.
			PlayerData.ChangeLayersRecursively(currViewGuardianModel.transform, "UI_Char");
		}
	}

	/// <summary>
	/// Unowned guardians are refused with warning 20039. When isEquip is false, the guardian goes
	/// into the first slot holding 0; for example, {12,0,7} equipping 9 becomes {12,9,7}. A full
	/// list gives warning 20040. When isEquip is true, every slot holding the index is cleared, and
	/// the first still-active slot is selected, or the panel is hidden if none is.
	/// </summary>
	public void EquipSlot(GuardianData guardianData, bool isEquip = false)
	{
        if (!guardianData.ishave)
        {
            CommonUtil.OpenWarningMsg(20039);
            return;
        }

        int slotNum = 0;
		if (!isEquip)
		{
			bool isSlotEquip = false;
			for (int i = 0; i < ObjectManager.instance.playerData.UseGuardianList.Length; ++i)
			{
				if (ObjectManager.instance.playerData.UseGuardianList[i] == 0)
				{
					slotNum = i;
					guardianEquipSlot[slotNum].SetGuardianData(guardianData, true);
					guardianEquipSlot[slotNum].gameObject.SetActive(true);
					ObjectManager.instance.playerData.UseGuardianList[slotNum] = guardianData.index;
					ClickEquipItem(guardianEquipSlot[slotNum]);
					ObjectManager.instance.playerData.GuardianList[guardianData.index].isSlotEquip = true;
					isSlotEquip = true;

					if(UIGamePad.instance != null)
					{
						UIGamePad.instance.RefreshGuardianSlot();

						// When the equipped guardian is the one in guardian_Index, its gamepad
						// effect is switched on.
						if (ObjectManager.instance.playerData.guardian_Index == guardianData.index)
						{
							UIGamePad.instance.SetGuardianEffect(guardianData.index, true);
						}
					}
					break;
				}
			}
			if (!isSlotEquip)
			{
				CommonUtil.OpenWarningMsg(20040);
				return;
			}
		}
		else
		{
			for (int i = 0; i < ObjectManager.instance.playerData.UseGuardianList.Length; ++i)
			{
				if (ObjectManager.instance.playerData.UseGuardianList[i] == guardianData.index)
				{
					slotNum = i;
					guardianEquipSlot[slotNum].gameObject.SetActive(false);

					if (UIGamePad.instance != null && ObjectManager.instance.playerData.guardian_Index == guardianData.index)
					{
						UIGamePad.instance.SetGuardianEffect(guardianData.index, false);
					}

					ObjectManager.instance.playerData.UseGuardianList[slotNum] = 0;
				}
			}
			bool eSelect = false;
			for (int i = 0; i < guardianEquipSlot.Length; ++i)
			{
				if (guardianEquipSlot[i].gameObject.activeSelf)
				{
					ClickEquipItem(guardianEquipSlot[i]);
					eSelect = true;
					break;
				}
			}
			ObjectManager.instance.playerData.GuardianList[guardianData.index].isSlotEquip = false;
			if (!eSelect)
				ClickEquipItem(null);
		}
		// Refreshes the card so it reflects the changed isSlotEquip state before saving.
		UIGuardianBookItem item = bookItemList.Find(s => s.guardianData.index == guardianData.index);
		if (item != null) item.SetGuardianData(guardianData);

		StarGateManager.SaveUsedGuardian();
	}

	/// <summary>
	/// Adds up every stack with the ticket sub_type. For example, stacks of 3 and 2 show "x5".
	/// </summary>
	public void OnRecvRefreshTicketData()
	{
		ticketCountLabel.text = "0";
		ticketCount = 0;
		foreach (KeyValuePair<long, ItemData> item in ObjectManager.instance.playerData.itemList)
		{
			if (item.Value.sub_type == "isc_guardian_summon_ticket")
			{
				ticketCount += item.Value.itemCount;
			}
		}
		ticketCountLabel.text = "x" + ticketCount;
	}

	/// <summary>
	/// Sends the summon request only when the guardian is owned, is not already guardian_Index and
	/// ticketCount is above zero. The other cases show a warning and close any open tutorial.
	/// </summary>
	public void OnClickSummon()
	{
        if (!selectItem.guardianData.ishave)
        {
            CommonUtil.OpenWarningMsg(20039);
            return;
        }
        if (ObjectManager.instance.playerData.guardian_Index != selectItem.guardianData.index)
		{
			if (ticketCount > 0)
			{
				UIGameMenu.instance.OpenUIDirection(UIGameMenu.DIRECTIONTYPE.GUARDIANSUMMON);

				Network_Send.Instance.C2G_Guardian_Summon(selectItem.guardianData.index);
			}
			else
			{
				CommonUtil.OpenWarningMsg(5015);
				if(UITutorialBase.instance != null)
					UITutorialBase.instance.Close();
			}
		}
		else
		{
			CommonUtil.OpenWarningMsg(5016);
			if (UITutorialBase.instance != null)
				UITutorialBase.instance.Close();
		}
	}

	/// <summary>
	/// Requires ownership and at least one piece stack. Below level 30 the level-up popup opens. At
	/// 30 or above, grade 6 is refused as the top grade, and the grade-up popup opens only if the
	/// player does not already own the target guardian.
	/// </summary>
	public void ClickUpBtn()
	{
		if(!selectItem.guardianData.ishave)
		{
			CommonUtil.OpenWarningMsg(20039);
			return;
        }

        if (pieceList.Count > 0)
		{
			if (selectItem.guardianData.level < 30)
			{
				LevelupPopupObj.SetActive(true);
			}
			else
			{
				if(selectItem.guardianData.grade >= 6)
				{
					CommonUtil.OpenWarningMsg(5012);
					return;
				}

				int upgradeIndex = guardianTable.guardian.Find(s => s.index == selectItem.guardianData.index).gradeup_guardian_index;
				GuardianData data;
				if (ObjectManager.instance.playerData.GuardianList.TryGetValue(upgradeIndex, out data))
				{
					CommonUtil.OpenWarningMsg(5013);
					return;
				}

				GradeupPopupObj.SetActive(true);
			}
		}
		else
		{
			CommonUtil.OpenWarningMsg(5014);
		}
	}

	/// <summary>
	/// Unequips when the guardian is already in a slot, otherwise equips it.
	/// </summary>
	public void OnclickEquip()
	{
		bool isEquip = false;
		for (int i = 0; i < ObjectManager.instance.playerData.UseGuardianList.Length; ++i)
		{
			if (ObjectManager.instance.playerData.UseGuardianList[i] == selectItem.guardianData.index)
			{
				isEquip = true;
				break;
			}
		}
		EquipSlot(selectItem.guardianData, isEquip);
	}

	public void ClickSkillBtn()
	{
		if (selectItem != null && selectItem.guardianData.skill_index != 0)
		{
			skillinfo.SetSkillNum(selectItem.guardianData.skill_index, 1);
			skillinfo.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Clears every slot, resetting isSlotEquip and the visible cards. It then fills the first
	/// three slots with the owned guardians of highest battlePoint. With fewer than three owned,
	/// the remaining entries stay 0.
	/// </summary>
	public void ClickAutoEquip()
	{
		if(ObjectManager.instance.playerData.GuardianList.Count <= 0)
		{
			CommonUtil.OpenWarningMsg(20048);
			return;
        }

		List<GuardianData> sortList = ObjectManager.instance.playerData.GuardianList.Values.ToList<GuardianData>();
		sortList.Sort(delegate (GuardianData A, GuardianData B)
		{
			return B.battlePoint.CompareTo(A.battlePoint);
		});

		for (int i = 0; i < ObjectManager.instance.playerData.UseGuardianList.Length; ++i)
		{
			if(ObjectManager.instance.playerData.UseGuardianList[i] != 0)
            {
				ObjectManager.instance.playerData.GuardianList[ObjectManager.instance.playerData.UseGuardianList[i]].isSlotEquip = false;

				UIGuardianBookItem item = GetGuardianItem(ObjectManager.instance.playerData.UseGuardianList[i]);
				if (item != null)
                {
					item.SetGuardianData(ObjectManager.instance.playerData.GuardianList[ObjectManager.instance.playerData.UseGuardianList[i]]);
                }

				ObjectManager.instance.playerData.UseGuardianList[i] = 0;
			}		
		}

		// The hard-coded 3 needs UseGuardianList and guardianEquipSlot to hold at least three
		// entries.
		for (int i = 0; i < 3; ++i)
        {
			if (i < sortList.Count)
			{
				ObjectManager.instance.playerData.UseGuardianList[i] = sortList[i].index;
				sortList[i].isSlotEquip = true;
				guardianEquipSlot[i].SetGuardianData(sortList[i], true);
				guardianEquipSlot[i].gameObject.SetActive(true);

				UIGuardianBookItem item = GetGuardianItem(ObjectManager.instance.playerData.UseGuardianList[i]);
				if (item != null)
				{
					item.SetGuardianData(ObjectManager.instance.playerData.GuardianList[ObjectManager.instance.playerData.UseGuardianList[i]]);
				}
			}
		}

		// Clearing selectItem first keeps a ClickEquipItem call for slot 0 from being treated as a
		// reselect, so the model is rebuilt.
		selectItem = null;
		guardianEquipSlot[0].ClickGuardianItem();

		StarGateManager.SaveUsedGuardian();
	}

	public UITabBase[] sortTabs;
	/// <summary>
	/// -1 means no filter. Otherwise the value is both the sortTabs index and the ui_skillicon_type
	/// that SetList keeps.
	/// </summary>
	int currSortType = -1;
	/// <summary>
	/// Clicking the active filter again does nothing. Only OnEnable clears the filter. A new filter
	/// relays out the current grade tab.
	/// </summary>
	public void clickSortTab(string name)
	{
		int type = int.Parse(name);

		if (currSortType != type)
		{
			if (currSortType >= 0)
				sortTabs[currSortType].NonActive();

			currSortType = type;
			sortTabs[currSortType].Active();
			SetList(currIndex);
		}
	}
}
