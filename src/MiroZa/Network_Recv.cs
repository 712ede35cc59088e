/*
 * Decodes binary packets from the server and applies them to the account, player and object
 * managers. InitRecvProcs binds each protocol id to a handler on the Connector stored by Init, so
 * Init must run first. Most handlers call Reset and then pull fields through the Read helpers,
 * which all advance the shared _offset cursor, so fields must be read in exactly the order and
 * widths the server wrote them. Character-list, load and create handlers fill PlayerData and
 * ObjectData, consult game tables for models, speeds and skills, and announce results through
 * CommonUtil.SendMSG. Move and remove handlers only act on objects already registered under their
 * object id.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using SelsaLia;
using LantaRex;

namespace MiroZa
{
    public partial class Network_Recv
    {
        /// <summary>
        /// Connector that dispatches incoming packets to the handlers registered in InitRecvProcs;
        /// it stays null until Init runs, which is what IsValid reports.
        /// </summary>
        private Connector rNet;

        /// <summary>
        /// Read cursor into the current packet, shared by every Read helper and every handler; each
        /// handler that parses with the helpers sets it back to 0 through Reset before its first
        /// read.
        /// </summary>
        private int _offset;

        /// <summary>
        /// Scratch byte reused within one handler, first for a result code and then for a record
        /// count.
        /// </summary>
        private byte _retByte;

        /// <summary>
        /// Private, so callers reach the class only through Instance.
        /// </summary>
        private Network_Recv()
        {
        }

        /// <summary>
        /// Returns the static s_this field declared in another part of this partial class.
        /// </summary>
        public static Network_Recv Instance
        {
            get
            {
                return s_this;
            }
        }

        public bool IsValid
        {
            get
            {
                return null != rNet;
            }
        }

        /// <summary>
        /// Stores the connector; it must run before InitRecvProcs, which dereferences rNet.
        /// </summary>
        internal void Init(Connector connector)
        {
            rNet = connector;
        }

        /// <summary>
        /// Registers one handler per protocol id. The Connector invokes the bound method with the
        /// raw packet bytes, so each handler decodes its own layout.
        /// </summary>
        internal void InitRecvProcs()
        {
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_TEST_PACKET, new Connector.ProcessCommand(Test_Recv_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.L2C_CODE, new Connector.ProcessCommand(L2C_Code_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.L2C_R_ENTERLOBBY, new Connector.ProcessCommand(L2C_R_EnterLobby_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_CODE, new Connector.ProcessCommand(G2C_Code_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_R_LOGIN, new Connector.ProcessCommand(G2C_R_Login_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_MYPCINFO, new Connector.ProcessCommand(G2C_MyPcInfo_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_R_LOAD, new Connector.ProcessCommand(G2C_R_Load_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_CREATEPC, new Connector.ProcessCommand(G2C_R_CreatePc_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_REMOVEPC, new Connector.ProcessCommand(G2C_R_RemovePc_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_PCMOVE, new Connector.ProcessCommand(G2C_R_PcMove_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_SKILL, new Connector.ProcessCommand(G2C_R_Sp_Execute_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_R_CHAT, new Connector.ProcessCommand(G2C_R_Chat_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_CREATENPC, new Connector.ProcessCommand(G2C_R_CreateNpc_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_REMOVENPC, new Connector.ProcessCommand(G2C_R_RemoveNpc_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_NPCMOVE, new Connector.ProcessCommand(G2C_R_NpcMove_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_TARGET, new Connector.ProcessCommand(G2C_R_Target_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_ATTRIBUTE, new Connector.ProcessCommand(G2C_R_Attribute_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_GSTATE_OPTION, new Connector.ProcessCommand(G2C_R_Gstate_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_UPDATEATTR, new Connector.ProcessCommand(G2C_R_UpdateAttr_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_ITEM, new Connector.ProcessCommand(G2C_R_Item_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_ETC, new Connector.ProcessCommand(G2C_R_Etc_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_TELEPORT, new Connector.ProcessCommand(G2C_R_Teleport_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_QUEST, new Connector.ProcessCommand(G2C_R_Quest_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_PARTY, new Connector.ProcessCommand(G2C_R_Party_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_BUFF, new Connector.ProcessCommand(G2C_R_Buff_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_FRIEND, new Connector.ProcessCommand(G2C_R_Friend_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_MAIL, new Connector.ProcessCommand(G2C_R_Mail_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_CRAFT, new Connector.ProcessCommand(G2C_R_Item_Craft));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_GUARDIAN, new Connector.ProcessCommand(G2C_R_Guardian_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_SYSTEM_GUIDE, new Connector.ProcessCommand(G2C_R_System_Guide));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_ACHIEVEMENT, new Connector.ProcessCommand(G2C_R_Achievement));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_R_PING, new Connector.ProcessCommand(G2C_R_Ping));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_PING, new Connector.ProcessCommand(G2C_Ping));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_NOTICE, new Connector.ProcessCommand(G2C_Notice));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_PK, new Connector.ProcessCommand(G2C_Pk));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_CLOSE, new Connector.ProcessCommand(G2C_Close));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_ATTENDANCE, new Connector.ProcessCommand(G2C_ATTENDANCE_Packet));
            rNet.AssignRecvProc(G2C_PROTOCOL.G2C_MESSAGE, new Connector.ProcessCommand(G2C_R_SystemMessage_Packet));
        }

        /// <summary>
        /// Parses with ReadPacketHelper rather than the _offset helpers. Each format letter maps,
        /// in order, to one Data_ call: b byte, w 16-bit word, d 32-bit int, I 64-bit long, s
        /// string.
        /// </summary>
        public void Test_Recv_Packet(byte[] packetData)
        {
            ReadPacketHelper readPacker = new ReadPacketHelper(packetData, 0, "bwdIs", false);
            readPacker.Read();
            // Packets are read in the order given by format string
            byte testByte = readPacker.Data_b();
            ushort testWord = readPacker.Data_w();
            int testInt = readPacker.Data_d();
            long testLong = readPacker.Data_I();
            string testString = readPacker.Data_s();

            Console.WriteLine("G2C_TEST_PACKET byTestByte({0}), wTestWord({1}), nTestInt({2}), iTestInt64({3}), strTest({4})", testByte, testWord, testInt, testLong, testString);

            // Replies through the send side after logging the decoded values.
            Network_Send.Instance.Test_Send_Packet();
        }

        /// <summary>
        /// Every handler that uses the Read helpers calls this first; without it, reads would
        /// continue from where the previous packet stopped.
        /// </summary>
        private void Reset()
        {
            _offset = 0;
        }

        /// <summary>
        /// Each helper advances _offset first and then reads at the old position. For example, with
        /// _offset at 3, ReadInt32 moves it to 7 and decodes bytes 3 to 6. BitConverter uses the
        /// machine's byte order.
        /// </summary>
        private byte ReadByte(byte[] data)
        {
            _offset += 1;
            return data[_offset - 1];
        }

        private int ReadInt32(byte[] data)
        {
            _offset += 4;
            return System.BitConverter.ToInt32(data, _offset - 4);
        }

        private ushort ReadShort(byte[] data)
        {
            _offset += 2;
            return System.BitConverter.ToUInt16(data, _offset - 2);
        }

        private long ReadLong(byte[] data)
        {
            _offset += 8;
            return System.BitConverter.ToInt64(data, _offset - 8);
        }

        /// <summary>
        /// Reads a UTF-16 string that ends in a two-byte null. The scan counts bytes up to and
        /// including the terminator, the cursor skips all of them, and only the text before the
        /// terminator is decoded. Example: the bytes for "AB" plus a null are 6 bytes, so len is 6,
        /// _offset grows by 6, and 4 bytes decode to "AB". A packet holding only the terminator
        /// yields an empty string.
        /// </summary>
        private string ReadString(byte[] data)
        {
            int len = 0;
            char r = '0';

            for (int i = _offset; i < data.Length; i += 2)
            {
                r = BitConverter.ToChar(data, i);
                len += 2;
                if (r == '\0')
                    break;
            }

            _offset += len;
            return Encoding.Unicode.GetString(data, _offset - len, len - 2);
        }

        public void L2C_Code_Packet(byte[] packetData)
        {
            
        }

        /// <summary>
        /// Lobby entry reply. A zero result byte means success and is followed by userUID, authKey,
        /// a one-byte server count and that many server records.
        /// </summary>
        public void L2C_R_EnterLobby_Packet(byte[] packetData)
        {
            Reset();

            _retByte = ReadByte(packetData);
            ANSWER result = (ANSWER)_retByte;

            // Only the blocked-user result opens a warning here. Any other nonzero result falls
            // through to the early return below without further reads.
            switch (result)
            {
                case ANSWER.ANS_ERR_BLOCKEDUSER_AUTH:
                    StarGateManager.instance.OpenForcedWarnning(UIForcedWarnning.FORCED_TYPE.ANS_ERR_BLOCKEDUSER_AUTH);
                    break;
            }

            if (_retByte != 0)
            {
                return;
            }
            
            // Auth Success...
            AccountManager.instance.userUID = ReadInt32(packetData);
            AccountManager.instance.authKey = ReadInt32(packetData);
            
            // _retByte now holds the server count, so at most 255 servers can be listed.
            _retByte = ReadByte(packetData);
            AccountManager.instance.gameserverList.Clear();
            
            // sServerInfo is a struct, so each Add stores a copy and reusing one local across
            // iterations does not overwrite earlier entries.
            sServerInfo info;
            for (int i = 0; i < _retByte; ++i)
            {
                info.serverIdx = ReadInt32(packetData);
                // A server record is: 4-byte index, null-terminated name, 4-byte address, 4-byte
                // port, then two single bytes.
                info.svrName = ReadString(packetData);
                info.addr = ReadInt32(packetData);
                info.port = ReadInt32(packetData);
                info.bit = ReadByte(packetData);
                info.busyState = ReadByte(packetData);

                AccountManager.instance.gameserverList.Add(info);
            }

            // Reports the login to SingularSDK with the server-derived systemTime, which is set by
            // G2C_Code_Packet.
            SingularSDK.SetCustomUserId(AccountManager.instance.userUID.ToString());            
            SingularSDK.Event("Login", new object[4] {"TIME", StarGateManager.instance.systemTime.ToString("yyyy/MM/dd HH:mm:ss"), "ID", AccountManager.instance.userID });

            // Tells listeners the server list is ready, after gameserverList has been fully
            // rebuilt.
            CommonUtil.SendMSG("OnRecvServerList");
        }

        /// <summary>
        /// Reads a fixed header of byte, byte, long, int, int, byte; only the 64-bit serverTick
        /// affects client state.
        /// </summary>
        public void G2C_Code_Packet(byte[] packetData)
        {
            Reset();
            
            var loginResult = ReadByte(packetData);
            var time = ReadByte(packetData);
            var serverTick = ReadLong(packetData);
            var serverMS = ReadInt32(packetData);
            var gcGap = ReadInt32(packetData);
            var serverDayOfWeek = ReadByte(packetData);

            var tick = System.DateTime.Now.Ticks;

            // This debug output treats serverTick as DateTime ticks, while the code below treats
            // the same value as seconds.
            Debug.Log(new System.DateTime(serverTick).ToString());
            
            // Base is the Unix epoch at 09:00 rather than 00:00, so adding seconds gives a clock
            // nine hours ahead of UTC. Example: serverTick 86400 gives 1970-01-02 09:00:00.
            DateTime standardTime = new DateTime(1970, 1, 1,9,0,0);

            standardTime = standardTime.AddSeconds(serverTick);

            StarGateManager.instance.systemTime = standardTime;
            StarGateManager.instance.serverDay = (int) standardTime.DayOfWeek;
            
            // TimeGap ends up as server time minus local time in seconds. If the local clock reads
            // 10 seconds later than the server time, TimeGap is -10.
            TimeSpan dtSpan = (System.DateTime.Now - standardTime);
            
            StarGateManager.instance.TimeGap = -dtSpan.TotalSeconds;
        }

        public void G2C_R_Login_Packet(byte[] packetData)
        {
            Reset();
            
            var res = ReadInt32(packetData);
        }

        /// <summary>
        /// Character-slot list. After a byte flag, a long id and a one-byte count, each character
        /// record is read in order, with its equipped items nested inside.
        /// </summary>
        public void G2C_MyPcInfo_Packet(byte[] packetData)
        {
            Debug.Log("G2C_MyPcInfo_Packet");
            Reset();
            
            var flag = ReadByte(packetData);
            var uid = ReadLong(packetData);
            var pcCount = ReadByte(packetData);
            int itemCount = 0;

            // Clears previously known players so the slot list is rebuilt from this packet alone.
            ObjectManager.instance.RemovePlayerAll();
            
            // Tracks the greatest login time seen. Starting at -1 lets the first character with a
            // non-negative time win. Because the comparison is strict, the earlier character keeps
            // playerUID on a tie.
            var latestLoginTime = (long)-1;
            
            PlayerData data;
            for (int i = 0; i < pcCount; ++i)
            {
                data = new PlayerData();

                data.szName = ReadString(packetData);
                data.nPID = ReadInt32(packetData);
                data.nAdmin = ReadByte(packetData);
                data.charType.byRealm = ReadByte(packetData);
                data.charType.byRace = ReadByte(packetData);
                data.charType.byGander = ReadByte(packetData);
                data.charType.byClass = ReadByte(packetData);
                data.charType.byShape = ReadByte(packetData);
                data.nLevel = ReadByte(packetData);
                data.exp = ReadLong(packetData);
                data.curHP = ReadInt32(packetData);
                data.maxHP = ReadInt32(packetData);
                data.curMP = ReadInt32(packetData);
                data.maxMP = ReadInt32(packetData);
                data.nMapID = ReadByte(packetData);
                data.nLoginTime = ReadLong(packetData);
                data.combatPoint = ReadInt32(packetData);

                // A character whose name matches restartCharName shows the stored
                // restartCombatPoint instead of the value just read.
                if( data.szName == StarGateManager.instance.restartCharName )
                {
                    data.combatPoint = (int)StarGateManager.instance.restartCombatPoint;
                }

                if (latestLoginTime < data.nLoginTime)
                {
                    ObjectManager.instance.playerUID = data.nPID;
                    latestLoginTime = data.nLoginTime;
                }
                
                // Tutorial is read after the selection check, but its position in the byte stream
                // still follows combatPoint.
                data.Tutorial = ReadByte(packetData);

                // Item count is a single byte; each item is a 4-byte index followed by a 1-byte
                // enchant level, marked as inventory 0.
                itemCount = ReadByte(packetData);

                for (int j = 0; j < itemCount; ++j)
                {
                    ItemData item = new ItemData();
                    item.index = ReadInt32(packetData);
                    item.itemEnchat_Level = ReadByte(packetData);
                    item.inventory = 0;
                    
                    data.activeItemList.Add(item);
                }

                // Default attacks are not sent by the server. Every skill whose class_type matches
                // this character's class and whose _default equals 1 is added to normalAttackList.
                LantaRex.XML_Skill_Table skillTable = (LantaRex.XML_Skill_Table) TableManager.instance.GetTable<LantaRex.XML_Skill_Table>();
                
                for( int j = 0 ; j < skillTable.skill.Count ; j++ )
                {
                    if( skillTable.skill[j].class_type == data.charType.byClass && skillTable.skill[j]._default == 1 )
                    {
                        data.normalAttackList.Add(skillTable.skill[j].index);
                    }
                }


                data.isMyPlayer = true;


                ObjectManager.instance.AddPlayer(data.nPID, data);
            }

            // Fires once, after all slots have been added, and only then notifies the game pad if
            // it exists and starts the ping check.
            CommonUtil.SendMSG("OnRecvPlayerSlot");

            if( UIGamePad.instance != null )
            {
                UIGamePad.instance.OnRecvChangeGuardian();
            }

            StarGateManager.instance.StartClientPingCheck();
        }

        /// <summary>
        /// Character load. The wire order is object id, player id, map byte, then X, Z, Y and a
        /// 2-byte angle; setPos receives them as X, Y, Z.
        /// </summary>
        public void G2C_R_Load_Packet(byte[] packetData)
        {
            Reset();
            
            var OID = ReadInt32(packetData);
            var nPID = ReadInt32(packetData);
            var nMapID = ReadByte(packetData);
            
            var nX = ReadInt32(packetData);
            var nZ = ReadInt32(packetData);
            var nY = ReadInt32(packetData);
            var nAngle = ReadShort(packetData);
            
            // Expects the player with this id to exist already, as added by the slot list.
            var data = ObjectManager.instance.GetPlayer(nPID);
            
            data.nOID = OID;
            // Looks up the object of the currently selected playerData, whose nOID is still the
            // old one, before playerData is replaced below. The object found, or a new one, is
            // re-registered under the new OID.
            var objectData = ObjectManager.instance.GetObject(ObjectManager.instance.playerData.nOID);

            // The map id is accepted when it matches the current map or when no map is set yet
            // (0). Otherwise the map id is left unchanged and isReLoading is raised.
            if (StarGateManager.instance.currMapID == nMapID || StarGateManager.instance.currMapID == 0)
            {
                data.nMapID = nMapID;
            }
            else
            {
                StarGateManager.instance.isReLoading = true;
            }

            if (objectData == null)
                objectData = new ObjectData();

            if (objectData.status == null)
                objectData.status = new CharacterStatus();

            objectData.isNetworkObject = true;
            objectData.nOID = OID;
            objectData.nPID = nPID;

            objectData.orgPos.setPos(nX, nY, nZ);
            objectData.orgPos.setAngle(nAngle, null);
            ObjectManager.instance.AddObject(OID, objectData);

            ObjectManager.instance.playerData = data;
            objectData.playerData = data;
            
            ObjectManager.instance.playerUID = nPID;

            // Per-session state is reset here: rage, the item list, the system guide list and
            // achievement data, so that later packets repopulate them.
            data.rageCurrent = 0;

            ObjectManager.instance.playerData.itemList.Clear();
            
            ObjectManager.instance.SystemGuideList.Clear();

            MonoSingleton<ClientAchievementManager>.instance.DataClear();

            LantaRex.XML_Skill_Table skillTable = (LantaRex.XML_Skill_Table) TableManager.instance.GetTable<LantaRex.XML_Skill_Table>();
            LantaRex.XML_Skill skillData = null;
            LantaRex.XML_Level_Info level_info = null;

            // For each passive skill entry (skill index to level), only the first passive effect
            // of that level is scanned. Any a_target_count_inc attribute overwrites
            // target_count_inc, so the last match across all skills wins.
            foreach (var passiveSkill in data.PassiveSkillList)
            {
                skillData = skillTable.skill.Find( delegate( LantaRex.XML_Skill s)
                {
                    return s.index == passiveSkill.Key;
                });

                if (skillData != null)
                {
                    level_info = skillData.getLevelInfo(passiveSkill.Value);
                    
                    if (level_info != null && level_info.sk_passive_effect.Count > 0)
                    {
                        for (int i = 0; i < level_info.sk_passive_effect[0].se_passive.Count; ++i)
                        {
                            if (level_info.sk_passive_effect[0].se_passive[i].attr_type_1 == "a_target_count_inc")
                            {
                                data.target_count_inc = level_info.sk_passive_effect[0].se_passive[i].value_1;
                            }
                        }
                    }
                }
            }

            // The first character-table row matching both class and race supplies the height used
            // for damage UI placement.
            LantaRex.XML_Char_Table charTable = (LantaRex.XML_Char_Table) TableManager.instance.GetTable<LantaRex.XML_Char_Table>();

            for (int i = 0; i < charTable.character.Count; ++i)
            {
                if (charTable.character[i].class_type == data.charType.byClass && charTable.character[i].race == data.charType.byRace)
                {
                    objectData.objHeight = charTable.character[i].dmguiheight;
                    break;
                }
            }
            
            // Loads locally stored settings and potion usage once the player object is in place,
            // then reports the character login.
            StarGateManager.LoadCounterAttack();
            StarGateManager.instance.LoadUsedPotion();
            StarGateManager.LoadShowTargetUI();
            SingularSDK.Event("CharLogin", new object[]{"TIME",StarGateManager.instance.systemTime.ToString("yyyy/MM/dd HH:mm:ss"), "PID", nPID});
        }
        
        /// <summary>
        /// Another player entering view. The whole packet is ignored while the local player's
        /// current map sub type is mst_quest.
        /// </summary>
        public void G2C_R_CreatePc_Packet(byte[] packetData)
        {
            if ( ObjectManager.instance.playerData != null && ObjectManager.instance.playerData.currentMapSubType.CompareTo("mst_quest") == 0 )
            {
                return;
            }

            Reset();
            
            PlayerData data = new PlayerData();

            var OID = ReadInt32(packetData);
            var nPID = ReadInt32(packetData);

            data.nPID = nPID;
            data.szName = ReadString(packetData);
            var szPlayerName = data.szName;
            // The five character-type bytes are read in the same order as in the slot list: realm,
            // race, gender, class, shape.
            data.charType.byRealm = ReadByte(packetData);
            data.charType.byRace = ReadByte(packetData);
            data.charType.byGander = ReadByte(packetData);
            data.charType.byClass = ReadByte(packetData);
            data.charType.byShape = ReadByte(packetData);

            // The player is registered and announced before its object exists; listeners of
            // OnRecvAddPlayer receive only the player id.
            ObjectManager.instance.AddPlayer(nPID, data);
            
            CommonUtil.SendMSG("OnRecvAddPlayer", data.nPID);

            var objectData = new ObjectData();

            objectData.isNetworkObject = true;
            
            data.objectData = objectData;
            data.nOID = OID;
            objectData.status = new CharacterStatus();
            objectData.nOID = OID;
            objectData.nPID = nPID;
            objectData.status.level = ReadByte(packetData);

            // Dereferences playerData, so this path expects the local player to be loaded.
            objectData.isPlayerFriendMember = ObjectManager.instance.playerData.CheckMyFriend(nPID);
            objectData.isMonster = false;
            objectData.isBossMonster = false;
            
            // Horizontal coordinates map to world units at a 0.1 scale. A raycast from height
            // 1000, down 2000 units against the BackGround layer, replaces Y with the ground
            // height times 100. Example: X 1234 and Z 500 cast at (123.4, 1000, 50.0); a hit at
            // height 5.25 gives nY 525. Without a hit, the server Y is kept.
            var nX = ReadInt32(packetData);
            var nZ = ReadInt32(packetData);
            var nY = ReadInt32(packetData);

            RaycastHit raycastHit;

            if(Physics.Raycast(new Ray(){direction = Vector3.down, origin = new Vector3(nX * 0.1f, 1000.0f, nZ * 0.1f)}, out raycastHit, 2000.0f, LayerMask.GetMask("BackGround")))
            {
                nY = (int)(raycastHit.point.y * 100.0f);
            }
                
            // This 2-byte value, named nGuardianIndex here, is what setAngle receives.
            var nGuardianIndex = ReadShort(packetData);

            objectData.orgPos.setPos(nX, nY, nZ);
            objectData.orgPos.setAngle(nGuardianIndex, null);
            objectData.szName = szPlayerName;

            ObjectManager.instance.AddObject(OID, objectData);

            var nHP = ReadInt32(packetData);
            var nMaxHp = ReadInt32(packetData);
            var nMoveSpeed = ReadShort(packetData);
            var nAttackSpeed = ReadShort(packetData);
            
            objectData.status.max_hp = nMaxHp;
            objectData.status.cur_hp = nHP;
            objectData.status.attack_speed = nAttackSpeed;
            objectData.status.move_speed = nMoveSpeed;

            long gState = ReadLong(packetData);
            
            objectData.GState = gState; //경계상태... 이런 정보는 꼭 최초에 받아야 한다, 그렇지않으면 move 보다 G_State 패킷이 먼저 와버리면... 이펙트가 뜨게 됨

            // Bit 0 of the state word sets the dead flag. The remaining bits are kept in GState
            // untouched.
            if ( (gState & 1L) == 0 )
            {
                objectData.state._isDead = false;
            }
            else
            {
                objectData.state._isDead = true;
            }
            
            // Equipped items use the same 4-byte index plus 1-byte enchant layout as the slot
            // list.
            var byItemCount = ReadByte(packetData);
            ItemData item;
            
            for (var i = 0; i < byItemCount; ++i)
            {
                item = new ItemData();
                item.index = ReadInt32(packetData);
                item.itemEnchat_Level = ReadByte(packetData);
                item.inventory = 0;
                    
                data.activeItemList.Add(item);
            }

            string path = string.Empty;

            // The first row matching class and race gives the model path and height. If none
            // matches, path stays empty and neither MakeGameObject nor a real body load runs.
            LantaRex.XML_Char_Table charTable = (LantaRex.XML_Char_Table) TableManager.instance.GetTable<LantaRex.XML_Char_Table>();

            for (int i = 0; i < charTable.character.Count; ++i)
            {
                if (charTable.character[i].class_type == data.charType.byClass && charTable.character[i].race == data.charType.byRace)
                {
                    path = charTable.character[i].path;
                    objectData.objHeight = charTable.character[i].dmguiheight;
                    break;
                }
            }

            // Run and walk speed both come from the class base move speed; the server move speed
            // is stored separately in status.
            LantaRex.XML_ClassDataTable classDataTable = (LantaRex.XML_ClassDataTable) TableManager.instance.GetTable<LantaRex.XML_ClassDataTable>();

            objectData.runSpeed = classDataTable.getMoveSpeed_Base(data.charType.byClass);
            objectData.walkSpeed = objectData.runSpeed;

            if (!string.IsNullOrEmpty(path))
            {
                objectData.MakeGameObject();
            }

            // Buffs are buffered in three parallel lists because guardian data follows them on the
            // wire, and AddBuff is called only after setGuardian_Index has been given that
            // guardian index.
            var byBuffCount = ReadByte(packetData);
            List<int> buffIndexList = new List<int>();
            List<int> buffDurationList = new List<int>();
            List<byte> buffOptionList = new List<byte>();

            for (byte i = 0; i < byBuffCount; ++i)
            {
                buffIndexList.Add(ReadInt32(packetData));
                buffDurationList.Add(ReadInt32(packetData));
                buffOptionList.Add(ReadByte(packetData));
            }

            var guardianIndex = ReadInt32(packetData);
            data.guardian_level = ReadInt32(packetData);
            data.pkp_grade = ReadByte(packetData);

            objectData.status.cur_mp = ReadInt32(packetData);
            objectData.status.max_mp = ReadInt32(packetData);

            data.setGuardian_Index(guardianIndex);

            for (byte i = 0; i < byBuffCount; ++i)
            {
                objectData.AddBuff(buffIndexList[i], buffDurationList[i], buffOptionList[i]);
            }
            
            // After the buffs are applied, the setter is called with 0, then the real index is
            // written straight to guardian_Index.
            data.setGuardian_Index(0);
            data.guardian_Index = guardianIndex;
            
            // When bit 0 of buff_state is clear, the body model is built now; otherwise only its
            // path is stored in bodyFilePath.
            if ( (objectData.buff_state & 1) == 0 )
            {
                objectData.MakeBody(path);
            }
            else
            {
                objectData.bodyFilePath = path;
            }
        }
        
        /// <summary>
        /// NPC, monster or object entering view. An object already known under this OID is
        /// repositioned and shown again, without a raycast or table lookup. Otherwise a new object
        /// is built from the NPC table.
        /// </summary>
        public void G2C_R_CreateNpc_Packet(byte[] packetData)
        {
            Reset();
            
            var OID = ReadInt32(packetData);
            var charID = ReadInt32(packetData);
            // Read only to advance the cursor past this 4-byte field.
            var reserved = ReadInt32(packetData);
            var nX = ReadInt32(packetData);
            var nZ = ReadInt32(packetData);
            var nY = ReadInt32(packetData);
            var nGuardianIndex = ReadShort(packetData);
            
            ObjectData objectData = null;
            objectData = ObjectManager.instance.GetObject(OID);
            
            if (objectData == null)
            {
                objectData = new ObjectData();

                objectData.isNetworkObject = true;
                objectData.status = new CharacterStatus();
                
                objectData.nOID = OID;
                
                objectData.charID = charID;
                // Placeholder name, replaced by the table's name_index when a matching NPC row
                // exists.
                objectData.szName = "NPC";
                
                RaycastHit raycastHit;

                // Same ground snap as for players: X and Z scaled by 0.1 for the cast, and the hit
                // height stored times 100.
                if(Physics.Raycast(new Ray(){direction = Vector3.down, origin = new Vector3(nX * 0.1f, 1000.0f, nZ * 0.1f)}, out raycastHit, 2000.0f, LayerMask.GetMask("BackGround")))
                {
                    nY = (int)(raycastHit.point.y * 100.0f);
                }
                
                objectData.orgPos.setPos(nX, nY, nZ);
                objectData.orgPos.setAngle(nGuardianIndex, null);
                ObjectManager.instance.AddObject(OID, objectData);
            
                string path = string.Empty;

                LantaRex.XML_Npc_Table npcTable = (LantaRex.XML_Npc_Table) TableManager.instance.GetTable<LantaRex.XML_Npc_Table>();

                // Table values are scaled on load. Walk and run speeds are multiplied by 0.1, so
                // 35 becomes 3.5. Scale is a percentage, so 120 gives a uniform 1.2.
                for (int i = 0; i < npcTable.npc.Count; ++i)
                {
                    if (npcTable.npc[i].index == charID)
                    {
                        path = npcTable.npc[i].path;

                        objectData.walkSpeed = npcTable.npc[i].move_speed_base_walk * 0.1f;
                        objectData.runSpeed = npcTable.npc[i].move_speed_base_run * 0.1f;

                        objectData.objHeight = npcTable.npc[i].dmguiheight;

                        objectData.szName = npcTable.npc[i].name_index;

                        objectData.status.level = npcTable.npc[i].level;
                        objectData.status.accuracy = npcTable.npc[i].accuracy;
                        
                        var scaledValue = npcTable.npc[i].scale * 0.01f;

                        objectData.orgPos.scale = new Vector3(scaledValue, scaledValue, scaledValue);

                        // A boss value of 2 marks a boss, and the raw value is kept in
                        // MonsterType. The hclass text then chooses exactly one of isNPC, isObject
                        // or isMonster, with monster as the fallback for any other value.
                        if (npcTable.npc[i].boss == 2)
                        {
                            objectData.isBossMonster = true;
                        }
                        else
                        {
                            objectData.isBossMonster = false;
                        }

                        /*** 보스, 몬스터, NPC, Object구분  ***/
                        objectData.MonsterType = npcTable.npc[i].boss;
                        /*********************************/

                        if (npcTable.npc[i].hclass == "npc")
                        {
                            objectData.isNPC = true;
                        }
                        else if (npcTable.npc[i].hclass == "object")
                        {
                            objectData.isObject = true;
                        }
                        else
                        {
                            objectData.isMonster = true;
                        }
                    
                        break;
                    }
                }

                // The model is created only when a table row supplied a path. An unknown charID
                // leaves a data-only object named NPC.
                if (!string.IsNullOrEmpty(path))
                {
                    objectData.MakeGameObject(path, null);
                }
            }
            else
            {
                objectData.orgPos.setPos(nX, nY, nZ);
                objectData.orgPos.setAngle(nGuardianIndex, null);

                ObjectManager.instance.ShowObject(OID);
            }

            // From here on, the layout is shared by both the new and the reused branches, so these
            // reads run in either case.
            var nHP = ReadInt32(packetData);
            var nMaxHp = ReadInt32(packetData);
            var nMoveSpeed = ReadShort(packetData);
            var nAttackSpeed = ReadShort(packetData);
            
            objectData.status.max_hp = nMaxHp;
            objectData.status.cur_hp = nHP;
            objectData.status.move_speed = nMoveSpeed;
            objectData.status.attack_speed = nAttackSpeed;

            long gState = ReadLong(packetData);

            objectData.GState = gState; //경계상태... 이런 정보는 꼭 최초에 받아야 한다, 그렇지않으면 move 보다 G_State 패킷이 먼저 와버리면... 이펙트가 뜨게 됨

            if ( (gState & 1L) == 0 )
            {
                objectData.state._isDead = false;
            }
            else
            {
                objectData.state._isDead = true;
            }
            
            // Two count bytes surround ownerID. Only the second one, read after ownerID, drives
            // the buff loop.
            var byBuffCount = ReadByte(packetData);
            objectData.ownerID = ReadInt32(packetData);

            int buffCount = ReadByte(packetData);
            
            // Each buff is a 4-byte index, a 4-byte duration and a 1-byte option, applied
            // immediately.
            for (byte i = 0; i < buffCount; ++i)
            {
                int buffIndex = ReadInt32(packetData);
                int buffDuration = ReadInt32(packetData);
                byte buffOption = ReadByte(packetData);
                objectData.AddBuff(buffIndex, buffDuration, buffOption);
            }
        }
        
        /// <summary>
        /// Players leaving view are removed from the object manager outright.
        /// </summary>
        public void G2C_R_RemovePc_Packet(byte[] packetData)
        {
            Reset();
            
            int objID = ReadInt32(packetData);
            
            ObjectManager.instance.RemoveObject(objID);
        }

        /// <summary>
        /// NPCs are only hidden, which lets a later create packet with the same OID take the reuse
        /// branch and show the object again.
        /// </summary>
        public void G2C_R_RemoveNpc_Packet(byte[] packetData)
        {
            Reset();
            
            int OID = ReadInt32(packetData);
    
            ObjectManager.instance.HideObject(OID);
        }
        
        /// <summary>
        /// Movement of a player object. Packets for unknown OIDs are dropped without reading
        /// further. Players always move at runSpeed, and the full flag is passed on as MOVE_FLAG.
        /// </summary>
        public void G2C_R_PcMove_Packet(byte[] packetData)
        {
            Reset();
            
            var OID = ReadInt32(packetData);
            ushort moveFlag = ReadShort(packetData);
            var nX = ReadInt32(packetData);
            var nZ = ReadInt32(packetData);
            var nY = ReadInt32(packetData);

            var nAngle = ReadShort(packetData);
            
            var data = ObjectManager.instance.GetObject(OID);

            if (data != null)
            {
                if( data.isBossMonster)
                {
                    Debug.Log("BossMove");
                }

                data.orgPos.nextPos(data, nX, nY, nZ, nAngle, data.runSpeed,(MOVE_FLAG)moveFlag);
            }
        }

        /// <summary>
        /// The low byte of moveFlag selects the speed: 1 uses walkSpeed and 0 uses runSpeed. Any
        /// other low byte leaves the object unmoved. Example: 0x0101 has low byte 1, so it walks,
        /// while the full 0x0101 is still passed as MOVE_FLAG.
        /// </summary>
        public void G2C_R_NpcMove_Packet(byte[] packetData)
        {
            Reset();
            
            int OID = ReadInt32(packetData);
            ushort moveFlag = ReadShort(packetData);
            int nX = ReadInt32(packetData);
            int nZ = ReadInt32(packetData);
            int nY = ReadInt32(packetData);
            ushort nAngle = ReadShort(packetData);

            ObjectData data = ObjectManager.instance.GetObject(OID);

            if (data != null)
            {
                if ((moveFlag & 0xFF) == 1)
                {
                    data.orgPos.nextPos(data, nX, nZ, nY, nAngle, data.walkSpeed, (MOVE_FLAG)moveFlag);
                }
                else if ((moveFlag & 0xFF) == 0)
                {
                    data.orgPos.nextPos(data, nX, nZ, nY, nAngle, data.runSpeed, (MOVE_FLAG)moveFlag);
                }
            }    
        }        
    }
}
