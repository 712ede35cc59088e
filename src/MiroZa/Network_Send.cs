using UnityEngine;
using VelveVio;
using LantaRex;
using System.Collections.Generic;
using System;
using System.Linq;

namespace MiroZa
{
    /// <summary>
    /// One process-wide sender that builds binary messages through WritePacketHelper. Each message
    /// starts with the numeric id passed to its constructor, and then the fields are written in the
    /// order of the Add calls, so the server reads the fields in that exact order.
    /// </summary>
    public class Network_Send
    {
        /// <summary>
        /// Created eagerly by the static initializer, so Instance is never null. It cannot send
        /// through rNet until Init has been called.
        /// </summary>
        private static Network_Send s_this = new Network_Send();

        private Network_Send() { }
        public static Network_Send Instance { get { return s_this; } }

        private Connector rNet;
        /// <summary>
        /// Stays false until Init stores a connector. Passing null to Init makes it false again.
        /// </summary>
        public bool IsValid
        {
            get { return null == rNet ? false : true; ; }
        }

        internal void Init(Connector connector)
        {
            rNet = connector;
        }

        public void Test_Send_Packet()
        {
            WritePacketHelper send = new WritePacketHelper(0);

            byte a = 10;
            ushort b = 100;
            int c = 1000;
            long d = 10000;
            string e = "테스트 패킷";

            send.Add("bwdIs", a, b, c, d, e);

            send.Send();
        }
        /// <summary>
        /// When this is true, only the methods that check it skip sending: Start, the four move
        /// messages, skill execution, targeting, quest accept/update/complete/reward, and buff
        /// cancel. Every other method here still sends.
        /// </summary>
        public bool singleMode;
        /// <summary>
        /// Holds the last object id sent by C2G_Target_Packet, so that repeated selections of the
        /// same target send nothing. It starts at 0, which means a first "no target" request is
        /// also suppressed.
        /// </summary>
        public int preTargetOID = 0;

        public void C2L_Connect_Packet()
        {
            WritePacketHelper send = new WritePacketHelper(1);
            // Carries the client tick count in an int. Environment.TickCount wraps to negative
            // after about 24.9 days of uptime, and it is sent as it is.
            send.Add("d", Environment.TickCount);
            send.Send();
        }

        public void C2L_EnterLobby_Packet()
        {
            WritePacketHelper send = new WritePacketHelper(2);

            // The lobby login sends the id and password as strings, then the login type and age
            // type as single bytes. Enum values above 255 would be cut to their low byte.
            send.Add("ss", SelsaLia.AccountManager.instance.userID, SelsaLia.AccountManager.instance.userPassWord);
            send.Add("b", (byte)SelsaLia.AccountManager.instance.loginType);
            send.Add("b", (byte)SelsaLia.AccountManager.instance.ageType);

            send.Send();
        }

        public void C2G_Connect_Packet()
        {
            WritePacketHelper send = new WritePacketHelper(11);
            send.Add("d", Environment.TickCount);
            Debug.Log("Send Tick = " + Environment.TickCount);
            send.Send();
        }

        public void C2G_Login_Packet()
        {
            // The game login repeats the lobby credentials and adds the authKey as an int, placed
            // between the password and the login type.
            WritePacketHelper send = new WritePacketHelper(13);
            send.Add("s", SelsaLia.AccountManager.instance.userID);
            send.Add("s", SelsaLia.AccountManager.instance.userPassWord);
            send.Add("d", SelsaLia.AccountManager.instance.authKey);
            send.Add("b", (byte)SelsaLia.AccountManager.instance.loginType);
            send.Add("b", (byte)SelsaLia.AccountManager.instance.ageType);
            send.Send();
        }

        public void C2G_NewPc_Packet()
        {
            WritePacketHelper send = new WritePacketHelper(14);
            // Character creation sends the nickname, then five bytes in the order realm, race,
            // gender, class, shape.
            send.Add("sbbbbb", SelsaLia.AccountManager.instance.createNickName, SelsaLia.AccountManager.instance.createCharType.byRealm, SelsaLia.AccountManager.instance.createCharType.byRace,
                SelsaLia.AccountManager.instance.createCharType.byGander, SelsaLia.AccountManager.instance.createCharType.byClass, SelsaLia.AccountManager.instance.createCharType.byShape);
            send.Send();
        }

        public void C2G_LoadPc_Packet()
        {
            WritePacketHelper send = new WritePacketHelper(16);
            send.Add("d", ObjectManager.instance.playerUID);
            send.Send();
        }

        public void C2G_Start_Packet()
        {
            if(singleMode)
            return;
            WritePacketHelper send = new WritePacketHelper(17);
            // Adding an empty format writes no fields, so Start is sent as a bare id 17.
            send.Add(string.Empty);
            send.Send();
        }

        /// <summary>
        /// All four move messages share id 20 and the same layout. The first ushort is the move
        /// kind (1 walk, 0 run, 2 dash, or a MOVE_FLAG for stop), followed by x, z and height, then
        /// the angle.
        /// </summary>
        public void C2G_PcMove_Walk_Packet(Vector3 pos, float angle)
        {
            if(singleMode)
            return;
            // Only one turn of 360 is added, so the angle is expected to lie in (-360, 360). For
            // example, -90 becomes 270. The ushort cast drops the fraction, so 270.9 is sent as
            // 270.
            var angleFix = angle;
            if(angleFix < 0)    angleFix += 360f;
            WritePacketHelper send = new WritePacketHelper(20);

            send.Add("w", (UInt16)1);
            // The horizontal axes are sent in tenths and the height in hundredths, in the order x,
            // z, y rather than x, y, z. For example, pos (12.34, 5.678, -3.21) is sent as 123,
            // -32, 567, because the int cast truncates toward zero.
            send.Add("d", (int)(pos.x * 10.0f));
            send.Add("d", (int)(pos.z * 10.0f));
            send.Add("d", (int)(pos.y * 100.0f));
            send.Add("w", (UInt16)angleFix);
            send.Send();
        }

        public void C2G_PcMove_Run_Packet(Vector3 pos, float angle)
        {
            if(singleMode)
            return;
            var angleFix = angle;
            if(angleFix < 0)    angleFix += 360f;
            WritePacketHelper send = new WritePacketHelper(20);

            send.Add("w", (UInt16)0);
            send.Add("d", (int)(pos.x * 10.0f));
            send.Add("d", (int)(pos.z * 10.0f));
            send.Add("d", (int)(pos.y * 100.0f));
            send.Add("w", (UInt16)angleFix);
            send.Send();
        }

        public void C2G_PcMove_Dash_Packet(Vector3 pos, float angle)
        {
            if(singleMode)
            return;
            var angleFix = angle;
            if(angleFix < 0)    angleFix += 360f;
            WritePacketHelper send = new WritePacketHelper(20);

            send.Add("w", (UInt16)2);
            send.Add("d", (int)(pos.x * 10.0f));
            send.Add("d", (int)(pos.z * 10.0f));
            send.Add("d", (int)(pos.y * 100.0f));
            send.Add("w", (UInt16)angleFix);
            send.Send();
        }

        /// <summary>
        /// The stop message puts the caller's MOVE_FLAG in the kind slot, and the default is
        /// MF_LAST. Its other fields use the same layout and scaling as walk, run and dash.
        /// </summary>
        public void C2G_PcMove_Stop_Packet(Vector3 pos, float angle, MOVE_FLAG moveFlag = MOVE_FLAG.MF_LAST)
        {
            if(singleMode)
            return;
            var angleFix = angle;
            if(angleFix < 0)    angleFix += 360f;
            
            WritePacketHelper send = new WritePacketHelper(20);
            send.Add("w", (UInt16)moveFlag);
            send.Add("d", (int)(pos.x * 10.0f));
            send.Add("d", (int)(pos.z * 10.0f));
            send.Add("d", (int)(pos.y * 100.0f));
            send.Add("w", (UInt16)angleFix);
            send.Send();
        }

        public void C2G_Sp_Execute_Ready_Packet(int skill_Index)
        {
            if(singleMode)
            return;
            WritePacketHelper send = new WritePacketHelper(21);
            send.Add("b", (byte)SKILL_PROTOCOL.SKILL_READY_EXECUTE);
            send.Add("d", skill_Index);
            // Execution always sends selection type 1 (mouse). Target-based selection is not used
            // by these two methods.
            byte select = 1;
            send.Add("b", select);
            send.Send();
        }

        public void C2G_Sp_Execute_Packet(int skill_Index)
        {
            if(singleMode)
            return;
            WritePacketHelper send = new WritePacketHelper(21);
            send.Add("b", (byte)SKILL_PROTOCOL.SKILL_EXECUTE);
            send.Add("d", skill_Index);             //	스킬번호
            byte select = 1;
            send.Add("b", select);  // 선택 타입 0:타겟없음 1:마우스 2:타겟
            
            send.Send();
        }

        /// <summary>
        /// Negative ids are dropped before the dedupe check, so they never change preTargetOID.
        /// </summary>
        public void C2G_Target_Packet(byte active, int oID)
        {
            if(singleMode)
            return;
            if(oID < 0)   return;
            // The dedupe runs before any sending, and preTargetOID is updated even though the send
            // itself could still fail. To resend the same id on purpose, reset preTargetOID first.
            if(preTargetOID == oID)   return;
            preTargetOID = oID;
            WritePacketHelper send = new WritePacketHelper(22);
            // Clearing the target (oID 0) always sends 0 as the first byte, whatever the caller
            // passed in active.
            if(oID != 0)
            {
                send.Add("b", active);    // [0:선택] [1:타겟]
                send.Add("d", oID);
            }
            else
            {
                byte noTarget = 0;
                send.Add("b", noTarget);    // [0:선택] [1:타겟]
                send.Add("d", oID);
            }
            send.Send();
        }

        public void C2G_CHAT_Packet(byte type, string msg)
        {
            WritePacketHelper send = new WritePacketHelper(23);

            send.Add("b", type);
            send.Add("s", msg);

            send.Send();
        }
        
        public void C2G_DELETEPC_Packet(int pID)
        {
            WritePacketHelper send = new WritePacketHelper(15);
            send.Add("d", pID);
            send.Send();
        }

        public void C2G_ITEM_Packet(byte protocol, byte Src_Inventory, ushort Src_SlotNumber, byte Target_Inventory, ushort Target_SlotNumber)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", protocol);
            send.Add("b", Src_Inventory);
            send.Add("w", Src_SlotNumber);
            send.Add("b", Target_Inventory);
            send.Add("w", Target_SlotNumber);

            send.Send();
        }

        /// <summary>
        /// The quest manager is told about the use before the message is sent, so quest progress
        /// moves locally whether or not the server accepts the use.
        /// </summary>
        public void C2G_ITEM_USE_Packet(long IID, byte inventory, ushort slot_Number, int index)
        {
            MonoSingleton<QuestManager>.instance.itemUse(index);

            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)10);
            send.Add("I", IID);
            send.Add("b", inventory);
            send.Add("w", slot_Number);
            send.Send();

            // 싱귤러 API 지표 추적 : 포션 제외
            ItemData data;
            // The analytics event is sent only when the item is still in the local item list under
            // this IID and its sub_type is not "isc_potion". Items the list no longer holds are
            // not tracked.
            if (ObjectManager.instance.playerData.itemList.TryGetValue(IID, out data))
            {
                if (data.sub_type != "isc_potion")
                {
                    // The timestamp comes from the server-synchronized StarGateManager clock, not
                    // from the device clock.
                    SingularSDK.Event("BuyUse", "TIME", StarGateManager.instance.systemTime.ToString(@"yyyy/MM/dd HH:mm:ss"),
                        "PID", ObjectManager.instance.playerData.nPID,
                        "GOODS", data);
                }
            }
        }

        /// <summary>
        /// The shop purchase sends the NPC's object id. The NPC-shop variant below has the same
        /// layout but always sends 0 in that field.
        /// </summary>
        public void C2G_ITEMBUY_SHOP_Packet(int npc_oid, int store_index, int goods_index, int num)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_BUY);
            send.Add("d", npc_oid);
            send.Add("d", store_index);
            byte select = 1;
            send.Add("b", select);
            send.Add("d", goods_index);
            send.Add("d", num);
            send.Send();

            // 싱귤러 API 지표 추적
            SingularSDK.Event("BuyItem", "TIME", StarGateManager.instance.systemTime.ToString(@"yyyy/MM/dd HH:mm:ss"),
                "PID", ObjectManager.instance.playerData.nPID,
                "STORE", store_index,
                "GOODS", goods_index,
                "NUM", num);
        }

        public void C2G_ITEMBUY_NPCSHOP_Packet(int npc_oid, int store_index, int goods_index, int num)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_BUY);
            // The object id is always 0 here, which separates this request from the shop purchase
            // above, which uses the same protocol.
            send.Add("d", 0);
            send.Add("d", store_index);
            byte select = 1;
            send.Add("b", select);
            send.Add("d", goods_index);
            send.Add("d", num);
            send.Send();

            // 싱귤러 API 지표 추적
            SingularSDK.Event("BuyItem", "TIME", StarGateManager.instance.systemTime.ToString(@"yyyy/MM/dd HH:mm:ss"),
                "PID", ObjectManager.instance.playerData.nPID,
                "STORE", store_index,
                "GOODS", goods_index,
                "NUM", num);
        }

        /// <summary>
        /// The item count goes into the message before the entries, and it is taken from SellCount,
        /// not from list.Count. The caller must keep the two equal, or the server will read the
        /// wrong number of entries.
        /// </summary>
        public void C2G_ITEM_SELL_BUNDLE_Packet(byte SellCount, List<UIInventoryItem> list)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_SELL);
            // Each entry below is written as UID (long), inventory (byte), slot (ushort), count
            // (int). The single-item sell uses the same entry layout.
            send.Add("b", SellCount); // 판매 수량 : 1 ~ 10.

            for (int i = 0; i < list.Count; i++)
            {
                send.Add("I", list[i].data.itemUID);
                send.Add("b", list[i].data.inventory);
                send.Add("w", list[i].data.slotNum);
                send.Add("d", list[i].data.itemCount);
            }
            send.Send();
        }

        public void C2G_ITEM_SELL_Packet(byte SellCount, long IID, byte inventory, ushort slot_Number, int count)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_SELL);
            send.Add("b", SellCount); // 판매 수량 : 1 ~ 10.
            send.Add("I", IID);
            send.Add("b", inventory);
            send.Add("w", slot_Number);
            send.Add("d", count);
            send.Send();
            Debug.Log("아이템 판매 = "+ SellCount.ToString()+ "개 / slot = " + slot_Number.ToString()
                + "/ inven = " + inventory.ToString() + "/ count = " + count.ToString());
        }

        public void C2G_INVENSLOT_EXTEND_Packet(int slot_count)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.INVENSLOT_EXTEND);
            send.Add("w", (UInt16)slot_count);
            send.Send();
        }

        public void C2G_SRIRIT_BULLET_USE_Packet()
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)ETCP.ETCP_SPIRIT_CAPSULE);
            byte onOff = 1;
            send.Add("b", onOff);   // OnOff. 1:on / 0:off
            send.Send();
        }

        public void C2G_SRIRIT_BULLET_NOT_USE_Packet()
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)ETCP.ETCP_SPIRIT_CAPSULE);
            byte onOff = 0;
            send.Add("b", onOff);   // OnOff. 1:on / 0:off
            send.Send();
        }

        public void C2G_RESTART_Packet()
        {
            WritePacketHelper send = new WritePacketHelper(18);
            byte nMap = 1;
            send.Add("b", nMap);
            send.Send();
        }

        public void C2G_SKILL_LEARN(int skill_Index, ushort skill_Level)
        {
            WritePacketHelper send = new WritePacketHelper(21);
            send.Add("b", (byte)SKILL_PROTOCOL.SKILL_LEARN);
            send.Add("d", skill_Index);             // 스킬번호
            send.Add("w", skill_Level);             // 배울 스킬의 레벨
            send.Send();
        }

        public void C2G_Teleport_Packet(byte flag, int height, byte channel)
        {
            WritePacketHelper send = new WritePacketHelper(26);
            send.Add("b", flag);        // 0 : 타운 포탈 / 1 : 동굴 포탈
            send.Add("d", height);      // 지형 높이값
            send.Add("b", channel);     // 채널이동시 채널 번호. 평소 안쓸때는 0
            send.Send();
        }

        public void C2G_Request_Attribute_Packet()
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_ROULETTE_INIT);
            send.Send();
        }
        
        public void C2G_Enter_GoldDungeon_Packet(GOLD_DUNGEON_DIFFICULY level)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_IN_GOLD);
            send.Add("b", (byte)level);
            send.Send();
        }

        public void C2G_Enter_ExpDungeon_Packet(EXP_DUNGEON_DIFFICULY level)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_IN_EXP);
            send.Add("b", (byte)level);
            send.Send();
        }

        public void C2G_Enter_DayDungeon_Packet(DAY_DUNGEON_DIFFICULY level)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_IN_DAY_DUNGEON);
            // The day is taken from the server-synchronized clock, as DayOfWeek with Sunday = 0.
            send.Add("b", (byte)StarGateManager.instance.systemTime.DayOfWeek);
            send.Add("b", (byte)level);
            send.Send();
        }

        public void C2G_Result_GoldDungeon_Packet(GOLD_DUNGEON_DIFFICULY level, byte success, int clearTime, int GoldStart, int GoldEnd, int GoldClearTimeBonus, int GoldTotal)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            // The quest is notified before the result is sent, and the notice does not depend on
            // the server accepting the result.
            if (success == 1)
            {
                MonoSingleton<QuestManager>.instance.dungeonClear((int)DEFINE_CONFIG.ID_GoldDungeon);
            }
            send.Add("b", (byte)EVENT_PROTOCOL.EP_OUT_GOLD);
            send.Add("b", (byte)level);
            send.Add("b", success);
            send.Add("d", clearTime);
            send.Add("d", GoldStart);
            send.Add("d", GoldEnd);
            send.Add("d", GoldClearTimeBonus);
            send.Add("d", GoldTotal);
            send.Send();
        }

        public void C2G_Result_ExpDungeon_Packet(EXP_DUNGEON_DIFFICULY level, byte success, int clearTime, int killCount, int exp_total)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            if (success == 1)
            {
                MonoSingleton<QuestManager>.instance.dungeonClear((int)DEFINE_CONFIG.ID_ExpDungeon);
            }
            send.Add("b", (byte)EVENT_PROTOCOL.EP_OUT_EXP);
            send.Add("b", (byte)level);
            send.Add("b", success);
            send.Add("d", clearTime);
            send.Add("d", killCount);
            send.Add("d", exp_total);
            send.Send();
        }

        public void C2G_Result_DayDungeon_Packet(DAY_DUNGEON_DIFFICULY level, byte day, byte success, int clearTime)
        {
            if (success == 1)
            {
                MonoSingleton<QuestManager>.instance.dungeonClear((int)DEFINE_CONFIG.ID_DayDungeon);
            }
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_OUT_DAY_DUNGEON);
            send.Add("b", day);
            send.Add("b", (byte)level);
            send.Add("b", success);
            send.Add("d", clearTime);
            send.Send();
        }

        public void C2G_Exit_Dungeon_Packet()
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_OUT_PLAY);
            send.Send();
        }

        public void C2G_Dungeon_Reset_Packet(DUNGEON_TYPE type)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_DUNGEON_RESET);
            send.Add("b", (byte)type);
            send.Send();
        }

        public void C2G_Quest_Accept_Packet(byte questType, int questIndex, int questStep)
        {
            if(singleMode)
            return;

            WritePacketHelper send = new WritePacketHelper(27);
            send.Add("b", (byte)QUEST_PROTOCOL.QUEST_Accept);
            send.Add("b", questType);
            send.Add("d", questIndex);
            send.Add("d", questStep);

            // Accept and update send check byte 0, while complete and reward send 1. Accept always
            // sends a value of 0.
            byte checkbit = 0;
            int val = 0;
            send.Add("b", checkbit);
            send.Add("d", val);
            send.Send();
        }

        public void C2G_Quest_Update_Packet(byte questType, int questIndex, int questStep, int val)
        {
            if(singleMode)
            return;

            WritePacketHelper send = new WritePacketHelper(27);
            send.Add("b", (byte)QUEST_PROTOCOL.QUEST_Update);
            send.Add("b", questType);
            send.Add("d", questIndex);
            send.Add("d", questStep);

            byte checkbit = 0;
            send.Add("b", checkbit);
            send.Add("d", val);
            send.Send();
        }

        /// <summary>
        /// Unlike the other quest messages, value updates are sent even in single mode.
        /// </summary>
        public void C2G_Quest_Update_Value_Packet(byte questType, int questIndex, int questStep, int val)
        {
            WritePacketHelper send = new WritePacketHelper(27);
            send.Add("b", (byte)QUEST_PROTOCOL.QUEST_Update_Value);
            send.Add("b", questType);
            send.Add("d", questIndex);
            send.Add("d", questStep);

            byte checkbit = 0;
            send.Add("b", checkbit);
            send.Add("d", val);
            send.Send();
        }

        public void C2G_Quest_Complete_Packet(byte questType, int questIndex, int questStep, int val)
        {
            if (singleMode) return;

            WritePacketHelper send = new WritePacketHelper(27);
            send.Add("b", (byte)QUEST_PROTOCOL.QUEST_Complete);
            send.Add("b", questType);
            send.Add("d", questIndex);
            send.Add("d", questStep);

            byte checkbit = 1;
            send.Add("b", checkbit);
            send.Add("d", val);
            send.Send();
        }

        public void C2G_Quest_Reward_Packet(byte questType, int questIndex, int questStep, int val)
        {
            if (singleMode) return;

            WritePacketHelper send = new WritePacketHelper(27);
            send.Add("b", (byte)QUEST_PROTOCOL.QUEST_Reward);
            send.Add("b", questType);
            send.Add("d", questIndex);
            send.Add("d", questStep);

            byte checkbit = 1;
            send.Add("b", checkbit);
            send.Add("d", val);
            send.Send();
        }

        public void C2G_Party_TransferLeader(int oid)
        {
            WritePacketHelper send = new WritePacketHelper(28);
            send.Add("b", (byte)PARTY_PROTOCOL.PP_TRANSFER_LEADER);
            send.Add("d", oid);
            send.Send();
        }

        public void C2G_Party_BanishMember(int target_oid)
        {
            WritePacketHelper send = new WritePacketHelper(28);
            send.Add("b", (byte)PARTY_PROTOCOL.PP_BANISH_MEMBER);
            send.Add("d", target_oid);
            send.Send();
        }

        public void C2G_Party_Create()
        {
            WritePacketHelper send = new WritePacketHelper(28);
            send.Add("b", (byte)PARTY_PROTOCOL.PP_CREAT);
            send.Send();
        }

        public void C2G_Party_Invite(string strLeaderName)
        {
            // The invite is refused locally, with a warning, while a raid search is in progress,
            // so nothing is sent.
            if ((UIRaidSearchingBtn.instance != null) && (UIRaidSearchingBtn.instance.isSearching))
            {
                CommonUtil.OpenWarningMsg(20073, false);
                return;
            }

            WritePacketHelper send = new WritePacketHelper(28);
            send.Add("b", (byte)PARTY_PROTOCOL.PP_INVITE);
            send.Add("s", strLeaderName);
            send.Send();
        }

        public void C2G_Party_InviteAnswer(string strInviteName, byte party_answer)
        {
            WritePacketHelper send = new WritePacketHelper(28);
            send.Add("b", (byte)PARTY_PROTOCOL.PP_INVITE_ANSWER);
            send.Add("s", strInviteName);
            send.Add("b", party_answer);
            send.Send();
        }

        public void C2G_Party_GotoMember(int member_oid)
        {
            WritePacketHelper send = new WritePacketHelper(28);
            send.Add("b", (byte)PARTY_PROTOCOL.PP_GOTO_MEMBER); // 파티원에게 이동
            send.Add("d", member_oid);
            send.Send();
        }

        public void C2G_Party_ReCallMeMember(int leader_oid)
        {
            WritePacketHelper send = new WritePacketHelper(28);
            send.Add("b", (byte)PARTY_PROTOCOL.PP_A_RECALL_ME_MEMBER); // 파장이 파티원들을 나에게 호출
            send.Add("d", leader_oid);
            send.Send();
        }

        public void C2G_Party_Leave()
        {
            WritePacketHelper send = new WritePacketHelper(28);
            send.Add("b", (byte)PARTY_PROTOCOL.PP_LEAVE);
            send.Send();
        }

        public void C2G_Party_Disband()
        {
            WritePacketHelper send = new WritePacketHelper(28);
            send.Add("b", (byte)PARTY_PROTOCOL.PP_DISBAND);
            send.Send();
        }

        public void C2G_Item_Levelup_Request(ItemData src_item, byte level, int nLastValue, List<ItemData> _list)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_LEVELUP_REQUEST);

            // Only weapon, armor and accessory tabs have their own base type. Any other tab falls
            // back to the weapon type.
            LEVELUP_BASE_TYPE type = _CheckBaseType(src_item.maintype);

            send.Add("b", (byte)type);
            send.Add("I", src_item.itemUID);
            send.Add("b", src_item.inventory);
            send.Add("w", src_item.slotNum);
            send.Add("b", level);
            send.Add("d", nLastValue);
            send.Add("b", (byte)_list.Count);
            for (int i = 0; i < _list.Count; i++)
            {
                send.Add("I", _list[i].itemUID);
                send.Add("b", _list[i].inventory);
                send.Add("w", _list[i].slotNum);
                int count = 0;
                count = _list[i].itemCount;
                send.Add("d", count);
            }
            send.Send();
        }

        /// <summary>
        /// The caller chooses the protocol byte, so one method serves several enchant-style
        /// requests with this layout. The morph list is counted by its own length, while the scroll
        /// section is counted by scroll_count. The caller must make scroll_count equal
        /// _scroll_list.Count.
        /// </summary>
        public void C2G_Item_Enchant_Request(byte protocol,ItemData src_item, List<ItemData> _maprh_list, List<ItemData> _scroll_list, int scroll_count)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", protocol);

            LEVELUP_BASE_TYPE type = _CheckBaseType(src_item.maintype);

            send.Add("b", (byte)type);
            send.Add("I", src_item.itemUID);
            send.Add("b", src_item.inventory);
            send.Add("w", src_item.slotNum);
            send.Add("b", (byte)_maprh_list.Count);
            if (_maprh_list.Count > 0)
            {
                for (int i = 0; i < _maprh_list.Count; i++)
                {
                    send.Add("I", _maprh_list[i].itemUID);
                    send.Add("b", _maprh_list[i].inventory);
                    send.Add("w", _maprh_list[i].slotNum);
                    send.Add("d", _maprh_list[i].itemCount);
                }
            }
            send.Add("b", (byte)scroll_count);
            if (_scroll_list.Count > 0)
            {
                for (int i = 0; i < _scroll_list.Count; i++)
                {
                    send.Add("I", _scroll_list[i].itemUID);
                    send.Add("b", _scroll_list[i].inventory);
                    send.Add("w", _scroll_list[i].slotNum);
                    send.Add("d", _scroll_list[i].itemCount);
                }
            }
            Debug.Log("ENCHANT = " + src_item.itemEnchat_Level.ToString() + "MARPH = " + _maprh_list.Count.ToString()
                + "/ Scroll = " + scroll_count.ToString());
            send.Send();
        }

        /// <summary>
        /// The stone section is counted by ston_count, not by the list length, so the caller must
        /// keep the two in agreement.
        /// </summary>
        public void C2G_Item_Promotion_Request(ItemData src_item, List<ItemData> _ston_list, byte ston_count)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_PROMOTION_REQUEST);

            LEVELUP_BASE_TYPE type = _CheckBaseType(src_item.maintype);

            send.Add("b", (byte)type);
            send.Add("I", src_item.itemUID);
            send.Add("b", src_item.inventory);
            send.Add("w", src_item.slotNum);
            send.Add("b", ston_count);
            if (_ston_list.Count > 0)
            {
                for (int i = 0; i < _ston_list.Count; i++)
                {
                    send.Add("I", _ston_list[i].itemUID);
                    send.Add("b", _ston_list[i].inventory);
                    send.Add("w", _ston_list[i].slotNum);
                    send.Add("d", _ston_list[i].itemCount);
                }
            }
            send.Send();
        }

        public void C2G_Item_Compose_Request(ItemData data, ItemData raw_data)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_COMPOSE_REQUEST);
           
           
            send.Add("I", data.itemUID);
            send.Add("b", data.inventory);
            send.Add("w", data.slotNum);
          
            send.Add("I", raw_data.itemUID);
            send.Add("b", raw_data.inventory);
            send.Add("w", raw_data.slotNum);

            send.Send();
        }

        public void C2G_Item_OptionChange_All(ItemData data)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_OPTION_CHANGE_ALL);
            send.Add("I", data.itemUID);
            send.Add("b", data.inventory);
            send.Add("w", data.slotNum);
            send.Send();
        }

        public void C2G_Item_OptionChange_Select(ItemData data, int slot_number)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_OPTION_CHANGE_SELECT);
            send.Add("I", data.itemUID);
            send.Add("b", data.inventory);
            send.Add("w", data.slotNum);
            send.Add("b", (byte)slot_number);
            send.Send();
        }

        public void C2G_Item_Transcend(ItemData data, ItemData raw_data)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_TRANSCEND);


            send.Add("I", data.itemUID);
            send.Add("b", data.inventory);
            send.Add("w", data.slotNum);

            send.Add("I", raw_data.itemUID);
            send.Add("b", raw_data.inventory);
            send.Add("w", raw_data.slotNum);

            send.Send();
        }

        public void C2G_RAID_MATCHING_ENTER(byte laid_index)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_IN_RAID_MATCHING);
            send.Add("b", laid_index);
            send.Send();
        }

        public void C2G_RAID_MATCHING_LEAVE(byte laid_index)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_OUT_RAID_MATCHING);
            send.Add("b", laid_index);
            send.Send();
        }

        public void C2G_RAID_DUNGEON_CLEAR(int laid_index)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_OUT_RAID_CLEAR);
            send.Add("b", laid_index);
            send.Send();

        }

        public void C2G_RAID_DUNGEON_FAIL(int laid_index)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_OUT_RAID_FAIL);
            send.Add("b", laid_index);
            send.Send();
        }

        public void C2G_RAID_DUNGEON_EXIT(byte laid_index)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_OUT_RAID);
            send.Add("b", laid_index);
            send.Send();
        }

        public void C2G_Item_Signature_SkillUP(long itemUID, byte itemInven, ushort itemSlot, long stoneUID, byte stoneInven, ushort stoneSlot)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_SIGNATURE_SKILLUP);
            send.Add("I", itemUID);
            send.Add("b", itemInven);
            send.Add("w", itemSlot);
            send.Add("I", stoneUID);
            send.Add("b", stoneInven);
            send.Add("w", stoneSlot);
            send.Send();
        }

        /// <summary>
        /// Maps an inventory tab to a level-up base type. Unmatched tabs return LBT_WEAPON instead
        /// of failing.
        /// </summary>
        private LEVELUP_BASE_TYPE _CheckBaseType(INVEN_TAB_TYPE inven_type)
        {
            LEVELUP_BASE_TYPE type = LEVELUP_BASE_TYPE.LBT_WEAPON;
            if (inven_type == INVEN_TAB_TYPE.WEAPON)
            {
                type = LEVELUP_BASE_TYPE.LBT_WEAPON;
            }
            else if (inven_type == INVEN_TAB_TYPE.ARMOR)
            {
                type = LEVELUP_BASE_TYPE.LBT_ARMOR;
            }
            else if (inven_type == INVEN_TAB_TYPE.ACCESSORY)
            {
                type = LEVELUP_BASE_TYPE.LBT_ACCESSORY;
            }
            return type;
        }

        public void C2G_Friend_NickNameSearch(string Name)
        {
            WritePacketHelper send = new WritePacketHelper(29);
            send.Add("b", (byte)BILLBOARD_PROTOCOL.BP_FRIEND_SEARCH_NICKNAME);
            send.Add("s", Name);
            send.Send();
        }

        public void C2G_Friend_SearchRecommend()
        {
            WritePacketHelper send = new WritePacketHelper(29);
            send.Add("b", (byte)BILLBOARD_PROTOCOL.BP_FRIEND_SEARCH_RECOMMEND);
            send.Send();
        }

        public void C2G_Friend_Request(string Name)
        {
            WritePacketHelper send = new WritePacketHelper(29);
            send.Add("b", (byte)BILLBOARD_PROTOCOL.BP_FRIEND_REQUEST);
            send.Add("s", Name);
            send.Send();
        }

        public void C2G_Friend_Accept(int PID)
        {
            WritePacketHelper send = new WritePacketHelper(29);
            send.Add("b", (byte)BILLBOARD_PROTOCOL.BP_FRIEND_ACCEPT);
            send.Add("d", PID);
            send.Send();
        }

        public void C2G_Friend_RequestCancel(int PID)
        {
            WritePacketHelper send = new WritePacketHelper(29);
            send.Add("b", (byte)BILLBOARD_PROTOCOL.BP_FRIEND_REQUEST_CANCEL);
            send.Add("d", PID);
            send.Send();
        }

        public void C2G_Friend_RecvReject(int PID)
        {
            WritePacketHelper send = new WritePacketHelper(29);
            send.Add("b", (byte)BILLBOARD_PROTOCOL.BP_FRIEND_RECV_REJECT);
            send.Add("d", PID);
            send.Send();
        }

        public void C2G_Friend_Delete(int PID)
        {
            WritePacketHelper send = new WritePacketHelper(29);
            send.Add("b", (byte)BILLBOARD_PROTOCOL.BP_FRIEND_DELETE);
            send.Add("d", PID);
            send.Send();
        }

        public void C2G_Friend_PointSend(int PID)
        {
            WritePacketHelper send = new WritePacketHelper(29);
            send.Add("b", (byte)BILLBOARD_PROTOCOL.BP_FRIEND_POINT_SEND);
            send.Add("d", PID);
            send.Send();

            // The achievement counter moves by 1 locally as soon as the point is sent, without
            // waiting for the server's reply.
            MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.FRIENDSHIPPOINT, (byte)FRIENDSHIP_COUNT.FRIENDSHIP_POINT_SEND, 1);
        }

        public void C2G_Friend_PointRecv(int PID)
        {
            WritePacketHelper send = new WritePacketHelper(29);
            send.Add("b", (byte)BILLBOARD_PROTOCOL.BP_FRIEND_POINT_RECV);
            send.Add("d", PID);
            send.Send();

            MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.FRIENDSHIPPOINT, (byte)FRIENDSHIP_COUNT.FRIENDSHIP_POINT_RECV, 1);
        }

        public void C2G_PlayerList_InfityHoner()
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_PLAYERLIST_INFINITY_HONOR);
            send.Send();
        }

        public void C2G_PlayerList_PVP()
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_PLAYERLIST_PVP);
            send.Send();
        }

        public void C2G_PlayerInfo(string name, REQUEST_PLAYER_ALL_INFO_TYPE type)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_PLAYERLIST_INFO);
            send.Add("s", name);
            send.Add("d", (int)type);
            send.Send();
        }

        public void C2G_MAIL_Recv(int MID)
        {
            WritePacketHelper send = new WritePacketHelper(30);
            send.Add("b", (byte)MAIL_PROTOCOL.MP_RECV);
            send.Add("d", MID);
            send.Send();
        }

        public void C2G_MAIL_RecvAll()
        {
            WritePacketHelper send = new WritePacketHelper(30);
            send.Add("b", (byte)MAIL_PROTOCOL.MP_RECV_ALL);
            send.Send();
        }

        public void C2G_CashTeleport(int mapID, Vector3 pos)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_CASH_TELEPORT);
            send.Add("d", mapID);
            send.Add("d", (int)(pos.x * 10.0f));
            send.Add("d", (int)(pos.z * 10.0f));
            send.Add("d", (int)(pos.y * 100.0f));
            send.Send();
        }

        public void C2G_Enter_InfinityTower_Packet(int floor)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_IN_INFINITY_TOWER);
            send.Add("d", floor);
            send.Send();
        }

        public void C2G_Exit_InfinityTower_Packet(int floor, byte clear, int playTime)
        {
            if (clear == 1)
            {
                MonoSingleton<QuestManager>.instance.dungeonClear((int)DEFINE_CONFIG.ID_InfinToweDungeon);
            }
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_OUT_INFINITY_TOWER);
            send.Add("d", floor);
            send.Add("b", clear);
            send.Add("d", playTime);
            send.Send();
        }

        public void C2G_MopUp_InfinityTower_Packet(int floor)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_INFINITY_TOWER_MOPUP);
            send.Add("d", floor);
            send.Send();
        }

        public void C2G_Enter_InfinityHonor_Packet(int floor)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_IN_INFINITY_HONOR);
            send.Add("d", floor);
            send.Send();
        }

        public void C2G_Exit_InfinityHonor_Packet(int floor, byte clear, int playTime)
        {
            if (clear == 1)
            {
                MonoSingleton<QuestManager>.instance.dungeonClear((int)DEFINE_CONFIG.ID_InfinHonorDungeon);
            }
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_OUT_INFINITY_HONOR);
            send.Add("d", floor);
            send.Add("b", clear);
            send.Add("d", playTime);
            send.Send();
        }

        /// <summary>
        /// The buff bytes follow the grade without any length prefix. The server therefore has to
        /// know how many to expect, and the array must not be null.
        /// </summary>
        public void C2G_Enter_PVP_Packet(int PID, PVP_OPPONENT_GRADE grade, byte[] buffs)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_IN_PVP);
            send.Add("d", PID);
            send.Add("b", (byte)grade);
            for (int i = 0; i < buffs.Length; ++i)
            {
                send.Add("b", buffs[i]);
            }
            send.Send();
        }
        /// <summary>
        /// The isSend flag makes sure the PVP result goes out at most once for each dungeon
        /// instance. The flag is set before the quest update and the send, so a second call returns
        /// early. Without a DungeonBase instance there is no guard, and every call sends.
        /// </summary>
        public void C2G_Exit_PVP_Packet(byte clear, int PID, int playTime, PVP_OPPONENT_GRADE grade, byte[] buff)
        {
            if (DungeonBase.instance != null)
            {
                if (DungeonBase.instance.isSend == true) return;
                DungeonBase.instance.isSend = true;
            }
            // Every dungeon result reports the clear to QuestManager only when the clear or
            // success byte is exactly 1. Any other value counts as not cleared.
            if (clear == 1)
            {
                MonoSingleton<QuestManager>.instance.dungeonClear((int)DEFINE_CONFIG.ID_PVPDungeon);
            }
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_OUT_PVP);
            send.Add("b", clear);
            send.Add("d", playTime);
            send.Add("d", PID);
            send.Add("b", (byte)grade);
            for (int i = 0; i < buff.Length; ++i)
            {
                send.Add("b", buff[i]);
            }
            send.Send();
        }

        public void C2G_Enter_Shadow_Packet(byte diffculty)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_IN_SHADOW);
            send.Add("b", diffculty);
            send.Send();
        }
        public void C2G_Exit_Shadow_Packet(byte diffculty, byte clear, int playTime)
        {
            if (clear == 1)
            {
                MonoSingleton<QuestManager>.instance.dungeonClear((int)DEFINE_CONFIG.ID_ShadowDungeon);
            }
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_OUT_SHADOW);
            send.Add("b", diffculty);
            send.Add("b", clear);
            send.Add("d", playTime);
            send.Send();
        }

        public void C2G_Enter_Elite_Packet(byte diffculty)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_IN_ELITE);
            send.Add("b", diffculty);
            send.Send();
        }
        public void C2G_Exit_Elite_Packet(byte diffculty, byte clear, int playTime)
        {
            if (clear == 1)
            {
                MonoSingleton<QuestManager>.instance.dungeonClear((int)DEFINE_CONFIG.ID_EliteDungeon);
            }
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_OUT_ELITE);
            send.Add("b", diffculty);
            send.Add("b", clear);
            send.Add("d", playTime);
            send.Send();
        }

        public void C2G_Enter_Equip_Packet(byte diffculty)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_IN_EQUIPMENT);
            send.Add("b", diffculty);
            send.Send();
        }
        public void C2G_Exit_Equip_Packet(byte diffculty, byte clear, int playTime)
        {
            if (clear == 1)
            {
                MonoSingleton<QuestManager>.instance.dungeonClear((int)DEFINE_CONFIG.ID_EquipmentDungeon);
            }
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_OUT_EQUIPMENT);
            send.Add("b", diffculty);
            send.Add("b", clear);
            send.Add("d", playTime);
            send.Send();
        }

        public void C2G_Guardian_Lvelup_Packet(int guardianIndex, int finalLevel, int finalExp, List<ItemData> guardianPieceDataList)
        {
            WritePacketHelper send = new WritePacketHelper(31);
            send.Add("b", (byte)CHARACTER_PROTOCOL.CP_GUARDIAN_LEVELUP);
            send.Add("d", guardianIndex);
            send.Add("d", finalLevel);
            send.Add("d", finalExp);
            // The piece count is written as one byte, so the list must hold no more than 255
            // pieces. Each piece follows the usual UID, inventory, slot, count layout.
            byte index = (byte)guardianPieceDataList.Count;
            send.Add("b", index);
            for (int i = 0; i < guardianPieceDataList.Count; i++)
            {
                send.Add("I", guardianPieceDataList[i].itemUID);
                send.Add("b", guardianPieceDataList[i].inventory);
                send.Add("w", guardianPieceDataList[i].slotNum);
                send.Add("d", guardianPieceDataList[i].itemCount);

            }
            send.Send();
        }

        public void C2G_Guardian_Gradeup_Packet(int guardianIndex, List<ItemData> guardianPieceDataList)
        {
            WritePacketHelper send = new WritePacketHelper(31);
            send.Add("b", (byte)CHARACTER_PROTOCOL.CP_GUARDIAN_GRADEUP);
            send.Add("d", guardianIndex);
            byte index = (byte)guardianPieceDataList.Count;
            send.Add("b", index);
            for (int i = 0; i < guardianPieceDataList.Count; i++)
            {
                send.Add("I", guardianPieceDataList[i].itemUID);
                send.Add("b", guardianPieceDataList[i].inventory);
                send.Add("w", guardianPieceDataList[i].slotNum);
                send.Add("d", guardianPieceDataList[i].itemCount);

            }
            send.Send();
        }

        public void C2G_Item_Decomposition_Packet(ITEM_DECOMPOSITION_TYPE type, List<ItemData> dataList)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_DECOMPOSITION_REQUEST);
            send.Add("b", (byte)type);
            byte index = (byte)dataList.Count;
            send.Add("b", index);
            for (int i = 0; i < dataList.Count; i++)
            {
                send.Add("I", dataList[i].itemUID);
                send.Add("b", dataList[i].inventory);
                send.Add("w", dataList[i].slotNum);
                send.Add("d", dataList[i].itemCount);
            }
            send.Send();
        }
        public void C2G_Item_Craft_Create(int craft_table_index, byte nCount, int need_cost, List<ItemData> _list)
        {
            WritePacketHelper send = new WritePacketHelper(32);
            send.Add("b", (byte)CRAFT_PROTOCOL.CRAFT_PROTOCOL_CREATE);
            send.Add("d", craft_table_index);
            send.Add("b", nCount);
            send.Add("d", need_cost);
            // The material count is one byte, followed by one UID, inventory, slot, count entry
            // for each material.
            send.Add("b", (byte)_list.Count);
            for(int i = 0; i<_list.Count;i++)
            {
                send.Add("I", _list[i].itemUID);
                send.Add("b", _list[i].inventory);
                send.Add("w", _list[i].slotNum);
                int count = 0;
                count = _list[i].itemCount;
                send.Add("d", count);
            }
            send.Send();
        }

        /// <summary>
        /// When bit 0 of the player's buff_state is set, the running special effect is cancelled
        /// before the summon is sent, so the cancel message reaches the server first. In single
        /// mode that cancel is only applied locally.
        /// </summary>
        public void C2G_Guardian_Summon(int guardianIndex)
        {
            // 수호령 소환전 멜트비전 캔슬
            if ((ObjectManager.instance.playerObject.buff_state & 0x01) > 0)
            {
                Instance.C2g_Etcp_Cancel_Buff(ObjectManager.instance.playerObject.runningSpecial_effect);
            }
            WritePacketHelper send = new WritePacketHelper(31);
            send.Add("b", (byte)CHARACTER_PROTOCOL.CP_GUARDIAN_SUMMON);
            send.Add("d", guardianIndex);
            send.Send();
        }

        public void C2G_PVP_RankingList(int start)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_PVP_RANKING_LIST);
            send.Add("d", start);
            send.Send();
        }

        public void C2G_PVP_Reward(byte rewardTier)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_PVP_REWARD);
            send.Add("b", rewardTier);
            send.Send();
        }

        public void C2G_Teleport(int index)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_TELEPORT_LATEST);
            send.Add("d", index);
            // The index is stored before sending so that the code handling the reply can read
            // which teleport was asked for.
            ObjectManager.instance.tempTeleportIndex = index;
            send.Send();
        }

        /// <summary>
        /// Unlike the move messages, these coordinates are sent exactly as given, in x, y, z order,
        /// with no scaling.
        /// </summary>
        public void C2G_Teleport_Quest(int mapID, int posX, int posY, int posZ, int questNum, int step)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_TELEPORT_QUEST);
            send.Add("d", mapID);
            send.Add("d", posX);
            send.Add("d", posY);
            send.Add("d", posZ);
            send.Add("d", questNum);
            send.Add("d", step);
            send.Send();
        }

        public void C2G_SKILL_INIT(int skillindex)
        {
            WritePacketHelper send = new WritePacketHelper(21);
            send.Add("b", (byte)SKILL_PROTOCOL.SKILL_INIT);
            send.Add("d", skillindex);
            send.Send();
        }

        public void C2G_SYSTEM_GUIDE_REWARD(int systemguideIndex)
        {
            WritePacketHelper send = new WritePacketHelper(33);
            send.Add("b", (byte)GUIDE_PROTOCOL.GP_GUIDE_REWARD);
            send.Add("d", systemguideIndex);
            send.Send();
        }

        public void C2G_SYSTEM_GUIDE_COMPLETE(int systemguideIndex)
        {
            WritePacketHelper send = new WritePacketHelper(33);
            send.Add("b", (byte)GUIDE_PROTOCOL.GP_GUIDE_COMPLETE);
            send.Add("d", systemguideIndex);
            send.Send();
        }

        /// <summary>
        /// A guide already in SystemGuideList is never sent again. If its stored value is non-zero
        /// the method returns false. Otherwise a restartable guide (restart == 1) reopens its
        /// tutorial, and any other guide is added back to the quest UI. Only unknown guides are
        /// sent, and that path always returns true.
        /// </summary>
        public bool C2G_SYSTEM_GUIDE_ACCEPT(int systemguideIndex)
        {
            int check;
            if (ObjectManager.instance.SystemGuideList.TryGetValue(systemguideIndex, out check))
            {
                XML_GameData_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
                // This lookup runs before the check value is tested, so the table must be loaded
                // even on the early-return path.
                XML_GameData_System_Guide_Data data = table.tabledata[0].system_guide[0].system_guide.Find(s => s.index == systemguideIndex);

                if (check != 0)
                    return false;

                if (data.restart == 1)
                {
                    UIGameMenu.instance.OpenIngameTutorial(systemguideIndex);
                    return true;
                }
                if (UIQuest.instance != null)
                {
                    UIQuest.instance.AddGuide();
                }
                return true;
            }

            WritePacketHelper send = new WritePacketHelper(33);
            send.Add("b", (byte)GUIDE_PROTOCOL.GP_GUIDE_ACCEPT);
            send.Add("d", systemguideIndex);
            send.Send();
            return true;
        }

        public void C2G_Party_RecallMemberAnswear(int LeaderOID, byte answer)
        {
            WritePacketHelper send = new WritePacketHelper(28);
            send.Add("b", (byte)PARTY_PROTOCOL.PP_A_RECALL_ME_MEMBER_ANSWER);
            send.Add("d", LeaderOID);
            send.Add("b", answer);
            send.Send();
        }

        /// <summary>
        /// Achievement messages are dropped while the manager exists but has not finished loading.
        /// If the manager is missing altogether, they are sent anyway.
        /// </summary>
        public void C2G_Achievement_Update_Value(AchievementData achievementData)
        {
            if (MonoSingleton<ClientAchievementManager>.instance != null && !MonoSingleton<ClientAchievementManager>.instance.loadComplete)
                return;
            // Only growth is sent. If tempValue is less than or equal to the stored Value, nothing
            // goes out; for example, tempValue 5 against Value 5 sends nothing.
            if (achievementData.tempValue <= achievementData.Value)
                return;

            WritePacketHelper send = new WritePacketHelper(34);
            send.Add("b", (byte)ACHIEVEMENT_PROTOCOL.ACHIEVEMENT_VALUE_UPDATE);
            send.Add("d", achievementData.index);
            send.Add("b", achievementData.mainType);
            send.Add("d", achievementData.step);
            send.Add("d", achievementData.tempValue);
            send.Add("b", achievementData.bComplete);
            send.Add("b", achievementData.bReward);
            send.Send();
        }

        public void C2G_Achievement_Update_Step(AchievementData achievementData)
        {
            if (MonoSingleton<ClientAchievementManager>.instance != null && !MonoSingleton<ClientAchievementManager>.instance.loadComplete)
                return;

            WritePacketHelper send = new WritePacketHelper(34);
            send.Add("b", (byte)ACHIEVEMENT_PROTOCOL.ACHIEVEMENT_STEP_NEXT);
            send.Add("d", achievementData.index);
            send.Add("b", achievementData.mainType);
            // The step field carries the next step, not the current one. For example, step 3 is
            // sent as 4, while the value and flags stay as they are.
            send.Add("d", achievementData.step + 1);
            send.Add("d", achievementData.tempValue);
            send.Add("b", achievementData.bComplete);
            send.Add("b", achievementData.bReward);
            send.Send();
        }

        public void C2G_Achievement_Complete(AchievementData achievementData)
        {
            if (MonoSingleton<ClientAchievementManager>.instance != null && !MonoSingleton<ClientAchievementManager>.instance.loadComplete)
                return;

            WritePacketHelper send = new WritePacketHelper(34);
            send.Add("b", (byte)ACHIEVEMENT_PROTOCOL.ACHIEVEMENT_COMPLETE);
            send.Add("d", achievementData.index);
            send.Add("b", achievementData.mainType);
            send.Add("d", achievementData.step);
            send.Add("d", achievementData.Value);
            // Complete always sends 1 in the completion byte, whatever is stored in bComplete.
            byte total = 1;
            send.Add("b", total);
            send.Add("b", achievementData.bReward);
            send.Send();
        }

        public void C2G_Achievement_Reward(AchievementData achievementData)
        {
            if (MonoSingleton<ClientAchievementManager>.instance != null && !MonoSingleton<ClientAchievementManager>.instance.loadComplete)
                return;

            WritePacketHelper send = new WritePacketHelper(34);
            send.Add("b", (byte)ACHIEVEMENT_PROTOCOL.ACHIEVEMENT_REWARD);
            send.Add("d", achievementData.index);
            send.Add("b", achievementData.mainType);
            send.Add("d", achievementData.step);
            send.Add("d", achievementData.Value);
            // Reward sends 1 in both the completion byte and the reward byte.
            byte total = 1;
            send.Add("b", total);
            send.Add("b", total);
            send.Send();
        }

        public void C2G_Achievement_Daily_All_Complete(byte completeCount, byte totalCount)
        {
            if (MonoSingleton<ClientAchievementManager>.instance != null && !MonoSingleton<ClientAchievementManager>.instance.loadComplete)
                return;

            WritePacketHelper send = new WritePacketHelper(34);
            send.Add("b", (byte)ACHIEVEMENT_PROTOCOL.ACHIEVEMENT_DAILY_ALL_COMPLETE);
            send.Add("b", completeCount);
            send.Add("b", totalCount);
            send.Send();
        }

        public void C2G_Achievement_Weekly_All_Complete(byte completeCount, byte totalCount)
        {
            if (MonoSingleton<ClientAchievementManager>.instance != null && !MonoSingleton<ClientAchievementManager>.instance.loadComplete)
                return;

            WritePacketHelper send = new WritePacketHelper(34);
            send.Add("b", (byte)ACHIEVEMENT_PROTOCOL.ACHIEVEMENT_WEEKLY_ALL_COMPLETE);
            send.Add("b", completeCount);
            send.Add("b", totalCount);
            send.Send();
        }

        public void C2G_Achievement_Monthly_All_Complete(byte completeCount, byte totalCount)
        {
            if (MonoSingleton<ClientAchievementManager>.instance != null && !MonoSingleton<ClientAchievementManager>.instance.loadComplete)
                return;

            WritePacketHelper send = new WritePacketHelper(34);
            send.Add("b", (byte)ACHIEVEMENT_PROTOCOL.ACHIEVEMENT_MONTHLY_ALL_COMPLETE);
            send.Add("b", completeCount);
            send.Add("b", totalCount);
            send.Send();
        }

        public void C2G_Billing_Item()
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_BILLING_ITEM);
            send.Send();
        }

        public void C2G_Trigger_Execute(int Trigger_Index, int Trigger_Step)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_TRIGGER_EXECUTE);
            send.Add("d", Trigger_Index);
            send.Add("d", Trigger_Step);
            send.Send();
        }

        /// <summary>
        /// Message 9 echoes a ping from the server and message 10 starts one. Both carry the same
        /// one-byte counter.
        /// </summary>
        public void C2G_R_Ping(byte Count)
        {
            WritePacketHelper send = new WritePacketHelper(9);
            send.Add("b", Count);
            send.Send();
        }
        public void C2G_Ping(byte Count)
        {
            WritePacketHelper send = new WritePacketHelper(10);
            send.Add("b", Count);
            send.Send();
        }

        public void C2G_Trade_Ask(string TradeTargetName)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_TRADE_ASK);
            send.Add("s", TradeTargetName);
            send.Send();
        }

        public void C2G_Trade_Answer(string TradeTargetName, int Key, int Answer)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_TRADE_ANSWER);
            send.Add("s", TradeTargetName);
            send.Add("d", Key);
            send.Add("d", Answer);
            send.Send();
        }

        public void C2G_Trade_Register_Item(ItemData data)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_TRADE_REGISTER_ITEM);
            send.Add("I", data.itemUID);
            send.Add("b", data.inventory);
            send.Add("w", data.slotNum);
            send.Add("d", data.itemCount);
            send.Send();
        }

        public void C2G_Trade_Lock_Item()
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_TRADE_LOCK_ITEM);
            send.Send();
        }

        public void C2G_Trade_Register_Diamond(int Count)
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_TRADE_REGISTER_DIAMOND);
            send.Add("d", Count);
            send.Send();
        }

        public void C2G_Trade_Lock_Diamond()
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_TRADE_LOCK_DIAMOND);
            send.Send();
        }

        public void C2G_Trade_Confirm_Item()
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_TRADE_CONFIRM_ITEM);
            send.Send();
        }

        public void C2G_Trade_Confirm_Diamond()
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_TRADE_CONFIRM_DIAMOND);
            send.Send();
        }

        public void C2G_Trade_Cancel()
        {
            WritePacketHelper send = new WritePacketHelper(24);
            send.Add("b", (byte)ITEM_PROTOCOL.IP_TRADE_CANCEL);
            send.Send();
        }


        public void C2G_ATTENDANCE(ATTENDANCE_TYPE type, int count, int reward)
        {
            WritePacketHelper send = new WritePacketHelper(37);
            send.Add("b", (byte)ATTENDANCE_PROTOCOL.ATTENDANCE_REWARD);
            send.Add("d", (int)type);
            send.Add("d", count);
            send.Add("d", reward);
            send.Send();
        }

        public void C2G_PK_Mode_Type_flag(int flag)
        {
            WritePacketHelper send = new WritePacketHelper(36);
            send.Add("b", (byte)PK_PROTOCOL.PK_PK_MODE_CHANGE);
            send.Add("d", flag);
            send.Send();
        }

        public void C2G_Pk_Mock(int O_Pid)
        {
            WritePacketHelper send = new WritePacketHelper(36);
            send.Add("b", (byte)PK_PROTOCOL.PK_MOCK);
            send.Add("d", O_Pid);
            send.Send();
        }

        public void C2G_Pk_Revenge_Teleport(int O_Pid)
        {
            WritePacketHelper send = new WritePacketHelper(36);
            send.Add("b", (byte)PK_PROTOCOL.PK_REVENGE_TELEPORT);
            send.Add("d", O_Pid);
            send.Send();
        }

        public void C2G_Etcp_Request_Gift_Item()
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_ETCP_REQUEST_GIFT_ITEM);
            send.Send();
        }
        public void C2G_Etcp_Revival(byte revivalType)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_ETCP_REVIVAL);
            send.Add("b", revivalType);
            send.Send();
        }

        /// <summary>
        /// In single mode the buff is removed only on the local player object and nothing is sent.
        /// Online, the removal is left to the server's response.
        /// </summary>
        public void C2g_Etcp_Cancel_Buff(int buff_index)
        {
            if (singleMode)
            {
                ObjectManager.instance.playerObject.RemoveBuff(buff_index);
            }
            else
            {
                WritePacketHelper send = new WritePacketHelper(25);
                send.Add("b", (byte)EVENT_PROTOCOL.EP_ETCP_CANCEL_BUFF);
                send.Add("d", buff_index);
                send.Send();
            }
        }
        public void C2G_Etcp_Update_Gender_Bit(byte genderBit)
        {
            WritePacketHelper send = new WritePacketHelper(25);
            send.Add("b", (byte)EVENT_PROTOCOL.EP_ETCP_UPDATE_GENDER_BIT);
            send.Add("b", genderBit);
            send.Send();
        }

    }
}
