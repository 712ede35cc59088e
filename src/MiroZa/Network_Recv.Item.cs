/*
 * Decodes item-related server packets and applies each one to the client's copy of the player's
 * items, money, equipment and trade state. G2C_R_Item_Packet resets the reader, reads a command
 * byte and switches on it. Each case then pulls its fields from packetData through the Read* calls
 * in a fixed order. Results are written into ObjectManager's player data (itemList, MoneyList,
 * activeItemList, itemBaseSlot) or into other objects' player data. Afterwards the case tells
 * whichever UI singletons currently exist, through direct calls or CommonUtil.SendMSG, and reports
 * progress to ClientAchievementManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Util_Network;
using LantaRex;
using VelveVio;

namespace MiroZa
{
	public partial class Network_Recv
	{
		/// <summary>
		/// Each call after Reset consumes the next field of packetData, so every case must read the
		/// same fields, in the same order and width, that the server wrote. This holds even for
		/// values that are never used, because skipping or adding one read shifts every later field
		/// in that case.
		/// </summary>
		public void G2C_R_Item_Packet(byte[] packetData)
		{
			this.Reset();
			// The first byte picks the case; a command with no matching case falls out of the
			// switch and nothing further is read or changed.
			j_enum_PACKET_COMMAND_TYPE j_enum_PACKET_COMMAND_TYPE = (j_enum_PACKET_COMMAND_TYPE)this.ReadByte(packetData);
			switch (j_enum_PACKET_COMMAND_TYPE)
			{
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_JOB_PROMOTION_TICK_COMPLETE:
			{
				// Layout: item UID, result byte, a short, then the base and previous transcend
				// levels; only the UID and the two ints are used.
				long num = this.ReadLong(packetData);
				byte byResult = this.ReadByte(packetData);
				ushort num2 = this.ReadShort(packetData);
				int num3 = this.ReadInt32(packetData);
				int num4 = this.ReadInt32(packetData);
				// When a direction page is open, the values are parked on it and the blacksmith
				// screen starts a delayed play so the animation runs first; without a direction
				// page the blacksmith screen is told the result directly.
				if (UIDirectionPageBase.instance != null)
				{
					// The open direction page is taken to be a transcend direction here, so its
					// fields receive the item UID and both levels.
					UIDirectionTranscend component = UIDirectionPageBase.instance as UIDirectionTranscend;
					component.itemIID = num;
					component.base_trans_level = num3;
					component.before_trans_level = num4;
					if (UIBlackSmith_Transcend.instance != null)
					{
						UIBlackSmith_Transcend.instance.StartDelayPlay();
					}
				}
				else if (UIBlackSmith_Transcend.instance != null)
				{
					UIBlackSmith_Transcend.instance.TranscendOK(num, num3, num4);
				}
				// The second argument tells blacksmith actions apart in this file: 1 level up, 2
				// enchant, 3 compose, 4 level tick, 5 this case, 6 skill up.
				MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.ITEM_BLACKSMITH, 5, 1);
				break;
			}
			// The E and R option replies read their fields but only raise isRecv on the option
			// popup, if it is open; R carries one extra trailing byte.
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_SKILL_OPT_E:
			{
				long iidItemUID = this.ReadLong(packetData);
				byte byResult2 = this.ReadByte(packetData);
				ushort num5 = this.ReadShort(packetData);
				if (UIBlackSmith_PopupOptionEffect.instance != null)
				{
					UIBlackSmith_PopupOptionEffect.instance.isRecv = true;
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_SKILL_OPT_R:
			{
				long iidItemUID2 = this.ReadLong(packetData);
				byte byResult3 = this.ReadByte(packetData);
				ushort num6 = this.ReadShort(packetData);
				byte valueIndex = this.ReadByte(packetData);
				if (UIBlackSmith_PopupOptionEffect.instance != null)
				{
					UIBlackSmith_PopupOptionEffect.instance.isRecv = true;
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_COMPOSE_TICK_COMPLETE:
			{
				// The two ints read after the short are not used; the fallback path passes 0 as
				// ComposeOK's second argument.
				long itemUID = this.ReadLong(packetData);
				byte byResult4 = this.ReadByte(packetData);
				ushort num7 = this.ReadShort(packetData);
				int num8 = this.ReadInt32(packetData);
				int num9 = this.ReadInt32(packetData);
				// Same pattern as the transcend case: a direction page gets the item UID and
				// plays, otherwise the compose screen is told directly.
				if (UIDirectionPageBase.instance != null)
				{
					UIDirectionCompose component2 = UIDirectionPageBase.instance as UIDirectionCompose;
					component2.itemIID = itemUID;
					component2.PlayDirection();
				}
				else if (UIBlackSmith_Compose.instance != null)
				{
					UIBlackSmith_Compose.instance.ComposeOK(itemUID, 0);
				}
				MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.ITEM_BLACKSMITH, 3, 1);
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_COMPOSE_RET:
			{
				// This layout leads with the result byte, then table index, UID and an inventory
				// byte that is not stored; the item body follows.
				byte byResult5 = this.ReadByte(packetData);
				int num10 = this.ReadInt32(packetData);
				long itemUID2 = this.ReadLong(packetData);
				byte inventory = this.ReadByte(packetData);
				ItemData itemData;
				// Upserts: an unknown UID gets a fresh ItemData registered before filling, and a
				// known one is overwritten in place, so existing references to it see the new
				// values.
				if (!ObjectManager.instance.playerData.itemList.TryGetValue(itemUID2, out itemData))
				{
					itemData = new ItemData();
					ObjectManager.instance.playerData.itemList.Add(itemUID2, itemData);
				}
				itemData.index = num10;
				itemData.itemUID = itemUID2;
				// The item body is 31 reads long: bit, count, inventory, slot, data, grade, level,
				// transcend count and bonus, exp, enchant, property, five attribute byte/int
				// pairs, skill index, level and bonus, then six socket longs. IP_ADD and
				// IP_ITEM_TRADE_REGISTER_RET share this order.
				itemData.itemBit = this.ReadInt32(packetData);
				itemData.itemCount = this.ReadInt32(packetData);
				itemData.inventory = this.ReadByte(packetData);
				itemData.slotNum = this.ReadShort(packetData);
				itemData.itemData = this.ReadInt32(packetData);
				itemData.itemGrade = this.ReadByte(packetData);
				itemData.itemLevel = this.ReadByte(packetData);
				itemData.itemTrans_Count = this.ReadByte(packetData);
				itemData.itemTrans_Bonus = this.ReadByte(packetData);
				itemData.itemExp = this.ReadInt32(packetData);
				itemData.itemEnchat_Level = this.ReadByte(packetData);
				itemData.itemProperty_Level = this.ReadByte(packetData);
				itemData.itemAttr_0 = this.ReadByte(packetData);
				itemData.itemAttrValue_0 = this.ReadInt32(packetData);
				itemData.itemAttr_1 = this.ReadByte(packetData);
				itemData.itemAttrValue_1 = this.ReadInt32(packetData);
				itemData.itemAttr_2 = this.ReadByte(packetData);
				itemData.itemAttrValue_2 = this.ReadInt32(packetData);
				itemData.itemAttr_3 = this.ReadByte(packetData);
				itemData.itemAttrValue_3 = this.ReadInt32(packetData);
				itemData.itemAttr_4 = this.ReadByte(packetData);
				itemData.itemAttrValue_4 = this.ReadInt32(packetData);
				itemData.Skill_Index = this.ReadInt32(packetData);
				itemData.Skill_level = this.ReadByte(packetData);
				itemData.Skill_Bonus = this.ReadByte(packetData);
				itemData.itemSocket_0 = this.ReadLong(packetData);
				itemData.itemSocket_1 = this.ReadLong(packetData);
				itemData.itemSocket_2 = this.ReadLong(packetData);
				itemData.itemSocket_3 = this.ReadLong(packetData);
				itemData.itemSocket_4 = this.ReadLong(packetData);
				itemData.itemSocket_5 = this.ReadLong(packetData);
				// The derived values are computed only after the whole body is read, since battle
				// point and the caps depend on grade and transcend count.
				itemData.BattlePoint = CommonUtil.GetItemBattlePoint(itemData);
				itemData.itemLevelMAX = CommonUtil.GetItemLevel_Max(itemData.grade, itemData.itemTrans_Count);
				itemData.itemEnchantMax = CommonUtil.GetItemEnchant_Max(itemData.grade);
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_LEVEL_TICK_COMPLETE:
			{
				// Layout matches the transcend tick; num12 is the next item index handed to the
				// promotion direction or to PromotionOK.
				long itemUID = this.ReadLong(packetData);
				byte byResult6 = this.ReadByte(packetData);
				ushort num11 = this.ReadShort(packetData);
				int num12 = this.ReadInt32(packetData);
				int num13 = this.ReadInt32(packetData);
				if (UIDirectionPageBase.instance != null)
				{
					UIDirectionPromotion component3 = UIDirectionPageBase.instance as UIDirectionPromotion;
					component3.next_item_index = num12;
					component3.itemIID = itemUID;
					if (UIBlackSmith.instance != null)
					{
						UIBlackSmith_Promotion.instance.StartDelayPlay();
					}
				}
				else if (UIBlackSmith.instance != null)
				{
					UIBlackSmith.instance._uiPromo.PromotionOK(num12, itemUID);
				}
				MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.ITEM_BLACKSMITH, 4, 1);
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_LEVEL_RET:
			{
				// Layout: UID, result, short, new level byte, exp, and a trailing byte that is not
				// used.
				long itemUID3 = this.ReadLong(packetData);
				byte byResult7 = this.ReadByte(packetData);
				ushort num14 = this.ReadShort(packetData);
				byte b = this.ReadByte(packetData);
				int itemExp = this.ReadInt32(packetData);
				byte number = this.ReadByte(packetData);
				ItemData itemData2 = null;
				// Level and exp are updated only for an item already cached; the level-up screen
				// is still notified either way.
				if (ObjectManager.instance.playerData.itemList.TryGetValue(itemUID3, out itemData2))
				{
					itemData2.itemLevel = b;
					itemData2.itemExp = itemExp;
				}
				if (UIBlackSmith_Levelup.instance != null)
				{
					UIBlackSmith_Levelup.instance.RecvData(itemUID3, b, itemExp);
				}
				MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.ITEM_BLACKSMITH, 1, 1);
				break;
			}
			// Both enchant replies share one layout and handling.
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_ENCHANT_RET:
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_ENCHANT_S_RET:
			{
				// Layout: owner object id, item UID, result, a short (num15), new enchant level,
				// then a byte that is not used.
				int objUID = this.ReadInt32(packetData);
				long itemUID4 = this.ReadLong(packetData);
				byte byResult8 = this.ReadByte(packetData);
				ushort num15 = this.ReadShort(packetData);
				byte b2 = this.ReadByte(packetData);
				byte itemEnchat_Level = this.ReadByte(packetData);
				byte itemEnchat_Level2 = 0;
				ItemData itemData3 = new ItemData();
				// The item being in the local player's itemList selects the own-item path;
				// otherwise the packet describes another object's gear.
				if (ObjectManager.instance.playerData.itemList.TryGetValue(itemUID4, out itemData3))
				{
					// The old level is captured before it is overwritten so the direction or
					// screen can show before and after.
					itemEnchat_Level2 = itemData3.itemEnchat_Level;
					itemData3.itemEnchat_Level = b2;
					// Only an equipped item is re-equipped, so the model picks up the new enchant
					// level.
					if (ObjectManager.instance.playerData.activeItemList.Contains(itemData3))
					{
						itemData3.EquipItem(ObjectManager.instance.playerData.objectData.gameObject, ObjectManager.instance.playerData.activeItemList, false, false);
						if (ObjectManager.instance.playerData.gameObject != null)
						{
							// A minimal copy with slot 0 and inventory 0 is equipped on the player
							// data's own gameObject, with both flags true, separate from the
							// object's model above.
							ItemData itemData4 = new ItemData();
							itemData4.index = itemData3.index;
							itemData4.itemUID = itemData3.itemUID;
							itemData4.slotNum = 0;
							itemData4.inventory = 0;
							itemData4.playerData = ObjectManager.instance.playerData;
							itemData4.itemEnchat_Level = itemData3.itemEnchat_Level;
							itemData4.EquipItem(ObjectManager.instance.playerData.gameObject, ObjectManager.instance.playerData.activeItemList, true, true);
						}
					}
					if (UIDirectionPageBase.instance != null)
					{
						UIDirectionEnchant component4 = UIDirectionPageBase.instance as UIDirectionEnchant;
						component4.berforeLevel = itemEnchat_Level2;
						component4.enchantLevel = b2;
						if (UIBlackSmith_Enchant.instance != null)
						{
							UIBlackSmith_Enchant.instance.StartDelayPlay();
						}
					}
					else if (UIBlackSmith_Enchant.instance != null)
					{
						UIBlackSmith_Enchant.instance.EnchantOK(itemEnchat_Level2, b2);
					}
					MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.ITEM_BLACKSMITH, 2, 1);
					// A level that did not rise reports ITEM_ENCAHNT key 2, a rise reports key 1;
					// e.g. 5 to 6 gives 1, while 6 to 6 or 6 to 5 gives 2.
					if (itemEnchat_Level2 >= b2)
					{
						MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.ITEM_ENCAHNT, 2, 1);
					}
					else
					{
						MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.ITEM_ENCAHNT, 1, 1);
					}
				}
				else if (num15 == 1)
				{
					ObjectData @object = ObjectManager.instance.GetObject((int)objUID);
					if (@object != null && @object.playerData != null)
					{
						foreach (ItemData itemData5 in @object.playerData.activeItemList)
						{
							if (itemData5.slotType == ITEM_EQUIP_SLOT.WEAPON)
							{
								itemData5.itemEnchat_Level = b2;
								itemData5.EquipItem(@object.gameObject, @object.playerData.activeItemList, false, false);
							}
						}
					}
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_REWARD_ITEM:
			{
				// Layout: a byte, then four ints; the fourth int is not used.
				byte number2 = this.ReadByte(packetData);
				int num16 = this.ReadInt32(packetData);
				int num17 = this.ReadInt32(packetData);
				int num18 = this.ReadInt32(packetData);
				int num19 = this.ReadInt32(packetData);
				// Only a reward addressed to the local player's nOID is processed.
				if (num17 == ObjectManager.instance.playerData.objectData.nOID)
				{
					ObjectManager.instance.CheckRewardItem(number2, num16, num18, num17);
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_MAX_COUNT:
			{
				byte byResult9 = this.ReadByte(packetData);
				ushort num20 = this.ReadShort(packetData);
				// Capacity is the table default plus the packet's extra count; e.g. a default of
				// 100 and an extra of 20 gives 120.
				int num21 = StarGateManager.instance.gameData.inventory_default_num;
				int num22 = num21 + (int)num20;
				ObjectManager.instance.playerData.MY_INVENTORY_COUNT = num22;
				// Only result 1 resizes the base-slot array. Old entries are copied up to the
				// shorter of the two lengths, so shrinking drops trailing slots and a missing or
				// empty old array leaves every slot 0.
				if (byResult9 == 1)
				{
					long[] array = new long[num22];
					if (ObjectManager.instance.playerData.itemBaseSlot != null && ObjectManager.instance.playerData.itemBaseSlot.Length > 0)
					{
						for (int i = 0; i < ObjectManager.instance.playerData.itemBaseSlot.Length; i++)
						{
							if (array.Length <= i)
							{
								break;
							}
							array[i] = ObjectManager.instance.playerData.itemBaseSlot[i];
						}
					}
					ObjectManager.instance.playerData.itemBaseSlot = array;
				}
				// The inventory count display refreshes whatever the result, but only while the
				// inventory window is active.
				if (UIInventory.instance != null && UIInventory.instance.isActiveAndEnabled)
				{
					UIInventory.instance.UpdateUIInvenCount(0);
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ADD:
			{
				// Layout: result, table index, UID, a byte that is not used, then the 31-read item
				// body shared with the compose reply.
				byte byResult10 = this.ReadByte(packetData);
				int index = this.ReadInt32(packetData);
				long num23 = this.ReadLong(packetData);
				byte b3 = this.ReadByte(packetData);
				// A new ItemData is always built here, unlike IP_ADD_FORCE, which reuses an
				// existing entry.
				ItemData item = new ItemData();
				item.index = index;
				item.itemUID = num23;
				item.itemBit = this.ReadInt32(packetData);
				item.itemCount = this.ReadInt32(packetData);
				item.inventory = this.ReadByte(packetData);
				item.slotNum = this.ReadShort(packetData);
				item.itemData = this.ReadInt32(packetData);
				item.itemGrade = this.ReadByte(packetData);
				item.itemLevel = this.ReadByte(packetData);
				item.itemTrans_Count = this.ReadByte(packetData);
				item.itemTrans_Bonus = this.ReadByte(packetData);
				item.itemExp = this.ReadInt32(packetData);
				item.itemEnchat_Level = this.ReadByte(packetData);
				item.itemProperty_Level = this.ReadByte(packetData);
				item.itemAttr_0 = this.ReadByte(packetData);
				item.itemAttrValue_0 = this.ReadInt32(packetData);
				item.itemAttr_1 = this.ReadByte(packetData);
				item.itemAttrValue_1 = this.ReadInt32(packetData);
				item.itemAttr_2 = this.ReadByte(packetData);
				item.itemAttrValue_2 = this.ReadInt32(packetData);
				item.itemAttr_3 = this.ReadByte(packetData);
				item.itemAttrValue_3 = this.ReadInt32(packetData);
				item.itemAttr_4 = this.ReadByte(packetData);
				item.itemAttrValue_4 = this.ReadInt32(packetData);
				item.Skill_Index = this.ReadInt32(packetData);
				item.Skill_level = this.ReadByte(packetData);
				item.Skill_Bonus = this.ReadByte(packetData);
				item.itemSocket_0 = this.ReadLong(packetData);
				item.itemSocket_1 = this.ReadLong(packetData);
				item.itemSocket_2 = this.ReadLong(packetData);
				item.itemSocket_3 = this.ReadLong(packetData);
				item.itemSocket_4 = this.ReadLong(packetData);
				item.itemSocket_5 = this.ReadLong(packetData);
				item.BattlePoint = CommonUtil.GetItemBattlePoint(item);
				item.itemLevelMAX = CommonUtil.GetItemLevel_Max(item.grade, item.itemTrans_Count);
				item.itemEnchantMax = CommonUtil.GetItemEnchant_Max(item.grade);
				XML_Item_Table xml_Item_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;
				XML_Item xml_Item;
				// An index missing from the item table leaves the packet fully read but stores
				// nothing.
				if (xml_Item_Table.mapItem.TryGetValue(item.index, out xml_Item))
				{
					// Money goes to MoneyList and is not keyed by UID; every other item is added
					// to itemList by UID.
					if (xml_Item.main_type == "ic_money")
					{
						ObjectManager.instance.playerData.MoneyList.Add(item);
						if (item.sub_type == "isc_pk_point")
						{
							ObjectManager.instance.playerData.PvpGrade = CommonUtil.GetPkpGrade((ulong)((long)item.itemCount));
						}
					}
					else
					{
						ObjectManager.instance.playerData.itemList.Add(item.itemUID, item);
						// An item arriving equipped (inventory 0) replaces whatever active item
						// shares its slot type, keeping one active item per slot type.
						if (item.inventory == 0)
						{
							ItemData itemData6 = ObjectManager.instance.playerData.activeItemList.Find((ItemData s) => s.slotType == item.slotType);
							if (itemData6 != null)
							{
								ObjectManager.instance.playerData.activeItemList.Remove(itemData6);
							}
							ObjectManager.instance.playerData.activeItemList.Add(item);
						}
					}
					// This test reads sub_type from the table entry, while the later tests read it
					// from the item.
					if (xml_Item.sub_type == "isc_potion")
					{
						if (item.item_Effect.iut_potion_hp.Count > 0)
						{
							ObjectManager.instance.playerData.SetHpPotionItem(item);
						}
						if (item.item_Effect.iut_potion_mp.Count > 0)
						{
							ObjectManager.instance.playerData.SetMpPotionItem(item);
						}
					}
					// Slot numbers are 1-based: slot 1 is written to itemBaseSlot[0].
					if (item.inventory == 1)
					{
						ObjectManager.instance.playerData.itemBaseSlot[(int)(item.slotNum - 1)] = item.itemUID;
					}
					item.BattlePoint = CommonUtil.GetItemBattlePoint(item);
					// Equipping a weapon resets rage to 0. rageMax comes from the skill table's
					// max_rage for the weapon's skill, and it is 0 when the weapon has no skill or
					// the skill is not in the table.
					if (item.inventory == 0 && xml_Item.main_type == "ic_Weapon")
					{
						if (item.Skill_Index != 0)
						{
							XML_Skill_Table xml_Skill_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
							XML_Skill xml_Skill = xml_Skill_Table.skill.Find((XML_Skill s) => s.index == (int)item.Skill_Index);
							if (xml_Skill != null)
							{
								ObjectManager.instance.playerData.rageCurrent = 0;
								ObjectManager.instance.playerData.rageMax = xml_Skill.max_rage;
							}
							else
							{
								ObjectManager.instance.playerData.rageCurrent = 0;
								ObjectManager.instance.playerData.rageMax = 0;
							}
						}
						else
						{
							ObjectManager.instance.playerData.rageCurrent = 0;
							ObjectManager.instance.playerData.rageMax = 0;
						}
						// The skill slot UI is told the new weapon UID after rage is set, so it
						// sees the new maximum.
						if (UIGame.instance != null)
						{
							UIGame.instance.sigSkillSlot.OnRecvActiveWeaponChange(item.itemUID);
						}
					}
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ADD_FORCE:
			{
				// Layout: result, table index, UID; the rest (a type byte, then the body without
				// sockets, 25 reads) is read only when the index is found in the item table.
				byte byResult11 = this.ReadByte(packetData);
				int index2 = this.ReadInt32(packetData);
				long num24 = this.ReadLong(packetData);
				ItemData item2 = null;
				XML_Item_Table xml_Item_Table2 = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;
				XML_Item xml_Item2;
				if (xml_Item_Table2.mapItem.TryGetValue(index2, out xml_Item2))
				{
					// Money keeps one MoneyList entry per table index, so an existing entry for
					// this currency is reused and only a missing one is created.
					if (xml_Item2.main_type == "ic_money")
					{
						List<ItemData> moneyList = ObjectManager.instance.playerData.MoneyList;
						for (int j = 0; j < moneyList.Count; j++)
						{
							if (xml_Item2.index == moneyList[j].index)
							{
								item2 = moneyList[j];
								break;
							}
						}
						if (item2 == null)
						{
							item2 = new ItemData();
							ObjectManager.instance.playerData.MoneyList.Add(item2);
							if (item2.sub_type == "isc_pk_point")
							{
								ObjectManager.instance.playerData.PvpGrade = CommonUtil.GetPkpGrade((ulong)((long)item2.itemCount));
							}
						}
					}
					else if (!ObjectManager.instance.playerData.itemList.TryGetValue(num24, out item2))
					{
						item2 = new ItemData();
						item2.IsNewItem = true;
						ObjectManager.instance.playerData.itemList.Add(num24, item2);
					}
					item2.index = index2;
					item2.itemUID = num24;
					// The type byte sits between the UID and the item body and is not stored.
					byte add_type_bit = this.ReadByte(packetData);
					item2.itemBit = this.ReadInt32(packetData);
					item2.itemCount = this.ReadInt32(packetData);
					item2.inventory = this.ReadByte(packetData);
					item2.slotNum = this.ReadShort(packetData);
					item2.itemData = this.ReadInt32(packetData);
					item2.itemGrade = this.ReadByte(packetData);
					item2.itemLevel = this.ReadByte(packetData);
					item2.itemTrans_Count = this.ReadByte(packetData);
					item2.itemTrans_Bonus = this.ReadByte(packetData);
					item2.itemExp = this.ReadInt32(packetData);
					item2.itemEnchat_Level = this.ReadByte(packetData);
					item2.itemProperty_Level = this.ReadByte(packetData);
					item2.itemAttr_0 = this.ReadByte(packetData);
					item2.itemAttrValue_0 = this.ReadInt32(packetData);
					item2.itemAttr_1 = this.ReadByte(packetData);
					item2.itemAttrValue_1 = this.ReadInt32(packetData);
					item2.itemAttr_2 = this.ReadByte(packetData);
					item2.itemAttrValue_2 = this.ReadInt32(packetData);
					item2.itemAttr_3 = this.ReadByte(packetData);
					item2.itemAttrValue_3 = this.ReadInt32(packetData);
					item2.itemAttr_4 = this.ReadByte(packetData);
					item2.itemAttrValue_4 = this.ReadInt32(packetData);
					item2.Skill_Index = this.ReadInt32(packetData);
					item2.Skill_level = this.ReadByte(packetData);
					item2.Skill_Bonus = this.ReadByte(packetData);
					item2.BattlePoint = CommonUtil.GetItemBattlePoint(item2);
					item2.itemLevelMAX = CommonUtil.GetItemLevel_Max(item2.grade, item2.itemTrans_Count);
					item2.itemEnchantMax = CommonUtil.GetItemEnchant_Max(item2.grade);
					// Moving to a base slot (inventory 1) writes the UID at slotNum - 1 and drops
					// the item from the active list if it was there.
					if (item2.inventory == 1)
					{
						ObjectManager.instance.playerData.itemBaseSlot[(int)(item2.slotNum - 1)] = item2.itemUID;
						for (int k = 0; k < ObjectManager.instance.playerData.activeItemList.Count; k++)
						{
							if (ObjectManager.instance.playerData.activeItemList[k].itemUID == item2.itemUID)
							{
								ObjectManager.instance.playerData.activeItemList.RemoveAt(k);
								break;
							}
						}
					}
					else if (item2.inventory == 0)
					{
						for (int l = 0; l < ObjectManager.instance.playerData.itemBaseSlot.Length; l++)
						{
							if (ObjectManager.instance.playerData.itemBaseSlot[l] == item2.itemUID)
							{
								ObjectManager.instance.playerData.itemBaseSlot[l] = 0L;
								ItemData itemData7 = ObjectManager.instance.playerData.activeItemList.Find((ItemData s) => s.slotType == item2.slotType);
								if (itemData7 == null)
								{
									ObjectManager.instance.playerData.activeItemList.Add(item2);
								}
								break;
							}
						}
					}
					// Result 10 also triggers the dropped-item handling for this UID.
					if (byResult11 == 10)
					{
						ObjectManager.instance.GetDropItem(num24);
					}
					if (item2.sub_type == "isc_potion")
					{
						if (item2.item_Effect.iut_potion_hp.Count > 0)
						{
							ObjectManager.instance.playerData.SetHpPotionItem(item2);
						}
						if (item2.item_Effect.iut_potion_mp.Count > 0)
						{
							ObjectManager.instance.playerData.SetMpPotionItem(item2);
						}
					}
					if (item2.maintype == INVEN_TAB_TYPE.MONEY)
					{
						CommonUtil.SendMSG("OnRecvMoney", new object[0]);
					}
					CommonUtil.SendMSG("RefrestUIEquip", new object[0]);
					// Three achievement counters are bumped: by grade, by table index, and by
					// converted sub type plus 1.
					MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.ITEM_INSERT_GRADE, (int)item2.grade, 1);
					MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.ITEM_INSERT, item2.index, 1);
					MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.ITEM_TYPE_INSERT, CommonUtil.ConvertItemSubType(item2.sub_type) + 1, 1);
					// Result 5 skips the new-item markers on the game HUD, menu and inventory
					// tabs; every other result sets them.
					if (byResult11 != 5)
					{
						if (UIGame.instance != null)
						{
							UIGame.instance.OnRecvNewInfo("inventory", true, true);
						}
						if (!UIGameMenu.instance.invenNewIconList.Contains(item2.maintype))
						{
							UIGameMenu.instance.invenNewIconList.Add(item2.maintype);
						}
						if (UIInventory.instance != null)
						{
							UIInventory.instance.newIconInfoSet(item2.maintype, true);
						}
					}
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_DEL:
			{
				// Layout: result, UID, inventory, slot; only the UID is used.
				byte byResult12 = this.ReadByte(packetData);
				long num25 = this.ReadLong(packetData);
				byte inventory2 = this.ReadByte(packetData);
				ushort slotNum = this.ReadShort(packetData);
				ItemData itemData8 = null;
				string itemSubType = string.Empty;
				// The sub type is read before the item is removed, because later notifications
				// depend on it and the entry is gone afterwards.
				if (ObjectManager.instance.playerData.itemList.TryGetValue(num25, out itemData8))
				{
					itemSubType = itemData8.sub_type;
				}
				else
				{
					ItemData itemData9 = ObjectManager.instance.playerData.MoneyList.Find((ItemData s) => s.itemUID == num25);
					ObjectManager.instance.playerData.MoneyList.Remove(itemData9);
				}
				// Removal from itemList and from the base slots runs whether or not the UID was
				// found above.
				ObjectManager.instance.playerData.itemList.Remove(num25);
				ObjectManager.instance.playerData.RemoveBaseSlot(num25);
				CommonUtil.SendMSG("RemoveItemData", new object[0]);
				// Only the visible blacksmith panel refreshes its material list, checked in the
				// order compose, level up, enchant.
				if (UIBlackSmith.instance != null)
				{
					if (UIBlackSmith.instance._uiCompose.gameObject.activeSelf)
					{
						UIBlackSmith.instance._uiCompose.SetUISourceitemList();
						CommonUtil.SendMSG("SetUISourceitemList", new object[0]);
					}
					else if (UIBlackSmith.instance._uiLevelup.gameObject.activeSelf)
					{
						CommonUtil.SendMSG("SetUIRawsitemList", new object[0]);
					}
					else if (UIBlackSmith.instance._uiEnchant.gameObject.activeSelf)
					{
						CommonUtil.SendMSG("SetUIRawsitemList", new object[0]);
					}
				}
				if (itemSubType == "isc_infinity_tower_dungeon_mop_up_ticket" && UIChallengeTown.instance != null)
				{
					CommonUtil.SendMSG("OnRecvInfinitytowerTicketData", new object[0]);
				}
				// Deleting a potion reapplies the stored HP and MP potion grade options so the
				// potion choice can move to another item.
				if (itemSubType == "isc_potion")
				{
					OptionManager.instance.SetHpPotionGradeOption(OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.HPPOTIONGRADEOPTION));
					OptionManager.instance.SetMpPotionGradeOption(OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.MPPOTIONGRADEOPTION));
				}
				if (UIGuardianBookManager.instance != null)
				{
					if (itemSubType == "isc_guardian_piece")
					{
						CommonUtil.SendMSG("OnRecvRefreshPieceData", new object[0]);
					}
					else if (itemSubType == "isc_guardian_summon_ticket")
					{
						CommonUtil.SendMSG("OnRecvRefreshTicketData", new object[0]);
					}
				}
				CommonUtil.SendMSG("OnRecvMoney", new object[0]);
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_EQUIP:
			{
				// Layout: object id, item UID, table index, enchant level.
				int objUID2 = this.ReadInt32(packetData);
				long num26 = this.ReadLong(packetData);
				int num27 = this.ReadInt32(packetData);
				byte itemEnchat_Level3 = this.ReadByte(packetData);
				// The quest manager is told about the equip before the object lookup, so it hears
				// of it even when the object is not found.
				MonoSingleton<QuestManager>.instance.itemEquip(num27);
				ObjectData object2 = ObjectManager.instance.GetObject(objUID2);
				if (object2 != null && object2.playerData != null)
				{
					ItemData item3;
					// When the UID is not in that object's itemList, a temporary ItemData is built
					// from the UID and index alone, and it is not added to itemList.
					if (!object2.playerData.itemList.TryGetValue(num26, out item3))
					{
						item3 = new ItemData();
						item3.itemUID = num26;
						item3.index = num27;
					}
					item3.itemEnchat_Level = itemEnchat_Level3;
					item3.inventory = 0;
					long num28 = -1L;
					// The first active item sharing the new item's slot type is marked as back in
					// the bag (inventory 1) and removed, so each slot type holds one active item.
					for (int m = 0; m < object2.playerData.activeItemList.Count; m++)
					{
						if (object2.playerData.activeItemList[m].slotType == item3.slotType)
						{
							num28 = object2.playerData.activeItemList[m].itemUID;
							object2.playerData.activeItemList[m].inventory = 1;
							object2.playerData.activeItemList.RemoveAt(m);
							break;
						}
					}
					item3.slotNum = object2.playerData.GetEquipItemSlotNum(item3.slotType);
					// The item is added only if its UID is not already active, which prevents
					// duplicates on a repeated equip.
					if (object2.playerData.activeItemList.Find((ItemData s) => s.itemUID == item3.itemUID) == null)
					{
						object2.playerData.activeItemList.Add(item3);
					}
					item3.playerData = object2.playerData;
					item3.EquipItem(object2.gameObject, object2.playerData.activeItemList, false, false);
					if (object2.playerData.gameObject != null)
					{
						// As in the enchant case, a minimal copy is equipped on the player data's
						// own gameObject with both flags true.
						ItemData itemData10 = new ItemData();
						itemData10.index = num27;
						itemData10.itemUID = num26;
						itemData10.slotNum = 0;
						itemData10.inventory = 0;
						itemData10.playerData = object2.playerData;
						itemData10.itemEnchat_Level = item3.itemEnchat_Level;
						itemData10.EquipItem(object2.playerData.gameObject, object2.playerData.activeItemList, true, true);
					}
					// Rage and the skill slot are reset only when the local player equips a weapon;
					// other players leave them alone.
					if (item3.maintype == INVEN_TAB_TYPE.WEAPON && object2.nPID == ObjectManager.instance.playerUID)
					{
						ItemData itemData11;
						// The rage reset reads the item from itemList, so a weapon known only
						// through the temporary ItemData changes nothing here.
						if (object2.playerData.itemList.TryGetValue(num26, out itemData11))
						{
							if (itemData11.Skill_Index != 0)
							{
								XML_Skill_Table xml_Skill_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
								XML_Skill xml_Skill2 = xml_Skill_Table.skill.Find((XML_Skill s) => s.index == itemData11.Skill_Index);
								if (xml_Skill2 != null)
								{
									ObjectManager.instance.playerData.rageCurrent = 0;
									ObjectManager.instance.playerData.rageMax = xml_Skill2.max_rage;
								}
								else
								{
									ObjectManager.instance.playerData.rageCurrent = 0;
									ObjectManager.instance.playerData.rageMax = 0;
								}
							}
							else
							{
								ObjectManager.instance.playerData.rageCurrent = 0;
								ObjectManager.instance.playerData.rageMax = 0;
							}
							if (UIGame.instance != null)
							{
								UIGame.instance.sigSkillSlot.OnRecvActiveWeaponChange(num26);
							}
						}
					}
					// For a costume, the free-look camera target is set only if it is empty; the
					// target is looked up under the local player's animator, whichever object
					// equipped the costume.
					if (item3.sub_type == "isc_costume" && FreeLockGameCamera.instance != null && FreeLockGameCamera.instance.cinemaFreeLook.LookAt == null)
					{
						Transform transform = CommonUtil.FindChild(ObjectManager.instance.playerData.objectData.animator.gameObject.transform.GetChild(0), "Camera_Look");
						if (transform != null)
						{
							FreeLockGameCamera.instance.cinemaFreeLook.LookAt = transform;
						}
					}
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_PUTOFF:
			{
				// Layout: object id, item UID, table index; the index is logged.
				int objUID3 = this.ReadInt32(packetData);
				long num29 = this.ReadLong(packetData);
				int num30 = this.ReadInt32(packetData);
				ObjectData object3 = ObjectManager.instance.GetObject(objUID3);
				UnityEngine.Debug.Log("Item IP_PUTOFF === " + num30);
				if (object3 != null)
				{
					// The matching active item is marked as in the bag (inventory 1) and removed.
					for (int n = 0; n < object3.playerData.activeItemList.Count; n++)
					{
						if (object3.playerData.activeItemList[n].itemUID == num29)
						{
							object3.playerData.activeItemList[n].inventory = 1;
							object3.playerData.activeItemList.RemoveAt(n);
							break;
						}
					}
					// This throwaway ItemData exists only to derive maintype from the table index.
					ItemData itemData12 = new ItemData();
					itemData12.itemUID = num29;
					itemData12.index = num30;
					if (object3.playerData != null && itemData12.maintype == INVEN_TAB_TYPE.COSTUME)
					{
						XML_Char_Table xml_Char_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Char_Table>() as XML_Char_Table;
						// Taking off a costume re-equips the default look of the first character
						// table row whose class and race match the object. It goes on the object's
						// model and also on the player data's gameObject when that exists.
						for (int num31 = 0; num31 < xml_Char_Table.character.Count; num31++)
						{
							if (xml_Char_Table.character[num31].class_type == object3.playerData.charType.byClass && xml_Char_Table.character[num31].race == object3.playerData.charType.byRace)
							{
								ItemData itemData13 = new ItemData();
								itemData13.path1 = xml_Char_Table.character[num31].path;
								itemData13.maintype = INVEN_TAB_TYPE.COSTUME;
								itemData13.inventory = 0;
								itemData13.playerData = object3.playerData;
								itemData13.EquipItem(object3.gameObject, object3.playerData.activeItemList, false, false);
								if (object3.playerData.gameObject != null)
								{
									ItemData itemData14 = new ItemData();
									itemData14.path1 = xml_Char_Table.character[num31].path;
									itemData14.maintype = INVEN_TAB_TYPE.COSTUME;
									itemData14.inventory = 0;
									itemData14.playerData = object3.playerData;
									itemData14.EquipItem(object3.playerData.gameObject, object3.playerData.activeItemList, false, true);
								}
								break;
							}
						}
						// Same camera fallback as in IP_EQUIP: the look target is restored only
						// when it is empty.
						if (FreeLockGameCamera.instance != null && FreeLockGameCamera.instance.cinemaFreeLook.LookAt == null)
						{
							Transform transform2 = CommonUtil.FindChild(ObjectManager.instance.playerData.objectData.animator.gameObject.transform.GetChild(0), "Camera_Look");
							if (transform2 != null)
							{
								FreeLockGameCamera.instance.cinemaFreeLook.LookAt = transform2;
							}
						}
					}
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_CHANGE:
			case j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE:
			{
				// Both change commands share the layout result, UID, inventory, slot, new count;
				// the command value then decides what else happens.
				byte result = this.ReadByte(packetData);
				long itemUID5 = this.ReadLong(packetData);
				byte inventory3 = this.ReadByte(packetData);
				ushort num32 = this.ReadShort(packetData);
				int itemCount = this.ReadInt32(packetData);
				ItemData itemData16;
				// An item in itemList gets its count and location replaced outright, since the
				// packet carries absolute values.
				if (ObjectManager.instance.playerData.itemList.TryGetValue(itemUID5, out itemData16))
				{
					itemData16.itemCount = itemCount;
					itemData16.inventory = inventory3;
					itemData16.slotNum = num32;
					if (UIGuardianBookManager.instance != null)
					{
						if (itemData16.sub_type == "isc_guardian_piece")
						{
							CommonUtil.SendMSG("OnRecvRefreshPieceData", new object[0]);
						}
						else if (itemData16.sub_type == "isc_guardian_summon_ticket")
						{
							CommonUtil.SendMSG("OnRecvRefreshTicketData", new object[0]);
						}
					}
					if (UIChallengeTown.instance != null && itemData16.sub_type == "isc_infinity_tower_dungeon_mop_up_ticket")
					{
						CommonUtil.SendMSG("OnRecvInfinitytowerTicketData", new object[0]);
					}
					if (UIInventory.instance != null && UIInventory.instance.isActiveAndEnabled)
					{
						UIInventory.instance.ChangeItemData(itemData16);
					}
					if (itemData16.sub_type == "isc_potion")
					{
						if (itemData16.item_Effect.iut_potion_hp.Count > 0)
						{
							ObjectManager.instance.playerData.SetHpPotionItem(itemData16);
						}
						if (itemData16.item_Effect.iut_potion_mp.Count > 0)
						{
							ObjectManager.instance.playerData.SetMpPotionItem(itemData16);
						}
					}
					// The changed item itself is sent as the message argument.
					CommonUtil.SendMSG("OnRecvChangeItem", new object[]
					{
						itemData16
					});
					// The forced change is treated as a use: it refreshes the potion slot counts
					// (0 for HP, 1 for MP) and reports ITEM_USING.
					if (j_enum_PACKET_COMMAND_TYPE == j_enum_PACKET_COMMAND_TYPE.IP_CHANGE_FORCE)
					{
						if (itemData16.item_Effect != null)
						{
							if (itemData16.item_Effect.iut_potion_hp.Count > 0)
							{
								if (UIGamePad.instance != null)
								{
									UIGamePad.instance._potionSlot[0].RefreshSlotCount();
								}
								// In single mode the client applies the heal itself as a percent
								// of the maximum, capped at the maximum. E.g. value_01 50, max_hp
								// 1000 and cur_hp 700 gives 700 + 500 = 1200, which is capped to
								// 1000.
								if (Network_Send.Instance.singleMode)
								{
									ObjectManager.instance.playerObject.status.cur_hp = Mathf.Min(ObjectManager.instance.playerObject.status.cur_hp + (int)(itemData16.item_Effect.iut_potion_hp[0].value_01 * 0.01f * (float)ObjectManager.instance.playerObject.status.max_hp), ObjectManager.instance.playerObject.status.max_hp);
								}
							}
							if (itemData16.item_Effect.iut_potion_mp.Count > 0)
							{
								if (UIGamePad.instance != null)
								{
									UIGamePad.instance._potionSlot[1].RefreshSlotCount();
								}
								if (Network_Send.Instance.singleMode)
								{
									ObjectManager.instance.playerObject.status.cur_mp = Mathf.Min(ObjectManager.instance.playerObject.status.cur_mp + (int)(itemData16.item_Effect.iut_potion_mp[0].value_01 * 0.01f * (float)ObjectManager.instance.playerObject.status.max_mp), ObjectManager.instance.playerObject.status.max_mp);
								}
							}
						}
						MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.ITEM_USING, itemData16.index, 1);
						MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.ITEM_TYPE_USING, CommonUtil.ConvertItemSubType(itemData16.sub_type) + 1, 1);
					}
					else if (j_enum_PACKET_COMMAND_TYPE == j_enum_PACKET_COMMAND_TYPE.IP_CHANGE)
					{
						MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.ITEM_INSERT, itemData16.index, 1);
						MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.ITEM_TYPE_INSERT, CommonUtil.ConvertItemSubType(itemData16.sub_type) + 1, 1);
						if (result == 10)
						{
							ObjectManager.instance.GetDropItem(itemUID5);
						}
						itemData16.IsNewItem = true;
						if (UIGame.instance != null)
						{
							UIGame.instance.OnRecvNewInfo("inventory", true, true);
						}
						if (!UIGameMenu.instance.invenNewIconList.Contains(itemData16.maintype))
						{
							UIGameMenu.instance.invenNewIconList.Add(itemData16.maintype);
						}
						if (UIInventory.instance != null)
						{
							UIInventory.instance.newIconInfoSet(itemData16.maintype, true);
						}
					}
				}
				else
				{
					// A UID not in itemList is matched against MoneyList; when neither holds it,
					// nothing is updated.
					List<ItemData> moneyList2 = ObjectManager.instance.playerData.MoneyList;
					for (int num33 = 0; num33 < moneyList2.Count; num33++)
					{
						if (moneyList2[num33].itemUID == itemUID5)
						{
							// The old count is kept before the overwrite so the difference can be
							// reported.
							int itemCount2 = moneyList2[num33].itemCount;
							moneyList2[num33].itemCount = itemCount;
							moneyList2[num33].inventory = inventory3;
							moneyList2[num33].slotNum = num32;
							CommonUtil.SendMSG("OnRecvMoney", new object[0]);
							if (moneyList2[num33].sub_type == "isc_pk_point")
							{
								// The PvP grade is recomputed from the new absolute count, not the
								// difference.
								ObjectManager.instance.playerData.PvpGrade = CommonUtil.GetPkpGrade((ulong)((long)itemCount));
							}
							// IP_CHANGE reports only increases as MONEY_PLUS and the forced change
							// only decreases as MONEY_MINUS. E.g. 100 to 250 under IP_CHANGE adds
							// 150 to MONEY_PLUS; a drop under IP_CHANGE, or a rise under the
							// forced change, reports nothing.
							if (j_enum_PACKET_COMMAND_TYPE == j_enum_PACKET_COMMAND_TYPE.IP_CHANGE)
							{
								if (itemCount - itemCount2 > 0)
								{
									MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.MONEY_PLUS, moneyList2[num33].index, itemCount - itemCount2);
								}
							}
							else if (itemCount2 - itemCount > 0)
							{
								MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.MONEY_MINUS, moneyList2[num33].index, itemCount2 - itemCount);
							}
							break;
						}
					}
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_SKILL_UP_RET:
			{
				// Layout: UID, inventory, slot, then new skill level, previous skill level and
				// bonus as ints.
				long itemUID6 = this.ReadLong(packetData);
				byte inventory4 = this.ReadByte(packetData);
				ushort slotNum2 = this.ReadShort(packetData);
				int skill_Level = (int)this.ReadInt32(packetData);
				int skill_level_before = (int)this.ReadInt32(packetData);
				int skill_Bonus = (int)this.ReadInt32(packetData);
				ItemData itemData17;
				if (ObjectManager.instance.playerData.itemList.TryGetValue(itemUID6, out itemData17))
				{
					itemData17.inventory = inventory4;
					itemData17.slotNum = slotNum2;
					// The level and bonus are stored as bytes, so in the default unchecked context
					// only the low 8 bits are kept.
					itemData17.Skill_level = (byte)skill_Level;
					itemData17.Skill_Bonus = (byte)skill_Bonus;
					// One log line is written when the level is unchanged and another when it
					// changed; the same three numbers appear in both.
					if (skill_level_before == skill_Level)
					{
						UnityEngine.Debug.Log(string.Concat(new string[]
						{
							"시그니처 스킬 업:강화  실패(",
							skill_level_before.ToString(),
							"|",
							skill_Level.ToString(),
							"|",
							skill_Bonus.ToString()
						}));
					}
					else
					{
						UnityEngine.Debug.Log(string.Concat(new string[]
						{
							"시그니처 스킬 업:강화 성공(",
							skill_level_before.ToString(),
							"|",
							skill_Level.ToString(),
							"|",
							skill_Bonus.ToString()
						}));
					}
					if (UIDirectionPageBase.instance != null)
					{
						UIDirectionSkillup uidirectionSkillup = UIDirectionPageBase.instance as UIDirectionSkillup;
						// Unlike the other direction cases, this one checks that the open page
						// really is a skill-up direction before using it.
						if (uidirectionSkillup != null)
						{
							uidirectionSkillup.ItemUID = itemUID6;
							uidirectionSkillup.Skill_Level = skill_Level;
							uidirectionSkillup.Skill_level_before = skill_level_before;
							uidirectionSkillup.Skill_Bonus = skill_Bonus;
							if (UIBlackSmith_SkillUp.instance != null)
							{
								UIBlackSmith_SkillUp.instance.StartDelayPlay();
							}
						}
					}
					else if (UIBlackSmith_SkillUp.instance != null)
					{
						UIBlackSmith_SkillUp.instance.SkillUpOK(itemUID6, skill_Level, skill_level_before, skill_Bonus);
					}
					MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.ITEM_BLACKSMITH, 6, 1);
				}
				else
				{
					UnityEngine.Debug.Log("시그니처 스킬 업:존재하지 않는 아이템 입니다.");
				}
				// The reset message is sent even when the item was not found.
				CommonUtil.SendMSG("OnRecvSignatureReset", new object[0]);
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_DECOM_RET:
			{
				ITEM_DECOMPOSITION_TYPE item_DECOMPOSITION_TYPE = (ITEM_DECOMPOSITION_TYPE)this.ReadByte(packetData);
				// Only the guardian card type does anything; other types consume just the type
				// byte.
				if (item_DECOMPOSITION_TYPE == ITEM_DECOMPOSITION_TYPE.IDT_GUARDIAN_CARD)
				{
					MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.GUARDIAN, 5, 1);
					if (UIDirectionPageBase.instance != null)
					{
						UIDirectionGuardianDecomposition uidirectionGuardianDecomposition = UIDirectionPageBase.instance as UIDirectionGuardianDecomposition;
						uidirectionGuardianDecomposition.StartDirectionRoutine();
					}
					else if (UIGuardianDecompositionPage.instance != null)
					{
						UIGuardianDecompositionPage.instance.resultPopup.Open();
					}
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_RANDOM_USE:
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_RANDOM_USE_SHOP:
			{
				// Entry count; each entry is a table index int, a count int and a UID long, three
				// reads per entry, and a count of 0 reads nothing further.
				ushort num34 = this.ReadShort(packetData);
				if (num34 > 0)
				{
					// The result window is opened first if absent, then checked again, because the
					// fallback below is taken only when it still does not exist.
					if (UIRandomBoxResult.instance == null)
					{
						UIGameMenu.instance.OpenRandomBoxResult();
					}
					int index3 = 0;
					int cnt = 0;
					long num35 = 0L;
					if (UIRandomBoxResult.instance != null)
					{
						if (j_enum_PACKET_COMMAND_TYPE == j_enum_PACKET_COMMAND_TYPE.IP_ITEM_RANDOM_USE_SHOP)
						{
							UIRandomBoxResult.instance.isStoreRandom = true;
						}
						else
						{
							UIRandomBoxResult.instance.isStoreRandom = false;
						}
						for (int num36 = 0; num36 < (int)num34; num36++)
						{
							index3 = this.ReadInt32(packetData);
							cnt = this.ReadInt32(packetData);
							num35 = this.ReadLong(packetData);
							ItemData itemData18 = new ItemData();
							itemData18.index = index3;
							itemData18.itemCount = cnt;
							// Entries added to the result window carry index and count but not the
							// UID.
							UIRandomBoxResult.instance.AddItem(itemData18);
						}
						// The direction starts only if it is not already past, so later packets
						// just add entries.
						if (!UIRandomBoxResult.instance.isOverDirection)
						{
							UIRandomBoxResult.instance.StartDirection();
						}
					}
					else
					{
						UIGame.instance.ClickOpenPopupItemReceive();
						for (int num37 = 0; num37 < (int)num34; num37++)
						{
							index3 = this.ReadInt32(packetData);
							cnt = this.ReadInt32(packetData);
							num35 = this.ReadLong(packetData);
							ItemData itemData19 = new ItemData();
							itemData19.index = index3;
							itemData19.itemCount = cnt;
							itemData19.itemUID = num35;
							UIPopupReceive.instance.AddItemData(itemData19);
							// Each entry lowers itemOverUsingCount, and the popup list is built
							// only once it reaches 0 or below. E.g. with 5 pending, a packet of 3
							// leaves 2 with no list, and a following packet of 2 reaches 0 and
							// builds it.
							UIGame.instance.itemOverUsingCount--;
						}
						if (UIGame.instance.itemOverUsingCount <= 0)
						{
							UIPopupReceive.instance.SetItemList();
						}
					}
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_ASK:
			{
				// Layout: source object id, target object id, serial number, then the requesting
				// character's name; all four go to the trade manager.
				int sourObjUID = this.ReadInt32(packetData);
				int targetObjUID = this.ReadInt32(packetData);
				int serialNumber = this.ReadInt32(packetData);
				string charName = this.ReadString(packetData);
				MonoSingleton<TradeManager>.instance.RecvTradeAsk(sourObjUID, targetObjUID, serialNumber, charName);
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_OPEN:
			{
				int num38 = this.ReadInt32(packetData);
				MonoSingleton<TradeManager>.instance.RecvOpenTrade(num38);
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_REGISTER_RET:
			{
				// This body differs from the shared one. The count comes before the index, a byte
				// follows the UID, and the int and byte where the shared body has itemData and
				// itemGrade stay in locals; itemGrade is never set.
				ItemData itemData20 = new ItemData();
				int objUID4 = this.ReadInt32(packetData);
				int count = this.ReadInt32(packetData);
				itemData20.index = this.ReadInt32(packetData);
				itemData20.itemCount = count;
				itemData20.itemUID = this.ReadLong(packetData);
				byte b4 = this.ReadByte(packetData);
				itemData20.itemBit = this.ReadInt32(packetData);
				int b5 = this.ReadInt32(packetData);
				itemData20.inventory = this.ReadByte(packetData);
				itemData20.slotNum = this.ReadShort(packetData);
				int num39 = this.ReadInt32(packetData);
				int num40 = (int)this.ReadByte(packetData);
				itemData20.itemLevel = this.ReadByte(packetData);
				itemData20.itemTrans_Count = this.ReadByte(packetData);
				itemData20.itemTrans_Bonus = this.ReadByte(packetData);
				itemData20.itemExp = this.ReadInt32(packetData);
				itemData20.itemEnchat_Level = this.ReadByte(packetData);
				itemData20.itemProperty_Level = this.ReadByte(packetData);
				itemData20.itemAttr_0 = this.ReadByte(packetData);
				itemData20.itemAttrValue_0 = this.ReadInt32(packetData);
				itemData20.itemAttr_1 = this.ReadByte(packetData);
				itemData20.itemAttrValue_1 = this.ReadInt32(packetData);
				itemData20.itemAttr_2 = this.ReadByte(packetData);
				itemData20.itemAttrValue_2 = this.ReadInt32(packetData);
				itemData20.itemAttr_3 = this.ReadByte(packetData);
				itemData20.itemAttrValue_3 = this.ReadInt32(packetData);
				itemData20.itemAttr_4 = this.ReadByte(packetData);
				itemData20.itemAttrValue_4 = this.ReadInt32(packetData);
				itemData20.Skill_Index = this.ReadInt32(packetData);
				itemData20.Skill_level = this.ReadByte(packetData);
				itemData20.Skill_Bonus = this.ReadByte(packetData);
				itemData20.itemSocket_0 = this.ReadLong(packetData);
				itemData20.itemSocket_1 = this.ReadLong(packetData);
				itemData20.itemSocket_2 = this.ReadLong(packetData);
				itemData20.itemSocket_3 = this.ReadLong(packetData);
				itemData20.itemSocket_4 = this.ReadLong(packetData);
				itemData20.itemSocket_5 = this.ReadLong(packetData);
				// The item is kept only while the trade window is open, and the label becomes
				// "Lv." plus the level, a space and the name, e.g. "Lv.35 " followed by the name.
				if (UITrade.instance != null)
				{
					ObjectData object4 = ObjectManager.instance.GetObject(objUID4);
					if (object4 != null)
					{
						UITrade.instance.itemRegisterUser = object4;
						UITrade.instance.itemRegisterLabel.text = string.Concat(new object[]
						{
							"Lv.",
							object4.status.level,
							" ",
							object4.playerData.szName
						});
					}
					UITrade.instance.registerItem = itemData20;
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_LOCK_RET:
			{
				int objUID5 = this.ReadInt32(packetData);
				if (UITrade.instance != null)
				{
					ObjectData object5 = ObjectManager.instance.GetObject(objUID5);
					// Comparing the sender with the local player's object decides whether our side
					// or the other side is marked locked; the lock icon shows in either case.
					if (ObjectManager.instance.playerObject == object5)
					{
						UITrade.instance.isUserLock = true;
					}
					else
					{
						UITrade.instance.isOtherLock = true;
					}
					UITrade.instance.itemLockIcon.gameObject.SetActive(true);
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_DIA_REGISTER_RET:
			{
				// Layout: object id, then the registered diamond amount, stored as CashCount.
				int objUID6 = this.ReadInt32(packetData);
				int num41 = this.ReadInt32(packetData);
				if (UITrade.instance != null)
				{
					ObjectData object6 = ObjectManager.instance.GetObject(objUID6);
					if (object6 != null)
					{
						UITrade.instance.DiaRegisterUser = object6;
						UITrade.instance.cashRegisterLabel.text = string.Concat(new object[]
						{
							"Lv.",
							object6.status.level,
							" ",
							object6.playerData.szName
						});
					}
					UITrade.instance.CashCount = num41;
					UITrade.instance.isRegisterDia = true;
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_DIA_LOCK_RET:
			{
				int objUID7 = this.ReadInt32(packetData);
				if (UITrade.instance != null)
				{
					ObjectData object7 = ObjectManager.instance.GetObject(objUID7);
					// Same side test as the item lock, but for the diamond lock icon.
					if (ObjectManager.instance.playerObject == object7)
					{
						UITrade.instance.isUserLock = true;
					}
					else
					{
						UITrade.instance.isOtherLock = true;
					}
					UITrade.instance.diaLockIcon.gameObject.SetActive(true);
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_CONFIRM_RET:
			{
				int objUID8 = this.ReadInt32(packetData);
				if (UITrade.instance != null)
				{
					ObjectData object8 = ObjectManager.instance.GetObject(objUID8);
					// The confirm flags follow the same local-versus-other test, and the confirm
					// marker shows in either case.
					if (ObjectManager.instance.playerObject == object8)
					{
						UITrade.instance.isUserConfirm = true;
					}
					else
					{
						UITrade.instance.isOtherConfirm = true;
					}
					UITrade.instance.itemConfirmObj.SetActive(true);
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_DIA_CONFIRM_RET:
			{
				int objUID9 = this.ReadInt32(packetData);
				if (UITrade.instance != null)
				{
					ObjectData object9 = ObjectManager.instance.GetObject(objUID9);
					if (ObjectManager.instance.playerObject == object9)
					{
						UITrade.instance.isUserConfirm = true;
					}
					else
					{
						UITrade.instance.isOtherConfirm = true;
					}
					UITrade.instance.diaConfirmObj.SetActive(true);
				}
				break;
			}
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_COMPLETE:
			{
				// The result int is read but not used; the completion message shows the trade
				// target's name, so tradeTarget must still be set when this arrives.
				int result2 = this.ReadInt32(packetData);
				CommonUtil.OpenWarningMsg(20023, MonoSingleton<TradeManager>.instance.tradeTarget.playerData.szName, false);
				if (UITrade.instance != null)
				{
					// isComplete is set before the window is hidden.
					UITrade.instance.isComplete = true;
					UITrade.instance.gameObject.SetActive(false);
				}
				// Clearing the target after the message ends this trade on the client.
				MonoSingleton<TradeManager>.instance.tradeTarget = null;
				break;
			}
			// Closing hides the window the same way as completion but shows a different message id
			// and leaves tradeTarget as it was.
			case j_enum_PACKET_COMMAND_TYPE.IP_ITEM_TRADE_CLOSE:
				if (UITrade.instance != null)
				{
					UITrade.instance.isComplete = true;
					UITrade.instance.gameObject.SetActive(false);
				}
				CommonUtil.OpenWarningMsg(20022, false);
				break;
			}
		}
	}
}
