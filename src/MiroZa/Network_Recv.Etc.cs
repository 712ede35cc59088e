/*
 * Decodes one server packet from the miscellaneous protocol group and applies it to client state:
 * a leading byte picks the case, and the fields after it are read in sequence from the same
 * buffer. Most cases copy values into status records held by ObjectManager, switch
 * Network_Send.Instance.singleMode as dungeons start and end, report dungeon entries and PvP
 * results to ClientAchievementManager, and notify UI by message name through CommonUtil.SendMSG.
 * The PvP and honor opponent lists are built here, and the all-info case later finds an entry in
 * them again by pid and fills in that opponent's full stats, items and skills. Dummy opponents
 * take their data from the dummy player table instead of from packet fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiroZa
{
	public partial class Network_Recv
	{
		/// <summary>
		/// Each case must read its fields in exactly the order and widths the sender wrote them,
		/// because every Read call continues from where the previous one stopped. Reading one field
		/// too few or too many shifts every later field of that case. A protocol value that matches
		/// no case is ignored after its first byte.
		/// </summary>
		public void G2C_R_Etc_Packet(byte[] packetData)
		{
			// Reset is called before the first read of this buffer, and the switch below takes its
			// case from the first byte read after it.
			Reset();

			switch ((ETC_PROTOCOL)ReadByte(packetData))
			{
				case ETC_PROTOCOL.ETCP_TRIGGER_EXECUTE:
				{
					// The trigger index and its parameter go to the raid dungeon only while
					// RaidDungeon.instance exists; with no raid dungeon loaded, the packet is read
					// and dropped.
					int triggerIndex = ReadInt32(packetData);
					int triggerParam = ReadInt32(packetData);
					if (RaidDungeon.instance != null)
					{
						RaidDungeon.instance.OnRecvTriggerExecute(triggerIndex, triggerParam);
					}
				}
				break;
				
				case ETC_PROTOCOL.ETCP_PVP_REQUEST_RECEIVE_REWARD:
				{
					// Only the tier byte is read here, and no client state changes for this
					// protocol.
					byte rewardTier = ReadByte(packetData);
				}
				break;
				
				case ETC_PROTOCOL.ETCP_PVP_INFO:
				{
					// These ten values arrive in this fixed order, which is the same order the PvP
					// end case reads after its leading win byte.
					int pvp_score = ReadInt32(packetData);
					int pvp_daily_score = ReadInt32(packetData);
					int pvp_rank = ReadInt32(packetData);
					int pvp_rank_total_count = ReadInt32(packetData);
					int pvp_tier = ReadInt32(packetData);
					int pvp_win = ReadInt32(packetData);
					int pvp_draw = ReadInt32(packetData);
					int pvp_lose = ReadInt32(packetData);
					int pvp_straight_victory = ReadInt32(packetData);
					int pvp_reward_tier = ReadInt32(packetData);

					// Without a local player object the values are discarded and no OnRecvPVPInfo
					// message is sent.
					if (ObjectManager.instance.playerObject != null)
					{
						ObjectManager.instance.playerObject.status.pvp_score = pvp_score;
						ObjectManager.instance.playerObject.status.pvp_daily_score = pvp_daily_score;
						ObjectManager.instance.playerObject.status.pvp_rank = pvp_rank;
						ObjectManager.instance.playerObject.status.pvp_rank_total_count = pvp_rank_total_count;
						ObjectManager.instance.playerObject.status.pvp_tier = pvp_tier;
						ObjectManager.instance.playerObject.status.pvp_win = pvp_win;
						ObjectManager.instance.playerObject.status.pvp_draw = pvp_draw;
						ObjectManager.instance.playerObject.status.pvp_lose = pvp_lose;
						ObjectManager.instance.playerObject.status.pvp_straight_victory = pvp_straight_victory;
						ObjectManager.instance.playerObject.status.pvp_reward_tier = pvp_reward_tier;
						
						CommonUtil.SendMSG("OnRecvPVPInfo");
					}
				}
				break;
				
				case ETC_PROTOCOL.ETCP_PVP_REQUEST_RANKING_LIST:
				{
					// The entry count is a single byte, so one packet carries at most 255 rows.
					// Entries already in pvpRankList from earlier packets stay unless the same id
					// arrives again.
					byte dataCount = ReadByte(packetData);
					for (byte dataIndex = 0; dataIndex < dataCount; dataIndex++)
					{
						int pnid = ReadInt32(packetData);
						string szName = ReadString(packetData);
						byte charclass = ReadByte(packetData);
						byte level = ReadByte(packetData);
						int combatPoint = ReadInt32(packetData);
						int pvpRank = ReadInt32(packetData);
						int pvpScore = ReadInt32(packetData);
						
						// Each row gets its own ObjectData and CharacterStatus, because level,
						// rank and score are kept on the status record and not on PlayerData.
						PlayerData playerData = new PlayerData();
						playerData.nPID = pnid;
						playerData.szName = szName;
						playerData.combatPoint = combatPoint;
						playerData.charType.byClass = charclass;

						ObjectData objectData = new ObjectData();
						playerData.objectData = objectData;
						objectData.status = new CharacterStatus();
						objectData.nPID = pnid;
						objectData.status.level = level;
						objectData.status.pvp_rank = pvpRank;
						objectData.status.pvp_score = pvpScore;
						
						// Dictionary.Add throws on an existing key, so a repeated id is removed
						// first and the newest row for that id replaces the old one.
						if ( ObjectManager.instance.pvpRankList.ContainsKey(pnid) )
						{
							ObjectManager.instance.pvpRankList.Remove(pnid);
						}
						ObjectManager.instance.pvpRankList.Add(pnid, playerData);
					}
					
					// The message is sent after the loop even when the count was zero.
					CommonUtil.SendMSG("OnRecvPvPRankInfo");
				}
				break;
				
				// All four end packets carry no fields. Each one leaves single mode and opens the
				// shared dungeon result screen.
				case ETC_PROTOCOL.ETCP_DUNGEON_DAY_PLAY_END:
				case ETC_PROTOCOL.ETCP_DUNGEON_EQUIP_PLAY_END:
				case ETC_PROTOCOL.ETCP_DUNGEON_GOLD_PLAY_END:
				case ETC_PROTOCOL.ETCP_DUNGEON_EXP_PLAY_END:
				{
					Network_Send.Instance.singleMode = false;
					UIGameMenu.instance.OpenDungeonResult();
				}
				break;
				
				// Every start case sets singleMode to true and reports DUNGEON_ENTER with a second
				// argument that differs per dungeon kind: gold 1, exp 2, day 3, equip 4, infinity
				// tower 5, infinity honor 6, shadow 7, elite 8.
				case ETC_PROTOCOL.ETCP_DUNGEON_DAY_PLAY_START:
				{
					byte serverDay = ReadByte(packetData);
					byte dayParam = ReadByte(packetData);

					// Only the day start stores a value from its packet, the server's day byte, on
					// StarGateManager.
					StarGateManager.instance.serverDay = serverDay;
					Network_Send.Instance.singleMode = true;
					
					MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.DUNGEON_ENTER, 3);
				}
				break;
				
				case ETC_PROTOCOL.ETCP_DUNGEON_GOLD_PLAY_START:
				{
					byte scenarioType = ReadByte(packetData);
					
					Network_Send.Instance.singleMode = true;
					
					MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.DUNGEON_ENTER, 1);
				}
				break;
				
				case ETC_PROTOCOL.ETCP_DUNGEON_EXP_PLAY_START:
				{
					byte scenarioType = ReadByte(packetData);
					
					Network_Send.Instance.singleMode = true;
					
					MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.DUNGEON_ENTER, 2);
				}
				break;
				
				// Tower and honor starts read the floor as a 4-byte int. Apart from that read,
				// they only set single mode and report entry.
				case ETC_PROTOCOL.ETCP_DUNGEON_INFINITY_TOWER_PLAY_START:
				{
					int floor = ReadInt32(packetData);
					
					Network_Send.Instance.singleMode = true;
					
					MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.DUNGEON_ENTER, 5);
				}
				break;
				
				// Tower and honor ends behave like the other dungeon ends: single mode goes off,
				// then the shared result screen opens.
				case ETC_PROTOCOL.ETCP_DUNGEON_INFINITY_TOWER_PLAY_END:
				{					
					Network_Send.Instance.singleMode = false;
					UIGameMenu.instance.OpenDungeonResult();
				}
				break;
				
				// The receive popup is opened before any item is added. The tower table row whose
				// index equals the floor then supplies one reward item from its first mop-up index
				// and count pair, and SetItemList redraws the popup with that item.
				case ETC_PROTOCOL.ETCP_DUNGEON_INFINITY_TOWER_MOP_UP:
				{
					int floor = ReadInt32(packetData);
					
					UIGame.instance.ClickOpenPopupItemReceive();
					
					LantaRex.XML_GameData_Table xml_GameData_Table = (MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_GameData_Table>() as LantaRex.XML_GameData_Table);
					// tabledata[0] and infinitytower_dungeon_info[0] are used as the only data
					// block, and Find returns the first row whose index matches the floor.
					LantaRex.XML_GameData_infinityTower_dungeonData dungeonData =
						xml_GameData_Table.tabledata[0].infinitytower_dungeon_info[0].infinitytower_dungeon.Find(s => s.index == floor);

					ItemData itemData = new ItemData();
					itemData.index = dungeonData.mopup_item_index_1;
					itemData.itemCount = dungeonData.mopup_item_num_1;

					UIPopupReceive.instance.AddItemData(itemData);
					UIPopupReceive.instance.SetItemList();
				}
				break;
				
				case ETC_PROTOCOL.ETCP_DUNGEON_INFINITY_HONOR_PLAY_START:
				{
					int floor = ReadInt32(packetData);
					
					Network_Send.Instance.singleMode = true;
					
					MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.DUNGEON_ENTER, 6);
				}
				break;
				
				case ETC_PROTOCOL.ETCP_DUNGEON_INFINITY_HONOR_PLAY_END:
				{					
					Network_Send.Instance.singleMode = false;
					UIGameMenu.instance.OpenDungeonResult();
				}
				break;
				
				// The PvP start reads no fields. It reports PVP_ENTER and also logs a Firebase
				// dungeon-start event named "pvp".
				case ETC_PROTOCOL.ETCP_DUNGEON_PVP_PLAY_START:
				{					
					Network_Send.Instance.singleMode = true;
					
					MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.PVP_ENTER, 1);
					
					FireBaseManager.FireBaseEventDungeonStart("pvp");
				}
				break;
				
				case ETC_PROTOCOL.ETCP_DUNGEON_PVP_PLAY_END:
				{
					// Fields are a win byte followed by the same ten ints as ETCP_PVP_INFO, in the
					// same order. The result menu is opened first, and the data is passed to it
					// only if UIPvpResult.instance is set after that call.
					VelveVio.PvpInfo resultdata = new VelveVio.PvpInfo();
					resultdata.winCheck = ReadByte(packetData);
					resultdata.score = ReadInt32(packetData);
					resultdata.daily_score = ReadInt32(packetData);
					resultdata.rank = ReadInt32(packetData);
					resultdata.rank_total_count = ReadInt32(packetData);
					resultdata.tier = ReadInt32(packetData);
					resultdata.win = ReadInt32(packetData);
					resultdata.draw = ReadInt32(packetData);
					resultdata.lose = ReadInt32(packetData);
					resultdata.straight_victory = ReadInt32(packetData);
					resultdata.reward_tier = ReadInt32(packetData);

					UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.PVPRESULT);
					if (UIPvpResult.instance != null)
					{
						UIPvpResult.instance.SetPvpInfo(resultdata);
					}
					
					// The same ten status fields as in ETCP_PVP_INFO are updated here, but no
					// OnRecvPVPInfo message follows, so the result screen is the only UI that is
					// told.
					ObjectManager.instance.playerObject.status.pvp_score                 = resultdata.score;      
					ObjectManager.instance.playerObject.status.pvp_daily_score           = resultdata.daily_score;      
					ObjectManager.instance.playerObject.status.pvp_rank                  = resultdata.rank;       
					ObjectManager.instance.playerObject.status.pvp_rank_total_count      = resultdata.rank_total_count;
					ObjectManager.instance.playerObject.status.pvp_tier                  = resultdata.tier;
					ObjectManager.instance.playerObject.status.pvp_win                   = resultdata.win;
					ObjectManager.instance.playerObject.status.pvp_draw                  = resultdata.draw;
					ObjectManager.instance.playerObject.status.pvp_lose                  = resultdata.lose;
					ObjectManager.instance.playerObject.status.pvp_straight_victory      = resultdata.straight_victory;
					ObjectManager.instance.playerObject.status.pvp_reward_tier           = resultdata.reward_tier;
					
					// Only a win byte of exactly 1 counts as a win; 0, 2 or any other value is
					// reported as PVP_LOSE.
					if (resultdata.winCheck == 1)
					{
						MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.PVP_WIN, 1);
					}
					else
					{
						MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.PVP_LOSE, 1);
					}
										
					// Single mode is cleared last, after the UI and achievement updates.
					Network_Send.Instance.singleMode = false;
				}
				break;
				
				case ETC_PROTOCOL.ETCP_DUNGEON_SHADOW_PLAY_START:
				{
					MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.DUNGEON_ENTER, 7);

					Network_Send.Instance.singleMode = true;
				}
				break;
				
				case ETC_PROTOCOL.ETCP_DUNGEON_SHADOW_PLAY_END:
				{
					UIGameMenu.instance.OpenDungeonResult();

					Network_Send.Instance.singleMode = false;
				}
				break;
				
				case ETC_PROTOCOL.ETCP_DUNGEON_ELITE_PLAY_START:
				{
					MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.DUNGEON_ENTER, 8);

					Network_Send.Instance.singleMode = true;
				}
				break;
				
				case ETC_PROTOCOL.ETCP_DUNGEON_ELITE_PLAY_END:
				{
					UIGameMenu.instance.OpenDungeonResult();

					Network_Send.Instance.singleMode = false;
				}
				break;
				
				case ETC_PROTOCOL.ETCP_DUNGEON_EQUIP_PLAY_START:
				{
					MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.DUNGEON_ENTER, 4);

					Network_Send.Instance.singleMode = true;
				}
				break;
				
				// The dungeon type byte selects which counter to set: 0 gold, 1 exp, 2 day, 3
				// equip, 4 raid. A type outside 0 to 4 changes nothing, yet OnRecvDungeonInfo is
				// still sent whenever the object was found.
				case ETC_PROTOCOL.ETCP_UPDATE_DUNGEON_ENTRANCE_INIT:
				{
					int oid = ReadInt32(packetData);
					byte dungeontype = ReadByte(packetData);
					byte count = ReadByte(packetData);
					
					// The target is looked up by object id, so this can update any known object,
					// not only the local player. An unknown id drops the packet without sending a
					// message.
					ObjectData objectData = ObjectManager.instance.GetObject(oid);					
					if (objectData != null)
					{
						switch (dungeontype)
						{
							case 0:
								objectData.status.gold_dungeon_entrance_init = count;
								break;
							case 1:
								objectData.status.exp_dungeon_entrance_init = count;
								break;
							case 2:
								objectData.status.day_dungeon_entrance_init = count;
								break;
							case 3:
								objectData.status.equip_dungeon_entrance_init = count;
								break;
							case 4:
								objectData.status.raid_dungeon_entrance_init = count;
								Debug.LogError("RAID_COUNT == "+count);
								break;
						}
						CommonUtil.SendMSG("OnRecvDungeonInfo");
					}
				}
				break;
				
				// Both floor updates send the same OnRecvResetFloor message, and they send it even
				// when there is no local player object to store the floor on.
				case ETC_PROTOCOL.ETCP_UPDATE_INFINITY_TOWER_FLOOR:
				{
					int floor = ReadInt32(packetData);
					
					if (ObjectManager.instance.playerObject != null)
					{
						ObjectManager.instance.playerObject.status.infinity_tower_floor = floor;
					}
					
					CommonUtil.SendMSG("OnRecvResetFloor");
				}
				break;
				
				case ETC_PROTOCOL.ETCP_UPDATE_INFINITY_HONOR_FLOOR:
				{
					int floor = ReadInt32(packetData);
					
					if (ObjectManager.instance.playerObject != null)
					{
						ObjectManager.instance.playerObject.status.infinity_honor_floor = floor;
					}
					
					CommonUtil.SendMSG("OnRecvResetFloor");
				}
				break;

				// Types 0 to 4 are numbered the same way as the init counters (gold, exp, day,
				// equip, raid) and extended with 5 infinity tower, 6 infinity honor, 7 pvp, 8
				// shadow and 9 elite. Values above 9 change nothing but still trigger
				// OnRecvDungeonInfo.
				case ETC_PROTOCOL.ETCP_UPDATE_DUNGEON_ENTRANCE_TIMES:
				{
					int oid = ReadInt32(packetData);
					byte dungeontype = ReadByte(packetData);
					byte count = ReadByte(packetData);

					ObjectData objectData = ObjectManager.instance.GetObject(oid);
					if (objectData != null)
					{
						switch (dungeontype)
						{
							case 0:
								objectData.status.gold_dungeon_entrance_times = count;
								break;
							case 1:
								objectData.status.exp_dungeon_entrance_times = count;
								break;
							case 2:
								objectData.status.day_dungeon_entrance_times = count;
								break;
							case 3:
								objectData.status.equip_dungeon_entrance_times = count;
								break;
							case 4:
								objectData.status.raid_dungeon_entrance_times = count;
								break;
							case 5:
								objectData.status.infinity_tower_dungeon_entrance_times = count;
								break;
							case 6:
								objectData.status.infinity_honor_dungeon_entrance_times = count;
								break;
							case 7:
								objectData.status.pvp_dungeon_entrance_times = count;
								break;
							case 8:
								objectData.status.shadow_dungeon_entrance_times = count;
								break;
							case 9:
								objectData.status.elite_dungeon_entrance_times = count;
								break;
						}
						
						CommonUtil.SendMSG("OnRecvDungeonInfo");
					}
				}
				break;
				
				// The unsigned angle is used directly as degrees around world up. For example, 90
				// turns an object that faced +Z to face +X, and 450 gives the same result as 90.
				// An object that has no gameObject is left unchanged.
				case ETC_PROTOCOL.ETCP_SETDIR:
				{
					int oid = ReadInt32(packetData);
					ushort angle = ReadShort(packetData);
					byte speedmode = ReadByte(packetData);

					ObjectData objectData = ObjectManager.instance.GetObject(oid);
					if (objectData != null && objectData.gameObject != null)
					{
						objectData.gameObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
					}
				}
				break;
				
				case ETC_PROTOCOL.ETCP_SPIRIT_BULLET_USE:
				{
					//옛날 용사의 흔적. 미사용
					byte remainBulletCount = ReadByte(packetData);
				}
				break;

				// Skill points are updated on any known object. The refresh message goes out only
				// when the id equals the local player's nOID, so an update for another object
				// changes its status without notifying the UI.
				case ETC_PROTOCOL.ETCP_UPDATE_SKILL_POINT:
				{
					int oid = ReadInt32(packetData);
					ushort skillPoint = ReadShort(packetData);
					
					ObjectData objectData = ObjectManager.instance.GetObject(oid);
					if (objectData != null)
					{
						objectData.status.skill_point = skillPoint;

						// 갱신 메세지
						if (ObjectManager.instance.playerObject != null && oid == ObjectManager.instance.playerObject.nOID)
						{
							CommonUtil.SendMSG("OnRecvSkillPoint");
						}
					}
				}
				break;

				// The raid index is handed to UIGame, which starts the matching display for that
				// raid.
				case ETC_PROTOCOL.ETCP_DUNGEON_RAID_MATCHING_ENTER:
				{
					byte raid_index = ReadByte(packetData);
					UIGame.instance.OnRaid_MatchStart(raid_index);
				}
				break;
				
				// The current member count is written to the searching button only while that
				// button exists.
				case ETC_PROTOCOL.ETCP_DUNGEON_RAID_MATCHING_STATE:
				{
					byte raid_index = ReadByte(packetData);
					int currentcount = ReadInt32(packetData);
					
					if (UIRaidSearchingBtn.instance != null)
					{
						UIRaidSearchingBtn.instance.currMemberCount = currentcount;
					}
				}
				break;
				
				// Leaving matching restores UIGame by reactivating its gameObject, ending the
				// single dungeon state and clearing isPlayRaid, and it also closes the time
				// counter. Each of these steps is guarded by its own instance null check.
				case ETC_PROTOCOL.ETCP_DUNGEON_RAID_MATCHING_LEAVE:
				{
					byte raid_index = ReadByte(packetData);
					
					if (UIGame.instance != null)
					{
						UIGame.instance.gameObject.SetActive(true);
						UIGame.instance.SingleDungeonEnd();
						
						UIGame.instance.isPlayRaid = false;

					}

					if (UITimeCounter.instance != null)
					{
						UITimeCounter.instance.CloseCount();
					}					
					
					Debug.LogError("Raid Leave...!!! ");
				}
				break;
				
				// The raid row is found by index in the raid dungeon table. When a row is found,
				// the countdown starts from the local clock's current time with that row's
				// limit_play_time, and auto play is switched off. isPlayRaid is set to true
				// whether or not a row was found.
				case ETC_PROTOCOL.ETCP_DUNGEON_RAID_DUNGEON_START:
				{
					byte raid_index = ReadByte(packetData);
					
					LantaRex.XML_GameData_Table xml_GameData_Table = (MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_GameData_Table>() as LantaRex.XML_GameData_Table);                    
					LantaRex.XML_GameData_raid_dungeonData raidData =                                                                                                            
						xml_GameData_Table.tabledata[0].raid_dungeon_info[0].raid_dungeon.Find(s => s.index == raid_index);
					
					Debug.Log(DateTime.Now.ToString("yyyy/MM/dd hh:mm:ss"));

					if (raidData != null)
					{
						UITimeCounter.instance.StartRaidCount(DateTime.Now, raidData.limit_play_time, raid_index);
						if (UIGame.instance != null)
						{
							UIGame.instance.SetAutoBtn(false);	
						}
					}
					
					UIGame.instance.isPlayRaid = true;
				}
				break;

				case ETC_PROTOCOL.ETCP_DUNGEON_RAID_DUNGEON_CLEAR:
				{
					byte raid_index = ReadByte(packetData);
					
					// A clear passes the raid index to OpenRaidResult, while the fail case below
					// passes 0 instead of its index.
					UIGameMenu.instance.OpenRaidResult(raid_index);
				}
				break;

				case ETC_PROTOCOL.ETCP_DUNGEON_RAID_DUNGEON_FAIL:
				{
					byte raid_index = ReadByte(packetData);
					
					UIGameMenu.instance.OpenRaidResult(0);
				}
				break;
				
				case ETC_PROTOCOL.ETCP_REQUEST_PLAYER_LIST_BY_INFINITY_HONOR:
				{
					// Dummy table rows are looked up by pid, starting from this value and counting
					// up by one on each pass of the fill loop.
					int dummy_PID = 100000001;
					
					byte listCount = ReadByte(packetData);

					PlayerData playerData = null;
					
					// The honor list is rebuilt from scratch for every packet, unlike the PvP
					// list, which keeps adding across packets.
					ObjectManager.instance.playerData.playerListByHonor.Clear();
					
					// Real players from the packet are collected here in packet order, with the
					// local player's own pid skipped. They are never inserted directly; they only
					// lend names and classes to dummy entries below.
					List<PlayerData> realPlayer_list = new List<PlayerData>();
					for (byte i = 0; i < listCount; i++)
					{
						int R_PID = ReadInt32(packetData);
						string szName = ReadString(packetData);
						byte charclass = ReadByte(packetData);
						byte level = ReadByte(packetData);
						int combatPoint = ReadInt32(packetData);
						int rankbyhonor = ReadInt32(packetData);
						
						//모험의 탐시 자신의 데이터는 필요없음.
						if (ObjectManager.instance.playerData != null && ObjectManager.instance.playerData.nPID == R_PID)
						{
							continue;
						}
						
						playerData = new PlayerData();
						playerData.szName = szName;
						playerData.charType.byClass = charclass;
						playerData.combatPoint = combatPoint;
						playerData.rankByHonor = rankbyhonor;
						playerData.nPID = R_PID;
						
						ObjectData objectData = new ObjectData();
						objectData.status = new CharacterStatus();
						objectData.nPID = R_PID;
						objectData.szName = szName;
						objectData.status.level = level;
						objectData.playerData = playerData;
						
						playerData.objectData = objectData;
						
						realPlayer_list.Add(playerData);

					}
					
					int set_count = 0;
					// The loop ends only once 50 entries exist. Each pass tries the next dummy pid
					// and inserts only when the table has a row for it, so missing pids are
					// skipped and not counted. The first realPlayer_list.Count inserted entries
					// take a real player's name and class: with 3 real players, entries 0, 1 and 2
					// carry their names and the other 47 stay pure dummies. With more than 50 real
					// players, only the first 50 are used.
					while (ObjectManager.instance.playerData.playerListByHonor.Count < 50)
					{
						PlayerData playerData2 = new PlayerData();
						
						// The dummy table is fetched again on every pass of the loop.
						LantaRex.XML_DummyPlayer_Table xml_GameData_Table = (MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_DummyPlayer_Table>() as LantaRex.XML_DummyPlayer_Table);
						LantaRex.XML_DummyPlayer dummyData = xml_GameData_Table.pvpdummy.Find(s => s.pid == dummy_PID);

						if (dummyData != null)
						{
							playerData2.szName = dummyData.name;
							playerData2.charType.byClass = (byte)dummyData._class;
							playerData2.objectData = new ObjectData();
							playerData2.objectData.playerData = playerData2;
							playerData2.objectData.status = new CharacterStatus();
							playerData2.objectData.status.pvp_rank = dummyData.rank;
							playerData2.combatPoint = dummyData.combat_point;
							
							playerData2.objectData.status.pvp_score = dummyData.score;
							
							playerData2.objectData.status.level = dummyData.level;
							playerData2.objectData.status.move_speed = dummyData.move_speed;
							playerData2.objectData.status.attack_speed = dummyData.attack_speed;
                            
							// Each base stat is raised by its per value in units of 1/10000 and
							// then truncated by the int cast. For example, physical_dmg 1000 with
							// physical_dmg_per 2500 gives 1000 + 250 = 1250, while the per value
							// itself is still copied unchanged.
							playerData2.objectData.status.physical_dmg = dummyData.physical_dmg + (int)((((float)dummyData.physical_dmg * ((float)dummyData.physical_dmg_per)) / 10000f));
							playerData2.objectData.status.physical_dmg_per = dummyData.physical_dmg_per;
							playerData2.objectData.status.magic_dmg = dummyData.magic_dmg + (int)((((float)dummyData.magic_dmg * ((float)dummyData.magic_dmg_per)) / 10000f));
							playerData2.objectData.status.magic_dmg_per = dummyData.magic_dmg_per;
							playerData2.objectData.status.physical_ac = dummyData.physical_ac + (int)((((float)dummyData.physical_ac * ((float)dummyData.physical_ac_per)) / 10000f));
							playerData2.objectData.status.physical_ac_per = dummyData.physical_ac_per;
							playerData2.objectData.status.magic_ac = dummyData.magic_ac + (int)((((float)dummyData.magic_ac * ((float)dummyData.magic_ac_per)) / 10000f));
							playerData2.objectData.status.magic_ac_per = dummyData.magic_ac_per;
							playerData2.objectData.status.max_hp = dummyData.max_hp + (int)((((float)dummyData.max_hp * ((float)dummyData.max_hp_per)) / 10000f));
							playerData2.objectData.status.max_mp = dummyData.max_mp + (int)((((float)dummyData.max_mp * ((float)dummyData.max_mp_per)) / 10000f));
							playerData2.objectData.status.dmg_all_per = dummyData.dmg_all_per;
							playerData2.objectData.status.dmg_all_reduced_per = dummyData.dmg_all_reduced_per;
							playerData2.objectData.status.max_hp_per = dummyData.max_hp_per;
							playerData2.objectData.status.max_mp_per = dummyData.max_mp_per;
							playerData2.objectData.status.hp_absorb = dummyData.hp_absorb;
							playerData2.objectData.status.mp_absorb = dummyData.mp_absorb;
							playerData2.objectData.status.critical_prob = dummyData.critical_prob;
							playerData2.objectData.status.critical_prob_resist = dummyData.critical_prob_resist;
							playerData2.objectData.status.critical_dmg = dummyData.critical_dmg;
							playerData2.objectData.status.critical_dmg_resist = dummyData.critical_dmg_resist;
							playerData2.objectData.status.accuracy = dummyData.accuracy;
							playerData2.objectData.status.dodge = dummyData.dodge;
							playerData2.objectData.status.hp_recovery = dummyData.recovery_hp;
							playerData2.objectData.status.mp_recovery = dummyData.recovery_mp;
							playerData2.objectData.status.gold_inc = dummyData.gold_inc;
							playerData2.objectData.status.exp_inc = dummyData.exp_inc;
							playerData2.objectData.status.skill_cooltime_dec = dummyData.skill_cooltime_dec;							
							
							// Here the real player's class picks a fixed equipment and skill set.
							// Class 0 gets two items and skills 4 to 9, class 1 one item and
							// skills 204 to 209, class 2 two items and skills 104 to 109, and
							// class 3 one item and skills 304 to 309; any other class gets no
							// items or skills. Level, stats, enchant and skill levels still come
							// from the dummy row.
							if (ObjectManager.instance.playerData.playerListByHonor.Count < realPlayer_list.Count)
							{
								playerData2.szName = realPlayer_list[ObjectManager.instance.playerData.playerListByHonor.Count].szName;
								
								playerData2.objectData.szName = realPlayer_list[ObjectManager.instance.playerData.playerListByHonor.Count].szName;
								playerData2.charType.byClass = realPlayer_list[ObjectManager.instance.playerData.playerListByHonor.Count].charType.byClass;

								if (playerData2.charType.byClass == 0)
								{
									// Built items use itemUID -100 for the first and -101 for the
									// second, with slot 0, inventory 0 and the dummy row's enchant
									// level.
									ItemData itemData = new ItemData();
									itemData.index = 1006;
									itemData.itemUID = -100;
									itemData.slotNum = 0;
									itemData.inventory = 0;
									itemData.playerData = playerData2;
									itemData.itemEnchat_Level = (byte)dummyData.enchant;

									playerData2.activeItemList.Add(itemData);

									ItemData itemData2 = new ItemData();
									itemData2.index = 301;
									itemData2.itemUID = -101;
									itemData2.slotNum = 0;
									itemData2.inventory = 0;
									itemData2.playerData = playerData2;
									itemData2.itemEnchat_Level = (byte)dummyData.enchant;

									playerData2.activeItemList.Add(itemData2);

									playerData2.AddToMySkillList(4, dummyData.skill_1_level, 0);
									playerData2.AddToMySkillList(5, dummyData.skill_2_level, 0);
									playerData2.AddToMySkillList(6, dummyData.skill_3_level, 0);
									playerData2.AddToMySkillList(7, dummyData.skill_4_level, 0);
									playerData2.AddToMySkillList(8, dummyData.skill_5_level, 0);
									playerData2.AddToMySkillList(9, dummyData.skill_6_level, 0);
								}
								else if (playerData2.charType.byClass == 1)
								{
									ItemData itemData = new ItemData();
									itemData.index = 1212;
									itemData.itemUID = -100;
									itemData.slotNum = 0;
									itemData.inventory = 0;
									itemData.playerData = playerData2;
									itemData.itemEnchat_Level = (byte)dummyData.enchant;

									playerData2.activeItemList.Add(itemData);

									playerData2.AddToMySkillList(204, dummyData.skill_1_level, 0);
									playerData2.AddToMySkillList(205, dummyData.skill_2_level, 0);
									playerData2.AddToMySkillList(206, dummyData.skill_3_level, 0);
									playerData2.AddToMySkillList(207, dummyData.skill_4_level, 0);
									playerData2.AddToMySkillList(208, dummyData.skill_5_level, 0);
									playerData2.AddToMySkillList(209, dummyData.skill_6_level, 0);
								}
								else if (playerData2.charType.byClass == 2)
								{
									ItemData itemData = new ItemData();
									itemData.index = 1112;
									itemData.itemUID = -100;
									itemData.slotNum = 0;
									itemData.inventory = 0;
									itemData.playerData = playerData2;
									itemData.itemEnchat_Level = (byte)dummyData.enchant;

									playerData2.activeItemList.Add(itemData);

									ItemData itemData2 = new ItemData();
									itemData2.index = 402;
									itemData2.itemUID = -101;
									itemData2.slotNum = 0;
									itemData2.inventory = 0;
									itemData2.playerData = playerData2;
									itemData2.itemEnchat_Level = (byte)dummyData.enchant;

									playerData2.activeItemList.Add(itemData2);

									playerData2.AddToMySkillList(104, dummyData.skill_1_level, 0);
									playerData2.AddToMySkillList(105, dummyData.skill_2_level, 0);
									playerData2.AddToMySkillList(106, dummyData.skill_3_level, 0);
									playerData2.AddToMySkillList(107, dummyData.skill_4_level, 0);
									playerData2.AddToMySkillList(108, dummyData.skill_5_level, 0);
									playerData2.AddToMySkillList(109, dummyData.skill_6_level, 0);
								}
								else if (playerData2.charType.byClass == 3)
								{
									ItemData itemData = new ItemData();
									itemData.index = 1306;
									itemData.itemUID = -100;
									itemData.slotNum = 0;
									itemData.inventory = 0;
									itemData.playerData = playerData2;
									itemData.itemEnchat_Level = (byte)dummyData.enchant;

									playerData2.activeItemList.Add(itemData);

									playerData2.AddToMySkillList(304, dummyData.skill_1_level, 0);
									playerData2.AddToMySkillList(305, dummyData.skill_2_level, 0);
									playerData2.AddToMySkillList(306, dummyData.skill_3_level, 0);
									playerData2.AddToMySkillList(307, dummyData.skill_4_level, 0);
									playerData2.AddToMySkillList(308, dummyData.skill_5_level, 0);
									playerData2.AddToMySkillList(309, dummyData.skill_6_level, 0);
								}
							}
							else
							{
								// Pure dummies equip the row's weapon and costume only when their
								// index is above zero, and they take skill ids and levels from the
								// row.
								if (dummyData.weapon > 0)
								{
									ItemData itemData = new ItemData();
									itemData.index = dummyData.weapon;
									itemData.itemUID = -100;
									itemData.slotNum = 0;
									itemData.inventory = 0;
									itemData.playerData = playerData2;
									itemData.itemEnchat_Level = (byte)dummyData.enchant;

									playerData2.activeItemList.Add(itemData);								
								}
								if (dummyData.costume > 0)
								{
									ItemData itemData = new ItemData();
									itemData.index = dummyData.costume;
									itemData.itemUID = -101;
									itemData.slotNum = 0;
									itemData.inventory = 0;
									itemData.playerData = playerData2;
									itemData.itemEnchat_Level = (byte)dummyData.enchant;

									playerData2.activeItemList.Add(itemData);								
								}
								
								playerData2.AddToMySkillList(dummyData.skill_1, dummyData.skill_1_level, 0);
								playerData2.AddToMySkillList(dummyData.skill_2, dummyData.skill_2_level, 0);
								playerData2.AddToMySkillList(dummyData.skill_3, dummyData.skill_3_level, 0);
								playerData2.AddToMySkillList(dummyData.skill_4, dummyData.skill_4_level, 0);
								playerData2.AddToMySkillList(dummyData.skill_5, dummyData.skill_5_level, 0);
								playerData2.AddToMySkillList(dummyData.skill_6, dummyData.skill_6_level, 0);
							}

	
							
							
							// set_count always equals the list's current count at this point, so
							// Insert appends. The Reverse after the loop then puts the last
							// inserted entry first, moving the first one from index 0 to index 49.
							ObjectManager.instance.playerData.playerListByHonor.Insert(set_count, playerData2);
							set_count = set_count + 1;
						}
						
						// The pid advances on every pass, whether or not a row was found for it.
						dummy_PID = dummy_PID+1;
					}

					ObjectManager.instance.playerData.playerListByHonor.Reverse();
					
					CommonUtil.SendMSG("OnRecvPlayerListByHONOR");
					
				}
				break;
				
				case ETC_PROTOCOL.ETCP_REQUEST_PLAYER_LIST_BY_PVP:
				{
					// playerListByPVP is not cleared. Rows are appended across packets, and a pid
					// that is already present keeps its earlier entry.
					byte listCount = ReadByte(packetData);
					
					PlayerData playerData = null;
					
					for (byte i = 0; i < listCount; i++)
					{
						int R_PID = ReadInt32(packetData);
						string szName = ReadString(packetData);
						byte charclass = ReadByte(packetData);
						byte level = ReadByte(packetData);
						int combatPoint = ReadInt32(packetData);
						int rankbyPVP = ReadInt32(packetData);
						
						//모험의 탐시 자신의 데이터는 필요없음.
						if (ObjectManager.instance.playerData != null && ObjectManager.instance.playerData.nPID == R_PID)
						{
							continue;
						}
						
						playerData = new PlayerData();
						playerData.szName = szName;
						playerData.charType.byClass = charclass;
						playerData.combatPoint = combatPoint;
						playerData.rankByPVP = rankbyPVP;
						playerData.nPID = R_PID;
						
						ObjectData objectData = new ObjectData();
						objectData.status = new CharacterStatus();
						objectData.szName = szName;
						objectData.nPID = R_PID;
						objectData.status.level = level;
						objectData.playerData = playerData;
						
						playerData.objectData = objectData;
						
						// Above this id threshold, the packet's name, class, rank, level and
						// combat point are replaced by the dummy table row with the same pid.
						// Stats use the same rule as the honor list, base plus base times per over
						// 10000, and only the weapon and costume items are added, with no skills.
						// If no row matches, the packet values stay.
						if (R_PID != 0 && R_PID > 100000000) // 더미데이터
						{
							PlayerData dummyPlayer = playerData;
							
							LantaRex.XML_DummyPlayer_Table xml_GameData_Table = (MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_DummyPlayer_Table>() as LantaRex.XML_DummyPlayer_Table);
							LantaRex.XML_DummyPlayer dummyData = xml_GameData_Table.pvpdummy.Find(s => s.pid == R_PID);

							if (dummyData != null)
							{
								dummyPlayer.szName = dummyData.name;
								dummyPlayer.charType.byClass = (byte)dummyData._class;
								dummyPlayer.objectData.status.pvp_rank = dummyData.rank;
								dummyPlayer.combatPoint = dummyData.combat_point;
								
								dummyPlayer.objectData.status.pvp_score = dummyData.score;
								
								dummyPlayer.objectData.status.level = dummyData.level;
								dummyPlayer.objectData.status.move_speed = dummyData.move_speed;
								dummyPlayer.objectData.status.attack_speed = dummyData.attack_speed;

								dummyPlayer.objectData.status.physical_dmg = dummyData.physical_dmg + (int)((((float)dummyData.physical_dmg * ((float)dummyData.physical_dmg_per)) / 10000f));
								dummyPlayer.objectData.status.physical_dmg_per = dummyData.physical_dmg_per;
								dummyPlayer.objectData.status.magic_dmg = dummyData.magic_dmg + (int)((((float)dummyData.magic_dmg * ((float)dummyData.magic_dmg_per)) / 10000f));
								dummyPlayer.objectData.status.magic_dmg_per = dummyData.magic_dmg_per;
								dummyPlayer.objectData.status.physical_ac = dummyData.physical_ac + (int)((((float)dummyData.physical_ac * ((float)dummyData.physical_ac_per)) / 10000f));
								dummyPlayer.objectData.status.physical_ac_per = dummyData.physical_ac_per;
								dummyPlayer.objectData.status.magic_ac = dummyData.magic_ac + (int)((((float)dummyData.magic_ac * ((float)dummyData.magic_ac_per)) / 10000f));
								dummyPlayer.objectData.status.magic_ac_per = dummyData.magic_ac_per;
								dummyPlayer.objectData.status.max_hp = dummyData.max_hp + (int)((((float)dummyData.max_hp * ((float)dummyData.max_hp_per)) / 10000f));
								dummyPlayer.objectData.status.max_hp_per = dummyData.max_hp_per;
								dummyPlayer.objectData.status.max_mp = dummyData.max_mp + (int)((((float)dummyData.max_mp * ((float)dummyData.max_mp_per)) / 10000f));
								dummyPlayer.objectData.status.max_mp_per = dummyData.max_mp_per;
								dummyPlayer.objectData.status.dmg_all_per = dummyData.dmg_all_per;
								dummyPlayer.objectData.status.dmg_all_reduced_per = dummyData.dmg_all_reduced_per;
								dummyPlayer.objectData.status.hp_absorb = dummyData.hp_absorb;
								dummyPlayer.objectData.status.mp_absorb = dummyData.mp_absorb;
								dummyPlayer.objectData.status.critical_prob = dummyData.critical_prob;
								dummyPlayer.objectData.status.critical_prob_resist = dummyData.critical_prob_resist;
								dummyPlayer.objectData.status.critical_dmg = dummyData.critical_dmg;
								dummyPlayer.objectData.status.critical_dmg_resist = dummyData.critical_dmg_resist;
								dummyPlayer.objectData.status.accuracy = dummyData.accuracy;
								dummyPlayer.objectData.status.dodge = dummyData.dodge;
								dummyPlayer.objectData.status.hp_recovery = dummyData.recovery_hp;
								dummyPlayer.objectData.status.mp_recovery = dummyData.recovery_mp;
								dummyPlayer.objectData.status.gold_inc = dummyData.gold_inc;
								dummyPlayer.objectData.status.exp_inc = dummyData.exp_inc;
								dummyPlayer.objectData.status.skill_cooltime_dec = dummyData.skill_cooltime_dec;

								
								if (dummyData.weapon > 0)
								{
									ItemData itemData = new ItemData();
									itemData.index = dummyData.weapon;
									itemData.itemUID = -100;
									itemData.slotNum = 0;
									itemData.inventory = 0;
									itemData.playerData = playerData;
									itemData.itemEnchat_Level = (byte)dummyData.enchant;
									
									dummyPlayer.activeItemList.Add(itemData);
								}
								if (dummyData.costume > 0)
								{
									ItemData itemData = new ItemData();
									itemData.index = dummyData.costume;
									itemData.itemUID = -101;
									itemData.slotNum = 0;
									itemData.inventory = 0;
									itemData.playerData = playerData;
									itemData.itemEnchat_Level = (byte)dummyData.enchant;
									
									dummyPlayer.activeItemList.Add(itemData);
								}
							}
						}
						
						// The duplicate check comes after the dummy fill, so a pid that is already
						// listed discards the object that was just built.
						PlayerData playerFind = ObjectManager.instance.playerData.playerListByPVP.Find(s => s.nPID == R_PID);
						if (playerFind == null)
						{
							ObjectManager.instance.playerData.playerListByPVP.Add(playerData);
						}
					}
					
					CommonUtil.SendMSG("OnRecvPlayerListByPVP");
				}
				break;
				
				case ETC_PROTOCOL.ETCP_REQUEST_PLAYER_ALL_INFO:
				{
					int gameType = ReadInt32(packetData);
					byte isExit = ReadByte(packetData);
					int R_PID = ReadInt32(packetData);
					string szName = ReadString(packetData);

					PlayerData playerData = null;

					// gameType decides where the target PlayerData comes from. Type 1 searches the
					// PvP list and type 2 the honor list by nPID, while type 0 uses
					// otherPlayerList and creates and registers an empty entry for a pid not seen
					// before. The fields below then overwrite that same object in place, so the
					// list entry itself gains the full data.
					switch (gameType)
					{
						case 1:
						{
							for (int i = 0; i < ObjectManager.instance.playerData.playerListByPVP.Count; i++)
							{
								if (ObjectManager.instance.playerData.playerListByPVP[i].nPID == R_PID)
								{
									playerData = ObjectManager.instance.playerData.playerListByPVP[i];
									break;
								}
							}
							break;
						}

						case 2:
						{
							for( int i = 0; i < ObjectManager.instance.playerData.playerListByHonor.Count; i++ )
							{
								if (ObjectManager.instance.playerData.playerListByHonor[i].nPID == R_PID)
								{
									playerData = ObjectManager.instance.playerData.playerListByHonor[i];
									break;
								}
							}
							break;
						}

						case 0:
						{
							if (!ObjectManager.instance.otherPlayerList.TryGetValue(R_PID, out playerData))
							{
								playerData = new PlayerData();
								playerData.objectData = new ObjectData();
								playerData.objectData.status = new CharacterStatus();
								ObjectManager.instance.otherPlayerList.Add(R_PID, playerData);
							}
							break;
						}
					}
					
					playerData.szName = szName;
					
					// After the name come the class, shape and level bytes, then combat point and
					// a run of 4-byte stats in the order below. Any mismatch with the sender
					// shifts every later field, including the item and skill lists.
					playerData.charType.byClass = ReadByte(packetData);
					playerData.charType.byShape = ReadByte(packetData);
					
					byte level = 1;
					level = ReadByte(packetData);
					
					playerData.objectData.status.level = level;
					
					
					playerData.combatPoint = ReadInt32(packetData);
					playerData.objectData.status.max_hp = ReadInt32(packetData);
					playerData.objectData.status.max_mp = ReadInt32(packetData);
					playerData.objectData.status.hp_absorb = ReadInt32(packetData);
					playerData.objectData.status.mp_absorb = ReadInt32(packetData);
					playerData.objectData.status.move_speed = ReadInt32(packetData);
					playerData.objectData.status.attack_speed = ReadInt32(packetData);
					
					playerData.objectData.status.physical_dmg = ReadInt32(packetData);
					playerData.objectData.status.physical_dmg_inc = ReadInt32(packetData);
					playerData.objectData.status.physical_dmg_per = ReadInt32(packetData);
					playerData.objectData.status.magic_dmg = ReadInt32(packetData);
					playerData.objectData.status.magic_dmg_inc = ReadInt32(packetData);
					playerData.objectData.status.magic_dmg_per = ReadInt32(packetData);
					playerData.objectData.status.physical_ac = ReadInt32(packetData);
					playerData.objectData.status.physical_ac_inc = ReadInt32(packetData);
					playerData.objectData.status.physical_ac_per = ReadInt32(packetData);
					playerData.objectData.status.magic_ac = ReadInt32(packetData);
					playerData.objectData.status.magic_ac_inc = ReadInt32(packetData);
					playerData.objectData.status.magic_ac_per = ReadInt32(packetData);
					playerData.objectData.status.dmg_all_per = ReadInt32(packetData);
					playerData.objectData.status.dmg_all_reduced_per = ReadInt32(packetData);
					
					playerData.objectData.status.critical_prob = ReadInt32(packetData);
					playerData.objectData.status.critical_prob_resist = ReadInt32(packetData);
					playerData.objectData.status.critical_dmg = ReadInt32(packetData);
					playerData.objectData.status.critical_dmg_resist = ReadInt32(packetData);
					playerData.objectData.status.accuracy = ReadInt32(packetData);
					playerData.objectData.status.dodge = ReadInt32(packetData);
					playerData.objectData.status.hp_recovery = ReadInt32(packetData);
					playerData.objectData.status.mp_recovery = ReadInt32(packetData);
					playerData.objectData.status.gold_inc = ReadInt32(packetData);
					playerData.objectData.status.exp_inc = ReadInt32(packetData);

					playerData.objectData.status.skill_cooltime_dec = ReadInt32(packetData);

					byte listCount = ReadByte(packetData);
					// Items from an earlier request for the same player are dropped before the new
					// list is read, so activeItemList holds exactly this packet's items.
					playerData.activeItemList.Clear();
					
					for (byte i = 0; i < listCount; i++)
					{
						ItemData data = new ItemData();

						data.index = ReadInt32(packetData);						// 인덱스
						data.itemUID = ReadLong(packetData);                    // 고유ID
						byte LockFlag = ReadByte(packetData);             // 잠금여부
						data.itemBit = ReadInt32(packetData);                   // 비트
						data.itemCount = ReadInt32(packetData);                 // 개수                        
						data.inventory = ReadByte(packetData);					// 인벤토리
						data.slotNum = ReadShort(packetData);					// 슬롯위치  

						data.itemData = ReadInt32(packetData);                  // 아이템 enum값
                        data.grade = ReadByte(packetData);				        // 등급
						data.itemLevel = ReadByte(packetData);					// 레벨
						data.itemTrans_Count = ReadByte(packetData);			// 순화 카운트							
						data.itemTrans_Bonus = ReadByte(packetData);			// 순화 보너스							
						data.itemExp = ReadInt32(packetData);					// 경험치
						data.itemEnchat_Level = ReadByte(packetData);           // 강화레벨							
						data.itemProperty_Level = ReadByte(packetData);         // 속성강화레벨
						
						// After the enchant levels, each item carries five attribute type and
						// value pairs, then one skill index, level and bonus, then six 8-byte
						// socket values, in this order. Every one of these values is also written
						// to the Unity log together with the loop index.
						data.itemAttr_0 = ReadByte(packetData);
						Debug.Log(i+":item.itemAttr_0 ==="+data.itemAttr_0);
						data.itemAttrValue_0 = ReadInt32(packetData);
						Debug.Log(i+":item.itemAttrValue_0 ==="+data.itemAttrValue_0);

						data.itemAttr_1 = ReadByte(packetData);
						Debug.Log(i+":item.itemAttr_1 ==="+data.itemAttr_1);
						data.itemAttrValue_1 = ReadInt32(packetData);
						Debug.Log(i+":item.itemAttrValue_1 ==="+data.itemAttrValue_1);

						data.itemAttr_2 = ReadByte(packetData);
						Debug.Log(i+":item.itemAttr_2 ==="+data.itemAttr_2);
						data.itemAttrValue_2 = ReadInt32(packetData);
						Debug.Log(i+":item.itemAttrValue_2 ==="+data.itemAttrValue_2);

						data.itemAttr_3 = ReadByte(packetData);
						Debug.Log(i+":item.itemAttr_3 ==="+data.itemAttr_3);
						data.itemAttrValue_3 = ReadInt32(packetData);
						Debug.Log(i+":item.itemAttrValue_3 ==="+data.itemAttrValue_3);

						data.itemAttr_4 = ReadByte(packetData);
						Debug.Log(i+":item.itemAttr_4 ==="+data.itemAttr_4);
						data.itemAttrValue_4 = ReadInt32(packetData);
						Debug.Log(i+":item.itemAttrValue_4 ==="+data.itemAttrValue_4);

						data.Skill_Index = ReadInt32(packetData);
						Debug.Log(i+":item.Skill_Index ==="+data.Skill_Index);
						data.Skill_level = ReadByte(packetData);
						Debug.Log(i+":item.Skill_level ==="+data.Skill_level);
						data.Skill_Bonus = ReadByte(packetData);
						Debug.Log(i+":item.Skill_Bonus ==="+data.Skill_Bonus);


						data.itemSocket_0 = ReadLong(packetData);
						Debug.Log(i+":item.itemSocket_0 ==="+data.itemSocket_0);
						data.itemSocket_1 = ReadLong(packetData);
						Debug.Log(i+":item.itemSocket_1 ==="+data.itemSocket_1);
						data.itemSocket_2 = ReadLong(packetData);
						Debug.Log(i+":item.itemSocket_2 ==="+data.itemSocket_2);
						data.itemSocket_3 = ReadLong(packetData);
						Debug.Log(i+":item.itemSocket_3 ==="+data.itemSocket_3);
						data.itemSocket_4 = ReadLong(packetData);
						Debug.Log(i+":item.itemSocket_4 ==="+data.itemSocket_4);
						data.itemSocket_5 = ReadLong(packetData);
						Debug.Log(i+":item.itemSocket_5 ==="+data.itemSocket_5);

						playerData.activeItemList.Add(data);
					}
					
					
					// The skill count reuses listCount. Each skill is a 4-byte index followed by a
					// level byte, added through the two-argument AddToMySkillList.
					listCount = ReadByte(packetData);
					for (byte i = 0; i < listCount; i++)
					{
						int skillindex = ReadInt32(packetData);
						Debug.Log(i+":Skill_Index ==="+skillindex);
						int skillLevel = ReadByte(packetData);
						Debug.Log(i+":Skill_level ==="+skillLevel);

						playerData.AddToMySkillList(skillindex, skillLevel);
					}
					
					// Only gameTypes 1 and 2 send a message, each carrying the filled PlayerData.
					// A gameType 0 request updates otherPlayerList without sending any message.
					switch (gameType)
					{
						case 1:
							CommonUtil.SendMSG("OnRecvPlayerInfo_PVP", playerData);
							break;
						case 2:
							CommonUtil.SendMSG("OnRecvPlayerInfo_HONNOR", playerData);
							break;
					}
				}
				break;
				
				case ETC_PROTOCOL.ETCP_SHOP_BUY_LIMIT_INFO:
				{
					// The packet carries a click flag, a goods index, an 8-byte buy time and a buy
					// count. ShopManager receives them first, and then the open store window, if
					// there is one, redraws just that goods entry.
					ShopItem data = new ShopItem();
					
					byte isClick = ReadByte(packetData);
					data.GoodsIndex = ReadInt32(packetData);
					data.BuyTime = ReadLong(packetData);
					data.BuyNumber = ReadInt32(packetData);

					ShopManager.instance.OnRecvShopBuyLimitInfo(isClick, data);

					// 갱신 메세지
					if (UIStoreWindowBase.instance != null)
					{
						UIStoreWindowBase.instance.RefreshShopItem(data.GoodsIndex);
					}
				}
				break;

				case ETC_PROTOCOL.ETCP_ACHIEVEMENT_LEVEL_EXP:
				{
					int gradeLevel = ReadInt32(packetData);
					int exp = ReadInt32(packetData);

					if (ObjectManager.instance != null && ObjectManager.instance.playerData != null )
					{
						// The grade-up effect plays only when the received level is strictly
						// higher than the stored one. For example, stored 3 and received 4 calls
						// CreateGradeUp(4), while received 3 only refreshes the values; level and
						// exp are stored either way.
						if (ObjectManager.instance.playerData.achievement_level < gradeLevel)
						{
							UIGame.instance.CreateGradeUp(gradeLevel);
						}
						
						ObjectManager.instance.playerData.achievement_level = gradeLevel;
						ObjectManager.instance.playerData.achievement_exp = exp;
						
						if (UIAchievement.instance != null)
						{
							UIAchievement.instance.RefresgGradelevel();
						}
					}
				}
				break;

				case ETC_PROTOCOL.ETCP_UPDATE_GENDER_BIT:
				{
					int oid = ReadInt32(packetData);
					byte bit = ReadByte(packetData);

					// The gender bit is stored on charType.byGander only when the object exists
					// and has player data. Otherwise the packet is dropped without any message.
					ObjectData objectData = ObjectManager.instance.GetObject(oid);
					if (objectData != null && objectData.playerData != null)
					{
						objectData.playerData.charType.byGander = bit;
					}
				}
				break;

			}
		}
	}
}
