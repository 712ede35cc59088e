/*
 * Decodes five kinds of server-to-client packets and applies them to the running client:
 * teleports, quest changes, party changes, system messages and buffs. Each public handler calls
 * Reset and then pulls fields from the byte array with successive Read calls, so the order of the
 * reads is the wire layout and must not be rearranged. Decoded values go into the shared player
 * state on ObjectManager.instance, into lookups against tables from TableManager, and into UI
 * singletons, most of which are null-checked first. Some branches reply to the server at once
 * through Network_Send.Instance, for example after a same-scene teleport or when a party invite is
 * answered automatically.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.SceneManagement;

using LantaRex;
using VelveVio;

namespace MiroZa
{
	public partial class Network_Recv
	{
		/// <summary>
		/// Reads the destination map, position, angle and channel. If the destination scene differs
		/// from the current one, only flags are set; otherwise the character is moved within the
		/// current scene and the server is answered.
		/// </summary>
		public void G2C_R_Teleport_Packet(byte[] packetData)
		{
			Reset();
			byte bMapID = ReadByte(packetData);
			int nPosX = ReadInt32(packetData);
			int nPosY = ReadInt32(packetData);
			int nPosZ = ReadInt32(packetData);
			ushort nAngle = ReadShort(packetData);
			byte nChannel = ReadByte(packetData);
			byte nNewUser = ReadByte(packetData);

			// A teleport interrupts a running raid search, so the search button is closed before
			// anything else changes.
			if (UIRaidSearchingBtn.instance != null && UIRaidSearchingBtn.instance.isSearching)
			{
				UIRaidSearchingBtn.instance.Close();
			}

			PlayerData player = ObjectManager.instance.playerData;
			XML_Map_Table oMapTable = MonoSingleton<TableManager>.instance.GetTable<XML_Map_Table>() as XML_Map_Table;
			// Both lookups must run before player.nMapID is overwritten further down, because
			// oPrevMap is found by the map id that is still stored.
			XML_Map oPrevMap = oMapTable.smap.Find(s => s.index == player.nMapID);
			XML_Map oCurrMap = oMapTable.smap.Find(s => s.index == bMapID);
			
			player.channel = nChannel;
			// nPosZ is passed as the second argument and nPosY as the third, the same swap of Y
			// and Z used when vPos is built below.
			player.objectData.orgPos.setPos(nPosX, nPosZ, nPosY);
			player.objectData.animator.StopSkill();
			
			// Instance maps take their facing from the map's sp_dir, not from the packet angle.
			// singleMode ends up true only for instance maps whose sub type is not
			// mst_raid_dungeon; raid dungeons and all non-instance maps set it false.
			if (oCurrMap.type == "instance")
			{
				player.objectData.orgPos.setAngle(oCurrMap.sp_dir, null);
				StarGateManager.instance.currMapID = oCurrMap.index;

				if (oCurrMap.map_sub_type != "mst_raid_dungeon")
				{
					Network_Send.Instance.singleMode = true;
				}
				else
				{
					Network_Send.Instance.singleMode = false;
				}
			}
			else
				Network_Send.Instance.singleMode = false;

			// Raid dungeon and quest maps both start the single dungeon UI with the minimap shown.
			// Quest maps also activate every arrSingleHideUI object whose name contains "Quest".
			// Any other sub type calls SingleDungeonEnd.
			if (oCurrMap.map_sub_type == "mst_raid_dungeon" || oCurrMap.map_sub_type == "mst_quest")
			{
				UIGame.instance.SingleDungeonStart();
				UIGame.instance.minimapRoot.gameObject.SetActive(true);
                if (oCurrMap.map_sub_type == "mst_quest")
                {
					for(int i =0; i < UIGame.instance.arrSingleHideUI.Length; i++)
                    {
						if(UIGame.instance.arrSingleHideUI[i].name.Contains("Quest"))
                        {
							UIGame.instance.arrSingleHideUI[i].SetActive(true);
                        }
                    }
                }
			}
			else
			{
				UIGame.instance.SingleDungeonEnd();
			}

			player.rageCurrent = 0;

			bool isTeleport = false;
			// On a scene change the character is not moved here. isTeleport is set, stored on
			// StarGateManager.instance below, and the auto button is switched off.
			if (oPrevMap.scene != oCurrMap.scene)
			{
				if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
				{
					ObjectManager.instance.playerData.rageCurrent = 0;
				}

				isTeleport = true;
				if (UIGame.instance != null)
				{
					UIGame.instance.SetAutoBtn(false);
				}
			}
			else
			{
				// Packet coordinates are fixed-point: X and Y are scaled by 0.1 and the height,
				// carried in Z, by 0.01. For example nPosX 1234, nPosY 800 and nPosZ 500 give the
				// position (123.4, 5.0, 80.0).
				Vector3 vPos = new Vector3(nPosX * 0.1f, nPosZ * 0.01f, nPosY * 0.1f);

				RaycastHit hit;
				// The ray starts at height 1000 above the target and reaches 2000 units down, so
				// it finds BackGround-layer ground anywhere between 1000 and -1000. On a hit the
				// position snaps to the ground point; otherwise the scaled packet height is kept.
				Ray ray = new Ray
				{
					direction = Vector3.down,
					origin = new Vector3(vPos.x, 1000, vPos.z)
				};
				if (Physics.Raycast(ray, out hit, 2000, LayerMask.GetMask("BackGround")))
					vPos = hit.point;

				// 동일 맵에서 텔레포트인 경우 (성제단, 데이몬 차원)
				// 원래 텔레포트는 서버 응답을 받고 텔레포트 시키는게 맞는 것 같지만, 응답을 기다리는 시간이 클래시 유저보다 길어 이렇게 처리
				ObjectManager.instance.playerData.objectData.animator.gameObject.transform.position = vPos;
				// Besides the transform, MovePos and the networkObjectPC copy put the animator's
				// movement and the networked object at the same point. The guardian, if present,
				// is moved to match, and StartShow runs after the move.
				ObjectManager.instance.playerData.objectData.animator.MovePos(vPos);
				ObjectManager.instance.playerData.objectData.animator.networkObjectPC.transform.position = ObjectManager.instance.playerData.objectData.animator.transform.position;
				ObjectManager.instance.playerData.objectData.animator.StartShow();

				if (ObjectManager.instance.playerData.guardianObject != null)
				{
					ObjectManager.instance.playerData.guardianObject.transform.position = vPos;
				}

				// Every other tracked object is removed before the reply is sent.
				ObjectManager.instance.RemoveObjectAll();

				// The height sent back is orgPos.pos.y times 100 cast to int, which truncates
				// toward zero: 5.037 becomes 503. isPause is cleared only after the packet is
				// queued.
				Network_Send.Instance.C2G_Teleport_Packet(1, (int)(ObjectManager.instance.playerData.objectData.orgPos.pos.y * 100), ObjectManager.instance.playerData.channel);
				ObjectManager.instance.playerData.objectData.animator.networkObjectPC.isPause = false;
			}

			player.nMapID = bMapID;
			
			StarGateManager.instance.isTeleport = isTeleport;

			// The map label is loaded here only for same-scene teleports.
			if (isTeleport == false)
			{
				UIGame.instance.LoadMapLabel(oCurrMap);
			}

			if (UIGameMenu.instance != null)
				UIGameMenu.instance.Close_Window();
		}

		/// <summary>
		/// The first byte selects the case, and each case reads its own field list after it. The
		/// Issue bytes become booleans, with any non-zero value meaning true.
		/// </summary>
		public void G2C_R_Quest_Packet(byte[] packetData)
		{
			Reset();
			byte nType = ReadByte(packetData);
			switch (nType)
			{
				case (byte)QUEST.INFO:
					MonoSingleton<QuestManager>.instance.initQuest();
					break;

				// UPDATE passes _Index as the quest key to UpdateQuest and _Data in the data
				// position.
				case (byte)QUEST.UPDATE:
					{
						byte _Type = ReadByte(packetData);
						int _Index = ReadInt32(packetData);
						int _Data = ReadInt32(packetData);
						byte _Issue = ReadByte(packetData);
						int _Step = ReadInt32(packetData);
						byte _Issue_Dungeon = ReadByte(packetData);
						MonoSingleton<QuestManager>.instance.UpdateQuest(_Index, true, (_Issue > 0) ? true : false, (_Issue_Dungeon > 0) ? true : false, _Data, _Step);
					}
					break;

				// ACCEPT uses a different order from UPDATE. _Progress comes first, the quest key
				// is _Master, and _Index is passed in the data position of UpdateQuest.
				case (byte)QUEST.ACCEPT:
					{
						int _Progress = ReadInt32(packetData);
						byte _Type = ReadByte(packetData);
						int _Master = ReadInt32(packetData);
						int _Index = ReadInt32(packetData);
						byte _Issue = ReadByte(packetData);
						int _Step = ReadInt32(packetData);
						byte _Issue_Dungeon = ReadByte(packetData);

						// The guide check, the main-quest achievement (only when _Type is 1) and
						// the analytics event run only when _Issue_Dungeon is exactly 1.
						// UpdateQuest below treats any non-zero value as true.
						if (_Issue_Dungeon == 1)
						{
							ObjectManager.instance.CheckSystemGuideQuest(_Master);

							if (_Type == 1)
							{
								MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.QUEST_MAIN, 0, 1);
							}

							// The event carries StarGateManager's systemTime formatted as
							// year/month/day and 24-hour time, the player's nPID and the quest
							// number.
							SingularSDK.Event("Quest", "TIME", StarGateManager.instance.systemTime.ToString("yyyy/MM/dd HH:mm:ss"), "PID", ObjectManager.instance.playerData.nPID, "NUM", _Master);
						}

						MonoSingleton<QuestManager>.instance.UpdateQuest(_Master, true, (_Issue > 0) ? true : false, (_Issue_Dungeon > 0) ? true : false, _Index, _Step);
					}
					break;
				case (byte)QUEST.REMOVE:
					{
						byte _Type = ReadByte(packetData);
						int _Master = ReadInt32(packetData);
						int _Data = ReadInt32(packetData);
						byte _Issue = ReadByte(packetData);
						int _Step = ReadInt32(packetData);
					}
					break;

			}
		}
		/// <summary>
		/// The first byte selects the case. Cases change playerData.List_PartyMembers or the stored
		/// leader id, and then refresh whichever party UIs exist.
		/// </summary>
		public void G2C_R_Party_Packet(byte[] packetData)
		{
			Reset();
			byte nType = ReadByte(packetData);
			switch (nType)
			{
				// 파티원 상태 갱신한 패킷이 왔을 때
				case (int)PARTY.MEMBERINFO:
					{
						// Only the member whose OID matches gets the rest of the packet read into
						// it. If no member matches, the remaining bytes are left unread and
						// nothing changes.
						int nMemberOID = ReadInt32(packetData);

						PlayerData playerData = ObjectManager.instance.playerData;
						if (playerData == null) return;

						List<PartyMember> partymemberList = playerData.List_PartyMembers;
						for (int i = 0; i < partymemberList.Count; i++)
						{
							if (partymemberList[i].Member_OID == nMemberOID)
							{
								partymemberList[i].Member_Level = ReadByte(packetData);
								partymemberList[i].Member_CurHp = ReadInt32(packetData);
								partymemberList[i].Member_MaxHp = ReadInt32(packetData);
								partymemberList[i].Member_CurMp = ReadInt32(packetData);
								partymemberList[i].Member_MaxMp = ReadInt32(packetData);
								partymemberList[i].Member_MapID = ReadByte(packetData);
								partymemberList[i].Member_PosX = ReadInt32(packetData);
								partymemberList[i].Member_PosY = ReadInt32(packetData);
								partymemberList[i].Member_PosZ = ReadInt32(packetData);
								partymemberList[i].Member_ParallelId = ReadByte(packetData);
								partymemberList[i].Member_GState = ReadInt32(packetData);

								// Each buff entry is read in full before the table lookup. Entries
								// with an unknown buff index are skipped without shifting the read
								// position for the entries after them.
								byte byBuffCount = ReadByte(packetData);
								XML_Buff_Table p_Table = MonoSingleton<TableManager>.instance.GetTable<XML_Buff_Table>() as XML_Buff_Table;
								for (byte b = 0; b < byBuffCount; b++)
								{
									int buffIndex = ReadInt32(packetData);
									int buffTime = ReadInt32(packetData);
									byte buffLevel = ReadByte(packetData);

									XML_Buff xml_buff = p_Table.buff.Find(s => s.index == buffIndex);

									if (xml_buff == null)
									{
										continue;
									}

									// A buff the member already has is updated in place with
									// isRefresh true. A new one is added with isRefresh false and
									// is marked isDebuff when its table property string contains
									// "debuff".
									BuffInfo pBuffInfo = partymemberList[i].buffList.Find(s => s.buffIndex == buffIndex);

									if (pBuffInfo != null)
									{
										pBuffInfo.buffTime = buffTime;
										pBuffInfo.buffLevel = buffLevel;
										pBuffInfo.isUpdate = true;
										pBuffInfo.isRefresh = true;
									}
									else
									{
										pBuffInfo = new BuffInfo();
										pBuffInfo.buffIndex = buffIndex;
										pBuffInfo.buffTime = buffTime;

										pBuffInfo.buffLevel = buffLevel;
										pBuffInfo.isUpdate = true;
										pBuffInfo.isRefresh = false;

										if (xml_buff.property.Contains("debuff"))
											pBuffInfo.isDebuff = true;

										partymemberList[i].buffList.Add(pBuffInfo);
									}
								}
								// The PK grade follows the buff list on the wire, so it can only
								// be read after all byBuffCount entries. ArrangeBuff then runs on
								// the merged list.
								partymemberList[i].Member_PKGrade = ReadByte(packetData);
								partymemberList[i].ArrangeBuff();
								if(UIWorldMapArea.instance != null)
								{
									UIWorldMapArea.instance.OnRecvPartyMemberUpdate(partymemberList[i].Member_PID);
								}

								// The search stops at the first member with a matching OID.
								break;
							}
						}
					}
					break;


				// 파티리더 정보 아니면 파티를 생성했다는 완료 어떤 Player의 패킷에서 발생할 수 있어서 주의해서 사용해야한다.
				case (int)PARTY.CHANGELEADER:
					{
						// 현재 입장해있는 자의 LeaderMember OID
						int nLeaderID = ReadInt32(packetData);

						// The leader OID is stored before the local list is rebuilt, because the
						// own entry's IsLeader is decided from it below.
						int memberPID = ReadInt32(packetData);

						//리더 ID를 담아준다.
						ObjectManager.instance.playerData.PARTY_LEADER_ID = nLeaderID;

						string szMessage = "파티가 생성되었습니다.";
						MonoSingleton<ChatManager>.instance.RecvChat((byte)CHAT_TYPE.CT_SYSTEM, "System", szMessage, false);

						// 파티가 생성되면 본인 파티정보 다 지워주고 현재 파티정보를 세팅해준다.
						var playerData = ObjectManager.instance.playerData;
						// Afterwards the list holds only the player's own entry. It is flagged as
						// leader when nLeaderID equals the player's nOID. In this file, APPROVE is
						// the case that adds other members.
						playerData.List_PartyMembers.Clear();
						VelveVio.PartyMember pMyMemberInfo = playerData.GetCreateMyInfo();
						playerData.List_PartyMembers.Add(pMyMemberInfo);

						// 리더 본인은 리더 정보를 세팅해준다.
						if (nLeaderID == playerData.nOID)
						{
							pMyMemberInfo.IsLeader = true;
						}
						else
						{
							pMyMemberInfo.IsLeader = false;
						}

						if (UIPartyHPManager.instance != null)
						{
							UIPartyHPManager.instance.OnRecvPartyInfo();
						}

						if (UIPartyManager.instance != null)
						{
							UIPartyManager.instance.OnRecvPartyInfo();
						}
					}
					break;

				// 내가 현재 파티에 있으면서 파티 초대를 보낼 때
				case (int)PARTY.INVITE:
					{
						int nSQOID = ReadInt32(packetData);
					}
					break;

				// 파티 리콜
				case (byte)PARTY.RECALL:
					{
						int nLeaderSQOID = ReadInt32(packetData);

						// A recall is acted on only when the sender's OID is in the party list.
						// With the trade window open, the request is answered at once with 0,
						// addressed to the stored PARTY_LEADER_ID. Otherwise a recall box opens,
						// unless one is already shown or the game menu is absent.
						if (ObjectManager.instance.playerData.List_PartyMembers.Find(s => s.Member_OID == nLeaderSQOID) != null)
						{
							if (UITrade.instance != null)
							{
								Network_Send.Instance.C2G_Party_RecallMemberAnswear(ObjectManager.instance.playerData.PARTY_LEADER_ID, 0);
							}
							else
							{
								if (UIPartyRecallMsgBox.instance == null)
								{
									if(UIGameMenu.instance != null)
										UIGameMenu.instance.OpenPartRecallMsgBox(nLeaderSQOID);
								}
							}
						}
					}
					break;

				// 파티장 변경에 대한 내 정보가 불려졌을 때
				case (byte)PARTY.INFO:
					{
						int nLeaderOid = ReadInt32(packetData);

						ObjectManager.instance.playerData.PARTY_LEADER_ID = nLeaderOid;
						// Only members whose OID equals the new leader id are flagged; all others
						// are cleared, so no earlier leader flag remains.
						for (int i = 0; i < ObjectManager.instance.playerData.List_PartyMembers.Count; i++)
						{
							if (nLeaderOid == ObjectManager.instance.playerData.List_PartyMembers[i].Member_OID)
								ObjectManager.instance.playerData.List_PartyMembers[i].IsLeader = true;
							else
								ObjectManager.instance.playerData.List_PartyMembers[i].IsLeader = false;
						}

						if (UIPartyHPManager.instance != null)
						{
							UIPartyHPManager.instance.OnRecvPartyInfo();
						}

						if (UIPartyManager.instance != null)
						{
							UIPartyManager.instance.OnRecvPartyInfo();
						}
					}
					break;

				case (byte)PARTY.LEAVE:
					{
						int nSQOID = ReadInt32(packetData);

						string szMessage = string.Empty;

						// 나가려는 대상이 나일때
						if (ObjectManager.instance.playerData.nOID == nSQOID)
						{
							szMessage = "파티에서 탈퇴하였습니다.";
							// Before the list is cleared, each other member's loaded player object
							// loses its party-member flag. Members with no loaded player object
							// are skipped.
							for (int i = 0; i < ObjectManager.instance.playerData.List_PartyMembers.Count; i++)
							{
								if (ObjectManager.instance.playerData.nPID != ObjectManager.instance.playerData.List_PartyMembers[i].Member_PID)
								{
									PlayerData objectData = ObjectManager.instance.GetPlayer(ObjectManager.instance.playerData.List_PartyMembers[i].Member_PID);
									if (objectData != null)
									{
										objectData.objectData.isPlayerPartyMember = false;
									}
								}
							}

							ObjectManager.instance.playerData.List_PartyMembers.Clear();
							if (UIGameMenu.instance != null)
								UIGameMenu.instance.CloseMenu(UIGameMenu.UI_TYPE.PARTY);

							if (UIPartyRecallMsgBox.instance != null)
							{
								UIPartyRecallMsgBox.instance.Close();
							}
						}
						else // 다른 파티원이 나갈때
						{
							// Finds the leaving member by OID, builds the chat text from their
							// name, raises OnRecvPartyLeave with their PID, clears their party
							// flag and removes them. The break right after RemoveAt means the
							// shifted indexes are never visited.
							for (int i = 0; i < ObjectManager.instance.playerData.List_PartyMembers.Count; i++)
							{
								// 내 파티리스트에 존재하면 
								if (nSQOID == ObjectManager.instance.playerData.List_PartyMembers[i].Member_OID)
								{
									szMessage = "[ " + ObjectManager.instance.playerData.List_PartyMembers[i].Member_Name + " ] 님이 파티에서 탈퇴하였습니다.";

									// 파티 멤버 리스트 삭제 이벤트 
									CommonUtil.SendMSG("OnRecvPartyLeave", ObjectManager.instance.playerData.List_PartyMembers[i].Member_PID);

									if (ObjectManager.instance.playerData.nPID != ObjectManager.instance.playerData.List_PartyMembers[i].Member_PID)
									{
										PlayerData objectData = ObjectManager.instance.GetPlayer(ObjectManager.instance.playerData.List_PartyMembers[i].Member_PID);
										if (objectData != null)
										{
											objectData.objectData.isPlayerPartyMember = false;
										}
									}

									ObjectManager.instance.playerData.List_PartyMembers.RemoveAt(i);
									break;
								}
							}

							// 뒤늦게 소식을 들은 나 자신이 파티원이 1명 이하인 파티라면 파티 해체 타입을 보내주자.
							if (ObjectManager.instance.playerData.List_PartyMembers.Count <= 1)
							{
								// The count check also covers the case where the leaving OID
								// matched no one in the list.
								Network_Send.Instance.C2G_Party_Disband();
							}
						}

						// The chat line and the UI refresh run for both the self and the
						// other-member branch.
						MonoSingleton<ChatManager>.instance.RecvChat((byte)CHAT_TYPE.CT_SYSTEM,
													"System", szMessage, false);
						if (UIPartyHPManager.instance != null)
						{
							UIPartyHPManager.instance.OnRecvPartyInfo();
						}

						if (UIPartyManager.instance != null)
						{
							UIPartyManager.instance.OnRecvPartyInfo();
						}
						Debug.Log("Recv PP_LEAVE = " + nSQOID.ToString());
					}
					break;

				// The invite is answered automatically with result 0, without a dialog, when the
				// party-invite system option is 1 or a raid search is running. Otherwise the party
				// message box opens with the inviter's name.
				case (byte)PARTY.REQUEST:
					{
						string szName = ReadString(packetData);
						// 스킵 옵션이 켜져 있으면
						if (OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.PARTYINVITEOPTION) == 1)
						{
							byte byResult = 0;
							Network_Send.Instance.C2G_Party_InviteAnswer(szName, byResult);
                        }
                        else if (UIRaidSearchingBtn.instance != null && UIRaidSearchingBtn.instance.isSearching)
						{
							byte byResult = 0;
							Network_Send.Instance.C2G_Party_InviteAnswer(szName, byResult);
						}
                        else
                        {
                            UIMessageBox_Party.Open(szName);
                        }
					}
					break;

				// 파티원이 들어 왔을 때
				case (byte)PARTY.APPROVE:
					{
						// APPROVE uses its own layout, which differs from MEMBERINFO: OID, PID,
						// name, then class, gender, level, race and map bytes, three position
						// ints, the HP and MP pairs, the parallel id byte and the state int.
						PartyMember pPartyMemberInfo = new PartyMember();

						pPartyMemberInfo.Member_OID = ReadInt32(packetData);
						pPartyMemberInfo.Member_PID = ReadInt32(packetData);
						pPartyMemberInfo.Member_Name = ReadString(packetData);
						pPartyMemberInfo.Member_Class = ReadByte(packetData);
						pPartyMemberInfo.Member_Gender = ReadByte(packetData);
						pPartyMemberInfo.Member_Level = ReadByte(packetData);
						pPartyMemberInfo.Member_Race = ReadByte(packetData);
						pPartyMemberInfo.Member_MapID = ReadByte(packetData);
						pPartyMemberInfo.Member_PosX = ReadInt32(packetData);
						pPartyMemberInfo.Member_PosY = ReadInt32(packetData);
						pPartyMemberInfo.Member_PosZ = ReadInt32(packetData);
						pPartyMemberInfo.Member_CurHp = ReadInt32(packetData);
						pPartyMemberInfo.Member_MaxHp = ReadInt32(packetData);
						pPartyMemberInfo.Member_CurMp = ReadInt32(packetData);
						pPartyMemberInfo.Member_MaxMp = ReadInt32(packetData);
						pPartyMemberInfo.Member_ParallelId = ReadByte(packetData);
						pPartyMemberInfo.Member_GState = ReadInt32(packetData);

						// 새로운 파티원 정보를 내 파티원 리스트에 추가해준다
						if (ObjectManager.instance.playerData.PARTY_LEADER_ID == pPartyMemberInfo.Member_OID)
						{
							// The leader flag relies on PARTY_LEADER_ID having been set earlier by
							// CHANGELEADER or INFO.
							pPartyMemberInfo.IsLeader = true;
						}
						else
						{
							pPartyMemberInfo.IsLeader = false;
						}
						ObjectManager.instance.playerData.List_PartyMembers.Add(pPartyMemberInfo);

						// The player's own entry is skipped. For anyone else, a loaded player
						// object is flagged as a party member.
						if (ObjectManager.instance.playerData.nPID != pPartyMemberInfo.Member_PID)
						{
							PlayerData objectData = ObjectManager.instance.GetPlayer(pPartyMemberInfo.Member_PID);
							if (objectData != null)
							{
								objectData.objectData.isPlayerPartyMember = true;
							}
						}


						if (UIPartyHPManager.instance != null)
						{
							UIPartyHPManager.instance.OnRecvPartyInfo();
						}

						if (UIPartyManager.instance != null)
						{
							UIPartyManager.instance.OnRecvPartyInfo();
						}

						if (UIWorldMapArea.instance != null)
						{
							UIWorldMapArea.instance.OnRecvPartyMember(pPartyMemberInfo.Member_PID);
						}

						if(UIGame.instance != null)
						{
							UIGame.instance.OnRecvNewInfo("Party", true, true);
						}
					}
					break;
			}
		}

		/// <summary>
		/// The message index is looked up in the system string table. The entry's type picks the
		/// branch, and its index decides which extra fields the packet still carries. If the index
		/// is not in the table, nothing more is read.
		/// </summary>
		public void G2C_R_SystemMessage_Packet(byte[] packetData)
		{
			Reset();

			int message_index = ReadInt32(packetData);

			XML_SystemString_Table p_Table = MonoSingleton<TableManager>.instance.GetTable<XML_SystemString_Table>() as XML_SystemString_Table;
			XML_SystemString str = p_Table.str.Find(s => s.index == message_index);

			if (str != null)
			{
				// Type 1 goes to system chat, with str.path as plain text or as a format string.
				// For 30002/30003, {0} is the player name and {1} the OID. For 30101/30102, three
				// ints fill {0} to {2}.
				if (str.type == 1)
				{
					switch (str.index)
					{
						case 12005: // 서버점검. 종료 알림
						case 12006: // 서버점검. 재접속 알림
							MonoSingleton<ChatManager>.instance.RecvChat((byte)CHAT_TYPE.CT_SYSTEM, "System", str.path, false);
							break;
						case 30002:
						case 30003:
							{
								string szPlayerName = ReadString(packetData);
								int playerOid = ReadInt32(packetData);

								string outstring = string.Format(str.path, szPlayerName, playerOid);
								MonoSingleton<ChatManager>.instance.RecvChat((byte)CHAT_TYPE.CT_SYSTEM, "System", outstring, false);
							}
							break;
						case 30101:
						case 30102:
							{
								int nMapId = ReadInt32(packetData);
								int npcid = ReadInt32(packetData);


								int Voice = ReadInt32(packetData);
								string outstring = string.Format(str.path, nMapId, npcid, Voice);
								MonoSingleton<ChatManager>.instance.RecvChat((byte)CHAT_TYPE.CT_SYSTEM, "System", outstring, false);
							}
							break;
					}
				}
				else if (str.type == 2)
				{
					// Type 2 always reads a user string first, even for indexes the switch
					// ignores. Only the listed indexes open a warning box.
					string user_msg = ReadString(packetData);

					switch (str.index)
					{
						case 2:
						case 3:
						case 20024: // 파티가입을 기다리는중입니다.
						case 20029:	// 상대방이 이동중입니다.
						case 30005: // 3대3 대전방에서 나가기누를경우.
							CommonUtil.OpenWarningMsg(str.index, user_msg, false);
							break;
						default:
							break;
					}
				}
				else if (str.type == 3)
				{
					// Type 3 messages go to the in-game message banner, and each index has its own
					// extra fields.
					switch (str.index)
					{
						// 크로니클 6단계
						case 12001:
							{
								int nItemIndex = ReadInt32(packetData);


								if (UIIngameMsg.instance != null)
								{
									UIIngameMsg.instance.AddSystemMsg(nItemIndex);
								}
							}
							break;

						// 월드 퍼블릭
						case 12002:
							{
								string szName = ReadString(packetData);
								int nItemIndex = ReadInt32(packetData);

								LantaRex.XML_Item_Table pItemTable = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;
								XML_Item item = null;
								if (pItemTable.mapItem.TryGetValue(nItemIndex, out item))
								{
									// Builds a clickable item link: item 1001 named Sword gives
									// "[url=itemIndex:1001][Sword][/url]". The link is coloured by
									// grade and fills {1} after the player name. An item index
									// missing from mapItem shows no message.
									string itemHyper = string.Format("[url=itemIndex:{0}][{1}][/url]", nItemIndex, item.name);
									string outstring = CommonUtil.GetGradeNameColor(itemHyper, item.grade);

									string transString = string.Format(str.path, szName, outstring);

									if (UIIngameMsg.instance != null)
									{
										UIIngameMsg.instance.AddSystemMsg(transString);
									}
								}
							}
							break;

						// 길드 퍼블릭
						case 12004:
							{
								string szMyGuildName = ReadString(packetData);
								string szName = ReadString(packetData);

								// The player name fills {0} and the guild name {1}, the reverse of
								// the order in which they were read.
								string transString = string.Format(str.path, szName, szMyGuildName);

								if (UIIngameMsg.instance != null)
								{
									UIIngameMsg.instance.AddSystemMsg(transString);
								}
							}
							break;

						// 강화 수치
						case 12003:
							{
								string szName = ReadString(packetData);
								int nItemIndex = ReadInt32(packetData);
								byte byGrade = ReadByte(packetData);

								LantaRex.XML_Item_Table pItemTable = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;
								XML_Item item = null;
								if (pItemTable.mapItem.TryGetValue(nItemIndex, out item))
								{
									string itemHyper = string.Format("[url=itemIndex:{0}][{1}][/url]", nItemIndex, item.name);
									string szItemName = CommonUtil.GetGradeNameColor(itemHyper, item.grade);

									// The upgrade level is wrapped in a colour tag, so byGrade 7
									// gives "[FFFF48]+7[-]". It fills {2}, after the name and the
									// item link.
									string szGrade = "[FFFF48]+" + byGrade + "[-]";
									string transString = string.Format(str.path, szName, szItemName, szGrade);

									if (UIIngameMsg.instance != null)
									{
										UIIngameMsg.instance.AddSystemMsg(transString);
									}
								}
							}
							break;
					}
				}
				else
				{
					// Popup_창 종류
					if (str.index == 1)
					{
						// Of the remaining types, only index 1 is handled, and its text is passed
						// to OnRecvCreateFail listeners.
						CommonUtil.SendMSG("OnRecvCreateFail", str.path);
					}
				}
			}

		}

		/// <summary>
		/// The four add variants share one layout: object index, buff index, time and a level byte.
		/// REMOVE carries only the object index and buff index. Unknown object indexes and other
		/// types are ignored.
		/// </summary>
		public void G2C_R_Buff_Packet(byte[] packetData)
		{
			Reset();
			byte Type = ReadByte(packetData);
			if (Type == (byte)NetEventState.BUFF_ADD ||
				Type == (byte)NetEventState.BUFF_TARGET_ADD ||
				Type == (byte)NetEventState.BUFF_TARGET_AREA_ADD ||
				Type == (byte)NetEventState.BUFF_FIELD_ADD)
			{
				int Index = ReadInt32(packetData);
				int BuffIndex = ReadInt32(packetData);
				int BuffTime = ReadInt32(packetData);
				byte BuffLevel = ReadByte(packetData);
				ObjectData pObject = ObjectManager.instance.GetObject(Index);
				if (pObject != null)
				{
					pObject.AddBuff(BuffIndex, BuffTime, BuffLevel);
				}
			}
			else if (Type == (byte)NetEventState.BUFF_REMOVE)
			{
				int Index = ReadInt32(packetData);
				int BuffIndex = ReadInt32(packetData);

				ObjectData pObject = ObjectManager.instance.GetObject(Index);
				if (pObject != null)
				{
					pObject.RemoveBuff(BuffIndex);
				}
			}
		}
	}
}
