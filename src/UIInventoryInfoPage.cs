/*
 * Fills an item detail popup from one ItemData and turns its buttons into inventory actions. Awake
 * builds the icon child once. SetInfo then stores the item and picks which buttons, slider and
 * labels show, based on main type, inventory value and class. It then calls _SetUIItemSpec to
 * write level, battle point, up to three main stats and five extra options from that same stored
 * data. EquipItem, AllUseGuairdnCard, OpenSellPopup and OpenBlackSmith act on the stored data,
 * mostly by sending item packets or opening other menus. OnEnable registers the popup with
 * UIGameMenu and replays its opening tween on every show.
 */
using System;
using UnityEngine;

public class UIInventoryInfoPage : MonoBehaviour
{
	public ItemData data { get; set; }

	/// <summary>
	/// Loads the icon prefab, instantiates it under iconSlot and keeps its UIItemIcon. SetInfo uses
	/// ItemIcon, so Awake has to run before the first SetInfo call.
	/// </summary>
	private void Awake()
	{
		GameObject gameObject = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIItemIcon") as GameObject;
		GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(gameObject);
		// Assigning transform.parent keeps the world position, so CommonUtil.InitTransform is
		// applied afterwards to the reparented icon.
		gameObject2.transform.parent = this.iconSlot.transform;
		CommonUtil.InitTransform(gameObject2.transform);
		this.ItemIcon = gameObject2.GetComponent<UIItemIcon>();
	}

	/// <summary>
	/// Stores the item and redraws from it. The tooltip text is cleared and the battle title shown
	/// first, so a previous item's values don't survive in branches that leave them alone.
	/// </summary>
	public void SetInfo(ItemData itemData)
	{
		this.data = itemData;
		this.ItemIcon.SetItemData(this.data);
		this.toolTipLabel.text = string.Empty;
		this.label_battle_title.gameObject.SetActive(true);
		// Three layouts by main type. GENERAL and COSTUME hide the grow button and show a full
		// slider; any other type shows grow and an experience slider.
		if (this.data.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL)
		{
			this.BtnGrown.gameObject.SetActive(false);
			this.slider_value.value = 1f;
			this.label_battle_title.gameObject.SetActive(false);
			if (!string.IsNullOrEmpty(this.data.item_explain))
			{
				// The tooltip keeps its x but moves to a per-layout height (117 here, -56 for
				// costumes). Any "#n" in the explain text becomes a real line break.
				this.toolTipLabel.gameObject.transform.localPosition = new Vector3(this.toolTipLabel.gameObject.transform.localPosition.x, 117f, 0f);
				this.toolTipLabel.text = this.data.item_explain.Replace("#n", "\n");
			}
		}
		else if (this.data.maintype == VelveVio.INVEN_TAB_TYPE.COSTUME)
		{
			this.BtnGrown.gameObject.SetActive(false);
			this.slider_value.value = 1f;
			if (!string.IsNullOrEmpty(this.data.item_explain))
			{
				this.toolTipLabel.gameObject.transform.localPosition = new Vector3(this.toolTipLabel.gameObject.transform.localPosition.x, -56f, 0f);
				this.toolTipLabel.text = this.data.item_explain.Replace("#n", "\n");
			}
		}
		else
		{
			this.BtnGrown.gameObject.SetActive(true);
			if (this.data.itemExp > 0f)
			{
				// Slider fill is itemExp over the experience needed at this grade; the *100/100
				// cancels out. For example, 30 exp with 120 needed gives 0.25.
				float needExpOfLvUp = CommonUtil.GetNeedExpOfLvUp((int)this.data.grade);
				float num = this.data.itemExp / needExpOfLvUp * 100f / 100f;
				this.slider_value.value = num;
			}
			else
			{
				this.slider_value.value = 0f;
			}
			this.label_battle_title.gameObject.SetActive(true);
		}
		// The transcend label is only shown for a positive count and is hidden otherwise, so it
		// never keeps an older item's value.
		if (this.data.itemTrans_Count > 0)
		{
			this.label_transcend_count.gameObject.SetActive(true);
			this.label_transcend_count.text = "초월" + this.data.itemTrans_Count;
		}
		else
		{
			this.label_transcend_count.gameObject.SetActive(false);
		}
		// Reset before the ownership checks, because only an unregistered guardian card turns it
		// back on.
		this.AllUseGuardianBtn.gameObject.SetActive(false);
		// Inventory 0 is the state UIInventoryItem marks as equipped. Here the main button gets
		// its own label and the sell button is hidden.
		if (this.data.inventory == 0)
		{
			this.equipBtn.gameObject.SetActive(true);
			this.equipBtnLabel.text = "해제";
			this.sellBtn.gameObject.SetActive(false);
		}
		else
		{
			// Class 5 is accepted for every player, as is the player's own class. Any other class
			// hides the main button, while selling stays available.
			if (this.data.userclass == 5 || this.data.userclass == ObjectManager.instance.playerData.charType.byClass)
			{
				this.equipBtn.gameObject.SetActive(true);
				if (this.data.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL)
				{
					this.equipBtnLabel.text = "사용";
					// Potions get no main button in this popup.
					if (this.data.sub_type == "isc_potion")
					{
						this.equipBtn.gameObject.SetActive(false);
					}
					else if (this.data.sub_type == "isc_guardian_card")
					{
						VelveVio.GuardianData guardianData;
						// Only the first iut_guardian_card entry is checked. A card whose guardian
						// is already in GuardianList gets one label; an unregistered one gets
						// another label and also shows the use-all button.
						if (ObjectManager.instance.playerData.GuardianList.TryGetValue((int)this.data.item_Effect.iut_guardian_card[0].guardian_index, out guardianData))
						{
							this.equipBtnLabel.text = "분해";
						}
						else
						{
							this.AllUseGuardianBtn.gameObject.SetActive(true);
							this.equipBtnLabel.text = "각인";
						}
					}
					this._isCountItem = true;
				}
				else
				{
					this.equipBtnLabel.text = "장착";
					this._isCountItem = false;
				}
			}
			else
			{
				this.equipBtn.gameObject.SetActive(false);
			}
			this.sellBtn.gameObject.SetActive(true);
		}
		this.itemName.text = CommonUtil.GetGradeNameColor(itemData.item_name, itemData.grade);
		// _SetUIItemSpec reads this.data, so it must run after the assignment at the top of this
		// method.
		this._SetUIItemSpec();
		// A Skill_Index of 0 hides the skill button and shows the default slot sprite. A nonzero
		// index missing from the skill table also hides the button, but still writes an empty name
		// and the level text.
		if (itemData.Skill_Index != 0U)
		{
			LantaRex.XML_Skill_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Skill_Table>() as LantaRex.XML_Skill_Table;
			LantaRex.XML_Skill xml_Skill = table.skill.Find((LantaRex.XML_Skill s) => s.index == itemData.Skill_Index);
			if (xml_Skill != null)
			{
				this.signatureSkillUP_Btn.SetActive(true);
				this.SignatureSkillIcon.spriteName = xml_Skill.icon_name;
			}
			else
			{
				this.signatureSkillUP_Btn.SetActive(false);
				this.SignatureSkillIcon.spriteName = "skill_slot";
			}
			this.SignatureSkillNameLabel.text = (xml_Skill != null) ? xml_Skill.name_string : string.Empty;
			this.SignatureSkillLevelLabel.text = "Lv." + this.data.Skill_level;
		}
		else
		{
			this.signatureSkillUP_Btn.SetActive(false);
			this.SignatureSkillIcon.spriteName = "skill_slot";
		}
	}

	/// <summary>
	/// Writes the spec section from this.data: level and enhance rows, battle point, up to three
	/// main stat rows and up to five option rows. Every label is blanked first, so unused rows stay
	/// empty.
	/// </summary>
	private void _SetUIItemSpec()
	{
		LantaRex.XML_Item_Table xml_Item_Table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Item_Table>() as LantaRex.XML_Item_Table;
		LantaRex.XML_Item xml_Item;
		if (xml_Item_Table.mapItem.TryGetValue((int)this.data.index, out xml_Item))
		{
		}
		this.label_item_grade.text = string.Empty;
		// GENERAL and MONEY items hide the level and grade rows by deactivating the labels' parent
		// objects. Enhance text only appears for a positive level; for example, 3 shows "+3".
		if (this.data.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL || this.data.maintype == VelveVio.INVEN_TAB_TYPE.MONEY)
		{
			this.label_item_level.transform.parent.gameObject.SetActive(false);
			this.label_item_grade.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			this.label_item_level.transform.parent.gameObject.SetActive(true);
			this.label_item_level.text = "Lv." + this.data.itemLevel;
			this.label_item_grade.transform.parent.gameObject.SetActive(true);
			if (this.data.itemEnchat_Level > 0)
			{
				this.label_item_grade.text = "+" + this.data.itemEnchat_Level;
			}
		}
		ulong itemBattlePoint = CommonUtil.GetItemBattlePoint(this.data);
		// "{0:n0}" prints the integer with group separators and no decimals, for example 1234567
		// as "1,234,567" under an English culture.
		this.label_item_battlepoint.text = string.Format("{0:n0}", itemBattlePoint);
		this.label_attr_type01.text = string.Empty;
		this.label_attr_type02.text = string.Empty;
		this.label_attr_type03.text = string.Empty;
		this.label_attr_value01.text = string.Empty;
		this.label_attr_value02.text = string.Empty;
		this.label_attr_value03.text = string.Empty;
		// b holds the attribute text index. It is reused by each main stat row for both the type
		// name and the value format.
		byte b = 0;
		// A row appears only when its base value is positive. The bonus is the level-up add plus
		// the enchant add, and the total is base plus bonus. At level 1 with no enhance only the
		// total is shown; otherwise the label reads "total (base + bonus)", with NGUI colour tags
		// around the bonus. For example, base 100 with bonus 20 shows "120 (100 + 20)".
		if (this.data.main_StatValue01 > 0)
		{
			this.label_attr_type01.gameObject.SetActive(true);
			b = CommonUtil.GetAttributeTextIndex(this.data.main_StatType01);
			this.label_attr_type01.text = CommonUtil.GetAttributeText(b);
			long num = CommonUtil.GetItemLevelUpStat_Add((int)this.data.itemLevel, this.data.main_StatValue01) + CommonUtil.GetItemEnchantLvStat_Add((int)this.data.itemEnchat_Level, this.data.main_StatValue01);
			long num2 = this.data.main_StatValue01 + CommonUtil.GetItemLevelUpStat_Add((int)this.data.itemLevel, this.data.main_StatValue01) + CommonUtil.GetItemEnchantLvStat_Add((int)this.data.itemEnchat_Level, this.data.main_StatValue01);
			if (this.data.itemLevel == 1 && this.data.itemEnchat_Level == 0)
			{
				this.label_attr_value01.text = CommonUtil.ConvertValueStringFormat(num2, CommonUtil.GetAttributeTextFormatType(b));
			}
			else
			{
				this.label_attr_value01.text = CommonUtil.ConvertValueStringFormat(num2, CommonUtil.GetAttributeTextFormatType(b)) + " (" + CommonUtil.ConvertValueStringFormat((long)this.data.main_StatValue01, CommonUtil.GetAttributeTextFormatType(b)) + " + [76A0BBFF]" + CommonUtil.ConvertValueStringFormat(num, CommonUtil.GetAttributeTextFormatType(b)) + "[FFFFFF])";
			}
		}
		else
		{
			this.label_attr_type01.gameObject.SetActive(false);
		}
		// Same rule as the first row, applied to the second stat.
		if (this.data.main_StatValue02 > 0)
		{
			this.label_attr_type02.gameObject.SetActive(true);
			b = CommonUtil.GetAttributeTextIndex(this.data.main_StatType02);
			this.label_attr_type02.text = CommonUtil.GetAttributeText(b);
			long num3 = CommonUtil.GetItemLevelUpStat_Add((int)this.data.itemLevel, this.data.main_StatValue02) + CommonUtil.GetItemEnchantLvStat_Add((int)this.data.itemEnchat_Level, this.data.main_StatValue02);
			long num4 = this.data.main_StatValue02 + CommonUtil.GetItemLevelUpStat_Add((int)this.data.itemLevel, this.data.main_StatValue02) + CommonUtil.GetItemEnchantLvStat_Add((int)this.data.itemEnchat_Level, this.data.main_StatValue02);
			if (this.data.itemLevel == 1 && this.data.itemEnchat_Level == 0)
			{
				this.label_attr_value02.text = CommonUtil.ConvertValueStringFormat(num4, CommonUtil.GetAttributeTextFormatType(b));
			}
			else
			{
				this.label_attr_value02.text = CommonUtil.ConvertValueStringFormat(num4, CommonUtil.GetAttributeTextFormatType(b)) + " (" + CommonUtil.ConvertValueStringFormat((long)this.data.main_StatValue02, CommonUtil.GetAttributeTextFormatType(b)) + " + [76A0BBFF]" + CommonUtil.ConvertValueStringFormat(num3, CommonUtil.GetAttributeTextFormatType(b)) + "[FFFFFF])";
			}
		}
		else
		{
			this.label_attr_type02.gameObject.SetActive(false);
		}
		// Same rule again, for the third stat.
		if (this.data.main_StatValue03 > 0)
		{
			this.label_attr_type03.gameObject.SetActive(true);
			b = CommonUtil.GetAttributeTextIndex(this.data.main_StatType03);
			this.label_attr_type03.text = CommonUtil.GetAttributeText(b);
			long num5 = CommonUtil.GetItemLevelUpStat_Add((int)this.data.itemLevel, this.data.main_StatValue03) + CommonUtil.GetItemEnchantLvStat_Add((int)this.data.itemEnchat_Level, this.data.main_StatValue03);
			long num6 = this.data.main_StatValue03 + CommonUtil.GetItemLevelUpStat_Add((int)this.data.itemLevel, this.data.main_StatValue03) + CommonUtil.GetItemEnchantLvStat_Add((int)this.data.itemEnchat_Level, this.data.main_StatValue03);
			if (this.data.itemLevel == 1 && this.data.itemEnchat_Level == 0)
			{
				this.label_attr_value03.text = CommonUtil.ConvertValueStringFormat(num6, CommonUtil.GetAttributeTextFormatType(b));
			}
			else
			{
				this.label_attr_value03.text = CommonUtil.ConvertValueStringFormat(num6, CommonUtil.GetAttributeTextFormatType(b)) + " (" + CommonUtil.ConvertValueStringFormat((long)this.data.main_StatValue03, CommonUtil.GetAttributeTextFormatType(b)) + " + [76A0BBFF]" + CommonUtil.ConvertValueStringFormat(num5, CommonUtil.GetAttributeTextFormatType(b)) + "[FFFFFF])";
			}
		}
		else
		{
			this.label_attr_type03.gameObject.SetActive(false);
		}
		this.label_item_type.text = CommonUtil.GetItemInvenType(this.data.maintype);
		this.label_equip_job.text = CommonUtil.GetClassName(this.data.user_class);
		this.label_opTitle01.text = string.Empty;
		this.label_opTitle02.text = string.Empty;
		this.label_opTitle03.text = string.Empty;
		this.label_opTitle04.text = string.Empty;
		this.label_opTitle05.text = string.Empty;
		this.label_op01.text = string.Empty;
		this.label_op02.text = string.Empty;
		this.label_op03.text = string.Empty;
		this.label_op04.text = string.Empty;
		this.label_op05.text = string.Empty;
		// Each of the five option slots is filled only when its value is positive, as a title plus
		// a " + value" string. Unlike the main stats, the option's attribute code goes straight to
		// GetAttributeText and GetAttributeTextFormatType, without GetAttributeTextIndex.
		string text = string.Empty;
		if (this.data.itemAttrValue_0 > 0)
		{
			this.label_opTitle01.text = CommonUtil.GetAttributeText(this.data.itemAttr_0);
			text = " + " + CommonUtil.ConvertValueStringFormat((long)this.data.itemAttrValue_0, CommonUtil.GetAttributeTextFormatType(this.data.itemAttr_0));
			this.label_op01.text = text;
		}
		if (this.data.itemAttrValue_1 > 0)
		{
			this.label_opTitle02.text = CommonUtil.GetAttributeText(this.data.itemAttr_1);
			text = " + " + CommonUtil.ConvertValueStringFormat((long)this.data.itemAttrValue_1, CommonUtil.GetAttributeTextFormatType(this.data.itemAttr_1));
			this.label_op02.text = text;
		}
		if (this.data.itemAttrValue_2 > 0)
		{
			this.label_opTitle03.text = CommonUtil.GetAttributeText(this.data.itemAttr_2);
			text = " + " + CommonUtil.ConvertValueStringFormat((long)this.data.itemAttrValue_2, CommonUtil.GetAttributeTextFormatType(this.data.itemAttr_2));
			this.label_op03.text = text;
		}
		if (this.data.itemAttrValue_3 > 0)
		{
			this.label_opTitle04.text = CommonUtil.GetAttributeText(this.data.itemAttr_3);
			text = " + " + CommonUtil.ConvertValueStringFormat((long)this.data.itemAttrValue_3, CommonUtil.GetAttributeTextFormatType(this.data.itemAttr_3));
			this.label_op04.text = text;
		}
		if (this.data.itemAttrValue_4 > 0)
		{
			this.label_opTitle05.text = CommonUtil.GetAttributeText(this.data.itemAttr_4);
			text = " + " + CommonUtil.ConvertValueStringFormat((long)this.data.itemAttrValue_4, CommonUtil.GetAttributeTextFormatType(this.data.itemAttr_4));
			this.label_op05.text = text;
		}
	}

	/// <summary>
	/// Handles the main button. The result depends on tutorial state, whether inventory is 0, and
	/// the item's main and sub type; most paths send an item packet and close the popup.
	/// </summary>
	public void EquipItem()
	{
		// While a TutorialManager instance exists, the item gets slotNum 3 and equipping is
		// reported through a local "OnRecvItemEquip" message instead of a network packet.
		if (TutorialManager.instance != null)
		{
			this.data.slotNum = 3;
			CommonUtil.SendMSG("OnRecvItemEquip", new object[]
			{
				this.data.itemUID
			});
			return;
		}
		if (this.data.inventory == 0)
		{
			// Weapons with inventory 0 are left as they are: the method returns with no packet,
			// sound or close.
			if (this.data.slotType == VelveVio.ITEM_EQUIP_SLOT.WEAPON)
			{
				return;
			}
			if (this.data.maintype == VelveVio.INVEN_TAB_TYPE.COSTUME)
			{
				// The target is one past the empty slot number returned for the base inventory;
				// for example, 4 becomes 5. The packet is only sent if that sum differs from
				// 65535, the ushort maximum. The costume and non-costume branches send the same
				// packet.
				ushort num = ObjectManager.instance.playerData.GetEmptySlotNum(MiroZa.INVEN_TYPE.IT_BASE);
				ushort num2 = 1;
				num += num2;
				if (num != 65535)
				{
					MiroZa.Network_Send.Instance.C2G_ITEM_Packet(5, this.data.inventory, (ushort)this.data.slotNum, 1, num);
				}
				else
				{
					UnityEngine.Debug.Log("Find Not EmptySlot");
				}
			}
			else
			{
				ushort num3 = ObjectManager.instance.playerData.GetEmptySlotNum(MiroZa.INVEN_TYPE.IT_BASE);
				ushort num4 = 1;
				num3 += num4;
				if (num3 != 65535)
				{
					MiroZa.Network_Send.Instance.C2G_ITEM_Packet(5, this.data.inventory, (ushort)this.data.slotNum, 1, num3);
				}
				else
				{
					UnityEngine.Debug.Log("Find Not EmptySlot");
				}
			}
			// The sound and close run whether or not a packet was sent.
			UIGameMenu.instance.PlayUISound("UI_Button_Select_01");
			this.ClickClose();
		}
		else
		{
			// num5 is how many use packets are sent. It stays 1 unless the random box path raises
			// it.
			if (this.data.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL)
			{
				int num5 = 1;
				if (this.data.sub_type == "isc_guardian_card")
				{
					VelveVio.GuardianData guardianData;
					// A registered guardian opens the guardian book on tab "2" instead of using
					// the card, and returns before any packet is sent.
					if (ObjectManager.instance.playerData.GuardianList.TryGetValue((int)this.data.item_Effect.iut_guardian_card[0].guardian_index, out guardianData))
					{
						UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.GURDIANBOOK);
						if (UIGuardianBookManager.instance != null)
						{
							UIGuardianBookManager.instance.ClickTab("2");
						}
						return;
					}
					// An unregistered guardian opens the register direction, then falls through to
					// the single use packet below.
					UIGameMenu.instance.OpenUIDirection(UIGameMenu.DIRECTIONTYPE.GUARDIANREGISTER);
				}
				else if (this.data.sub_type == "isc_buff")
				{
					// A buff item whose first buff is already in the player's buff list shows
					// warning 20083 and is not used.
					if (this.data.item_Effect.iut_buff.Count > 0 && this.data.item_Effect.iut_buff[0].buff_index != 0)
					{
						ObjectData.BuffInfo buffInfo = null;
						if (ObjectManager.instance.playerObject.getBuffList.TryGetValue((int)this.data.item_Effect.iut_buff[0].buff_index, out buffInfo))
						{
							CommonUtil.OpenWarningMsg(20083, false);
							return;
						}
					}
				}
				else if (this.data.sub_type == "isc_random_box_item")
				{
					// A box is refused with warning 5001 when it needs more slots than are free.
					// Needed slots are random_box_get_count plus the box's fix_count; free slots
					// are MY_INVENTORY_COUNT minus the current item count.
					LantaRex.XML_RandomBox_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_RandomBox_Table>() as LantaRex.XML_RandomBox_Table;
					LantaRex.XML_RandomBox randombox = table.random_box.Find((LantaRex.XML_RandomBox s) => s.index == this.data.item_Effect.iut_random_box[0].random_box_index);
					int num6 = 0;
					num6 = (int)this.data.item_Effect.iut_random_box[0].random_box_get_count;
					num6 += randombox.fix_count;
					int num7 = ObjectManager.instance.playerData.MY_INVENTORY_COUNT - ObjectManager.instance.playerData.itemList.Count;
					if (num6 > num7)
					{
						CommonUtil.OpenWarningMsg(5001, false);
						return;
					}
					// Boxes that yield exactly one item can be opened in bulk. num5 becomes
					// itemCount, capped at 10 and at the free slots; for example, 25 boxes with 7
					// free slots gives 7.
					if (num6 == 1)
					{
						num5 = this.data.itemCount;
						if (num5 > 10)
						{
							num5 = 10;
						}
						if (num5 > num7)
						{
							num5 = num7;
						}
						// A box with direct 0 used more than once opens the result window, closes
						// the inventory's source info page, and tells the result window how many
						// uses to wait for.
						if (randombox.direct == 0 && num5 > 1)
						{
							if (UIGameMenu.instance != null)
							{
								UIGameMenu.instance.randomBoxIndex = (int)this.data.item_Effect.iut_random_box[0].random_box_index;
								UIGameMenu.instance.OpenRandomBoxResult();
							}
							if (UIInventory.instance != null)
							{
								UIInventory.instance.itemInfoSource.ClickClose();
							}
							if (UIRandomBoxResult.instance != null)
							{
								UIRandomBoxResult.instance.overItemCount = num5;
								UIRandomBoxResult.instance.StartWait();
							}
						}
					}
					else
					{
						UIGameMenu.instance.randomBoxIndex = (int)this.data.item_Effect.iut_random_box[0].random_box_index;
						UIGameMenu.instance.OpenRandomBoxResult();
					}
					UIGameMenu.instance.randomBoxIndex = (int)this.data.item_Effect.iut_random_box[0].random_box_index;
				}
				UIGameMenu.instance.PlayUISound("UI_ItemUes_02");
				// itemOverUsingCount records num5 before the loop sends one use packet per unit.
				UIGame.instance.itemOverUsingCount = num5;
				for (int i = 0; i < num5; i++)
				{
					MiroZa.Network_Send.Instance.C2G_ITEM_USE_Packet(this.data.itemUID, this.data.inventory, (ushort)this.data.slotNum, (ushort)this.data.index);
				}
			}
			else if (this.data.maintype == VelveVio.INVEN_TAB_TYPE.COSTUME)
			{
				// Costumes always send the fixed destination 13 rather than searching for a slot.
				UIGameMenu.instance.PlayUISound("UI_Equip_01");
				MiroZa.Network_Send.Instance.C2G_ITEM_Packet(5, this.data.inventory, (ushort)this.data.slotNum, 0, 13);
			}
			else
			{
				// Other equipment targets its slot type. For EARRING1 and RING1, num9 is 0 if no
				// active item is in the first slot, 1 if only the first is taken, and more if the
				// second is also taken. Only 1 moves the target to the next slot, so with both
				// full the first slot is used.
				ushort num8 = 0;
				ushort offset = (ushort)((int)this.data.slotType + num8);
				int num9 = 0;
				if (this.data.slotType == VelveVio.ITEM_EQUIP_SLOT.EARRING1 || this.data.slotType == VelveVio.ITEM_EQUIP_SLOT.RING1)
				{
					for (int j = 0; j < ObjectManager.instance.playerData.activeItemList.Count; j++)
					{
						if (ObjectManager.instance.playerData.activeItemList[j].slotNum == (int)offset)
						{
							num9++;
							for (int k = 0; k < ObjectManager.instance.playerData.activeItemList.Count; k++)
							{
								if (ObjectManager.instance.playerData.activeItemList[k].slotNum == (int)(offset + 1))
								{
									num9++;
								}
							}
							break;
						}
					}
				}
				if (num9 == 1)
				{
					offset += 1;
				}
				UIGameMenu.instance.PlayUISound("UI_Equip_01");
				MiroZa.Network_Send.Instance.C2G_ITEM_Packet(5, this.data.inventory, (ushort)this.data.slotNum, 0, offset);
			}
			// Reached by the use, costume and equipment paths. The guardian-book and warning paths
			// return earlier and leave the popup open.
			this.ClickClose();
		}
	}

	/// <summary>
	/// Only deactivates the object; OnEnable runs again the next time it is shown.
	/// </summary>
	public void ClickClose()
	{
		base.gameObject.SetActive(false);
	}

	public void OpenSellPopup()
	{
		UIInventory.instance.OpenSellItemPopup(this.data);
	}

	/// <summary>
	/// Opens the blacksmith menu, switches it to the inventory's current tab, then starts a
	/// level-up with this item, in that order.
	/// </summary>
	public void OpenBlackSmith()
	{
		UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.BLACKSMITH);
		UIBlackSmith_Levelup.instance.ClickTabToInsideInven(UIInventory.instance._tabStatusNum);
		UIBlackSmith_Levelup.instance.InsideItemLevelUp(this.data);
	}

	/// <summary>
	/// Does nothing for items without a signature skill.
	/// </summary>
	public void OpenSignatureSkillInfo()
	{
		if (this.data.Skill_Index != 0U)
		{
			this.signatureInfoUI.GetComponent<UIInventorySignatureSkillInfo>().SetSkillNum(this.data.Skill_Index, (int)this.data.Skill_level);
			this.signatureInfoUI.SetActive(true);
		}
	}

	public void SignatureSkillUP()
	{
	}

	/// <summary>
	/// Runs on every activation. Adds this popup to UIGameMenu's popup list, hides any open skill
	/// detail, and restarts the scale tween from its beginning.
	/// </summary>
	private void OnEnable()
	{
		UIGameMenu.instance.uiPopupObjList.Add(base.gameObject);
		if (this.signatureInfoUI != null)
		{
			this.signatureInfoUI.SetActive(false);
		}
		this.openTweenScale.enabled = true;
		this.openTweenScale.ResetToBeginning();
	}

	/// <summary>
	/// Queues the UID of every other guardian card in the current list whose guardian is not yet
	/// registered. The UIDs are appended to the register result's list, which is not cleared here.
	/// Then it opens the register direction, sends one use packet for this card only, and closes.
	/// </summary>
	public void AllUseGuairdnCard()
	{
		for (int i = 0; i < UIInventory.instance.CurrentItemList.Count; i++)
		{
			if (UIInventory.instance.CurrentItemList[i].itemUID != this.data.itemUID)
			{
				if (UIInventory.instance.CurrentItemList[i].sub_type == "isc_guardian_card")
				{
					VelveVio.GuardianData guardianData = null;
					if (!ObjectManager.instance.playerData.GuardianList.TryGetValue((int)UIInventory.instance.CurrentItemList[i].item_Effect.iut_guardian_card[0].guardian_index, out guardianData))
					{
						UIInventory.instance.guardinRegisterResult.itemUidList.Add(UIInventory.instance.CurrentItemList[i].itemUID);
					}
				}
			}
		}
		UIGameMenu.instance.OpenUIDirection(UIGameMenu.DIRECTIONTYPE.GUARDIANREGISTER);
		MiroZa.Network_Send.Instance.C2G_ITEM_USE_Packet(this.data.itemUID, this.data.inventory, (ushort)this.data.slotNum, (ushort)this.data.index);
		this.ClickClose();
	}

	public UILabel itemName;

	public UILabel label_item_type;

	public UILabel label_equip_job;

	public UILabel label_item_grade;

	public UILabel label_item_level;

	public UILabel label_transcend_count;

	public UIProgressBar slider_value;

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

	public UIButton sellBtn;

	public UIButton AllUseGuardianBtn;

	public UILabel label_battle_title;

	public UILabel label_item_battlepoint;

	private bool _isCountItem;

	public UISprite SignatureSkillIcon;

	/// <summary>
	/// Hidden on every enable and shown by OpenSignatureSkillInfo.
	/// </summary>
	public GameObject signatureInfoUI;

	public GameObject signatureSkillUP_Btn;

	public UILabel SignatureSkillLevelLabel;

	public UILabel SignatureSkillNameLabel;

	public GameObject iconSlot;

	/// <summary>
	/// Set in Awake from the instantiated icon prefab.
	/// </summary>
	public UIItemIcon ItemIcon;

	public UILabel toolTipLabel;

	/// <summary>
	/// Re-enabled and reset in OnEnable so the open animation replays on each show.
	/// </summary>
	public TweenScale openTweenScale;
}
