/*
 * Drives one row of the friend UI. Init fills the labels and class icon from a FriendMember and
 * turns on only the buttons the chosen tab uses. The Click handlers send the matching friend or
 * party request to the server through Network_Send and usually show a message. The Recv methods
 * repaint the row when connection or friendship-point state changes. The handlers depend on Init
 * having run first, because they read FriendPID and listData, which only Init sets.
 */
using UnityEngine;
using LantaRex;
using System;

public class UIFriendCharacterItemInfo : MonoBehaviour
{
    public UILabel connectLabel;
    public UILabel recvsendLabel;
    public UILabel NickNameLabel;
    public UILabel LevelLabel;
    public UILabel ClassLabel;
    public UILabel GuildLabel;
    /// <summary>
    /// Slots follow the order of FRIEND_CHARACTERITEM_BTN, and the code addresses them by fixed
    /// index: 1 for point send, 3–4 on the received tab, 5 on the request tab, 6 on the recommend
    /// tab and 7 for point receive. The array therefore needs at least eight entries for every path
    /// to work.
    /// </summary>
    public UIButton[] btnArray;
    public UISprite ChIconSpr;

    /// <summary>
    /// Server id of this row's friend, set in Init and sent with the point, reject, accept and
    /// cancel calls.
    /// </summary>
    public int FriendPID;

    /// <summary>
    /// Kept only for the point-send and point-receive pre-checks. The Recv methods repaint buttons
    /// but never update it, so those checks see the values from the last Init.
    /// </summary>
    private VelveVio.FriendMember listData;

    public enum FRIEND_CHARACTERITEM_BTN
    {
        PARTY,          // 파티
        FRIENDSHIPSEND, // 우정포인트 보내기
        DEL,            // 친구 삭제
        REFUSE,         // 친구거절
        ACCEPT,         // 수락
        CANCEL,         // 취소
        REQUEST,        // 신청
        FRIENDSHIPRECV, // 우정포인트 받기
    };

    #region 초기화 / 동작

    public void Init(UIFriendManager.FRIEND_TABINFO tab, VelveVio.FriendMember data = null)
    {
        // Every button is hidden first so that a reused row keeps no buttons from the tab it
        // showed before.
        for (int AryCnt = 0; AryCnt < btnArray.Length; ++AryCnt)
        {
            if (btnArray[AryCnt].gameObject.activeSelf)
            {
                btnArray[AryCnt].gameObject.SetActive(false);
            }
        }// for
        listData = data; // 한번만 넣으면 됨
        // Default nickname position; the list tab moves it to x = -337 instead.
        NickNameLabel.transform.localPosition = new Vector3(-355f, 28f, 0f);
        connectLabel.gameObject.SetActive(false);
        recvsendLabel.gameObject.SetActive(false);

        FriendPID = data.PID;
        NickNameLabel.text = data.Name;
        LevelLabel.text = "Lv." + data.Level;
        ClassLabel.text = CommonUtil.GetClassName(data.Class);

        string chIconSprNameHead = "party_character";
        string chIconSprName = string.Empty;
        // Class is zero-based while the sprite numbers start at 01 and use two digits: Class 0
        // gives "party_character01" and Class 9 gives "party_character10".
        var chTypeNum = data.Class + 1;
        chIconSprName = chIconSprNameHead + chTypeNum.ToString("D2");

        ChIconSpr.spriteName = chIconSprName;
        ChIconSpr.color = Color.white;

        switch (tab)
        {
            case UIFriendManager.FRIEND_TABINFO.FRIEND_TABINFO_LIST:
                // 0 ~ 2
                for (int AryCnt = 0; AryCnt < 3; ++AryCnt)
                {
                    btnArray[AryCnt].gameObject.SetActive(true);
                }
                // The last slot is the one RecvFriendShipRecvState addresses as index 7.
                btnArray[btnArray.Length - 1].gameObject.SetActive(true);
                NickNameLabel.transform.localPosition = new Vector3(-337f, 28f, 0f);
                if (data.isConnect)
                {
                    RecvFriendLogin();
                }
                else
                {
                    RecvFriendLogout(data.LogoutTime);
                }
                // The raw point values from the server are cast to FRIEND_POINT_STATE so the two
                // buttons can be shaded.
                RecvFriendShipSendState((FRIEND_POINT_STATE)data.PointSend);
                RecvFriendShipRecvState((FRIEND_POINT_STATE)data.PointRecv);
                break;
            case UIFriendManager.FRIEND_TABINFO.FRIEND_TABINFO_RECV:
                // 3, 4 
                for (int AryCnt = 3; AryCnt < 5; ++AryCnt)
                {
                    btnArray[AryCnt].gameObject.SetActive(true);
                }
                break;
            case UIFriendManager.FRIEND_TABINFO.FRIEND_TABINFO_REQUEST:
                // 5
                btnArray[5].gameObject.SetActive(true);
                break;
            case UIFriendManager.FRIEND_TABINFO.FRIEND_TABINFO_RECOMMEND:
                // 6
                btnArray[6].gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    #endregion Initialize

    #region btn 등록 함수

    /// <summary>
    /// 파티 초대 요청
    /// </summary>
    public void ClickSendParty()
    {
        // The friend is looked up again by PID in the player's current friend list rather than
        // taken from listData, so the online check uses the latest connection state. If the PID is
        // no longer in the list, the click does nothing.
        VelveVio.FriendMember friend = ObjectManager.instance.playerData.FriendList.Find(s => s.PID == FriendPID);
        if (friend == null)
            return;

        var stringTable = MonoSingleton<TableManager>.instance.GetTable<XML_SystemString_Table>() as XML_SystemString_Table;

        // 접속중인 친구
        if (friend.isConnect == true)
        {
            // 초대
            if (MiroZa.Network_Send.Instance != null)
            {
                // An invite is refused with warning 20073 while a raid search is running, and no
                // request is sent.
                if (UIRaidSearchingBtn.instance != null && UIRaidSearchingBtn.instance.isSearching == true)
                {
                    CommonUtil.OpenWarningMsg(20073);
                    return;
                }
                MiroZa.Network_Send.Instance.C2G_Party_Invite(friend.Name);

                // System string 5115 is a template: "#n" becomes a newline and "{0}" becomes the
                // friend's name before it is shown.
                XML_SystemString sobBreaker = stringTable.str.Find(s => s.index == 5115);
                var path = sobBreaker.path;
                path = path.Replace("#n", "\n");
                path = path.Replace("{0}", friend.Name);
                UIMessageBox_NonBtn.Open(path);
            }
        }
        else
        {
            // The same template handling is applied to string 6105 for an offline friend; no
            // request is sent in this case.
            XML_SystemString sobBreaker = stringTable.str.Find(s => s.index == 6105);
            var path = sobBreaker.path;
            path = path.Replace("#n", "\n");
            path = path.Replace("{0}", friend.Name);
            UIMessageBox_NonBtn.Open(path);
        }
    }

    /// <summary>
    /// 우정포인트 + 보내기
    /// </summary>
    public void ClickSnedFriendShipSend(bool MsgOff = false)
    {
        // When Network_Send is missing, nothing happens, not even a message.
        if (MiroZa.Network_Send.Instance != null)
        {
            if (MsgOff == false)
            {
                // A PointSend of 1 shows warning 20057 and stops. This check runs only when MsgOff
                // is false, so a call with MsgOff true always sends the request.
                if (listData.PointSend == 1)
                {
                    CommonUtil.OpenWarningMsg(20057);
                    return;
                }
                CommonUtil.OpenWarningMsg(6106);
            }
            MiroZa.Network_Send.Instance.C2G_Friend_PointSend(FriendPID);
        }
    }

    /// <summary>
    /// 친구 삭제
    /// </summary>    
    public void ClickSendDeleteFriend()
    {
        // Deletion is passed to the manager along with this row's GameObject; this row sends
        // nothing itself.
        if (UIFriendManager.instance != null)
            UIFriendManager.instance.ClickDelete(this.gameObject);
    }

    /// <summary>
    /// 친구 신청 거절
    /// </summary>
    public void ClickSendRefuse(bool MsgOff = false)
    {
        if (MiroZa.Network_Send.Instance != null)
        {
            // The reject request is sent before the message, and both are skipped if Network_Send
            // is missing.
            MiroZa.Network_Send.Instance.C2G_Friend_RecvReject(FriendPID);
            if (MsgOff == false)
            {
                CommonUtil.OpenWarningMsg(6107, NickNameLabel.text);
            }
        }
    }

    /// <summary>
    /// 친구 신청 수락
    /// </summary>
    public void ClickSendAccept(bool MsgOff = false)
    {
        // Accepting is allowed only while the friend list has fewer than 30 entries. The success
        // message 6108 is shown even when Network_Send is missing and no request went out.
        if (ObjectManager.instance.playerData.FriendList.Count < 30)
        {
            if (MiroZa.Network_Send.Instance != null)
            {
                MiroZa.Network_Send.Instance.C2G_Friend_Accept(FriendPID);
            }
            if (MsgOff == false)
            {
                CommonUtil.OpenWarningMsg(6108, NickNameLabel.text);
            }
        }
        else
        {
            if (MsgOff == false)
                CommonUtil.OpenWarningMsg(6109);
        }
    }

    /// <summary>
    /// 친구 신청 취소
    /// </summary>
    public void ClickSendCancel(bool MsgOff = false)
    {
        if (MiroZa.Network_Send.Instance != null)
        {
            MiroZa.Network_Send.Instance.C2G_Friend_RequestCancel(FriendPID);
            if (MsgOff == false)
            {
                CommonUtil.OpenWarningMsg(6110, NickNameLabel.text);
            }
        }
    }

    /// <summary>
    /// 친구 신청 보내기 (추천일 경우)
    /// </summary>
    public void ClickSendRecommendRequest(bool MsgOff = false)
    {
        // Requests are capped at 30 pending entries. A nickname already in the request list gets
        // warning 6111 and is not sent again.
        if (ObjectManager.instance.playerData.FriendRequestList.Count < 30)
        {
            VelveVio.FriendMember temp = ObjectManager.instance.playerData.FriendRequestList.Find(s => s.Name == NickNameLabel.text);
            if (temp != null)
            {
                CommonUtil.OpenWarningMsg(6111);
                return;
            }
            if (MiroZa.Network_Send.Instance != null)
            {
                // Unlike the other calls, a request is addressed by the displayed nickname, not by
                // FriendPID.
                MiroZa.Network_Send.Instance.C2G_Friend_Request(NickNameLabel.text);
                if (MsgOff == false)
                {
                    CommonUtil.OpenWarningMsg(6112, NickNameLabel.text);
                }

                if (UIFriendManager.instance != null)
                {
                    // If this row is the manager's search-result row, the manager resets that row
                    // after the request is sent.
                    if (this.gameObject == UIFriendManager.instance.searchResult.gameObject)
                    {
                        UIFriendManager.instance.SearchResultInit();
                    }
                }
            }
        }
        else
        {
            if (MsgOff == false)
                CommonUtil.OpenWarningMsg(6109);
        }
    }

    /// <summary>
    /// 우정포인트 + 받기
    /// </summary>
    public void ClickSnedFriendShipRecv(bool MsgOff = false)
    {
        if (MiroZa.Network_Send.Instance != null)
        {
            if (MsgOff == false)
            {
                // A PointRecv of 0 shows warning 20056 and stops. As with sending, MsgOff true
                // skips this check.
                if (listData.PointRecv == 0)
                {
                    CommonUtil.OpenWarningMsg(20056);
                    return;
                }
                CommonUtil.OpenWarningMsg(6113);
            }
            MiroZa.Network_Send.Instance.C2G_Friend_PointRecv(FriendPID);
        }
    }
    #endregion event

    #region vs네트워크 반영 함수

    /// <summary>
    /// The child sprite and the button's normalSprite are both set so the chosen look is the one
    /// the button returns to after hover or press.
    /// </summary>
    public void RecvFriendShipSendState(FRIEND_POINT_STATE state)
    {
        if (state == FRIEND_POINT_STATE.FPS_SEND_0)
        {
            // The send button looks active while the server state is FPS_SEND_0 and dimmed
            // otherwise, which is the reverse of the receive button below.
            btnArray[1].GetComponentInChildren<UISprite>().spriteName = UIFriendManager.instance.ActiveBtnSprName;
            btnArray[1].GetComponent<UIButton>().normalSprite = UIFriendManager.instance.ActiveBtnSprName;
        }
        else
        {
            btnArray[1].GetComponentInChildren<UISprite>().spriteName = UIFriendManager.instance.NonActiveBtnSprName;
            btnArray[1].GetComponent<UIButton>().normalSprite = UIFriendManager.instance.NonActiveBtnSprName;
        }
    }

    public void RecvFriendShipRecvState(FRIEND_POINT_STATE state)
    {
        if (state == FRIEND_POINT_STATE.FPS_RECV_0)
        {
            // For receiving, FPS_RECV_0 means there is nothing to collect, so the button is shown
            // dimmed.
            btnArray[7].GetComponentInChildren<UISprite>().spriteName = UIFriendManager.instance.NonActiveBtnSprName;
            btnArray[7].GetComponent<UIButton>().normalSprite = UIFriendManager.instance.NonActiveBtnSprName;
        }
        else
        {
            btnArray[7].GetComponentInChildren<UISprite>().spriteName = UIFriendManager.instance.ActiveBtnSprName;
            btnArray[7].GetComponent<UIButton>().normalSprite = UIFriendManager.instance.ActiveBtnSprName;
        }
    }
    /// <summary>
    /// Online state: green "접속중" text and a white icon.
    /// </summary>
    public void RecvFriendLogin()
    {
        connectLabel.gameObject.SetActive(true);
        connectLabel.text = "접속중";
        connectLabel.color = Color.green;
        ChIconSpr.color = Color.white;
    }

    /// <summary>
    /// Offline state: red text and a gray icon; Init's default tint is white.
    /// </summary>
    public void RecvFriendLogout(long logoutTime)
    {
        connectLabel.gameObject.SetActive(true);
        connectLabel.color = Color.red;
        // logoutTime is read as seconds from 1970-01-01 with nine hours added, so the text uses
        // that fixed offset whatever the device time zone. For example, 3600 is shown as "최종접속
        // 1970/01/01 10:00:00".
        DateTime origin = new DateTime(1970, 1, 1, 9, 0, 0);
        connectLabel.text = origin.AddSeconds(logoutTime).ToString("최종접속 yyyy/MM/dd H:mm:ss");
        ChIconSpr.color = Color.gray;
    }

    #endregion vsFunction

    #region effects

    /// <summary>
    /// Plays the blue touch effect on the object it is given, through the UIGameMenu singleton.
    /// </summary>
    public void BtnEffectFunc_Blue(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
    }

    #endregion
}
