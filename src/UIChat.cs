/*
 * Drives the chat window. It turns typed text into either admin slash commands or formatted chat
 * lines sent through ChatManager, switches between chat tabs and sets which input controls each
 * tab shows, and keeps a list of nearby players to whisper to. Most shared state lives in the
 * ChatManager singleton: the current chat type, the whisper target, the all-chat cooldown and the
 * pending new-message types. This window reads that state on open and writes it on tab or target
 * changes. The input field feeds OnChangeChat, which arms checkChangeText, and OnSendChat only
 * acts while that flag is set. Incoming lines arrive through OnRecvChat, and player joins and
 * leaves arrive through OnRecvAddPlayer and OnRecvRemovePlayer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using VelveVio;
using MiroZa;


public class UIChat : UIBase {

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so other code reads null while no chat window exists.
    /// </summary>
    static private UIChat _instance = null;

    static public UIChat instance
    {
        set
        {
            _instance = value;
        }
        get
        {
            return _instance;
        }
    }

    public UIChatTextList textList;
    public UIScrollView scrollView;
    public UIInput inputText;
    public UIButton sendBtn;
    public UIButton settingBtn;
    public UIButton selectTargetBtn;

    public int ctAllCostCash = 0;
    public UIChatPopup[] chatPopupArray;

    public bool isChat { get; set; }

    public GameObject emoticonObj;
    /// <summary>
    /// Armed by OnChangeChat and ClickTab. OnSendChat ignores input until it is true and disarms it
    /// before sending, so one typed message is sent at most once even if several submit events
    /// fire.
    /// </summary>
    private bool checkChangeText = false;

    /// <summary>
    /// Local copy of the whisper recipient, kept in step with ChatManager.WisperTarget by
    /// SetWisperTarget, ClickTab and SetTab. While it is non-null, its PID is passed with every
    /// outgoing message, not only with whispers.
    /// </summary>
    public BaseMember WisperTarget;
    public UILabel TargetLabel;
    /// <summary>
    /// Full width of the input label, captured in Awake. SetWisperTarget narrows the label by the
    /// target label's width, and tab switches restore this value.
    /// </summary>
    private int chatTextLabelSize;
	/// <summary>
	/// Tabs are matched by GameObject name, which must be the chat type's numeric value written as
	/// text.
	/// </summary>
	public List<UIChatTab> chatTabArray = new List<UIChatTab>();
    public UIGrid userList;
    public List<UIUserListItem> userDataList = new List<UIUserListItem>();
    public GameObject sendBtnLabelObj;

    void Awake()
	{
        _instance = this;

        // All new-message markers start off, and OpenChat then lights only those for pending chat
        // types.
        for (int i = 0; i < chatTabArray.Count; i++)
		{
			chatTabArray[i].OffNewIcon();
		}

        // Measured before OpenChat runs, because OpenChat may call SetWisperTarget, which
        // subtracts from this width.
        chatTextLabelSize = inputText.GetComponentInChildren<UILabel>().width;

        UserListSetting();
        OpenChat();

        if(ObjectManager.instance.playerData.adminType >= AdminType.A_SUPERADMIN)
        {
            // A limit of 0 lets NGUI's UIInput accept text of any length.
            inputText.characterLimit = 0;
        }
    }
	void OnDestroy()
	{
		_instance = null;
	}

    public void OnChangeChat(string msg)
    {
        // Encoding is switched on so NGUI color and url markup in the text renders.
        if(inputText.label.supportEncoding == false)
            inputText.label.supportEncoding = true;
        // Clearing the field disarms sending.
        if(msg == string.Empty)
        {
            checkChangeText = false;
            return;
        }
        // Only the first two characters are tested, and at least three space-separated parts are
        // needed. "/w Bob hi" splits into three parts, switches to the whisper tab with Bob as
        // target and empties the field, while "/w Bob" has two parts and stays as typed.
        if(msg.Length > 2 && msg[0] == '/' && (msg[1] == 'w' || msg[1] == 'W'))
        {
            string[] splitArr = msg.Split(' ');
            if(splitArr.Length >= 3)
            {
                // ClickTab clears any whisper target, so the new target has to be set after it.
                ClickTab(((int)CHAT_TYPE.CT_WISPER).ToString());

                // The target carries only the typed name; the other BaseMember fields keep their
                // defaults.
                BaseMember temp = new BaseMember();
                temp.Name = splitArr[1];
                SetWisperTarget(temp);
                msg = string.Empty;
            }
        }
        // Re-arms sending and writes the text, possibly emptied, back to the field.
        checkChangeText = true;
        inputText.value = new System.Text.StringBuilder().Append(msg).ToString();
    }

    //MAC 에서 입력후 바로 호출되고 WINDOW 에서도 호출되는 것 방지. (두번호출됨 : OnChangeChat -> OnSendChat -> OnSubmit)
    //맥에서는 키다운 이벤트로 입력창에 글을 적지 않고 호출하므로 OnChangeChat대신 사용.
    public void OnWindownSendChat(string msg)
    {
        // Only the Windows editor forwards to OnSendChat here; on other platforms this handler
        // does nothing.
        if(Application.platform == RuntimePlatform.WindowsEditor)
            OnSendChat(msg);
    }
    /// <summary>
    /// Sends a submitted line. Admins typing a slash command take the command branch; everyone else
    /// has the text formatted for the current tab and sent through ChatManager. Any early return
    /// leaves the typed text in the field, and only a full pass clears it.
    /// </summary>
    public void OnSendChat(string msg)
    {
        if(checkChangeText == false) return;

        if(msg.Length == 0)
        {
            return;
        }

        // Disarmed before the checks below, so a message rejected by the tab rules needs a new
        // edit or a tab click before it can be resent.
        checkChangeText = false;

        // All chat is refused while ChatManager.isSending is false, and the system tab never
        // accepts input.
        if(MonoSingleton<ChatManager>.instance.currChatType == (byte)CHAT_TYPE.CT_ALL && MonoSingleton<ChatManager>.instance.isSending == false)
        {
            return;
        }
        else if(MonoSingleton<ChatManager>.instance.currChatType == (byte)CHAT_TYPE.CT_SYSTEM)
        {
            return;
        }

		// Any admin type other than A_USER lands here when the line starts with a slash. The
		// branches test with Contains in order, so a line matching several keywords takes the
		// first one; for example "/quest item" runs the quest branch.
		if (msg[0] == '/' && ObjectManager.instance.playerData.adminType != AdminType.A_USER)
		{
            // 서버로 전송하는 메시지입니다.
            if (msg.Contains("/tel"))
            {
                // Needs exactly two parts: "/tel 5" teleports to map 5, while a non-numeric or
                // extra argument is silently ignored.
                string[] dataList = msg.Split(' ');
                if (dataList.Length == 2)
                {
                    int map = 0;
                    if (int.TryParse(dataList[1], out map) == true)
                        Network_Send.Instance.C2G_Teleport(map);
                }
            } // 레이지. 
            else if (msg.Contains("/rage"))
            {
                if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
                {
                    // Handled on the client only: rage is filled to its maximum and nothing is
                    // sent.
                    ObjectManager.instance.playerData.rageCurrent = ObjectManager.instance.playerData.rageMax;
                }
            }
            else if (msg.Contains("/quest"))
            {
                string[] dataList = msg.Split(' ');
                if (dataList.Length == 2)
                {
                    // Uses the same two-part form as /tel; the parsed id is accepted as a quest
                    // from the fixed shop NPC.
                    int questID = 0;
                    if (int.TryParse(dataList[1], out questID) == true)
                        Network_Send.Instance.C2G_Quest_Accept_Packet(AICommon.NPC_TYPE.SHOP, questID, (int)AICommon.NPC_LIST.HX_01);
                }
            }
            else if (msg.Contains("item"))
            {
                // Free inventory slots. With 40 slots and 40 items the count is 0, so a warning
                // appears and nothing is sent.
                int count = ObjectManager.instance.playerData.MY_INVENTORY_COUNT - ObjectManager.instance.playerData.itemList.Count;
                if (count <= 0)
                {
                    CommonUtil.OpenWarningMsg(SYSTEM_STRING.NOT_ENOUGH_INVENTORY);
                    return;
                }
                else
                    MonoSingleton<ChatManager>.instance.SendChat((byte)CHAT_TYPE.CT_CHEAT, msg, 0);
            }
            else if (msg.Contains("invin"))
            {
                if (ObjectManager.instance != null)
                {
                    // A '1' anywhere in the line turns the mode on, as in "/invin 1", and anything
                    // else turns it off. The line is sent to the server either way.
                    if (msg.Contains("1"))
                        ObjectManager.instance.invinMode = true;
                    else
                        ObjectManager.instance.invinMode = false;
                }

                MonoSingleton<ChatManager>.instance.SendChat((byte)CHAT_TYPE.CT_CHEAT, msg, 0);
            }
			else
			{
				// Unrecognised commands go to the server unchanged as cheat-type chat.
				MonoSingleton<ChatManager>.instance.SendChat((byte)CHAT_TYPE.CT_CHEAT, msg, 0);
			}
		}
		else
		{
			// Builds the exact line that will be displayed, including NGUI color markup and a
			// clickable name link.
			StringBuilder displayString = new StringBuilder();

			// 현재탭에 따라 반환해야하는 값 처리
			switch (MonoSingleton<ChatManager>.instance.currChatType)
			{
				case (byte)CHAT_TYPE.CT_ALL:
                    // All chat needs at least 10000 gold. A refusal is shown locally as a system
                    // line and nothing is sent.
                    if(ObjectManager.instance.playerData.GetMyMoney(ITEM_MONEY_TYPE.IMT_GOLD) < 10000)
                    {
                        string comment = "[ffffff][System]" + CommonUtil.GetSystemStr(SYSTEM_STRING.NEED_GOLD_FOR_ALLCHAT) + "[-]";
                        MonoSingleton<ChatManager>.instance.RecvChat((byte)CHAT_TYPE.CT_SYSTEM, "System", comment, false);
                        return;
                    }
                    if(MonoSingleton<ChatManager>.instance.allCahtCooltime > 0.0f)
                    {
                        // The remaining cooldown is rounded up for display, so 2.3 seconds shows
                        // as 3.
                        string comment = "[ffffff][System]" + CommonUtil.GetSystemStr(SYSTEM_STRING.NEED_ALLCHAT_COOLTIME, Mathf.CeilToInt(MonoSingleton<ChatManager>.instance.allCahtCooltime).ToString()) + "[-]";
                        MonoSingleton<ChatManager>.instance.RecvChat((byte)CHAT_TYPE.CT_SYSTEM, "System", comment, false);
                        return;
                    }
                    // The name is wrapped as a url link, and the tab tag and color are prepended
                    // after formatting.
                    displayString.AppendFormat("[url=NAME:{0}]{1}[/url] : {2}", ObjectManager.instance.playerData.szName, ObjectManager.instance.playerData.szName, msg).Insert(0, "[ffff00][전체] ").Append("[-]");
                    // The cooldown restarts only after both checks have passed.
                    MonoSingleton<ChatManager>.instance.allCahtCooltime = StarGateManager.instance.gameData.AllChatCooltime;
                    break;
				case (byte)CHAT_TYPE.CT_SIGHT:
                    displayString.AppendFormat("[url=NAME:{0}]{1}[/url] : {2}", ObjectManager.instance.playerData.szName, ObjectManager.instance.playerData.szName, msg).Insert(0, "[ffffff]").Append("[-]");
                    break;
                case (byte)CHAT_TYPE.CT_PARTY:
                    // Party chat needs at least two entries in the party member list.
                    if(ObjectManager.instance.playerData.List_PartyMembers.Count <= 1)
                    {
                        UIMessageBox.Open(CommonUtil.GetSystemStr(SYSTEM_STRING.MOT_GROUP_MEMBER));
                        return;
                    }
                    displayString.AppendFormat("[1e90ff][파티] {0}: {1}[-]", ObjectManager.instance.playerData.szName, msg);
                    break;
                case (byte)CHAT_TYPE.CT_WISPER:
                    if(OptionManager.instance.GetSystemOption(OptionManager.SYSTEMOPTIONINFO.WHISPEROPTION) == 1)
                    {
                        CommonUtil.OpenWarningMsg(SYSTEM_STRING.WHISPER_REJECTED);
                    }
                    if(WisperTarget == null)
                    {
                        CommonUtil.OpenWarningMsg(SYSTEM_STRING.NO_WHISPER_TARGET);
                        return;
                    }
                    // Whispers put the target name in front of the text and add no color markup.
                    displayString.Append( WisperTarget.Name + " " + msg);
                    break;
                default:
                    CommonUtil.OpenWarningMsg(SYSTEM_STRING.NO_CHAT_TYPE);
                    break;
            }
            msg = displayString.ToString();
            // The finished line passes through BWFManager.convertWord before it is sent.
            msg = MonoSingleton<BWFManager>.instance.convertWord(msg);
            // The whisper target's PID is attached whenever a target is set; otherwise 0 is
            // passed.
            if (WisperTarget != null)
                MonoSingleton<ChatManager>.instance.SendChat(MonoSingleton<ChatManager>.instance.currChatType, msg, WisperTarget.PID);
            else
                MonoSingleton<ChatManager>.instance.SendChat(MonoSingleton<ChatManager>.instance.currChatType, msg, 0);
        }

        inputText.value = string.Empty;
    }
    
    /// <summary>
    /// Appends an incoming line at the bottom, or with isReverse inserts it through ReverseAdd and
    /// passes updateVisible along. Labels are resized after either path.
    /// </summary>
    public void OnRecvChat(string msg, bool isReverse = false, bool updateVisible = true)
    {
        if(!isReverse)
        {
            textList.Add(msg);
        }
        else
        {
            textList.ReverseAdd(msg, updateVisible);
        }
        textList.LabelSizeRebuild();
    }

    /// <summary>
    /// Prepares the window for the chat type stored in ChatManager, so the last tab and whisper
    /// target are kept across closing and reopening. The send button's first child and the send
    /// label position are reset first and set again only for all chat.
    /// </summary>
    public void OpenChat()
    {
        isChat = true;
        sendBtn.transform.GetChild(0).gameObject.SetActive(false);
        sendBtnLabelObj.transform.localPosition = Vector3.zero;

        // A stored whisper target forces the whisper tab and restores the target label and the
        // list highlight.
        if(MonoSingleton<ChatManager>.instance.WisperTarget != null)
        {
            MonoSingleton<ChatManager>.instance.currChatType = (byte)CHAT_TYPE.CT_WISPER;
            SetWisperTarget(MonoSingleton<ChatManager>.instance.WisperTarget);
        }

        // Refreshes ChatManager's view for the current type; tab clicks make the same call with
        // true.
        MonoSingleton<ChatManager>.instance.ChangeTab(MonoSingleton<ChatManager>.instance.currChatType, false);

        if(MonoSingleton<ChatManager>.instance.currChatType == (byte)CHAT_TYPE.CT_SYSTEM)
        {
            inputText.gameObject.SetActive(false);
            sendBtn.gameObject.SetActive(false);
            settingBtn.gameObject.SetActive(false);
            emoticonObj.SetActive(false);
        }
        else if(MonoSingleton<ChatManager>.instance.currChatType == (byte)CHAT_TYPE.CT_ALL)
        {
            sendBtn.transform.GetChild(0).gameObject.SetActive(true);
            settingBtn.gameObject.SetActive(false);
            emoticonObj.SetActive(true);

            sendBtnLabelObj.transform.localPosition = new Vector3(-30, 0, 0);
        }
        else if(MonoSingleton<ChatManager>.instance.currChatType == (byte)CHAT_TYPE.CT_WISPER)
        {
            settingBtn.gameObject.SetActive(false);
            selectTargetBtn.gameObject.SetActive(true);
            emoticonObj.SetActive(true);
        }
        else
        {
            emoticonObj.SetActive(true);
        }

        TabOn((byte)MonoSingleton<ChatManager>.instance.currChatType);
        scrollView.ResetPosition();
        // Marks the other tabs that received messages while the window was closed. The current tab
        // is skipped, and the pending list is emptied afterwards so each marker is set once.
        for (int i = 0; i < MonoSingleton<ChatManager>.instance.NewChatType.Count; i++ )
        {
            if (MonoSingleton<ChatManager>.instance.NewChatType[i] == MonoSingleton<ChatManager>.instance.currChatType)
                continue;

            chatTabArray.Find(s => s.gameObject.name == ((int)MonoSingleton<ChatManager>.instance.NewChatType[i]).ToString()).OnNewIcon();
        }
        MonoSingleton<ChatManager>.instance.NewChatType.Clear();
    }

    /// <summary>
    /// Marks the window as closed and has ChatManager rebuild its bottom chat.
    /// </summary>
    public void Close()
    {
        isChat = false;
        MonoSingleton<ChatManager>.instance.RebuildBottomChat();
    }

	/// <summary>
	/// Called by a tab button with its GameObject name, which must parse as a byte such as "2".
	/// Clicking the current tab does nothing, and any real switch drops the whisper target.
	/// </summary>
	public void ClickTab(string name)
	{
        byte selecteType = byte.Parse(name);
        
        if(selecteType == MonoSingleton<ChatManager>.instance.currChatType) return;

		// TabOff runs before currChatType changes because it closes the option panel of the tab
		// named by the current type.
		TabOff((byte)MonoSingleton<ChatManager>.instance.currChatType);
        MonoSingleton<ChatManager>.instance.currChatType = selecteType;
		TabOn((byte)MonoSingleton<ChatManager>.instance.currChatType);

        TargetLabel.text = string.Empty;
        WisperTarget = null;
        MonoSingleton<ChatManager>.instance.WisperTarget = null;
        // The width is restored because the whisper target label that narrowed it has been
        // cleared.
        inputText.GetComponentInChildren<UILabel>(true).width = chatTextLabelSize;
        sendBtnLabelObj.gameObject.transform.localPosition = Vector3.zero;

        // Only the all tab shows the send button's first child and shifts the send label left by
        // 30. The system tab hides input and sending, the whisper tab shows the target picker, and
        // the remaining types show the settings button.
        if (selecteType == (byte)CHAT_TYPE.CT_ALL)
        {
            inputText.gameObject.SetActive(true);
            sendBtn.gameObject.SetActive(true);
            settingBtn.gameObject.SetActive(false);
            sendBtn.transform.GetChild(0).gameObject.SetActive(true);
            sendBtnLabelObj.transform.localPosition = new Vector3(-30, 0, 0);
            selectTargetBtn.gameObject.SetActive(false);
            emoticonObj.SetActive(true);
        }
        else if (selecteType == (byte)CHAT_TYPE.CT_SYSTEM)
		{
			inputText.gameObject.SetActive(false);
			sendBtn.gameObject.SetActive(false);
			settingBtn.gameObject.SetActive(false);
            sendBtn.transform.GetChild(0).gameObject.SetActive(false);
            selectTargetBtn.gameObject.SetActive(false);
            emoticonObj.SetActive(false);
		}
		else if (selecteType == (byte)CHAT_TYPE.CT_WISPER)
		{
			inputText.gameObject.SetActive(true);
			sendBtn.gameObject.SetActive(true);
			settingBtn.gameObject.SetActive(false);
            sendBtn.transform.GetChild(0).gameObject.SetActive(false);
            selectTargetBtn.gameObject.SetActive(true);
            emoticonObj.SetActive(true);
        }
		else
		{
			inputText.gameObject.SetActive(true);
			sendBtn.gameObject.SetActive(true);
			settingBtn.gameObject.SetActive(true);
            sendBtn.transform.GetChild(0).gameObject.SetActive(false);
            selectTargetBtn.gameObject.SetActive(false);
            emoticonObj.SetActive(true);
        }
        
        MonoSingleton<ChatManager>.instance.ChangeTab(MonoSingleton<ChatManager>.instance.currChatType, true);
        textList.LabelSizeRebuild();

        // Arms sending, so text typed before the switch can be sent without another edit.
        checkChangeText = true;
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Code-driven tab switch. Unlike ClickTab, it does not move the send label and does not set
    /// checkChangeText.
    /// </summary>
    public void SetTab(CHAT_TYPE chatType)
    {
        byte selecteType = (byte)chatType;

        // Uses the same early exit and the same per-type control layout as ClickTab.
        if(selecteType == MonoSingleton<ChatManager>.instance.currChatType) return;

        TabOff((byte)MonoSingleton<ChatManager>.instance.currChatType);
        MonoSingleton<ChatManager>.instance.currChatType = selecteType;
        TabOn((byte)MonoSingleton<ChatManager>.instance.currChatType);

        TargetLabel.text = string.Empty;
        WisperTarget = null;
        MonoSingleton<ChatManager>.instance.WisperTarget = null;
        inputText.GetComponentInChildren<UILabel>().width = chatTextLabelSize;

        if (selecteType == (byte)CHAT_TYPE.CT_ALL)
		{
			inputText.gameObject.SetActive(true);
			sendBtn.gameObject.SetActive(true);
			settingBtn.gameObject.SetActive(false);
            sendBtn.transform.GetChild(0).gameObject.SetActive(true);
            selectTargetBtn.gameObject.SetActive(false);
            emoticonObj.SetActive(true);
        }
		else if (selecteType == (byte)CHAT_TYPE.CT_SYSTEM)
		{
			inputText.gameObject.SetActive(false);
			sendBtn.gameObject.SetActive(false);
			settingBtn.gameObject.SetActive(false);
            sendBtn.transform.GetChild(0).gameObject.SetActive(false);
            selectTargetBtn.gameObject.SetActive(false);
            emoticonObj.SetActive(false);
		}
		else if (selecteType == (byte)CHAT_TYPE.CT_WISPER)
		{
			inputText.gameObject.SetActive(true);
			sendBtn.gameObject.SetActive(true);
			settingBtn.gameObject.SetActive(false);
            sendBtn.transform.GetChild(0).gameObject.SetActive(false);
            selectTargetBtn.gameObject.SetActive(true);
            emoticonObj.SetActive(true);
        }
		else
		{
			inputText.gameObject.SetActive(true);
			sendBtn.gameObject.SetActive(true);
			settingBtn.gameObject.SetActive(true);
            sendBtn.transform.GetChild(0).gameObject.SetActive(false);
            selectTargetBtn.gameObject.SetActive(false);
            emoticonObj.SetActive(true);
        }

        MonoSingleton<ChatManager>.instance.ChangeTab(MonoSingleton<ChatManager>.instance.currChatType, true);
        textList.LabelSizeRebuild();
        scrollView.ResetPosition();
    }

    public void ClickLabel()
    {
        MonoSingleton<ChatManager>.instance.ClickLabel(textList.textLabel);
    }

    /// <summary>
    /// CheckTab is called both when turning a tab on and when turning it off, so it works as a
    /// toggle. Turning a tab on also clears its new-message marker, and a missing tab is skipped.
    /// </summary>
    void TabOn(int index)
    {
        var findIndex = chatTabArray.Find(s => s.gameObject.name == index.ToString());

        if (findIndex != null)
		{
            findIndex.CheckTab();
            findIndex.OffNewIcon();
        }
    }

    /// <summary>
    /// Also closes the option panel of the tab for ChatManager's current type.
    /// </summary>
    void TabOff(int index)
    {
        var findIndex = chatTabArray.Find(s => s.gameObject.name == index.ToString());

        if (findIndex != null)
        {
            findIndex.CheckTab();
            CloseChatTabOption();
        }
    }

    /// <summary>
    /// Opens the current tab's option panel; notice chat is refused with a warning.
    /// </summary>
    public void OpenChatTabOption()
	{
        if(MonoSingleton<ChatManager>.instance.currChatType == (byte)CHAT_TYPE.CT_NOTICE)
        {
            CommonUtil.OpenWarningMsg(SYSTEM_STRING.NO_CHAT_TYPE);
            return;
        }

        var findOpenIndex = chatTabArray.Find(s => s.gameObject.name == ((byte)MonoSingleton<ChatManager>.instance.currChatType).ToString());
        findOpenIndex.OpenOption();
    }

    public void CloseChatTabOption()
    {
        var findCloseindex = chatTabArray.Find(s => s.gameObject.name == ((byte)MonoSingleton<ChatManager>.instance.currChatType).ToString());
        findCloseindex.CloseOption();
    }

    /// <summary>
    /// Refreshes the current tab through ChatManager and resizes the labels without switching tabs.
    /// </summary>
    public void Rebuilding()
    {
        MonoSingleton<ChatManager>.instance.ChangeTab(MonoSingleton<ChatManager>.instance.currChatType, true);
        textList.LabelSizeRebuild();
    }

    /// <summary>
    /// Toggles each popup whose GameObject name matches, so a second call closes it again.
    /// </summary>
    public void OpenPopup(string name)
    {
        for (int i = 0; i < chatPopupArray.Length; i++)
        {
            if(chatPopupArray[i].gameObject.name == name)
            {
                if(chatPopupArray[i].gameObject.activeSelf == false)
                {
                    chatPopupArray[i].gameObject.SetActive(true);
                }
                else
                {
                    chatPopupArray[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public void ClosePopup(string name)
    {
        for (int i = 0; i < chatPopupArray.Length; i++)
        {
            if(chatPopupArray[i].gameObject.name == name)
            {
                chatPopupArray[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets the recipient on both this window and ChatManager, closes the picker popup and shows
    /// "Name: " before the input. The input label shrinks by the label's natural width, so a
    /// 300-wide input with a 60-wide target label becomes 240. The player list entry found by name
    /// gets the check mark, and the previous one loses it.
    /// </summary>
    public void SetWisperTarget(BaseMember targetInfo)
    {
        MonoSingleton<ChatManager>.instance.WisperTarget = targetInfo;

        WisperTarget = targetInfo;
        ClosePopup("SelectTargetPopup");
        TargetLabel.text = WisperTarget.Name + ": ";
        TargetLabel.AssumeNaturalSize();
        inputText.GetComponentInChildren<UILabel>().width = chatTextLabelSize - TargetLabel.width;

        UIUserListItem changeTarget = userDataList.Find(s => s.Name == targetInfo.Name);
        if(oldTarget != null)
        {
            oldTarget.checkspr.gameObject.SetActive(false);
        }
        if(changeTarget != null)
        {
            oldTarget = changeTarget;
            oldTarget.checkspr.gameObject.SetActive(true);
        }
    }

    public void ClickEmoticonBtn()
    {
    }
    /// <summary>
    /// Player list entry that currently shows the whisper check mark.
    /// </summary>
    UIUserListItem oldTarget = null;

    #region USER_LIST
    /// <summary>
    /// Adds a list entry for every other player in ObjectManager.pcObjectList. It skips the own
    /// player by flag or PID, admins and higher, invisible GMs and PIDs already listed. Entries are
    /// parented under the grid with a reset local transform, and the grid is not repositioned here.
    /// </summary>
    public void UserListSetting()
    {
        GameObject item = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIUserListItem") as GameObject;
        foreach (KeyValuePair<int, PlayerData> kv in ObjectManager.instance.pcObjectList)
        {
            if (kv.Value.isMyPlayer == true)
                continue;

            if (kv.Value.nPID == ObjectManager.instance.playerData.nPID)
                continue;

            if (kv.Value.adminType >= AdminType.A_ADMIN)
                continue;

            if (kv.Value.objectData != null && (kv.Value.objectData.GState & (long)CGS.CGSF_INVISIBLE_GM) > 0)
                continue;

            if (userDataList.Find(s => s.PID == kv.Value.nPID) != null)
                continue;

            GameObject obj = Object.Instantiate(item);
            obj.transform.parent = userList.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;

            UIUserListItem data = obj.GetComponent<UIUserListItem>();
            data.SetData(kv.Value);
            userDataList.Add(data);
        }
    }

    /// <summary>
    /// Adds one entry for a player who appears later, if ObjectManager knows the PID and it is not
    /// already listed, then repositions the grid.
    /// </summary>
    public void OnRecvAddPlayer(int PID)
    {
        if (PID == ObjectManager.instance.playerData.nPID)
        {//디버깅용 조건
            return;
        }

        PlayerData pData = ObjectManager.instance.GetPlayer(PID);

        if (pData == null)
        {
            return;
        }

        if (userDataList.Find(s => s.PID == PID) != null)
            return;

        GameObject item = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIUserListItem") as GameObject;

        GameObject obj = Object.Instantiate(item);
        obj.transform.parent = userList.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;

        UIUserListItem data = obj.GetComponent<UIUserListItem>();
        data.SetData(pData);
        userDataList.Add(data);

        userList.Reposition();
    }

    /// <summary>
    /// Destroys the entry for the PID at once and repositions the grid; unknown PIDs are ignored.
    /// </summary>
    public void OnRecvRemovePlayer(int PID)
    {
        if (PID == ObjectManager.instance.playerData.nPID)
        {//디버깅용 조건
            return;
        }

        UIUserListItem obj = userDataList.Find(s => s.PID == PID);

        if (obj != null)
        {
            Object.DestroyImmediate(obj.gameObject);
            userList.Reposition();
        }
    }
    #endregion

    /// <summary>
    /// Opens the store through UIGameMenu.
    /// </summary>
    public void OpenShop()
    {
        UIGameMenu.instance.OpenMenu(UIGameMenu.UI_TYPE.STORE);
    }
}
