/*
 * Decodes incoming game-server packets for achievements, attendance, PK blacklists, pings, notices
 * and forced closes, and applies them to client-side managers and UI singletons. Every packet
 * handler calls Reset first and then pulls fields with ReadByte, ReadInt32, ReadLong and
 * ReadString in the order the sender wrote them, usually dispatching on a leading protocol byte.
 * Achievement packets change AchievementData entries held in
 * ClientAchievementManager.AchievementList. New entries created by LOAD or INSERT are also grouped
 * in typeAchievementList by the table's achievement_type, and the LOAD stream ends with
 * AP_LOAD_COMPLETE, which starts update checking. PK packets keep the local player's Pk_BlackList,
 * one dictionary per pk_attack value, in step with UIPvp, and the connect callbacks send the first
 * connect packet to the lobby or game server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LantaRex;
using VelveVio;

namespace MiroZa
{
    public partial class Network_Recv
    {
        /// <summary>
        /// Static instance of the class, created once when the type is first initialized.
        /// </summary>
        private static Network_Recv s_this = new Network_Recv();

        #region ACHIEVEMENT
        /// <summary>
        /// Most cases read the same six-field record after the protocol byte (index int, mainType
        /// byte, step int, value int, isComplete byte, isReward byte), write it onto the matching
        /// AchievementData and refresh whichever panel mainType selects. The cases differ in
        /// whether a missing entry is created or the packet is dropped, whether tempValue is
        /// overwritten, and which follow-up runs afterwards.
        /// </summary>
        public void G2C_R_Achievement(byte[] packetData)
        {
            Reset();

            // The leading byte chooses the case; a value with no case leaves the switch with
            // nothing further read.
            byte protocol = ReadByte(packetData);
            switch ((ACHIEVEMENT_PROTOCOL)protocol)
            {
                case ACHIEVEMENT_PROTOCOL.AP_LOAD:
                    {
                        // Field order must match the server's layout, because each Read takes the
                        // next field; one missing or extra read shifts every later value.
                        int achievementIndex = ReadInt32(packetData);
                        byte mainType = ReadByte(packetData);
                        int step = ReadInt32(packetData);
                        int value = ReadInt32(packetData);
                        byte isComplete = ReadByte(packetData);
                        byte isReward = ReadByte(packetData);

                        AchievementData data = null;
                        // A missing entry is created and registered in both maps only when it is
                        // first seen, so repeated LOAD packets for the same index update one
                        // object instead of adding duplicates to the type list.
                        if (!ClientAchievementManager.instance.AchievementList.TryGetValue(achievementIndex, out data))
                        {
                            data = new AchievementData();
                            ClientAchievementManager.instance.AchievementList.Add(achievementIndex, data);

                            // The achievement table supplies achievement_type, which is the key
                            // that groups the new entry in typeAchievementList.
                            XML_Achievement_Table tableData = (XML_Achievement_Table)TableManager.instance.GetTable<XML_Achievement_Table>();
                            XML_Achievement table = null;
                            tableData.mapAchievement.TryGetValue(achievementIndex, out table);

                            List<AchievementData> list = null;
                            // Per-type lists are created lazily; the first achievement of a given
                            // type allocates its list.
                            if (!ClientAchievementManager.instance.typeAchievementList.TryGetValue((ACHIEVEMENT_TYPE)table.achievement_type, out list))
                            {
                                list = new List<AchievementData>();
                                ClientAchievementManager.instance.typeAchievementList.Add((ACHIEVEMENT_TYPE)table.achievement_type, list);
                            }
                            list.Add(data);
                        }

                        // Server values overwrite the local copy whether the entry was just
                        // created or already existed.
                        data.mainType = mainType;
                        data.step = step;
                        data.Value = value;
                        // tempValue gets the same server value, so both fields start out equal
                        // after a load.
                        data.tempValue = value;
                     
                        // Any nonzero byte counts as true; for example, 2 sets isComplete just as
                        // 1 does.
                        if (isComplete == 0)
                            data.isComplete = false;
                        else
                            data.isComplete = true;

                        if (isReward == 0)
                            data.isReward = false;
                        else
                            data.isReward = true;

                        data.index = achievementIndex;

                        // A finished but unclaimed entry whose mainType is not 1 flags the QUEST
                        // menu as having new info; entries with mainType 1 raise no flag during
                        // load.
                        if (data.mainType != 1 && data.isComplete && !data.isReward)
                        {
                            UIGame.instance.UIMenuNewInfo(UIGameMenu.UI_TYPE.QUEST, true, false);
                        }

                    }
                    break;

                case ACHIEVEMENT_PROTOCOL.AP_LOAD_COMPLETE:
                    {
                        // Runs when the server signals the end of the LOAD stream, after the
                        // AP_LOAD packets have filled AchievementList.
                        ClientAchievementManager.instance.StartUpdateCheck();


                        // AchieveCheck is skipped when the game UI instance has not been created
                        // yet.
                        if (UIGame.instance != null)
                        {
                            UIGame.instance.AchieveCheck();
                        }
                    }
                    break;

                // Follows the same create-and-overwrite path as AP_LOAD, but leaves tempValue as
                // it was and redraws the affected row instead of raising a menu flag.
                case ACHIEVEMENT_PROTOCOL.AP_INSERT:
                    {
                        int achievementIndex = ReadInt32(packetData);
                        byte mainType = ReadByte(packetData);
                        int step = ReadInt32(packetData);
                        int value = ReadInt32(packetData);
                        byte isComplete = ReadByte(packetData);
                        byte isReward = ReadByte(packetData);

                        AchievementData data = null;
                        if (!ClientAchievementManager.instance.AchievementList.TryGetValue(achievementIndex, out data))
                        {
                            data = new AchievementData();
                            ClientAchievementManager.instance.AchievementList.Add(achievementIndex, data);

                            XML_Achievement_Table tableData = (XML_Achievement_Table)TableManager.instance.GetTable<XML_Achievement_Table>();
                            XML_Achievement table = null;
                            tableData.mapAchievement.TryGetValue(achievementIndex, out table);

                            List<AchievementData> list = null;
                            if (!ClientAchievementManager.instance.typeAchievementList.TryGetValue((ACHIEVEMENT_TYPE)table.achievement_type, out list))
                            {
                                list = new List<AchievementData>();
                                ClientAchievementManager.instance.typeAchievementList.Add((ACHIEVEMENT_TYPE)table.achievement_type, list);
                            }
                            list.Add(data);
                        }

                        data.mainType = mainType;
                        data.step = step;
                        data.Value = value;

                        if (isComplete == 0)
                            data.isComplete = false;
                        else
                            data.isComplete = true;

                        if (isReward == 0)
                            data.isReward = false;
                        else
                            data.isReward = true;

                        data.index = achievementIndex;


                        // mainType 1 sends the refresh to the achievement window and any other
                        // value to the quest submenu, each only when its instance exists. INSERT,
                        // UPDATE_VALUE, UPDATE_STEP and RESET pass 0 as the second argument,
                        // COMPLETE passes 1 and REWARD passes 2.
                        if (mainType == 1)
                        {
                            if (UIAchievement.instance != null)
                            {
                                UIAchievement.instance.RefreshData(achievementIndex, 0);
                            }
                        }
                        else
                        {

                            if (UIQuestSubMenu.instance != null)
                            {
                                UIQuestSubMenu.instance.RefreshData(achievementIndex, 0);
                            }
                        }

                    }
                    break;

                // Progress updates apply only to entries already known; an unknown index makes the
                // whole handler return without touching state or UI.
                case ACHIEVEMENT_PROTOCOL.AP_UPDATE_VALUE:
                    {
                        int achievementIndex = ReadInt32(packetData);
                        byte mainType = ReadByte(packetData);
                        int step = ReadInt32(packetData);
                        int value = ReadInt32(packetData);
                        byte isComplete = ReadByte(packetData);
                        byte isReward = ReadByte(packetData);


                        AchievementData data = null;
                        if (!ClientAchievementManager.instance.AchievementList.TryGetValue(achievementIndex, out data))
                        {
                            return;
                        }

                        data.mainType = mainType;
                        data.step = step;
                        // Value changes here, but tempValue keeps its earlier value.
                        data.Value = value;

                        

                        if (isComplete == 0)
                            data.isComplete = false;
                        else
                            data.isComplete = true;

                        if (isReward == 0)
                            data.isReward = false;
                        else
                            data.isReward = true;

                        // Reaching the maximum sends a completion request to the server. For
                        // example, Value 10 against MaxValue 10 sends it and 9 does not; each such
                        // packet that meets the condition sends it again.
                        if(data.Value >= data.MaxValue)
                        {
                            Network_Send.Instance.C2G_Achievement_Complete(data);
                        }

                        if (mainType == 1)
                        {
                            if (UIAchievement.instance != null)
                            {
                                UIAchievement.instance.RefreshData(achievementIndex, 0);
                            }
                        }
                        else
                        {
                            if (UIQuestSubMenu.instance != null)
                            {
                                UIQuestSubMenu.instance.RefreshData(achievementIndex, 0);
                            }
                        }
                    }
                    break;

                // A missing entry is added to AchievementList alone, then overwritten as in
                // AP_LOAD, including tempValue and index.
                case ACHIEVEMENT_PROTOCOL.AP_UPDATE_STEP:
                    {
                        int achievementIndex = ReadInt32(packetData);
                        byte mainType = ReadByte(packetData);
                        int step = ReadInt32(packetData);
                        int value = ReadInt32(packetData);
                        byte isComplete = ReadByte(packetData);
                        byte isReward = ReadByte(packetData);

                        AchievementData data = null;
                        if (!ClientAchievementManager.instance.AchievementList.TryGetValue(achievementIndex, out data))
                        {
                            data = new AchievementData();
                            ClientAchievementManager.instance.AchievementList.Add(achievementIndex, data);
                        }

                        data.mainType = mainType;
                        data.step = step;
                        data.Value = value;
                        data.tempValue = value;

                        if (isComplete == 0)
                            data.isComplete = false;
                        else
                            data.isComplete = true;

                        if (isReward == 0)
                            data.isReward = false;
                        else
                            data.isReward = true;

                        data.index = achievementIndex;

                        // After the step changes, the manager checks the entry's achievement_type
                        // and need_index; if that check passes, it rebuilds the data for that type
                        // before the UI is refreshed.
                        if (ClientAchievementManager.instance.CheckExceedType(data.achievement_type, data.need_index))
                        {
                            ClientAchievementManager.instance.RefreshExccedTypeData(data.achievement_type);
                        }



                        if (mainType == 1)
                        {
                            if (UIAchievement.instance != null)
                            {
                                UIAchievement.instance.RefreshData(achievementIndex, 0);
                            }
                        }
                        else
                        {
                            if (UIQuestSubMenu.instance != null)
                            {
                                UIQuestSubMenu.instance.RefreshData(achievementIndex, 0);
                            }
                        }
                    }
                    break;



                // A completion notice needs an existing entry. The refresh passes 1, and the
                // matching main menu (ACHIEVEMENT for mainType 1, QUEST otherwise) is flagged as
                // having new info.
                case ACHIEVEMENT_PROTOCOL.AP_COMPLETE:
                    {
                        int achievementIndex = ReadInt32(packetData);
                        byte mainType = ReadByte(packetData);
                        int step = ReadInt32(packetData);
                        int value = ReadInt32(packetData);
                        byte isComplete = ReadByte(packetData);
                        byte isReward = ReadByte(packetData);


                        AchievementData data = null;
                        if (!ClientAchievementManager.instance.AchievementList.TryGetValue(achievementIndex, out data))
                        {
                            return;
                        }

                        data.mainType = mainType;
                        data.step = step;
                        data.Value = value;
                        data.tempValue = value;


                        if (isComplete == 0)
                            data.isComplete = false;
                        else
                            data.isComplete = true;

                        if (isReward == 0)
                            data.isReward = false;
                        else
                            data.isReward = true;

                        if (mainType == 1)
                        {
                            if (UIAchievement.instance != null)
                            {
                                UIAchievement.instance.RefreshData(achievementIndex, 1);
                            }

                            // The menu flag is raised whether or not the achievement window
                            // exists.
                            UIGame.instance.UIMenuNewInfo(UIGameMenu.UI_TYPE.ACHIEVEMENT, true, false);
                        }
                        else
                        {
                            if (UIQuestSubMenu.instance != null)
                            {
                                UIQuestSubMenu.instance.RefreshData(achievementIndex, 1);
                            }

                            UIGame.instance.UIMenuNewInfo(UIGameMenu.UI_TYPE.QUEST, true, false);
                        }
                    }
                    break;

                // A reward receipt updates an existing entry, refreshes it with argument 2, then
                // reports MISSION_CLEAR progress to the manager.
                case ACHIEVEMENT_PROTOCOL.AP_REWARD:
                    {
                        int achievementIndex = ReadInt32(packetData);
                        byte mainType = ReadByte(packetData);
                        int step = ReadInt32(packetData);
                        int value = ReadInt32(packetData);
                        byte isComplete = ReadByte(packetData);
                        byte isReward = ReadByte(packetData);

                        AchievementData data = null;
                        if (!ClientAchievementManager.instance.AchievementList.TryGetValue(achievementIndex, out data))
                        {
                            return;
                        }

                        data.mainType = mainType;
                        data.step = step;
                        data.Value = value;
                        data.tempValue = value;

                        if (isComplete == 0)
                            data.isComplete = false;
                        else
                            data.isComplete = true;

                        if (isReward == 0)
                            data.isReward = false;
                        else
                            data.isReward = true;

                        data.index = achievementIndex;


                        if (mainType == 1)
                        {
                            if (UIAchievement.instance != null)
                            {
                                UIAchievement.instance.RefreshData(achievementIndex, 2);
                            }
                        }
                        else
                        {
                            if (UIQuestSubMenu.instance != null)
                            {
                                UIQuestSubMenu.instance.RefreshData(achievementIndex, 2);
                            }
                        }

                        // The middle argument is mainType minus one, so mainType 2 gives 1 and
                        // mainType 1 gives 0; the last argument is always 1.
                        ClientAchievementManager.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.MISSION_CLEAR, mainType - 1, 1);
                    }
                    break;

                // A reset overwrites an existing entry with the step, value and flags the server
                // sends and redraws it with argument 0; unknown indexes are ignored.
                case ACHIEVEMENT_PROTOCOL.AP_RESET:
                    {
                        int achievementIndex = ReadInt32(packetData);
                        byte mainType = ReadByte(packetData);
                        int step = ReadInt32(packetData);
                        int value = ReadInt32(packetData);
                        byte isComplete = ReadByte(packetData);
                        byte isReward = ReadByte(packetData);


                        AchievementData data = null;
                        if (!ClientAchievementManager.instance.AchievementList.TryGetValue(achievementIndex, out data))
                        {
                            return;
                        }

                        data.mainType = mainType;
                        data.step = step;
                        data.Value = value;
                        data.tempValue = value;

                        if (isComplete == 0)
                            data.isComplete = false;
                        else
                            data.isComplete = true;

                        if (isReward == 0)
                            data.isReward = false;
                        else
                            data.isReward = true;



                        if (mainType == 1)
                        {
                            if (UIAchievement.instance != null)
                            {
                                UIAchievement.instance.RefreshData(achievementIndex, 0);
                            }
                        }
                        else
                        {
                            if (UIQuestSubMenu.instance != null)
                            {
                                UIQuestSubMenu.instance.RefreshData(achievementIndex, 0);
                            }
                        }
                    }
                    break;

                // The three ALL_COMPLETE cases read nothing past the protocol byte and change no
                // state.
                case ACHIEVEMENT_PROTOCOL.AP_REWARD_DAILY_ALL_COMPLETE:

                    break;

                case ACHIEVEMENT_PROTOCOL.AP_REWARD_WEEKLY_ALL_COMPLETE:

                    break;

                case ACHIEVEMENT_PROTOCOL.AP_REWARD_MONTHLY_ALL_COMPLETE:

                    break;

                case ACHIEVEMENT_PROTOCOL.AP_UPDATE_REWARD_DAILY_ALL_RECEIVE:
                    {
                        byte isReceive = ReadByte(packetData);

                        // The received byte is stored as it arrives on the local player data; only
                        // exactly 1 opens warning message 15, so other nonzero values are stored
                        // without a message.
                        ObjectManager.instance.playerData.achievement_reward_daily_all_receive = isReceive;

                        if (isReceive == 1)
                        {
                            CommonUtil.OpenWarningMsg(15, false);
                        }
                        break;
                    }

                // Handled like the daily case, but stored in the weekly field.
                case ACHIEVEMENT_PROTOCOL.AP_UPDATE_REWARD_WEEKLY_ALL_RECEIVE:
                    {
                        byte isReceive = ReadByte(packetData);
                        ObjectManager.instance.playerData.achievement_reward_weekly_all_receive = isReceive;

                        if (isReceive == 1)
                        {
                            CommonUtil.OpenWarningMsg(15, false);
                        }
                    }
                    break;

                // Handled like the daily case, but stored in the monthly field.
                case ACHIEVEMENT_PROTOCOL.AP_UPDATE_REWARD_MONTHLY_ALL_RECEIVE:
                    {
                        byte isReceive = ReadByte(packetData);
                        ObjectManager.instance.playerData.achievement_reward_monthly_all_receive = isReceive;

                        if (isReceive == 1)
                        {
                            CommonUtil.OpenWarningMsg(15, false);
                        }
                    }
                    break;


            }
        }
        #endregion

        /// <summary>
        /// Handles the reply to a client ping. The echoed count is decremented before being stored,
        /// so 5 becomes 4, and a received 0 wraps to 255 under C#'s default unchecked byte
        /// arithmetic.
        /// </summary>
        public void G2C_R_Ping(byte[] packetData)
        {
            Reset();
            byte pingCount = ReadByte(packetData);
            pingCount--;
            StarGateManager.instance.clientPingCount = pingCount;
        }
        /// <summary>
        /// Handles a server-initiated ping. The count is stored unchanged in serverPingCount, apart
        /// from the client count set above.
        /// </summary>
        public void G2C_Ping(byte[] packetData)
        {
            Reset();

            byte pingCount = ReadByte(packetData);
            StarGateManager.instance.serverPingCount = pingCount;
        }

        /// <summary>
        /// Shows a server notice either as an emergency popup or as a system line in the in-game
        /// message feed.
        /// </summary>
        public void G2C_Notice(byte[] packetData)
        {
            Reset();
            string message = ReadString(packetData);
            // A message that contains either bracketed tag anywhere goes to the emergency popup.
            // string.Contains does an ordinal substring match, so the tag need not be at the
            // start.
            if (message.Contains("[긴급]")|| message.Contains("[임시점검]"))
            {
                (UIGameMenu.instance as UIGameMenu).OpenEmergencyMsg(message);
            }
            else
                UIIngameMsg.instance.AddSystemMsg(message, true);
        }

        /// <summary>
        /// Passes the player's attendance progress to ConnectRewardData.
        /// </summary>
        public void G2C_ATTENDANCE_Packet(byte[] packetData)
        {
            Reset();

            byte protocol = ReadByte(packetData);

            switch((ATTENDANCE_PROTOCOL)protocol)
            {
                // LOAD, UPDATE and REWARD carry identical payloads and share one path.
                case ATTENDANCE_PROTOCOL.ATTP_LOAD:
                case ATTENDANCE_PROTOCOL.ATTP_UPDATE:
                case ATTENDANCE_PROTOCOL.ATTP_REWARD:
                    {
                        // Without the reward data singleton the handler returns before reading, so
                        // nothing from the packet is kept.
                        if(ConnectRewardData.instance == null)
                        {
                            return;
                        }

                        // The type arrives as a 32-bit int and is cast to the enum; allRow and
                        // curRow follow in that order.
                        ATTENDANCE_TYPE type = (ATTENDANCE_TYPE)ReadInt32(packetData);

                        int allRow = ReadInt32(packetData);
                        int curRow = ReadInt32(packetData);

                        ConnectRewardData.instance.SetPlayerRewardInfo(allRow, curRow, type);
                    }
                    break;

                // Load completion needs no client action.
                case ATTENDANCE_PROTOCOL.ATTP_LOAD_COMPLETE:
                    {

                    }
                    break;
            }
        }

        #region PK_DATA
        /// <summary>
        /// Handles PK packets: the mode flag on any known object, the local player's blacklist
        /// entries, and player PK grades.
        /// </summary>
        public void G2C_Pk(byte[] packetData)
        {
            Reset();

            byte protocol = ReadByte(packetData);
            switch ((PK_PROTOCOL)protocol)
            {
                case PK_PROTOCOL.PKP_MODE_TYPE_FLAG:
                    {
                        int owner = ReadInt32(packetData);
                        int flag = ReadInt32(packetData);

                        // The owner id is looked up among known objects; if the object or its
                        // playerData is absent, the flag is dropped.
                        ObjectData user = ObjectManager.instance.GetObject(owner);

                        if (user != null)
                        {
                            if (user.playerData != null)
                            {
                                user.playerData.Pk_mode_type_flag = flag;
                            }

                        }
                    }
                    break;
                // Load, insert and update share one path. A member already listed with this pid
                // under this pk_attack value is overwritten in place; otherwise a new member is
                // added.
                case PK_PROTOCOL.PKP_LOAD:
                case PK_PROTOCOL.PKP_INSERT:
                case PK_PROTOCOL.PKP_UPDATE:
                    {
                        // Payload order is pid, pk_attack, name, class, guild mark, 64-bit time,
                        // then Tel_Count.
                        int user_pid = ReadInt32(packetData);

                        byte pk_attack = ReadByte(packetData);
                        string name = ReadString(packetData);
                        byte _class = ReadByte(packetData);
                        int guildMark = ReadInt32(packetData);
                        long date = ReadLong(packetData);
                        int tel_Count = ReadInt32(packetData);

                        // Blacklist entries are stored on the local player's data, not on the
                        // object the pid names.
                        PlayerData user = ObjectManager.instance.playerData;

                        if(user == null)
                        {
                            return;
                        }

                        VelveVio.BlackListMember member = null;
                        
                        // Each pk_attack value has its own dictionary keyed by pid, created on
                        // first use, so one pid can appear under two different pk_attack values.
                        if(user.Pk_BlackList[pk_attack] == null)
                            user.Pk_BlackList[pk_attack] = new Dictionary<int, BlackListMember>();

                        if (user.Pk_BlackList[pk_attack].TryGetValue(user_pid, out member))
                        {
                            member.PID = user_pid;
                            member.Win = pk_attack;
                            member.Win = pk_attack;
                            member.Name = name;
                            member.Class = _class;
                            member.GuildMark = guildMark;
                            member.PK_Time = date;
                            member.Tel_Count = tel_Count;

                            // An updated member is reported through AddBlackListMember with true
                            // and a new one through RefreshBlackListMember, both only when the PvP
                            // window instance exists.
                            if(UIPvp.instance != null)
                            {
                                UIPvp.instance.AddBlackListMember(pk_attack, user_pid, true);
                            }
                        }
                        else
                        {
                            member = new BlackListMember();
                            member.PID = user_pid;
                            member.Win = pk_attack;
                            member.Win = pk_attack;
                            member.Name = name;
                            member.Class = _class;
                            member.GuildMark = guildMark;
                            member.PK_Time = date;
                            member.Tel_Count = tel_Count;
                            // TryGetValue has just failed for this pid on the same dictionary, so
                            // Add does not hit a duplicate key here.
                            user.Pk_BlackList[pk_attack].Add(member.PID, member);
                            if (UIPvp.instance != null)
                            {
                                UIPvp.instance.RefreshBlackListMember(pk_attack, user_pid);
                            }
                        }

                        // The chat notice requires a nonzero protocol byte and is sent for both
                        // new and updated members.
                        if (protocol != 0)
                        {
                            XML_SystemString_Table table = TableManager.instance.GetTable<XML_SystemString_Table>() as XML_SystemString_Table;

                            XML_SystemString _string = null;
                            // pk_attack 0 selects system string 20047 and any other value selects
                            // 20046. The string's path is used as a format pattern with the name
                            // as argument 0, and a missing key skips the chat line.
                            if (pk_attack == 0)
                            {
                                if (table.mapStr.TryGetValue(20047, out _string))
                                    ChatManager.instance.RecvChat((int)CHAT_TYPE.CT_SYSTEM, "System", string.Format(_string.path, name), false);
                            }
                            else
                            {
                                if (table.mapStr.TryGetValue(20046, out _string))
                                    ChatManager.instance.RecvChat((int)CHAT_TYPE.CT_SYSTEM, "System", string.Format(_string.path, name), false);
                            }
                        }
                    }
                    break;
                case PK_PROTOCOL.PKP_LOAD_COMPLETE:
                    {
                        break;
                    }
                // Removes one pid from the list for the given pk_attack; if that list was never
                // created, nothing is removed and the UI is not notified.
                case PK_PROTOCOL.PKP_DELETE:
                    {
                        int PID = ReadInt32(packetData);

                        byte pk_attack = ReadByte(packetData);

                        PlayerData user = ObjectManager.instance.playerData;

                        if (user == null)
                        {
                            return;
                        }

                        if (user.Pk_BlackList[pk_attack] == null)
                            return;

                        // Dictionary.Remove does nothing for an absent pid, but the UI delete call
                        // below still runs.
                        user.Pk_BlackList[pk_attack].Remove(PID);


                        if (UIPvp.instance != null)
                        {
                            UIPvp.instance.DeleteBlackListMember(pk_attack, PID);
                        }
                    }
                    break;

                // A grade update applies only when the uid resolves to a PlayerData; a missing uid
                // or another object type leaves everything unchanged.
                case PK_PROTOCOL.PKP_UPDATE_PKP_GRADE:
                    {
                        int uid = ReadInt32(packetData);
                        byte grade = ReadByte(packetData);

                        ObjectData objData = null;
                        objData = ObjectManager.instance.GetPlayer(uid);

                        PlayerData player = objData as PlayerData;
                        if (player != null)
                            player.pkp_grade = grade;
                    }
                    break;
            }

            
        }
        #endregion
    #region system
        /// <summary>
        /// Handles a close sent by the server. Overpopulation and kick reasons open the matching
        /// forced-warning popup; any other reason disconnects at once without a popup.
        /// </summary>
        public void G2C_Close(byte[] packetData)
        {
            Reset();

            CLOSE_CONNECT close = (CLOSE_CONNECT)ReadByte(packetData);
            switch (close)
            {
                case CLOSE_CONNECT.CC_OVERPOPULATION: StarGateManager.instance.OpenForcedWarnning(UIForcedWarnning.FORCED_TYPE.CC_OVERPOPULATION); break;
                case CLOSE_CONNECT.CC_KICK: StarGateManager.instance.OpenForcedWarnning(UIForcedWarnning.FORCED_TYPE.CC_KICK); break;
                default: Connector.Instance.Disconnect(); break;
            }
        }
        #endregion

        #region connect
        /// <summary>
        /// Sends the lobby connect packet when a lobby connection is made; the game-server callback
        /// below does the same with its own packet.
        /// </summary>
        public void OnConnectLobbyServer()
        {
            Network_Send.Instance.C2L_Connect_Packet();
        }
        public void OnConnectGameServer()
        {
            Network_Send.Instance.C2G_Connect_Packet();
        }
        /// <summary>
        /// Neither disconnect callback changes any client state.
        /// </summary>
        public void OnDisconnectLobbyServer()
        {
        }
        public void OnDisconnectGameServer()
        {
        }
        #endregion
    }
}
