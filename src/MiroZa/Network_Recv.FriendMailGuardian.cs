/*
 * Decodes game-server packets for friends, mail, guardians, item crafting and system guides into
 * the local player's state, then tells the UI. Each handler calls Reset, reads one leading
 * subcommand byte and switches on it. Each branch then reads its fields in the fixed order the
 * server writes them. Most branches update lists on ObjectManager.instance.playerData or
 * ObjectManager.instance.SystemGuideList. They then either broadcast a named message through
 * CommonUtil.SendMSG or call a UI singleton directly when one is open. The guardian and guide
 * LOAD_COMPLETE branches act on entries that earlier LOAD packets placed in those collections, so
 * the LOAD packets must arrive first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiroZa
{
	public partial class Network_Recv
	{
		/// <summary>
		/// Handles one friend packet. Each FriendMember carries the same core fields in the same
		/// order: PID, Name, Class, Level, LogoutTime, Comment, GuildName, GuildMark. Only FP_LOAD
		/// and FP_INSERT_COMPLETE follow them with the two friendship-point bytes, and FP_SEARCH
		/// follows them with a connection byte.
		/// </summary>
		public void G2C_R_Friend_Packet(byte[] packetData)
		{
			// Reset runs before the first read, so the subcommand byte is taken from the start of
			// this packet. Because it runs on every call, a branch that returns early without
			// reading the rest of its fields does not shift the next packet's reads.
			this.Reset();
			FRIEND_PROTOCOL friend_PROTOCOL = (FRIEND_PROTOCOL)this.ReadByte(packetData);
			switch (friend_PROTOCOL)
			{
			case FRIEND_PROTOCOL.FP_LOAD:
			{
				// With no local player there is nowhere to store the entry, so the branch drops
				// the packet without reading any further.
				PlayerData playerData = ObjectManager.instance.playerData;
				if (playerData == null)
				{
					return;
				}
				VelveVio.FriendMember friendMember = new VelveVio.FriendMember();
				friendMember.PID = this.ReadInt32(packetData);
				friendMember.Name = this.ReadString(packetData);
				friendMember.Class = this.ReadByte(packetData);
				friendMember.Level = this.ReadByte(packetData);
				friendMember.LogoutTime = this.ReadLong(packetData);
				friendMember.Comment = this.ReadString(packetData);
				friendMember.GuildName = this.ReadString(packetData);
				friendMember.GuildMark = this.ReadInt32(packetData);
				friendMember.PointSend = this.ReadByte(packetData);
				friendMember.PointRecv = this.ReadByte(packetData);
				playerData.FriendList.Add(friendMember);
				// The list is sorted again after every add, delete or online/offline change, so UI
				// that reads FriendList sees it in the order SortFriendList keeps.
				playerData.SortFriendList();
				// If the new friend is currently loaded as a player object, it is flagged so it
				// can be drawn as a friend. Friends who are not loaded are skipped here.
				PlayerData playerFriend = ObjectManager.instance.GetPlayer(friendMember.PID);
				if (playerFriend != null && playerFriend.objectData != null)
				{
					playerFriend.objectData.isPlayerFriendMember = true;
				}
				break;
			}
			case FRIEND_PROTOCOL.FP_LOAD_REQUEST_RECV:
			{
				PlayerData playerData2 = ObjectManager.instance.playerData;
				if (playerData2 == null)
				{
					return;
				}
				VelveVio.FriendMember friendMember2 = new VelveVio.FriendMember();
				friendMember2.PID = this.ReadInt32(packetData);
				friendMember2.Name = this.ReadString(packetData);
				friendMember2.Class = this.ReadByte(packetData);
				friendMember2.Level = this.ReadByte(packetData);
				friendMember2.LogoutTime = this.ReadLong(packetData);
				friendMember2.Comment = this.ReadString(packetData);
				friendMember2.GuildName = this.ReadString(packetData);
				friendMember2.GuildMark = this.ReadInt32(packetData);
				playerData2.FriendRecvList.Add(friendMember2);
				// An incoming request only lights the friend menu's new-info marker. No SendMSG is
				// raised, unlike FP_INSERT_RECV.
				if (UIGame.instance != null)
				{
					UIGame.instance.UIMenuNewInfo(UIGameMenu.UI_TYPE.FRIEND, true, false);
				}
				break;
			}
			case FRIEND_PROTOCOL.FP_LOAD_REQUEST_SEND:
			{
				PlayerData playerData3 = ObjectManager.instance.playerData;
				if (playerData3 == null)
				{
					return;
				}
				VelveVio.FriendMember friendMember3 = new VelveVio.FriendMember();
				friendMember3.PID = this.ReadInt32(packetData);
				friendMember3.Name = this.ReadString(packetData);
				friendMember3.Class = this.ReadByte(packetData);
				friendMember3.Level = this.ReadByte(packetData);
				friendMember3.LogoutTime = this.ReadLong(packetData);
				friendMember3.Comment = this.ReadString(packetData);
				friendMember3.GuildName = this.ReadString(packetData);
				friendMember3.GuildMark = this.ReadInt32(packetData);
				// Outgoing requests loaded at login are stored silently, with no chat line or UI
				// message.
				playerData3.FriendRequestList.Add(friendMember3);
				break;
			}
			case FRIEND_PROTOCOL.FP_SEARCH:
			{
				PlayerData playerData4 = ObjectManager.instance.playerData;
				if (playerData4 == null)
				{
					return;
				}
				VelveVio.FriendMember friendMember4 = new VelveVio.FriendMember();
				friendMember4.PID = this.ReadInt32(packetData);
				friendMember4.Name = this.ReadString(packetData);
				friendMember4.Class = this.ReadByte(packetData);
				friendMember4.Level = this.ReadByte(packetData);
				friendMember4.LogoutTime = this.ReadLong(packetData);
				friendMember4.Comment = this.ReadString(packetData);
				friendMember4.GuildName = this.ReadString(packetData);
				friendMember4.GuildMark = this.ReadInt32(packetData);
				// Only a byte equal to 1 counts as online. For example, 0 or 2 both leave
				// isConnect false.
				byte b = this.ReadByte(packetData);
				if (b == 1)
				{
					friendMember4.isConnect = true;
				}
				else
				{
					friendMember4.isConnect = false;
				}
				// A search result is not stored in playerData. It is only handed to whatever
				// listens for OnRecvSearchNickName.
				CommonUtil.SendMSG("OnRecvSearchNickName", new object[]
				{
					friendMember4
				});
				break;
			}
			case FRIEND_PROTOCOL.FP_RECOMMEND:
			{
				// The entry count is a single byte, so one packet holds at most 255
				// recommendations. It is read before the null check, which is harmless because the
				// branch then returns.
				byte b2 = this.ReadByte(packetData);
				PlayerData playerData5 = ObjectManager.instance.playerData;
				if (playerData5 == null)
				{
					return;
				}
				// Each pass reads exactly one entry's fields, so the loop must run b2 times even
				// when entries are skipped.
				for (int i = 0; i < (int)b2; i++)
				{
					VelveVio.FriendMember friendMember5 = new VelveVio.FriendMember();
					friendMember5.PID = this.ReadInt32(packetData);
					// All fields of this entry are read before the duplicate check, and the entry
					// is added only when the PID is not already in FriendRequestList. Any
					// change here must keep the read position matching the server layout for each
					// of the b2 entries.
					friendMember5.Name = this.ReadString(packetData);
					friendMember5.Class = this.ReadByte(packetData);
					friendMember5.Level = this.ReadByte(packetData);
					friendMember5.LogoutTime = this.ReadLong(packetData);
					friendMember5.Comment = this.ReadString(packetData);
					friendMember5.GuildName = this.ReadString(packetData);
					friendMember5.GuildMark = this.ReadInt32(packetData);
					if (playerData5.FriendRequestList.Find((VelveVio.FriendMember s) => s.PID == friendMember5.PID) == null)
					{
						playerData5.FriendRecommendList.Add(friendMember5);
					}
				}
				// The message carries no payload. Listeners read the updated FriendRecommendList
				// themselves.
				CommonUtil.SendMSG("OnRecvSearchRecommend", new object[0]);
				break;
			}
			case FRIEND_PROTOCOL.FP_INSERT:
			{
				PlayerData playerData6 = ObjectManager.instance.playerData;
				if (playerData6 == null)
				{
					return;
				}
				VelveVio.FriendMember friendMember6 = new VelveVio.FriendMember();
				friendMember6.PID = this.ReadInt32(packetData);
				friendMember6.Name = this.ReadString(packetData);
				friendMember6.Class = this.ReadByte(packetData);
				friendMember6.Level = this.ReadByte(packetData);
				friendMember6.LogoutTime = this.ReadLong(packetData);
				friendMember6.Comment = this.ReadString(packetData);
				friendMember6.GuildName = this.ReadString(packetData);
				friendMember6.GuildMark = this.ReadInt32(packetData);
				// A request this player sent goes into FriendRequestList, while a request received
				// (FP_INSERT_RECV) goes into FriendRecvList.
				playerData6.FriendRequestList.Add(friendMember6);
				// Chat channel 6 with sender "System" is used for the friend notices in this
				// handler, each built from the friend's Name.
				MonoSingleton<ChatManager>.instance.RecvChat(6, "System", friendMember6.Name + " 님에게 친구요청을 보냈습니다.", false);
				CommonUtil.SendMSG("OnRecvFriendRequest", new object[]
				{
					friendMember6
				});
				break;
			}
			case FRIEND_PROTOCOL.FP_INSERT_RECV:
			{
				PlayerData playerData7 = ObjectManager.instance.playerData;
				if (playerData7 == null)
				{
					return;
				}
				VelveVio.FriendMember friendMember7 = new VelveVio.FriendMember();
				friendMember7.PID = this.ReadInt32(packetData);
				friendMember7.Name = this.ReadString(packetData);
				friendMember7.Class = this.ReadByte(packetData);
				friendMember7.Level = this.ReadByte(packetData);
				friendMember7.LogoutTime = this.ReadLong(packetData);
				friendMember7.Comment = this.ReadString(packetData);
				friendMember7.GuildName = this.ReadString(packetData);
				friendMember7.GuildMark = this.ReadInt32(packetData);
				playerData7.FriendRecvList.Add(friendMember7);
				MonoSingleton<ChatManager>.instance.RecvChat(6, "System", friendMember7.Name + " 님에게 친구요청을 받았습니다.", false);
				CommonUtil.SendMSG("OnRecvFriendRecv", new object[]
				{
					friendMember7
				});
				break;
			}
			case FRIEND_PROTOCOL.FP_INSERT_COMPLETE:
			{
				PlayerData playerData8 = ObjectManager.instance.playerData;
				if (playerData8 == null)
				{
					return;
				}
				VelveVio.FriendMember friendMember8 = new VelveVio.FriendMember();
				friendMember8.PID = this.ReadInt32(packetData);
				friendMember8.Name = this.ReadString(packetData);
				friendMember8.Class = this.ReadByte(packetData);
				friendMember8.Level = this.ReadByte(packetData);
				friendMember8.LogoutTime = this.ReadLong(packetData);
				friendMember8.Comment = this.ReadString(packetData);
				friendMember8.GuildName = this.ReadString(packetData);
				friendMember8.GuildMark = this.ReadInt32(packetData);
				friendMember8.PointSend = this.ReadByte(packetData);
				friendMember8.PointRecv = this.ReadByte(packetData);
				// Unlike FP_INSERT, an accepted friendship reads the two point bytes and goes into
				// FriendList, with the same sort and player-object flag as FP_LOAD.
				playerData8.FriendList.Add(friendMember8);
				playerData8.SortFriendList();
				PlayerData playerFriend2 = ObjectManager.instance.GetPlayer(friendMember8.PID);
				if (playerFriend2 != null && playerFriend2.objectData != null)
				{
					playerFriend2.objectData.isPlayerFriendMember = true;
				}
				MonoSingleton<ChatManager>.instance.RecvChat(6, "System", friendMember8.Name + " 님과 친구가 됐습니다.", false);
				CommonUtil.SendMSG("OnRecvFriendAccept", new object[0]);
				// Each accepted friendship adds 1 to the FRIEND_INSERT achievement progress, with
				// sub-key 0.
				MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.FRIEND_INSERT, 0, 1);
				break;
			}
			case FRIEND_PROTOCOL.FP_INSERT_CANCEL_SEND:
			{
				PlayerData playerData9 = ObjectManager.instance.playerData;
				if (playerData9 == null)
				{
					return;
				}
				int num = this.ReadInt32(packetData);
				// Only the PID is sent for a cancel, and FriendListDelete removes that PID from
				// the chosen list. The same PID is then forwarded so the UI can drop its row.
				playerData9.FriendListDelete(playerData9.FriendRequestList, num);
				CommonUtil.SendMSG("OnRecvFriendRequestDelete", new object[]
				{
					num
				});
				break;
			}
			case FRIEND_PROTOCOL.FP_INSERT_CANCEL_RECV:
			{
				PlayerData playerData10 = ObjectManager.instance.playerData;
				if (playerData10 == null)
				{
					return;
				}
				int num2 = this.ReadInt32(packetData);
				playerData10.FriendListDelete(playerData10.FriendRecvList, num2);
				CommonUtil.SendMSG("OnRecvFriendRecvDelete", new object[]
				{
					num2
				});
				break;
			}
			case FRIEND_PROTOCOL.FP_DELETE:
			{
				PlayerData playerData11 = ObjectManager.instance.playerData;
				if (playerData11 == null)
				{
					return;
				}
				int num3 = this.ReadInt32(packetData);
				// Deletion mirrors FP_INSERT_COMPLETE: remove from FriendList, re-sort, and clear
				// the friend flag on the player object if it is loaded.
				playerData11.FriendListDelete(playerData11.FriendList, num3);
				playerData11.SortFriendList();
				PlayerData playerFriend3 = ObjectManager.instance.GetPlayer(num3);
				if (playerFriend3 != null && playerFriend3.objectData != null)
				{
					playerFriend3.objectData.isPlayerFriendMember = false;
				}
				CommonUtil.SendMSG("OnRecvFriendDelete", new object[]
				{
					num3
				});
				break;
			}
			case FRIEND_PROTOCOL.FP_POINT_SEND:
			{
				PlayerData playerData12 = ObjectManager.instance.playerData;
				if (playerData12 == null)
				{
					return;
				}
				VelveVio.FriendShipPointMember friendShipPointMember = new VelveVio.FriendShipPointMember();
				friendShipPointMember.PID = this.ReadInt32(packetData);
				// The state byte is cast straight to FRIEND_POINT_STATE. PlayerData applies it to
				// the matching friend before the friend UI, if open, is told.
				friendShipPointMember.State = (FRIEND_POINT_STATE)this.ReadByte(packetData);
				playerData12.FriendShipSend(friendShipPointMember.PID, friendShipPointMember.State);
				if (UIFriendManager.instance != null)
				{
					UIFriendManager.instance.OnRecvFriendShipSendState(friendShipPointMember);
				}
				break;
			}
			case FRIEND_PROTOCOL.FP_POINT_RECV:
			{
				PlayerData playerData13 = ObjectManager.instance.playerData;
				if (playerData13 == null)
				{
					return;
				}
				VelveVio.FriendShipPointMember friendShipPointMember2 = new VelveVio.FriendShipPointMember();
				friendShipPointMember2.PID = this.ReadInt32(packetData);
				friendShipPointMember2.State = (FRIEND_POINT_STATE)this.ReadByte(packetData);
				playerData13.FriendShipRecv(friendShipPointMember2.PID, friendShipPointMember2.State);
				if (UIFriendManager.instance != null)
				{
					UIFriendManager.instance.OnRecvFriendShipRecvState(friendShipPointMember2);
				}
				break;
			}
			case FRIEND_PROTOCOL.FP_ONLINE:
			{
				PlayerData playerData14 = ObjectManager.instance.playerData;
				if (playerData14 == null)
				{
					return;
				}
				int friendPID = this.ReadInt32(packetData);
				// friendPID is a separate local so the Find lambda can capture it.
				VelveVio.FriendMember friendMember9 = playerData14.FriendList.Find((VelveVio.FriendMember s) => s.PID == friendPID);
				// A login from a PID that is not in FriendList is ignored. Nothing is sorted or
				// sent.
				if (friendMember9 == null)
				{
					return;
				}
				friendMember9.isConnect = true;
				playerData14.SortFriendList();
				CommonUtil.SendMSG("OnRecvFriendLogin", new object[0]);
				break;
			}
			case FRIEND_PROTOCOL.FP_LOGOUT:
			{
				PlayerData playerData15 = ObjectManager.instance.playerData;
				if (playerData15 == null)
				{
					return;
				}
				VelveVio.FriendLogoutMember logoutMember = new VelveVio.FriendLogoutMember();
				logoutMember.PID = this.ReadInt32(packetData);
				logoutMember.LogoutTime = this.ReadLong(packetData);
				// The logout time comes from this packet and replaces the stored one, so offline
				// friends show the server's latest time.
				VelveVio.FriendMember friendMember10 = playerData15.FriendList.Find((VelveVio.FriendMember s) => s.PID == logoutMember.PID);
				if (friendMember10 == null)
				{
					return;
				}
				friendMember10.isConnect = false;
				friendMember10.LogoutTime = logoutMember.LogoutTime;
				playerData15.SortFriendList();
				CommonUtil.SendMSG("OnRecvFriendLogout", new object[0]);
				break;
			}
			case FRIEND_PROTOCOL.FP_ERROR:
			{
				// The error code is forwarded as-is and does not need playerData, so this branch
				// has no null check.
				FRIEND_ERROR friend_ERROR = (FRIEND_ERROR)this.ReadByte(packetData);
				CommonUtil.SendMSG("OnRecvFriendError", new object[]
				{
					friend_ERROR
				});
				break;
			}
			}
		}

		/// <summary>
		/// Handles one mail packet. MP_LOAD and MP_RECV share the same MailData layout. MP_DELETE
		/// carries only a mail ID. MP_READ carries the list of attachments to show in the receive
		/// popup.
		/// </summary>
		public void G2C_R_Mail_Packet(byte[] packetData)
		{
			this.Reset();
			MAIL_PROTOCOL mail_PROTOCOL = (MAIL_PROTOCOL)this.ReadByte(packetData);
			switch (mail_PROTOCOL)
			{
			case MAIL_PROTOCOL.MP_LOAD:
			{
				PlayerData playerData0 = ObjectManager.instance.playerData;
				if (playerData0 == null)
				{
					return;
				}
				VelveVio.MailData loadedMail = new VelveVio.MailData();
				loadedMail.MID = this.ReadInt32(packetData);
				loadedMail.Bit = this.ReadByte(packetData);
				loadedMail.SPID = this.ReadInt32(packetData);
				loadedMail.SName = this.ReadString(packetData);
				loadedMail.Msg = this.ReadString(packetData);
				loadedMail.ItemIndex = this.ReadInt32(packetData);
				loadedMail.ItemNum = this.ReadInt32(packetData);
				loadedMail.ItemEnchant = this.ReadByte(packetData);
				loadedMail.ItemLevel = this.ReadByte(packetData);
				loadedMail.ExpTime = this.ReadLong(packetData);
				playerData0.MailList.Add(loadedMail);
				// The mail new-info marker is raised only while the mail window is not in the UI
				// list, since an open window already shows the new entry.
				if (UIGameMenu.instance != null && UIGameMenu.instance.GetUIListMember(UIGameMenu.UI_TYPE.MAIL) == null)
				{
					UIGame.instance.OnRecvNewInfo("mail", true, false);
				}
				break;
			}
			case MAIL_PROTOCOL.MP_RECV:
			{
				PlayerData playerData = ObjectManager.instance.playerData;
				if (playerData == null)
				{
					return;
				}
				VelveVio.MailData mailData = new VelveVio.MailData();
				mailData.MID = this.ReadInt32(packetData);
				mailData.Bit = this.ReadByte(packetData);
				mailData.SPID = this.ReadInt32(packetData);
				mailData.SName = this.ReadString(packetData);
				mailData.Msg = this.ReadString(packetData);
				mailData.ItemIndex = this.ReadInt32(packetData);
				mailData.ItemNum = this.ReadInt32(packetData);
				mailData.ItemEnchant = this.ReadByte(packetData);
				mailData.ItemLevel = this.ReadByte(packetData);
				mailData.ExpTime = this.ReadLong(packetData);
				playerData.MailList.Add(mailData);
				// Unlike MP_LOAD, a live arrival also broadcasts the new MID, and it passes true
				// as the last OnRecvNewInfo argument.
				CommonUtil.SendMSG("OnRecvMailInsert", new object[]
				{
					mailData.MID
				});
				if (UIGameMenu.instance != null && UIGameMenu.instance.GetUIListMember(UIGameMenu.UI_TYPE.MAIL) == null)
				{
					UIGame.instance.OnRecvNewInfo("mail", true, true);
				}
				break;
			}
			case MAIL_PROTOCOL.MP_DELETE:
			{
				PlayerData playerData2 = ObjectManager.instance.playerData;
				if (playerData2 == null)
				{
					return;
				}
				int num = this.ReadInt32(packetData);
				// DeleteMailData removes by MID. The same MID is forwarded so listeners can remove
				// their row.
				playerData2.DeleteMailData(num);
				CommonUtil.SendMSG("OnRecvMailDelete", new object[]
				{
					num
				});
				break;
			}
			case MAIL_PROTOCOL.MP_READ:
			{
				byte b = this.ReadByte(packetData);
				// The attachment count is a ushort, so the <= 0 test only catches zero. A zero
				// count shows warning 5001 and opens no popup.
				ushort num2 = this.ReadShort(packetData);
				if (num2 <= 0)
				{
					CommonUtil.OpenWarningMsg(5001, false);
					return;
				}
				PlayerData playerData3 = ObjectManager.instance.playerData;
				if (playerData3 == null)
				{
					return;
				}
				// The popup is opened before the loop because each item is added to
				// UIPopupReceive.instance, which this call is expected to provide.
				UIGame.instance.ClickOpenPopupItemReceive();
				for (int i = 0; i < (int)num2; i++)
				{
					ItemData itemData = new ItemData();
					itemData.index = this.ReadInt32(packetData);
					itemData.itemCount = this.ReadInt32(packetData);
					itemData.itemUID = this.ReadLong(packetData);
					// Currency goes to the popup as an amount. General and costume items show the
					// copy built from the packet. Every other tab prefers the inventory copy found
					// by itemUID.
					if (itemData.maintype == VelveVio.INVEN_TAB_TYPE.MONEY)
					{
						UIPopupReceive.instance.AddMoney(itemData.index, itemData.itemCount);
					}
					else if (itemData.maintype == VelveVio.INVEN_TAB_TYPE.GENERAL || itemData.maintype == VelveVio.INVEN_TAB_TYPE.COSTUME)
					{
						UIPopupReceive.instance.AddItemData(itemData);
					}
					else
					{
						ItemData value;
						// For other tab types, the popup prefers the player's own inventory
						// ItemData with that UID, which may carry more state than the three fields
						// read here. It falls back to the packet copy when the UID is not found.
						if (ObjectManager.instance.playerData.itemList.TryGetValue(itemData.itemUID, out value))
						{
							UIPopupReceive.instance.AddItemData(value);
						}
						else
						{
							UIPopupReceive.instance.AddItemData(itemData);
						}
					}
				}
				// SetItemList runs once after all attachments are added, so the popup builds its
				// list from the full set.
				UIPopupReceive.instance.SetItemList();
				break;
			}
			}
		}

		/// <summary>
		/// Handles one guardian packet. It covers owned-guardian loading and gains, level and grade
		/// changes, and the summon state of any visible player's active guardian.
		/// </summary>
		public void G2C_R_Guardian_Packet(byte[] packetData)
		{
			this.Reset();
			GUARDIAN_PROTOCOL guardian_PROTOCOL = (GUARDIAN_PROTOCOL)this.ReadByte(packetData);
			switch (guardian_PROTOCOL)
			{
			case GUARDIAN_PROTOCOL.GDP_LOAD:
			{
				// The three ints are read before the null check so the read order stays fixed,
				// whatever the branch does next.
				int index = this.ReadInt32(packetData);
				int level = this.ReadInt32(packetData);
				int exp = this.ReadInt32(packetData);
				PlayerData playerData = ObjectManager.instance.playerData;
				if (playerData == null)
				{
					return;
				}
				VelveVio.GuardianData guardianData = new VelveVio.GuardianData();
				guardianData.SetGuardianIndex(index);
				guardianData.SetLevel(level);
				guardianData.exp = exp;
				guardianData.ishave = true;
				// A guardian is marked equipped if its index appears in any UseGuardianList slot.
				// The loop stops at the first match.
				for (int i = 0; i < playerData.UseGuardianList.Length; i++)
				{
					if (playerData.UseGuardianList[i] == guardianData.index)
					{
						guardianData.isSlotEquip = true;
						break;
					}
				}
				// GuardianList is keyed by guardian index, so each index is expected only once per
				// load.
				playerData.GuardianList.Add(index, guardianData);
				break;
			}
			case GUARDIAN_PROTOCOL.GDP_LOAD_COMPLETE:
			{
				// LoadUsedGuardian runs before the slots are scanned, so the loop below sees the
				// slot list it produces.
				StarGateManager.LoadUsedGuardian();
				for (int i = 0; i < ObjectManager.instance.playerData.UseGuardianList.Length; i++)
				{
					// A slot value of 0 means the slot is empty. Any other value is looked up with
					// the indexer and must already be in GuardianList from GDP_LOAD.
					if (ObjectManager.instance.playerData.UseGuardianList[i] != 0)
					{
						ObjectManager.instance.playerData.GuardianList[ObjectManager.instance.playerData.UseGuardianList[i]].isSlotEquip = true;
					}
				}
				foreach (KeyValuePair<long, ItemData> keyValuePair in ObjectManager.instance.playerData.itemList)
				{
					// Only the first inventory item with index 12055 is checked. The break below
					// ends the scan whether or not a use request is sent.
					if (keyValuePair.Value.index == 12055)
					{
						// The guardian index is taken from the item's first iut_guardian_card
						// entry.
						int cardGuardianIndex = keyValuePair.Value.item_Effect.iut_guardian_card[0].guardian_index;
						VelveVio.GuardianData guardianData;
						if (!ObjectManager.instance.playerData.GuardianList.TryGetValue(cardGuardianIndex, out guardianData))
						{
							// The item is used automatically only when the player does not yet own
							// the guardian named on it.
							Network_Send.Instance.C2G_ITEM_USE_Packet(keyValuePair.Value.itemUID, keyValuePair.Value.inventory, keyValuePair.Value.slotNum, cardGuardianIndex);
						}
						break;
					}
				}
				break;
			}
			case GUARDIAN_PROTOCOL.GDP_INSERT:
			{
				int index2 = this.ReadInt32(packetData);
				int level2 = this.ReadInt32(packetData);
				int exp2 = this.ReadInt32(packetData);
				PlayerData playerData2 = ObjectManager.instance.playerData;
				if (playerData2 == null)
				{
					return;
				}
				VelveVio.GuardianData guardianData2 = new VelveVio.GuardianData();
				guardianData2.SetGuardianIndex(index2);
				guardianData2.SetLevel(level2);
				guardianData2.exp = exp2;
				guardianData2.ishave = true;
				playerData2.GuardianList.Add(index2, guardianData2);
				if (UIDirectionPageBase.instance != null)
				{
					// The as-cast plays the register direction only when the active direction page
					// is that exact type. Any other page is left alone.
					UIDirectionGuardianRegister uidirectionGuardianRegister = UIDirectionPageBase.instance as UIDirectionGuardianRegister;
					if (uidirectionGuardianRegister != null)
					{
						uidirectionGuardianRegister.data = guardianData2;
						uidirectionGuardianRegister.PlayDirection();
					}
				}
				// Progress is added under GUARDIAN sub-key 1 for a new guardian. Level-ups use 3
				// and summons use 2.
				MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.GUARDIAN, 1, 1);
				break;
			}
			case GUARDIAN_PROTOCOL.GDP_LEVEL_UP:
			{
				int guardian_index = this.ReadInt32(packetData);
				int num = this.ReadInt32(packetData);
				int exp3 = this.ReadInt32(packetData);
				PlayerData playerData3 = ObjectManager.instance.playerData;
				if (playerData3 == null)
				{
					return;
				}
				VelveVio.GuardianData guardianData3;
				if (playerData3.GuardianList.TryGetValue(guardian_index, out guardianData3))
				{
					// The old level is saved before SetLevel overwrites it, so the result UI can
					// show the change. For example, a guardian at 4 going to 5 gives currLevel 4
					// and nextLevel 5.
					int level3 = guardianData3.level;
					int num2 = num;
					guardianData3.SetLevel(num);
					guardianData3.exp = exp3;
					// If a direction page is active, it shows the level-up. Otherwise the guardian
					// book's info page updates and opens its level-up result.
					if (UIDirectionPageBase.instance != null)
					{
						UIDirectionGuardianLevelup uidirectionGuardianLevelup = UIDirectionPageBase.instance as UIDirectionGuardianLevelup;
						uidirectionGuardianLevelup.GuardianIndex = guardian_index;
						uidirectionGuardianLevelup.currLevel = level3;
						uidirectionGuardianLevelup.nextLevel = num2;
						uidirectionGuardianLevelup.inputData = guardianData3;
						uidirectionGuardianLevelup.PlayDirection();
					}
					else
					{
						UIGuardianBookManager.instance.guardianinfoPage.OnRecvGuardianLevelup(guardianData3);
						if (UIGuardianBookManager.instance != null)
						{
							UIGuardianBookManager.instance.guardianinfoPage.levelupResult.Open(guardian_index, level3, num2);
						}
					}
				}
				// This sits outside the TryGetValue block, so level-up progress is added even when
				// the guardian was not found.
				MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.GUARDIAN, 3, 1);
				break;
			}
			case GUARDIAN_PROTOCOL.GDP_GRADE_UP:
			{
				int num3 = this.ReadInt32(packetData);
				// Only the guardian index arrives. The info page's OnRecvGuardianGradeUP returns
				// the next data index that the grade-up result needs.
				if (UIDirectionPageBase.instance != null)
				{
					UIDirectionGuardianGradeUp uidirectionGuardianGradeUp = UIDirectionPageBase.instance as UIDirectionGuardianGradeUp;
					uidirectionGuardianGradeUp.currGuardianIndex = num3;
					uidirectionGuardianGradeUp.PlayDirection();
				}
				else
				{
					int nextDataIndex = UIGuardianBookManager.instance.guardianinfoPage.OnRecvGuardianGradeUP(num3);
					if (UIGuardianBookManager.instance != null)
					{
						UIGuardianBookManager.instance.guardianinfoPage.gradeupResult.Open(num3, nextDataIndex);
					}
				}
				break;
			}
			case GUARDIAN_PROTOCOL.GDP_CREATE_GUARDIAN:
			{
				// This packet can concern any player in view, not just the local one, so the
				// player is looked up by pid.
				int pid = this.ReadInt32(packetData);
				int guardian_Index = this.ReadInt32(packetData);
				int guardian_level = this.ReadInt32(packetData);
				// For a player that is loaded, the new guardian index and level are stored and the
				// summon effect plays on that player's animator.
				PlayerData player = ObjectManager.instance.GetPlayer(pid);
				if (player != null)
				{
					player.guardian_Index = guardian_Index;
					player.guardian_level = guardian_level;
					player.objectData.animator.MakeGuardianSummonEffect();
				}
				// The reference comparison picks out the local player, who alone gets the summon
				// sound and the gamepad guardian effect.
				if (player == ObjectManager.instance.playerData)
				{
					UIGameMenu.instance.PlayUISound("UI_Guardian_summon");
					if (UIGamePad.instance != null)
					{
						UIGamePad.instance.SetGuardianEffect(guardian_Index, true);
					}
				}
				// The summon direction plays only for the local player, and only while both the
				// guardian book and a direction page are open.
				if (UIGuardianBookManager.instance != null && UIDirectionPageBase.instance != null && pid == ObjectManager.instance.playerData.nPID)
				{
					UIDirectionGuardianSummon uidirectionGuardianSummon = UIDirectionPageBase.instance as UIDirectionGuardianSummon;
					uidirectionGuardianSummon.GuardianIndex = guardian_Index;
					uidirectionGuardianSummon.PlayDirection();
				}
				if (pid == ObjectManager.instance.playerData.nPID)
				{
					MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.GUARDIAN, 2, 1);
				}
				break;
			}
			case GUARDIAN_PROTOCOL.GDP_REMOVE_GUARDIAN:
			{
				int pid2 = this.ReadInt32(packetData);
				int guardian_Index2 = this.ReadInt32(packetData);
				// A flag byte of 1 lets the local player re-summon the same guardian at once,
				// instead of having it cleared.
				byte b = this.ReadByte(packetData);
				PlayerData player2 = ObjectManager.instance.GetPlayer(pid2);
				if (player2 != null)
				{
					if (b == 1)
					{
						PlayerData playerData4 = ObjectManager.instance.playerData;
						// The re-summon applies only when the removed guardian is the local
						// player's and auto-summon is turned on.
						if (playerData4 != null && playerData4.nPID == player2.nPID && playerData4.guardian_autoSummonCheck)
						{
							foreach (KeyValuePair<long, ItemData> keyValuePair in ObjectManager.instance.playerData.itemList)
							{
								// When any inventory item has sub_type
								// "isc_guardian_summon_ticket", a summon request for the same
								// guardian is sent. The handler returns before the guardian fields
								// are cleared and before the gamepad effect is turned off.
								if (keyValuePair.Value.sub_type == "isc_guardian_summon_ticket")
								{
									Network_Send.Instance.C2G_Guardian_Summon(guardian_Index2);
									return;
								}
							}
						}
					}
					// Zero in both fields means the player has no active guardian.
					player2.guardian_Index = 0;
					player2.guardian_level = 0;
				}
				if (player2 == ObjectManager.instance.playerData && UIGamePad.instance != null)
				{
					UIGamePad.instance.SetGuardianEffect(guardian_Index2, false);
				}
				break;
			}
			}
		}

		public void G2C_R_Item_Craft(byte[] packetData)
		{
			this.Reset();
			// Only a result byte of 0 is handled. Any other value makes the packet do nothing.
			byte b = this.ReadByte(packetData);
			if (b == 0)
			{
				int craft_index = this.ReadInt32(packetData);
				byte count = this.ReadByte(packetData);
				LantaRexBase table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Craft_Table>();
				LantaRex.XML_Craft_Table xml_Craft_Table = table as LantaRex.XML_Craft_Table;
				// The craft recipe is found by index in the craft table. An unknown index skips
				// the achievement, the refresh and the result window.
				LantaRex.XML_Craft_Data xml_Craft_Data = xml_Craft_Table.craft.Find((LantaRex.XML_Craft_Data s) => s.index == craft_index);
				if (xml_Craft_Data != null)
				{
					// craft_type 0 counts toward the ITEM_CRAFT achievement. Any other type
					// refreshes UIChanageEvent's item data instead.
					if (xml_Craft_Data.craft_type == 0)
					{
						MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.ITEM_CRAFT, 0, 1);
					}
					else
					{
						UIChanageEvent.instance.RefreshItemData();
					}
					LantaRexBase table2 = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Item_Table>();
					LantaRex.XML_Item_Table xml_Item_Table = table2 as LantaRex.XML_Item_Table;
					LantaRex.XML_Item xml_Item;
					// The result window opens only when the crafted item exists in the item
					// table's mapItem and the craft UI is open. isRecv is set after OpenResult.
					if (xml_Item_Table.mapItem.TryGetValue(xml_Craft_Data.craft_item_index, out xml_Item) && UIItemCraft.instance != null)
					{
						UIItemCraft.instance.craft_index = craft_index;
						UIItemCraft.instance.OpenResult(xml_Item, count);
						UIItemCraft.instance.isRecv = true;
					}
				}
			}
		}

		/// <summary>
		/// Handles system-guide packets. They keep ObjectManager.instance.SystemGuideList as a map
		/// from guide index to a state int, where 0 is the state that can trigger a tutorial.
		/// </summary>
		public void G2C_R_System_Guide(byte[] packetData)
		{
			this.Reset();
			byte b = this.ReadByte(packetData);
			switch ((SYSTEM_GUIDE_PROTOCOL)b)
			{
			case SYSTEM_GUIDE_PROTOCOL.SGP_LOAD:
			{
				int guideIndex = this.ReadInt32(packetData);
				int num = this.ReadInt32(packetData);
				int num2 = 0;
				// During loading, the first value seen for a guide index is kept and later
				// duplicates are ignored.
				if (ObjectManager.instance.SystemGuideList.TryGetValue(guideIndex, out num2))
				{
					break;
				}
				ObjectManager.instance.SystemGuideList.Add(guideIndex, num);
				// A tutorial is opened at load only when none is already showing and the guide's
				// state is 0.
				if (UITutorialBase.instance == null && num == 0)
				{
					LantaRexBase table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_GameData_Table>();
					LantaRex.XML_GameData_Table xml_GameData_Table = table as LantaRex.XML_GameData_Table;
					// Guide definitions are read from the first tabledata entry's first
					// system_guide list. Only entries with restart == 1 reopen their tutorial.
					LantaRex.XML_GameData_System_Guide_Data xml_GameData_System_Guide_Data = xml_GameData_Table.tabledata[0].system_guide[0].system_guide.Find((LantaRex.XML_GameData_System_Guide_Data s) => s.index == guideIndex);
					if (xml_GameData_System_Guide_Data != null && xml_GameData_System_Guide_Data.restart == 1)
					{
						UIGameMenu.instance.OpenIngameTutorial(guideIndex);
					}
				}
				break;
			}
			case SYSTEM_GUIDE_PROTOCOL.SGP_LOAD_COMPLETE:
				// Once all guides are loaded, the quest UI, if open, adds its guide entry.
				if (UIQuest.instance != null)
				{
					UIQuest.instance.AddGuide();
				}
				break;
			case SYSTEM_GUIDE_PROTOCOL.SGP_INSERT:
			{
				int guideIndex2 = this.ReadInt32(packetData);
				int num3 = this.ReadInt32(packetData);
				int num4 = 0;
				// Unlike SGP_LOAD, an insert overwrites any stored state for the guide.
				if (ObjectManager.instance.SystemGuideList.TryGetValue(guideIndex2, out num4))
				{
					ObjectManager.instance.SystemGuideList[guideIndex2] = num3;
				}
				else
				{
					ObjectManager.instance.SystemGuideList.Add(guideIndex2, num3);
				}
				// A state of 0 can show the guide right away. This is skipped while a cinema is
				// active or the quest reward window is open, and in that case the tutorial does
				// not open either.
				if (num3 == 0)
				{
					if (MonoSingleton<GameTalkUI>.instance != null && MonoSingleton<GameTalkUI>.instance.cinemaRoot.activeSelf)
					{
						break;
					}
					if (UIQuestReward.instance != null)
					{
						break;
					}
					if (UIQuest.instance != null)
					{
						UIQuest.instance.AddGuide();
					}
					// This uses the same lookup as SGP_LOAD: the guide's restart flag decides
					// whether its in-game tutorial opens now.
					LantaRexBase table2 = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_GameData_Table>();
					LantaRex.XML_GameData_Table xml_GameData_Table2 = table2 as LantaRex.XML_GameData_Table;
					LantaRex.XML_GameData_System_Guide_Data xml_GameData_System_Guide_Data2 = xml_GameData_Table2.tabledata[0].system_guide[0].system_guide.Find((LantaRex.XML_GameData_System_Guide_Data s) => s.index == guideIndex2);
					if (xml_GameData_System_Guide_Data2 != null && xml_GameData_System_Guide_Data2.restart == 1)
					{
						UIGameMenu.instance.OpenIngameTutorial(guideIndex2);
					}
				}
				break;
			}
			case SYSTEM_GUIDE_PROTOCOL.SGP_COMPLETE:
			{
				// A completion only stores the new state, with no UI call.
				int guideIndex3 = this.ReadInt32(packetData);
				int num5 = this.ReadInt32(packetData);
				int num6 = 0;
				if (ObjectManager.instance.SystemGuideList.TryGetValue(guideIndex3, out num6))
				{
					ObjectManager.instance.SystemGuideList[guideIndex3] = num5;
				}
				else
				{
					ObjectManager.instance.SystemGuideList.Add(guideIndex3, num5);
				}
				break;
			}
			case SYSTEM_GUIDE_PROTOCOL.SGP_REWARD:
			{
				int guideIndex4 = this.ReadInt32(packetData);
				int num7 = this.ReadInt32(packetData);
				int num8 = 0;
				// A reward stores the new state, like SGP_COMPLETE.
				if (ObjectManager.instance.SystemGuideList.TryGetValue(guideIndex4, out num8))
				{
					ObjectManager.instance.SystemGuideList[guideIndex4] = num7;
				}
				else
				{
					ObjectManager.instance.SystemGuideList.Add(guideIndex4, num7);
				}
				// If the quest UI's guide item is showing the rewarded guide, its index is reset
				// to 0.
				if (UIQuest.instance != null && UIQuest.instance.systemGuideItem != null && UIQuest.instance.systemGuideItem.systemGuideIndex == guideIndex4)
				{
					UIQuest.instance.systemGuideItem.systemGuideIndex = 0;
				}
				break;
			}
			}
		}
	}
}
