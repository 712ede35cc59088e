/*
 * Stores received chat lines in one list and routes each new line to the open chat window, the
 * bottom chat bar or the trade window. RecvChat adds markup, filters and records each line, and
 * Counting limits how many lines of each type are kept. ChangeTab and RebuildBottomChat rebuild a
 * view by replaying that list from the newest line backward, using currChatType and
 * currChatOptionList. ClickLabel reacts to the name and item links embedded in the stored text.
 * Timed Invoke calls and a coroutine throttle sending and repeated system messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using MiroZa;
using LantaRex;


public class ChatManager : MonoSingleton<ChatManager>
{
    /// <summary>
    /// System string indices of the messages that SendSystemMsg and WarnningSystemMsg show, named
    /// by their number.
    /// </summary>
    public static class MSG_ID
    {
        public const int MSG_5203 = 5203;
        public const int MSG_20032 = 20032;
        public const int MSG_20043 = 20043;
        public const int MSG_20044 = 20044;
        public const int MSG_20045 = 20045;
        public const int MSG_20063 = 20063;
        public const int MSG_20065 = 20065;
        public const int MSG_20066 = 20066;
    }

    public class ChatData
    {
        public byte type;
        public int PID;
        public string name;       //sender
        public string msg;
    }

    /// <summary>
    /// Returns the live history list itself, so changes made by callers show up in every later
    /// replay.
    /// </summary>
    public List<ChatData> geChatList { get { return chatList; } }
    private List<ChatData> chatList = new List<global::ChatManager.ChatData>();

    /// <summary>
    /// Init sets this to 100. Counting compares each type's count against it.
    /// </summary>
    public int nHistorynum { get; set; } // 대화록을 각 탭별로 100개까지만보여줌

    /// <summary>
    /// Indexed by the chat type byte and sized CT_MAX, so a type byte of CT_MAX or more is out of
    /// range here. It holds how many lines of each type the history counts.
    /// </summary>
    private int[] nCountArray = new int[((int)CHAT_TYPE.CT_MAX)];

    /// <summary>
    /// The selected tab. CT_TOTAL shows every type.
    /// </summary>
    public byte currChatType { get; set; }

    public VelveVio.BaseMember WisperTarget; // 귓속말 대상 멤버 정보

    /// <summary>
    /// Extra types shown beside the current tab. ChangeTab copies them from the matching tab's
    /// OptionList.
    /// </summary>
    public List<byte> currChatOptionList = new List<byte>();

    /// <summary>
    /// Every type ever received is added here before any filtering, cheat lines included. Nothing
    /// in this class removes entries.
    /// </summary>
    public List<byte> NewChatType = new List<byte>();

    /// <summary>
    /// Update lowers this by the frame time each frame and stops at zero.
    /// </summary>
    public float allCahtCooltime;

    /// <summary>
    /// ChatTermCount lowers ChatCurrCount by one, chatDelayTerm seconds after each
    /// ChatDelayCounting call. Init sets the limit to 3.
    /// </summary>
    public int ChatLimitNum { get; set; }
    public int ChatCurrCount { get; set; }

    /// <summary>
    /// True means sending is allowed. ChatDelay clears it and ChatDelayClear sets it again.
    /// </summary>
    public bool isSending { get; set; }
    public float chatDelayTerm { get; set; }
    public float chatDelayTime { get; set; }    

    public bool isWarning { get; set; }

    /// <summary>
    /// DontDestroyOnLoad keeps the manager, and so the chat history, alive across scene loads.
    /// </summary>
    public override void Init()
    {
        currChatType = (byte)CHAT_TYPE.CT_TOTAL;
        Array.Clear(nCountArray, 0, nCountArray.Length);
        nHistorynum = 100;
        isSending = true;
        ChatCurrCount = 0;
        ChatLimitNum = 3;
        chatDelayTerm = 5f;
        chatDelayTime = 10f;
        isWarning = false;

        GameObject.DontDestroyOnLoad(gameObject);
    }

    public void RecvChat(byte type, string name, string msg, bool isClientMsg = false)
    {
        // The suffix is added before any checks, so every stored line ends with it. It also
        // becomes an extra space-separated token in the splits below.
        msg += " [-]";

        if (!NewChatType.Contains(type))
            NewChatType.Add(type);

        if (type == (byte)CHAT_TYPE.CT_CHEAT)
            return;
        else if (type == (byte)CHAT_TYPE.CT_GUILD && msg.Contains("RAID_KILL"))
        {
            // For example, "RAID_KILL 1001 55 [-]" splits into RAID_KILL, 1001, 55 and [-]. Token
            // 1 is read as the monster index and token 2 as the killer's object id.
            string[] prefixMsgs = msg.Split(' ');
            if(prefixMsgs.Length >= 3)
            {
                int mobIndex = 0;
                if (int.TryParse(prefixMsgs[1], out mobIndex))
                {
                    // If the monster index fails to parse, mobIndex stays 0, and that 0 still
                    // reaches killMonster below.
                    if (RaidDungeon.instance != null)
                        RaidDungeon.instance.MonsterDead(mobIndex);
                }

                int killerID = 0;
                if (int.TryParse(prefixMsgs[2], out killerID))
                {
                    // The quest kill is credited only when the killer is another object this
                    // client currently knows. The player's own object id is skipped here.
                    if (ObjectManager.instance.playerObject.nOID != killerID)
                    {
                        if (ObjectManager.instance.GetObject(killerID) != null)
                            QuestManager.instance.killMonster(mobIndex);
                    }
                }

            }
            // Raid kill notices are never stored or counted in the history.
            return;
        }

        global::ChatManager.ChatData chatData = new global::ChatManager.ChatData();         
        chatData.type = type;
        chatData.name = name;
        chatData.msg = msg;

        // Counting runs before the line is added. At the cap it drops the oldest line of this
        // type, so each type keeps at most nHistorynum lines.
        Counting(type);


        if (isClientMsg)
        {

        }
        else
        {
            if (chatData.type == (byte)CHAT_TYPE.CT_SYSTEM)
            {
                // The system prefix is added only once, so text that already contains it is not
                // wrapped again.
                if (!chatData.msg.Contains("[System]"))
                    chatData.msg = "[ffffff][System] " + chatData.msg + "[-]";
            }
            else if (chatData.type == (byte)CHAT_TYPE.CT_WISPER)
            {
                if(OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.WHISPEROPTION) == (int)OptionManager.WISPER_OPTION.REJECT)
                {
                    return;
                }
                // The first token is the other party's name, and strMsg is the rest with its
                // leading space. For example, "Bob hi [-]" gives the name "Bob" and the text " hi
                // [-]".
                char sp = ' ';
                string[] nameChat = msg.Split(sp);
                string strMsg = msg.Substring(nameChat[0].Length, msg.Length - nameChat[0].Length);
                // A whisper whose sender is the local player is the echo of an outgoing whisper,
                // so it is shown as To. with the recipient as the link. Otherwise it is shown as
                // From. with the sender. Both use the NAME: link that ClickLabel splits on ':'.
                if (chatData.name == ObjectManager.instance.playerData.szName)
                {
                    chatData.msg = "[1DDB16][To.][url=NAME:" + nameChat[0] + "]" + 
                        nameChat[0] + "[/url]: " + strMsg + "[-]";
                    
                    if (UITrade.instance != null)
                    {
                        UITrade.instance.OnRecvChat(chatData.msg, false, true);
                    }
                    
                }
                else
                {
                    chatData.msg = "[1DDB16][From.][url=NAME:" + chatData.name + "]" +
                     chatData.name + "[/url]: " + strMsg + "[-]";

                    if (UIChat.instance == null)
                    {
                        UIBottomChat.instance.NewMsg();
                    }
                    // Incoming whispers reach the trade window only when they come from the
                    // current trade partner.
                    if(UITrade.instance != null && TradeManager.instance.tradeTarget != null)
                    {
                        if(TradeManager.instance.tradeTarget.playerData.szName == chatData.name)
                        {
                            UITrade.instance.OnRecvChat(chatData.msg, false, true);
                        }
                    }
                }

                // 탭 창 새로운 메시지 아이콘 표시
                if (UIChat.instance == null)
                {
                    UIGame.instance.OnRecvNewInfo("Chat", true, true);
                }
                else
                {
                    // With the chat window open, only a tab that is not current gets the
                    // new-message icon. chatTabArray is indexed by the type byte.
                    if (currChatType != type)
                    {
                        UIChat.instance.chatTabArray[type].OnNewIcon();
                    }
                }
            }
        }

        // Lines are appended in arrival order, so the newest is last. ChangeTab and
        // RebuildBottomChat rely on this when they walk the list backward.
        chatList.Add(chatData);

        if (currChatType == (byte)(CHAT_TYPE.CT_TOTAL))
        {
            if (UIChat.instance)
            {
                UIChat.instance.OnRecvChat(chatData.msg, false, true);
            }
            else
            {
                UIBottomChat.instance.OnRecvChat(chatData.msg, false, true);
            }
        }
        else if (currChatType == chatData.type)
        {
            if (UIChat.instance)
            {
                UIChat.instance.OnRecvChat(chatData.msg, false, true);
            }
            else
            {
                UIBottomChat.instance.OnRecvChat(chatData.msg, false, true);
                // While the guild tab is current and the window is closed, a guild line also
                // raises the bottom bar's new-message mark.
                if (currChatType == (byte)(MiroZa.CHAT_TYPE.CT_GUILD))
                    UIBottomChat.instance.NewMsg();
            }
        }            

        // A line whose type is in the option list is also shown, even when it does not match the
        // current tab.
        for (int i = 0; i < currChatOptionList.Count; i++)
        {
            if (currChatOptionList[i] == chatData.type)
            {
                if (UIChat.instance)
                {
                    UIChat.instance.OnRecvChat(chatData.msg, false, true);
                }
                else
                {
                    UIBottomChat.instance.OnRecvChat(chatData.msg, false, true);
                    if (currChatType == (byte)(MiroZa.CHAT_TYPE.CT_GUILD))
                        UIBottomChat.instance.NewMsg();
                }
            }
        }
    }       

    
    /// <summary>
    /// Sends the type and text as given. It returns true even when Network_Send.Instance is null
    /// and nothing is sent.
    /// </summary>
    public bool SendChat(byte type, string msg, int targetID = 0)
    {
        string _msg = msg;

        switch ((CHAT_TYPE)type)
        {
            case CHAT_TYPE.CT_WISPER:
                // targetID 에 대한 정보 이 함수로 날아오기 전에 준비
                break;
            case CHAT_TYPE.CT_CHEAT:
                _msg = msg;
                break;
        }

        if (Network_Send.Instance != null)
            Network_Send.Instance.C2G_CHAT_Packet(type, _msg);

        return true;
    }


    /// <summary>
    /// Gives an empty string for channel and whisper lines. Other lines are wrapped in the same
    /// color tags that system text uses.
    /// </summary>
    private string ArrnageMsg(ChatManager.ChatData Inputdata)
    {
        global::ChatManager.ChatData cdatadata = Inputdata;

        string strmsg = cdatadata.msg;
        StringBuilder msg = new StringBuilder();

        switch ((MiroZa.CHAT_TYPE)cdatadata.type)
        {
            case MiroZa.CHAT_TYPE.CT_CHANNEL:
            case MiroZa.CHAT_TYPE.CT_WISPER:
                {
                }
                break;

            default:
                {
                    msg.AppendFormat("[ffffff]{0}[-]", strmsg);
                }
                break;
        }

        return msg.ToString();
    }

    /// <summary>
    /// Cheat lines are never counted, just as RecvChat never stores them.
    /// </summary>
    private void Counting(byte type)
    {
        if (type == (byte)MiroZa.CHAT_TYPE.CT_CHEAT)
            return;

        int currCount = nCountArray[type];

        if (currCount < nHistorynum)
        {
            currCount++;
            nCountArray[type] = currCount;
        }
        else
        {
            // Removes the first matching line, which is the oldest of that type, and leaves the
            // count at the cap. For example, with nHistorynum 100, the 101st whisper removes the
            // earliest stored whisper.
            for(int i = 0; i < chatList.Count; i++)
            {
                if(type == chatList[i].type)
                {
                    chatList.RemoveAt(i);
                    break;
                }
            }
        }        
    }
    
    /// <summary>
    /// Rebuilds the open chat window from history, newest first. Every replayed line passes true as
    /// the second argument, and the third argument is false for all but the last line, which is
    /// index 0 or the line that reaches paragraphHistory.
    /// </summary>
    public void ChangeTab(byte type, bool isResetOption = true)
    {
        if(UIChat.instance == null)
        {
            return;
        }

        UIChat.instance.textList.Clear();
        
        // 전체 탭을 루트로 한 옵션 리스트 복사
        if (isResetOption)
        {
            currChatOptionList.Clear();
            // The tab is found by its GameObject name, which must equal currChatType as a decimal
            // string, so a value of 3 looks up the tab named "3". The type argument is not used
            // for this lookup.
            currChatOptionList = new List<byte>(UIChat.instance.chatTabArray.Find(s => s.gameObject.name == currChatType.ToString()).OptionList);  
        }

        int nCount = 0;

        if(chatList.Count != 0)
        {
            if(type == (byte)CHAT_TYPE.CT_TOTAL)
            {
                for (int i = chatList.Count - 1; i >= 0; i--)
                {
                    // In this branch the count is checked before it is increased. The line that
                    // arrives when nCount equals paragraphHistory is emitted as the final one, and
                    // the loop stops.
                    if(nCount >= UIChat.instance.textList.paragraphHistory)
                    {
                        UIChat.instance.OnRecvChat(chatList[i].msg, true, true);
                        break;
                    }

                    if(i > 0)
                    {
                        UIChat.instance.OnRecvChat(chatList[i].msg, true, false);
                    }
                    else
                    {
                        UIChat.instance.OnRecvChat(chatList[i].msg, true, true);
                    }

                    nCount++;
                }
            }
            else
            {
                for (int i = chatList.Count - 1; i >= 0; i--)
                {                    
                    if (type == chatList[i].type)
                    {
                        nCount++;
                        if (nCount >= UIChat.instance.textList.paragraphHistory)
                        {
                            UIChat.instance.OnRecvChat(chatList[i].msg, true, true);
                            return;
                        }

                        if (i > 0)
                        {
                            UIChat.instance.OnRecvChat(chatList[i].msg, true, false);
                        }
                        else
                        {                            
                            UIChat.instance.OnRecvChat(chatList[i].msg, true, true);
                        }
                    }

                    // Lines whose type is in the option list are replayed too and count toward the
                    // same paragraphHistory limit.
                    for(int j = 0; j < currChatOptionList.Count; j++)
                    {
                        if(chatList[i].type == currChatOptionList[j])
                        {
                            nCount++;
                            if (nCount >= UIChat.instance.textList.paragraphHistory)
                            {
                                UIChat.instance.OnRecvChat(chatList[i].msg, true, true);
                                return;
                            }

                            if (i > 0)
                            {
                                UIChat.instance.OnRecvChat(chatList[i].msg, true, false);
                            }
                            else
                            {
                                UIChat.instance.OnRecvChat(chatList[i].msg, true, true);
                            }
                        }
                    }
                }

                // The last line emitted by the loop may have carried false as its third argument,
                // so an empty line with the final flag closes the replay.
                UIChat.instance.OnRecvChat(string.Empty, true, true);
            }
        }
    }

    /// <summary>
    /// Runs the same newest-first replay for the bottom chat bar, filtered by currChatType instead
    /// of an argument. Here the count is increased first, so at most paragraphHistory lines are
    /// emitted.
    /// </summary>
    public void RebuildBottomChat()
    {
        if (UIBottomChat.instance == null)
            return;

        if (UIBottomChat.instance.textList != null)
            UIBottomChat.instance.textList.Clear();

        int nCount = 0;

        if (chatList.Count != 0)
        {
            if (currChatType == (byte)CHAT_TYPE.CT_TOTAL)
            {
                for (int i = chatList.Count - 1; i >= 0; i--)
                {
                    nCount++;
                    if (nCount >= UIBottomChat.instance.textList.paragraphHistory)
                    {
                        UIBottomChat.instance.OnRecvChat(chatList[i].msg, true, true);
                        break;
                    }

                    if (i > 0)
                    {
                        UIBottomChat.instance.OnRecvChat(chatList[i].msg, true, false);                      
                    }
                    else
                    {
                        UIBottomChat.instance.OnRecvChat(chatList[i].msg, true, true);
                    }
                }
            }
            else
            {
                for (int i = chatList.Count - 1; i >= 0; i--)
                {
                    if (currChatType == chatList[i].type)
                    {
                        nCount++;
                        if (nCount >= UIBottomChat.instance.textList.paragraphHistory)
                        {
                            UIBottomChat.instance.OnRecvChat(chatList[i].msg, true, true);
                            return;
                        }

                        if (i > 0)
                        {
                            UIBottomChat.instance.OnRecvChat(chatList[i].msg, true, false);
                        }
                        else
                        {
                            UIBottomChat.instance.OnRecvChat(chatList[i].msg, true, true);
                        }
                    }

                    for (int j = 0; j < currChatOptionList.Count; j++)
                    {
                        if (chatList[i].type == currChatOptionList[j])
                        {
                            nCount++;
                            if (nCount >= UIBottomChat.instance.textList.paragraphHistory)
                            {
                                UIBottomChat.instance.OnRecvChat(chatList[i].msg, true, true);
                                return;
                            }

                            if (i > 0)
                            {
                                UIBottomChat.instance.OnRecvChat(chatList[i].msg, true, false);
                            }
                            else
                            {
                                UIBottomChat.instance.OnRecvChat(chatList[i].msg, true, true);
                            }
                        }
                    }
                }

                UIBottomChat.instance.OnRecvChat(string.Empty, true, true);
            }
        }
    }

    /// <summary>
    /// Reads the link under the last UI camera hit. Links have the forms NAME:name,
    /// itemIndex:number and itemUID:number, and the text after the first ':' is used as the value.
    /// </summary>
    public void ClickLabel(UILabel lbl)
    {
        if (lbl != null)
        {
            string url = lbl.GetUrlAtPosition(UICamera.lastHit.point);

            if (!String.IsNullOrEmpty(url))
            {
                if (url.Contains("NAME:"))
                {
                    string[] name = url.Split(':');

                    if(UIChat.instance != null)
                    {
                        UIChat.instance.ClickTab(((byte)(MiroZa.CHAT_TYPE.CT_WISPER)).ToString());

                        // The whisper target is built only from the clicked name and marked as
                        // connected, with no other member data.
                        VelveVio.BaseMember bm = new VelveVio.BaseMember();
                        bm.Name = name[1];
                        bm.isConnect = true;

                        UIChat.instance.SetWisperTarget(bm);
                    }
                    else
                    {
                        // With the chat window closed, the chat menu is opened first. The whisper
                        // tab is chosen only if that menu open made UIChat available.
                        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.CHAT);

                        if (UIChat.instance != null)
                        {
                            UIChat.instance.ClickTab(((byte)(MiroZa.CHAT_TYPE.CT_WISPER)).ToString());

                            VelveVio.BaseMember bm = new VelveVio.BaseMember();
                            bm.Name = name[1];
                            bm.isConnect = true;

                            UIChat.instance.SetWisperTarget(bm);
                        }
                    }
                }
                else if (url.Contains("itemIndex:"))
                {
                    string[] itemIndex = url.Split(':');
                    // int.Parse throws if the text after the colon is not a whole number, and
                    // long.Parse below behaves the same way.
                    int _itemindex = int.Parse(itemIndex[1]);
                    UIGameMenu.instance.OpenItemPopupInfo(_itemindex);
                }
                else if(url.Contains("itemUID:"))
                {
                    string[] itemUID = url.Split(':');
                    long _itemuid = long.Parse(itemUID[1]);
                    ItemData _item = null;
                    if (ObjectManager.instance.playerData.itemList.TryGetValue(_itemuid, out _item))
                        UIGameMenu.instance.OpenItemPopupInfo(_item);
                }
            }
        }
    }
    
    /// <summary>
    /// Blocks sending for chatDelayTime seconds, 10 by default. Invoke finds ChatDelayClear by its
    /// name, so renaming that method breaks the unblock.
    /// </summary>
    public void ChatDelay()
    {
        isSending = false;
        Invoke("ChatDelayClear", chatDelayTime);
    }

    public void ChatDelayClear()
    {
        isSending = true;
        isWarning = false;
    }

    /// <summary>
    /// Each call schedules one decrease of ChatCurrCount, chatDelayTerm seconds later, 5 by
    /// default.
    /// </summary>
    public void ChatDelayCounting()
    {
        Invoke("ChatTermCount", chatDelayTerm);
    }

    private void ChatTermCount()
    {
        ChatCurrCount--;
    } 

    public void OpenPopupChInfo()
    {
    }

    public void OpenPopup()
    {
    }

    #region 시스템 메시지 전송
    /// <summary>
    /// The index of the system message being shown. A repeat of the same index is ignored until
    /// CoSystemMsg resets this to 0.
    /// </summary>
    private int currMsgIndex;
    private Coroutine currCoMsg;

    /// <summary>
    /// For example, calling SendSystemMsg(5203) twice within one second shows one line. After the
    /// one-second reset the same index shows again, and a different index restarts the coroutine at
    /// once.
    /// </summary>
    public void SendSystemMsg(int index)
    {
        if (currMsgIndex != index)
        {
            currMsgIndex = index;

            if (currCoMsg != null)
                StopCoroutine("CoSystemMsg");

            currCoMsg = StartCoroutine("CoSystemMsg", currMsgIndex);
        }
    }

    /// <summary>
    /// The realtime wait keeps the one-second duplicate window running even when the time scale is
    /// zero. The table entry's path field holds the displayed text.
    /// </summary>
    IEnumerator CoSystemMsg(int index)
    {
        var systemStrTable = MonoSingleton<TableManager>.instance.GetTable<XML_SystemString_Table>() as XML_SystemString_Table;
        XML_SystemString strData = null;

        if (systemStrTable.mapStr.TryGetValue(index, out strData))
            ChatManager.instance.RecvChat((byte)CHAT_TYPE.CT_SYSTEM, "System", strData.path);
        else
        {
            // An unknown index resets the guard at once, so later calls are not blocked.
            currMsgIndex = 0;
            yield break;
        }

        yield return new WaitForSecondsRealtime(1.0f);

        currMsgIndex = 0;
    }   

    /// <summary>
    /// Unlike SendSystemMsg, this overload has no repeat guard. Indices missing from the table are
    /// silently ignored.
    /// </summary>
    public void WarnningSystemMsg(int msgIndex)
    {
        var systemStrTable = MonoSingleton<TableManager>.instance.GetTable<XML_SystemString_Table>() as XML_SystemString_Table;
        XML_SystemString strData = null;

        if (systemStrTable.mapStr.TryGetValue(msgIndex, out strData))
            ChatManager.instance.RecvChat((byte)CHAT_TYPE.CT_SYSTEM, "System", strData.path);
    }

    /// <summary>
    /// Shows raw text as a system line and passes isClientMsg through to RecvChat.
    /// </summary>
    public void WarnningSystemMsg(string msg, bool isClientMsg = false)
    {
        ChatManager.instance.RecvChat((byte)CHAT_TYPE.CT_SYSTEM, "System", msg, isClientMsg);
    }
    #endregion

    void Update()
    {
        if (allCahtCooltime > 0)
            allCahtCooltime = Mathf.Max(0, allCahtCooltime - Time.deltaTime);
    }

    /// <summary>
    /// History and per-type counts are cleared together so Counting stays in step with the stored
    /// lines. NewChatType and the option list are left as they are.
    /// </summary>
    public void Clear()
    {
        chatList.Clear();

        for (int i = 0; i < nCountArray.Length; i++)
            nCountArray[i] = 0;
    }
}
