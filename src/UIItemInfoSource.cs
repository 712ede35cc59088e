/*
 * Item detail popup for one ItemData. Awake builds the item icon under iconSlot, so SetInfo, which
 * feeds that icon, works only after the object has woken. SetInfo stores the item in data and sets
 * the per-type layout, equip button and name. It then calls _SetUIItemSpec for level, stats,
 * battle point and options, and finishes with the signature skill row. EquipItem, OpenBlackSmith
 * and OpenSignatureSkillInfo all read data, so they assume SetInfo has already run.
 */
using UnityEngine;
using MiroZa;
using LantaRex;
using VelveVio;

//////////////////////////////////////////////////////////////////////////
//아이템 UI 대표 Class													//
//////////////////////////////////////////////////////////////////////////
public class UIItemInfoSource : MonoBehaviour
{
	public UILabel itemName;
	public UILabel label_item_type;
	public UILabel label_equip_job;
		
	public UIProgressBar slider_value;

	public UILabel label_item_grade;
	public UILabel label_item_level;
	public UILabel label_transcend_count;

	public UILabel label_attr_type01;
	public UILabel label_attr_type02;
	public UILabel label_attr_type03;

	public UILabel label_attr_value01;
	public UILabel label_attr_value02;
	public UILabel label_attr_value03;

	public UILabel label_opTitle01;
	public UILabel label_opTitle02;
	public UILabel label_opTitle03;
	public UILabel label_opTitle04;
	public UILabel label_opTitle05;

	public UILabel label_op01;
	public UILabel label_op02;
	public UILabel label_op03;
	public UILabel label_op04;
	public UILabel label_op05;

	public UIButton BtnGrown;
	public UIButton equipBtn;
	public UILabel equipBtnLabel;

	public UILabel label_battle_title;
	public UILabel label_item_battlepoint;

	public UISprite SignatureSkillIcon;
	public GameObject signatureInfoUI;
	public GameObject signatureSkillUP_Btn;
	public UILabel SignatureSkillLevelLabel;
	public UILabel SignatureSkillNameLabel;

	public GameObject iconSlot;
	public UIItemIcon ItemIcon;

	public UILabel toolTipLabel;
	public TweenScale openTweenScale;

	
	/// <summary>
	/// Set by SetInfo and read by every button handler, so it is null until SetInfo is first
	/// called.
	/// </summary>
	public ItemData data
	{
		get;
		set;
	}

	/// <summary>
	/// Loads the UIItemIcon prefab through ResourceManager, instantiates one copy under iconSlot
	/// and resets its transform. ItemIcon is overwritten with that instance's component, replacing
	/// any reference set in the inspector.
	/// </summary>
	private void Awake()
	{
		GameObject obj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIItemIcon") as GameObject;
		GameObject go = GameObject.Instantiate(obj);
		go.transform.parent = iconSlot.transform;
		CommonUtil.InitTransform(go.transform);
		ItemIcon = go.GetComponent<UIItemIcon>();

	}

	/// <summary>
	/// Clearing the tooltip and showing the battle title first means each branch only changes what
	/// differs. GENERAL hides the grow button and battle title and fills the bar. COSTUME hides the
	/// grow button and fills the bar. Every other type shows the grow button with experience
	/// progress.
	/// </summary>
	public void SetInfo(ItemData itemData)
	{
		data = itemData;
		ItemIcon.SetItemData(data);
		toolTipLabel.text = string.Empty;
		label_battle_title.gameObject.SetActive(true);
		if (data.maintype == INVEN_TAB_TYPE.GENERAL)
		{
			BtnGrown.gameObject.SetActive(false);
			this.slider_value.value = 1f;
			label_battle_title.gameObject.SetActive(false);

			// The tooltip sits at local y 117 for general items and -56 for costumes, and each
			// "#n" becomes a line break. With no explanation the tooltip stays empty and is not
			// moved.
			if (!string.IsNullOrEmpty(data.item_explain))
			{
				toolTipLabel.gameObject.transform.localPosition = new Vector3(toolTipLabel.gameObject.transform.localPosition.x, 117f, 0f);
				toolTipLabel.text = data.item_explain.Replace("#n", "\n");
			}
		}
		else if(data.maintype == INVEN_TAB_TYPE.COSTUME)
		{
			BtnGrown.gameObject.SetActive(false);
			this.slider_value.value = 1f;
			
			if (!string.IsNullOrEmpty(data.item_explain))
			{
				toolTipLabel.gameObject.transform.localPosition = new Vector3(toolTipLabel.gameObject.transform.localPosition.x, -56f, 0f);
				toolTipLabel.text = data.item_explain.Replace("#n", "\n");
			}
		}
		else
		{
			BtnGrown.gameObject.SetActive(true);

			if (data.itemExp > 0)
			{
				// Progress is itemExp over the experience needed at this grade; the *100/100
				// cancels out, so 30 exp against a need of 120 gives 0.25.
				float needExp = CommonUtil.GetNeedExpOfLvUp(data.grade);
				float progress_value = ((float)data.itemExp / (float)needExp) * 100f / 100f;
				this.slider_value.value = progress_value;
			}
			else
			{
				this.slider_value.value = 0f;
			}
			
			label_battle_title.gameObject.SetActive(true);
		}
		if (data.itemTrans_Count > 0)
		{
			label_transcend_count.gameObject.SetActive(true);
			label_transcend_count.text = "초월" + data.itemTrans_Count.ToString();
		}
		else
		{
			// Hidden here; the branch above shows it again for an item with transcendence.
			label_transcend_count.gameObject.SetActive(false);
		}

		// 장착 관련
		if (data.inventory == 0)
		{
			// EquipItem treats inventory 0 as the take-off case, so the button is always shown
			// here.
			equipBtn.gameObject.SetActive(true);
			equipBtnLabel.text = "해제";
		}
		else if (data.userclass == 5 || data.userclass == ObjectManager.instance.playerData.charType.byClass)
		{
			// In other inventories the button appears only when userclass is 5 or matches the
			// player's byClass. General items get the 사용 label, the rest 장착, matching EquipItem's
			// use and equip branches.
			equipBtn.gameObject.SetActive(true);

			if (data.maintype == INVEN_TAB_TYPE.GENERAL)
			{
				equipBtnLabel.text = "사용";
			}
			else
			{
				equipBtnLabel.text = "장착";
			}
		}
		else
		{
			equipBtn.gameObject.SetActive(false);
		}

		itemName.text = CommonUtil.GetGradeNameColor(itemData.item_name, itemData.grade);

		_SetUIItemSpec();

		// Skill_Index 0 means no skill, here and in OpenSignatureSkillInfo. A missing table row is
		// handled the same way: the upgrade button is hidden and the "skill_slot" sprite is shown.
		if(itemData.Skill_Index != 0)
		{
			XML_Skill_Table skillTable = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
			XML_Skill skill_data = skillTable.skill.Find(s => s.index == itemData.Skill_Index);
			if (skill_data != null)
			{
				signatureSkillUP_Btn.SetActive(true);
				SignatureSkillIcon.spriteName = skill_data.icon_name;
				SignatureSkillNameLabel.text = skill_data.name_string;
				SignatureSkillLevelLabel.text = "Lv." + data.Skill_level;
			}
			else
            {
				signatureSkillUP_Btn.SetActive(false);
				SignatureSkillIcon.spriteName = "skill_slot";
			}
		}
        else
        {
			signatureSkillUP_Btn.SetActive(false);
			SignatureSkillIcon.spriteName = "skill_slot";
		}
	}



	/// <summary>
	/// Every text is cleared before it is filled, so nothing from the previously shown item
	/// remains.
	/// </summary>
	private void _SetUIItemSpec()
	{
		XML_Item_Table xml_item = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;
		XML_Item item_spec = null;
		if (xml_item.mapItem.TryGetValue(data.index, out item_spec))
		{
		}
		label_item_grade.text = string.Empty;

		// 아이템 속성
		if (data.maintype == INVEN_TAB_TYPE.GENERAL || data.maintype == INVEN_TAB_TYPE.MONEY)
		{
			// General and money items hide the whole level and grade rows, which are the labels'
			// parent objects. Other items show "Lv." and, only when enchanted, "+N" (enchant 7
			// gives "+7"); otherwise the grade text stays empty.
			label_item_level.transform.parent.gameObject.SetActive(false);
			label_item_grade.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			label_item_level.transform.parent.gameObject.SetActive(true);
			label_item_level.text = "Lv." + data.itemLevel;
			label_item_grade.transform.parent.gameObject.SetActive(true);
			if (data.itemEnchat_Level > 0)
			{
				label_item_grade.text = "+" + data.itemEnchat_Level;
			}

		}

		// 스탯과 스탯값들 텍스트 초기화
		label_attr_type01.text = string.Empty;
		label_attr_type02.text = string.Empty;
		label_attr_type03.text = string.Empty;

		label_attr_value01.text = string.Empty;
		label_attr_value02.text = string.Empty;
		label_attr_value03.text = string.Empty;
		byte statType = 0;
		// A main stat row appears only when its value is positive. The total adds the level-up and
		// enchant bonuses from CommonUtil to the base. At level 1 with no enchant only the total
		// is printed. Otherwise the total is followed by the base and the bonus in brackets, with
		// the bonus wrapped in NGUI color tags. Base 100, level bonus 20 and enchant bonus 5 give
		// 125, then (100 + 25), each formatted by ConvertValueStringFormat.
		if (data.main_StatValue01 > 0)
		{
			label_attr_type01.gameObject.SetActive(true);
			statType = CommonUtil.GetAttributeTextIndex(data.main_StatType01);
			label_attr_type01.text = CommonUtil.GetAttributeText(statType);

			// eStatValue is the bonus alone; sumStat recomputes the same two bonuses and adds the
			// base, so their difference is the base value.
			long eStatValue = CommonUtil.GetItemLevelUpStat_Add(data.itemLevel, data.main_StatValue01) + CommonUtil.GetItemEnchantLvStat_Add(data.itemEnchat_Level, data.main_StatValue01);

			long sumStat = data.main_StatValue01 + CommonUtil.GetItemLevelUpStat_Add(data.itemLevel, data.main_StatValue01) + CommonUtil.GetItemEnchantLvStat_Add(data.itemEnchat_Level, data.main_StatValue01);
			if (data.itemLevel == 1 && data.itemEnchat_Level == 0)
			{
				label_attr_value01.text = CommonUtil.ConvertValueStringFormat(sumStat, CommonUtil.GetAttributeTextFormatType(statType));
			}
			else
			{
				label_attr_value01.text = CommonUtil.ConvertValueStringFormat(sumStat, CommonUtil.GetAttributeTextFormatType(statType))
				+ " (" + CommonUtil.ConvertValueStringFormat(data.main_StatValue01, CommonUtil.GetAttributeTextFormatType(statType)) + " + [76A0BBFF]" + CommonUtil.ConvertValueStringFormat(eStatValue, CommonUtil.GetAttributeTextFormatType(statType)) + "[FFFFFF])";
			}
		}
		else
		{
			// Only the type label is hidden; the value label keeps the empty text set above.
			label_attr_type01.gameObject.SetActive(false);
		}
		if (data.main_StatValue02 > 0)
		{
			label_attr_type02.gameObject.SetActive(true);
			statType = CommonUtil.GetAttributeTextIndex(data.main_StatType02);
			label_attr_type02.text = CommonUtil.GetAttributeText(statType);

			long eStatValue = CommonUtil.GetItemLevelUpStat_Add(data.itemLevel, data.main_StatValue02) + CommonUtil.GetItemEnchantLvStat_Add(data.itemEnchat_Level, data.main_StatValue02);

			long sumStat = data.main_StatValue02 + CommonUtil.GetItemLevelUpStat_Add(data.itemLevel, data.main_StatValue02) + CommonUtil.GetItemEnchantLvStat_Add(data.itemEnchat_Level, data.main_StatValue02);
			if (data.itemLevel == 1 && data.itemEnchat_Level == 0)
			{
				label_attr_value02.text = CommonUtil.ConvertValueStringFormat(sumStat, CommonUtil.GetAttributeTextFormatType(statType));
			}
			else
			{
				label_attr_value02.text = CommonUtil.ConvertValueStringFormat(sumStat, CommonUtil.GetAttributeTextFormatType(statType))
				+ " (" + CommonUtil.ConvertValueStringFormat(data.main_StatValue02, CommonUtil.GetAttributeTextFormatType(statType)) + " + [76A0BBFF]" + CommonUtil.ConvertValueStringFormat(eStatValue, CommonUtil.GetAttributeTextFormatType(statType)) + "[FFFFFF])";
			}
		}
		else
		{
			label_attr_type02.gameObject.SetActive(false);
		}
		if (data.main_StatValue03 > 0)
		{
			label_attr_type03.gameObject.SetActive(true);
			statType = CommonUtil.GetAttributeTextIndex(data.main_StatType03);
			label_attr_type03.text = CommonUtil.GetAttributeText(statType);

			long eStatValue = CommonUtil.GetItemLevelUpStat_Add(data.itemLevel, data.main_StatValue03) + CommonUtil.GetItemEnchantLvStat_Add(data.itemEnchat_Level, data.main_StatValue03);

			long sumStat = data.main_StatValue03 + CommonUtil.GetItemLevelUpStat_Add(data.itemLevel, data.main_StatValue03) + CommonUtil.GetItemEnchantLvStat_Add(data.itemEnchat_Level, data.main_StatValue03);
			if (data.itemLevel == 1 && data.itemEnchat_Level == 0)
			{
				label_attr_value03.text = CommonUtil.ConvertValueStringFormat(sumStat, CommonUtil.GetAttributeTextFormatType(statType));
			}
			else
			{
				label_attr_value03.text = CommonUtil.ConvertValueStringFormat(sumStat, CommonUtil.GetAttributeTextFormatType(statType))
				+ " (" + CommonUtil.ConvertValueStringFormat(data.main_StatValue03, CommonUtil.GetAttributeTextFormatType(statType)) + " + [76A0BBFF]" + CommonUtil.ConvertValueStringFormat(eStatValue, CommonUtil.GetAttributeTextFormatType(statType)) + "[FFFFFF])";
			}
		}
		else
		{
			label_attr_type03.gameObject.SetActive(false);
		}
		// Printed with the n0 format: digits grouped for the current culture, no decimals.
		ulong battlePoint = CommonUtil.GetItemBattlePoint(data);
		label_item_battlepoint.text = string.Format("{0:n0}", battlePoint);

		label_item_type.text = CommonUtil.GetItemInvenType(data.maintype);
		label_equip_job.text = CommonUtil.GetClassName(data.user_class);

		// 아이템 옵션
		label_opTitle01.text = string.Empty;
		label_opTitle02.text = string.Empty;
		label_opTitle03.text = string.Empty;
		label_opTitle04.text = string.Empty;
		label_opTitle05.text = string.Empty;

		label_op01.text = string.Empty;
		label_op02.text = string.Empty;
		label_op03.text = string.Empty;
		label_op04.text = string.Empty;
		label_op05.text = string.Empty;
		string strStatType = string.Empty;
		// There are up to five option rows, each filled only when its value is positive, as " + "
		// and the formatted value. Unlike the main stats, the option attribute goes straight to
		// GetAttributeText without GetAttributeTextIndex.
		if (data.itemAttrValue_0 > 0)
		{
			label_opTitle01.text = CommonUtil.GetAttributeText(data.itemAttr_0);
			strStatType = " + " + CommonUtil.ConvertValueStringFormat(data.itemAttrValue_0, CommonUtil.GetAttributeTextFormatType(data.itemAttr_0));
			label_op01.text = strStatType;
		}
		if (data.itemAttrValue_1 > 0)
		{
			label_opTitle02.text = CommonUtil.GetAttributeText(data.itemAttr_1);
			strStatType = " + " + CommonUtil.ConvertValueStringFormat(data.itemAttrValue_1, CommonUtil.GetAttributeTextFormatType(data.itemAttr_1));
			label_op02.text = strStatType;
		}
		if (data.itemAttrValue_2 > 0)
		{
			label_opTitle03.text = CommonUtil.GetAttributeText(data.itemAttr_2);
			strStatType = " + " + CommonUtil.ConvertValueStringFormat(data.itemAttrValue_2, CommonUtil.GetAttributeTextFormatType(data.itemAttr_2));
			label_op03.text = strStatType;
		}
		if (data.itemAttrValue_3 > 0)
		{
			label_opTitle04.text = CommonUtil.GetAttributeText(data.itemAttr_3);
			strStatType = " + " + CommonUtil.ConvertValueStringFormat(data.itemAttrValue_3, CommonUtil.GetAttributeTextFormatType(data.itemAttr_3));
			label_op04.text = strStatType;
		}
		if (data.itemAttrValue_4 > 0)
		{
			label_opTitle05.text = CommonUtil.GetAttributeText(data.itemAttr_4);
			strStatType = " + " + CommonUtil.ConvertValueStringFormat(data.itemAttrValue_4, CommonUtil.GetAttributeTextFormatType(data.itemAttr_4));
			label_op05.text = strStatType;
		}
	}



	/// <summary>
	/// For inventory 0, the case SetInfo labels 해제, the item is sent toward an empty inventory
	/// slot. Otherwise it is used (GENERAL), sent with target 13 (COSTUME) or sent to its equip
	/// slot. Every path closes the popup except the weapon case, which shows warning 6303 and
	/// returns with the popup still open.
	/// </summary>
	public void EquipItem()
	{
		if (data.inventory == 0)
		{
			if(data.slotType == ITEM_EQUIP_SLOT.WEAPON)
            {
				//무기는 한 손과 양손 구분처리가 필요하므로 창으로 대체한다.
				CommonUtil.OpenWarningMsg(6303);
				return;
            }

			// 비어있는 슬롯 알아와서 넣어준다.
			if (data.maintype == INVEN_TAB_TYPE.COSTUME)
			{
				// The found empty index is shifted up by one before sending, so an empty index of
				// 4 is sent as 5. Costumes search the costume inventory; everything else searches
				// the base inventory.
				ushort targetSlot = ObjectManager.instance.playerData.GetEmptySlotNum(INVEN_TYPE.IT_COSTUME);
				ushort nStart = (ushort)1;
				targetSlot = (ushort)(targetSlot + nStart);
				if (targetSlot != ushort.MaxValue)
					Network_Send.Instance.C2G_ITEM_Packet(5, data.inventory, data.slotNum, 1, targetSlot);
				else
					Debug.Log("Find Not EmptySlot");
			}
			else
			{
				ushort targetSlot = ObjectManager.instance.playerData.GetEmptySlotNum(INVEN_TYPE.IT_BASE);
				ushort nStart = (ushort)1;
				targetSlot = (ushort)(targetSlot + nStart);
				if (targetSlot != ushort.MaxValue)
					Network_Send.Instance.C2G_ITEM_Packet(5, data.inventory, data.slotNum, 1, targetSlot);
				else
					Debug.Log("Find Not EmptySlot");
			}

			// 사운드
			UIGameMenu.instance.PlayUISound("UI_Button_Select_01");
			//창 닫기
			ClickClose();
        }
        else
        {
			if (data.maintype == INVEN_TAB_TYPE.GENERAL)
			{
				// 아이템 사용
				UIGameMenu.instance.PlayUISound("UI_ItemUes_02");
				Network_Send.Instance.C2G_ITEM_USE_Packet(data.itemUID, data.inventory, data.slotNum, data.index);			
			}
            else if (data.maintype == INVEN_TAB_TYPE.COSTUME)
            {
				// 코스튬 해제
				UIGameMenu.instance.PlayUISound("UI_Equip_01");
				Network_Send.Instance.C2G_ITEM_Packet(5, data.inventory, data.slotNum, 0, 13);
			}
			else
			{
				ushort nStart = (ushort)0;
				ushort targetSlot = (ushort)(data.slotType + nStart);

				int countEquipItem = 0;	// 결국 마지막에 장착해줘야 할 것(장비,장신구)의 개수를 구한다.
				
				// 장비와 장신구일 때만 필요한 작업
				if (data.slotType == ITEM_EQUIP_SLOT.EARRING1 || data.slotType == ITEM_EQUIP_SLOT.RING1)
				{
					// 이미 장착된 장신구 개수 파악
					for (int i = 0; i < ObjectManager.instance.playerData.activeItemList.Count; i++)
					{
						if (ObjectManager.instance.playerData.activeItemList[i].slotNum == targetSlot)
						{
							countEquipItem++;

							// 귀걸이 오른쪽
							for (int j = 0; j < ObjectManager.instance.playerData.activeItemList.Count; j++)
							{
								if (ObjectManager.instance.playerData.activeItemList[j].slotNum == (targetSlot + 1))
								{
									countEquipItem++;	// 오른쪽 귀걸이가 장착된 상태면 카운트를 증가시킨다.
								}
							}
						}
					}					
				}
				// 장착 아이템 1개만 있으면 반드시 그걸 빼 줘야 하기 때문에
				// 다음 슬롯을 대상으로 한다.
				
				if (countEquipItem == 1)
				{
					// For a ring or earring, a filled left slot with an empty next slot counts 1,
					// so the item goes to the next slot. Both filled counts 2 and neither counts
					// 0, so the item targets its own slotType. The inner scan runs only for an
					// item found in the left slot, so 1 always means the left slot alone is
					// filled.
					targetSlot++;
				}
				
				UIGameMenu.instance.PlayUISound("UI_Equip_01");
				Network_Send.Instance.C2G_ITEM_Packet(5, data.inventory, data.slotNum, 0, targetSlot);
			}

			//창 닫기
			ClickClose();
		}
    }


	public void ClickClose()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Opens the blacksmith menu, then picks the inside-inventory tab: 0 weapon, 1 armor, 2
	/// accessory. Any other type keeps the previous _tabStatusNum. The tab is switched before
	/// InsideItemLevelUp receives data.
	/// </summary>
	public void OpenBlackSmith()
    {
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.BLACKSMITH);

        if(data.maintype == INVEN_TAB_TYPE.WEAPON)
        {
            UIInventory.instance._tabStatusNum = 0;
        }
        else if (data.maintype == INVEN_TAB_TYPE.ARMOR)
        {
            UIInventory.instance._tabStatusNum = 1;
        }
        else if(data.maintype == INVEN_TAB_TYPE.ACCESSORY)
		{
            UIInventory.instance._tabStatusNum = 2;
		}

        UIBlackSmith_Levelup.instance.ClickTabToInsideInven(UIInventory.instance._tabStatusNum);
        UIBlackSmith_Levelup.instance.InsideItemLevelUp(data);

    }


	/// <summary>
	/// Fills the panel before activating it, so its OnEnable registers a popup that already shows
	/// the new skill.
	/// </summary>
	public void OpenSignatureSkillInfo()
    {
       
		if (data.Skill_Index != 0)
		{
			signatureInfoUI.GetComponent<UIInventorySignatureSkillInfo>().SetSkillNum(data.Skill_Index , data.Skill_level );
            signatureInfoUI.SetActive(true);
		}
    }

	public void SignatureSkillUP()
    {
		
    }

	/// <summary>
	/// Runs on every activation: registers in uiPopupObjList, hides any signature panel left open
	/// and restarts openTweenScale from the beginning.
	/// </summary>
	void OnEnable()
	{
		UIGameMenu.instance.uiPopupObjList.Add(this.gameObject);
		if (signatureInfoUI != null)
		{
			signatureInfoUI.SetActive(false);
		}
		openTweenScale.enabled = true;
		openTweenScale.ResetToBeginning();
		
	}
}
