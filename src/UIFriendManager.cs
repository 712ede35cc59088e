/*
 * Drives a tabbed friends panel with four views over one shared row list: friends, received, sent
 * requests and recommended. Rows are pooled. Awake makes 40 row objects under HideObj, and
 * ArrangeList moves rows between HideObj and CurrList so that CurrList holds one row per entry
 * before the Set*List methods fill row i from list entry i. Network replies arrive through the
 * OnRecv* methods, which either patch the visible rows or only light another tab's NewRecvImage
 * badge. The bulk actions share a one-second cooldown that Update counts down, and Refresh runs
 * after row changes to update the counters and re-lay the grid.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using VelveVio;
using MiroZa;

public class UIFriendManager : MonoBehaviour
{
    /// <summary>
    /// The order matches the tab indices 0 to 3 used by ClickTab and currTabIndex. Each Set*List
    /// passes its value to a row's Init together with the member data.
    /// </summary>
    public enum FRIEND_TABINFO
    {
        FRIEND_TABINFO_LIST,
        FRIEND_TABINFO_RECV,
        FRIEND_TABINFO_REQUEST,
        FRIEND_TABINFO_RECOMMEND,
    }

    public UIFriendTab[] tabs;
    /// <summary>
    /// Index into tabs. It also serves everywhere as the mode switch: 0 friends, 1 received, 2 sent
    /// requests, 3 recommended.
    /// </summary>
    public int currTabIndex;
    public UIScrollView scrollView;					// 리스트 서치를 위해 찾음
    public UIGrid CurrList;							// 위치 조절을 위한 그리드
    public GameObject HideObj;						// 숨겨 놓는 곳
    public GameObject FriendCount;
    public GameObject FriendShipCount;
    public GameObject WaitCount;
    public UILabel RecommendLabel;				// 추천 친구
    public UIInput inputText;
    /// <summary>
    /// Holds the row picked in ClickDelete, which WarningOkBtnClick reads when the confirm box
    /// answers.
    /// </summary>
    public GameObject tempObj;
    public UIFriendCharacterItemInfo searchResult;
    public UIButton RefreshRecommendListBtn;

    public string ActiveBtnSprName = "btn_blue_104x58";
    public string NonActiveBtnSprName = "btn_black_104x58";

    /// <summary>
    /// Seconds left before another All* bulk action may run. Each bulk action sets it to 1, and a
    /// tab change clears it.
    /// </summary>
    float allCoolTime = 0.0f;

    /// <summary>
    /// Set in Awake, so the most recently woken instance is the one other scripts reach;
    /// UIFriendTab reads the sprite names through it.
    /// </summary>
    static UIFriendManager _instance = null;
    public static UIFriendManager instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    void Awake()
    {
        // 인스턴스 지정
        _instance = this;

        // 처음에만 아이템을 만들어 놓습니다.

        GameObject TaskBtn = ResourceManager.instance.LoadUI("UI/UIItem/UIFriend_CharacterItem") as GameObject;
        // Pre-fills HideObj with 40 rows that have zeroed local transforms. ArrangeList later
        // hands these rows to CurrList as lists grow.
        for (int i = 0; i < 40; ++i)
        {
            GameObject Temp = GameObject.Instantiate(TaskBtn);
            Temp.transform.parent = HideObj.transform;
            Temp.transform.localPosition = Vector3.zero;
            Temp.transform.localRotation = Quaternion.identity;
            Temp.transform.localScale = Vector3.one;
        }

        // Writes the money label once at start.
        OnRecvMoney();

        // Passing null re-opens currTabIndex instead of switching tabs, and it also lights the
        // badges for pending received and sent entries.
        ClickTab(null);
    }

    void Update()
    {
        if (allCoolTime > 0.0f)
        {
            allCoolTime -= Time.deltaTime;
            if (allCoolTime < 0.0f)
            {
                allCoolTime = 0.0f;
            }
        }
    }

    /// <summary>
    /// The tab button's GameObject name must be its index as an integer, because int.Parse on that
    /// name picks the tab. Clicking the tab that is already open returns without reloading. On a
    /// real switch, CheckTab is called on both the old and the new tab, which toggles the buttons
    /// of each, so the two tabs stay in opposite states.
    /// </summary>
    public void ClickTab(GameObject obj)
    {
        int idx;

        if (obj != null)
        {
            idx = int.Parse(obj.name);
            if (idx != currTabIndex)
            {
                tabs[currTabIndex].CheckTab();
                tabs[idx].CheckTab();

                currTabIndex = idx;
            }
            else
            {
                return;
            }
        }
        else
        {
            idx = currTabIndex;
            tabs[idx].CheckTab();

            if (ObjectManager.instance != null)
            {
                if (ObjectManager.instance.playerData.FriendRecvList.Count > 0)
                {
                    CommonUtil.FindChild(tabs[1].transform, "NewRecvImage").gameObject.SetActive(true);
                }
                if (ObjectManager.instance.playerData.FriendRequestList.Count > 0)
                {
                    CommonUtil.FindChild(tabs[2].transform, "NewRecvImage").gameObject.SetActive(true);
                }
            }
        }

        // Any tab change ends the bulk cooldown and hides an earlier nickname search result.
        allCoolTime = 0.0f;
        searchResult.gameObject.SetActive(false);

        switch (idx)
        {
            case 0:
                SetFriendList();
                break;
            case 1:
                SetRecvList();
                break;
            case 2:
                SetSendList();
                break;
            case 3:
                // An empty recommend list triggers a request with its cooldown warning suppressed.
                // The rows drawn here come from whatever the list holds now, and
                // OnRecvSearchRecommend redraws when the reply arrives.
                if (ObjectManager.instance.playerData.FriendRecommendList.Count <= 0)
                {
                    ClickRefreshRecommendList(true);
                }
                SetRecommendList();
                break;
        }
    }

    /// <summary>
    /// Rebuilds the friends tab. It sizes the pool so CurrList has exactly FriendList.Count rows,
    /// then calls Init on row i with entry i, so row order follows list order, which AllSend and
    /// AllRecv depend on.
    /// </summary>
    void SetFriendList()
    {
        if (ObjectManager.instance == null)
            return;
        PlayerData PD = ObjectManager.instance.playerData;
        if (PD == null)
            return;
        int count = PD.FriendList.Count;

        // 필요한 만큼 하이드 아이템 가지고 옵니다. 없으면 새로 만들어 옵니다 ( 리스트 생성 및 조정 )
        ArrangeList(count);

        for (int i = 0; i < PD.FriendList.Count; ++i)
        {
            Transform CurrTrans = this.CurrList.transform.GetChild(i);
            if (CurrTrans != null)
            {
                UIFriendCharacterItemInfo Item = CurrTrans.GetComponent<UIFriendCharacterItemInfo>();
                if (Item != null)
                    Item.Init(FRIEND_TABINFO.FRIEND_TABINFO_LIST, PD.FriendList[i]);
            }
        }
        // The friends tab shows the friend and point counters but not the waiting counter. The
        // scroll view sits at y -40 with a 1200 by 480 clip, and its clip offset is zeroed.
        FriendCount.SetActive(true);
        FriendShipCount.SetActive(true);
        WaitCount.SetActive(false);
        RecommendLabel.gameObject.SetActive(false);
        scrollView.transform.localPosition = new Vector3(0, -40f, 0);
        scrollView.GetComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0, 1200f, 480f);
        scrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;

        // Viewing this tab clears its own new-entry badge.
        Transform TempTrans = CommonUtil.FindChild(tabs[0].transform, "NewRecvImage");
        if (TempTrans != null)
            TempTrans.gameObject.SetActive(false);

        Refresh();
    }

    /// <summary>
    /// Same flow as SetFriendList, but for received entries; the waiting counter replaces the point
    /// counter.
    /// </summary>
    void SetRecvList()
    {
        if (ObjectManager.instance == null)
            return;
        PlayerData PD = ObjectManager.instance.playerData;
        if (PD == null)
            return;
        int count = PD.FriendRecvList.Count;

        // 필요한 만큼 하이드 아이템 가지고 옵니다. 없으면 새로 만들어 옵니다 ( 리스트 생성 및 조정 )
        ArrangeList(count);

        for (int i = 0; i < PD.FriendRecvList.Count; ++i)
        {
            Transform CurrTrans = this.CurrList.transform.GetChild(i);
            if (CurrTrans != null)
            {
                UIFriendCharacterItemInfo Item = CurrTrans.GetComponent<UIFriendCharacterItemInfo>();
                if (Item != null)
                    Item.Init(FRIEND_TABINFO.FRIEND_TABINFO_RECV, PD.FriendRecvList[i]);
            }
        }
        FriendCount.SetActive(true);
        FriendShipCount.SetActive(false);
        WaitCount.SetActive(true);
        RecommendLabel.gameObject.SetActive(false);
        scrollView.transform.localPosition = new Vector3(0, -40f, 0);
        scrollView.GetComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0, 1200f, 480f);
        scrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;

        CommonUtil.FindChild(tabs[1].transform, "NewRecvImage").gameObject.SetActive(false);

        Refresh();
    }

    /// <summary>
    /// Same flow again for sent requests, using FriendRequestList and the request row mode.
    /// </summary>
    void SetSendList()
    {
        if (ObjectManager.instance == null)
            return;
        PlayerData PD = ObjectManager.instance.playerData;
        if (PD == null)
            return;
        int count = PD.FriendRequestList.Count;

        // 필요한 만큼 하이드 아이템 가지고 옵니다. 없으면 새로 만들어 옵니다 ( 리스트 생성 및 조정 )
        ArrangeList(count);

        for (int i = 0; i < PD.FriendRequestList.Count; ++i)
        {
            Transform CurrTrans = this.CurrList.transform.GetChild(i);
            if (CurrTrans != null)
            {
                UIFriendCharacterItemInfo Item = CurrTrans.GetComponent<UIFriendCharacterItemInfo>();
                if (Item != null)
                    Item.Init(FRIEND_TABINFO.FRIEND_TABINFO_REQUEST, PD.FriendRequestList[i]);
            }
        }
        FriendCount.SetActive(true);
        FriendShipCount.SetActive(false);
        WaitCount.SetActive(true);
        RecommendLabel.gameObject.SetActive(false);
        scrollView.transform.localPosition = new Vector3(0, -40f, 0);
        scrollView.GetComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0, 1200f, 480f);
        scrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;

        CommonUtil.FindChild(tabs[2].transform, "NewRecvImage").gameObject.SetActive(false);

        Refresh();
    }

    /// <summary>
    /// The recommend tab hides all three counters and shows RecommendLabel at y 190, over a lower
    /// and shorter view at y -50 with height 460. SearchResultInit restores these same values.
    /// </summary>
    void SetRecommendList()
    {
        if (ObjectManager.instance == null)
            return;
        PlayerData PD = ObjectManager.instance.playerData;
        if (PD == null)
            return;
        int count = PD.FriendRecommendList.Count;

        // 필요한 만큼 하이드 아이템 가지고 옵니다. 없으면 새로 만들어 옵니다 ( 리스트 생성 및 조정 )
        ArrangeList(count);

        for (int i = 0; i < PD.FriendRecommendList.Count; ++i)
        {
            Transform CurrTrans = this.CurrList.transform.GetChild(i);
            if (CurrTrans != null)
            {
                UIFriendCharacterItemInfo Item = CurrTrans.GetComponent<UIFriendCharacterItemInfo>();
                if (Item != null)
                    Item.Init(FRIEND_TABINFO.FRIEND_TABINFO_RECOMMEND, PD.FriendRecommendList[i]);
            }
        }
        FriendCount.SetActive(false);
        FriendShipCount.SetActive(false);
        WaitCount.SetActive(false);
        RecommendLabel.gameObject.SetActive(true);
        scrollView.transform.localPosition = new Vector3(0, -50f, 0);
        scrollView.GetComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0, 1200f, 460f);
        scrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        RecommendLabel.transform.localPosition = new Vector3(0, 190f, 0);

        // The refresh button is enabled here only while UIGameMenu reports no recommend cooldown;
        // this method never disables it.
        if (!UIGameMenu.instance.isRecommendListCoolTime)
        {
            OnRecvRecommendCoolTime();
        }

        Refresh();
    }

    /// <summary>
    /// Makes CurrList's child count equal count by moving rows, never destroying them. For example,
    /// with 5 rows shown, a count of 8 takes the first 3 hidden rows, and a count of 2 sends the
    /// first 3 visible rows back to HideObj. Moved rows keep their old data, so callers must call
    /// Init on every remaining row afterwards.
    /// </summary>
    void ArrangeList(int count)
    {
        int ListCount = CurrList.transform.childCount;

        if (count == ListCount)
            return;

        // 보여주는 것들이 더 많은 경우
        if (count > ListCount)
        {
            for (int i = 0; i < count - ListCount; ++i)
            {
                // Always takes child 0, because reparenting removes that row from HideObj and the
                // next hidden row becomes child 0.
                Transform HideTransform = HideObj.transform.GetChild(0);
                if (HideTransform != null)
                {
                    // 숨겨진 아이템이 있는 경우
                    HideTransform.parent = CurrList.transform;
                }
                else
                {
                    // 숨겨진 아이템이 없는 경우
                    GameObject TaskBtn = ResourceManager.instance.LoadUI("UI/UIItem/UIFriend_CharacterItem") as GameObject;
                    // New rows are attached to CurrList directly and reset with
                    // CommonUtil.InitTransform.
                    GameObject Temp = GameObject.Instantiate(TaskBtn);
                    Temp.transform.parent = CurrList.transform;
                    CommonUtil.InitTransform(Temp.transform);
                }
            }
        }
        // 보여주는 애들이 더 적은 경우
        else
        {
            for (int i = 0; i < ListCount - count; ++i)
            {
                // Always child 0 here as well: the first visible rows go back to the pool, and the
                // later rows shift down.
                CurrList.transform.GetChild(0).parent = HideObj.transform;
            }
        }
    }

    /// <summary>
    /// This callback is named by string in ClickDelete's UIMessageBox_TwoButton.Open call, with
    /// this GameObject as the target, so renaming it breaks the confirm box. While the friends tab
    /// is open, it sends a delete for the row that ClickDelete stored in tempObj.
    /// </summary>
    public void WarningOkBtnClick()
    {
        if (currTabIndex == 0)
        {
            if (tempObj != null)
            {
                UIFriendCharacterItemInfo item = tempObj.GetComponent<UIFriendCharacterItemInfo>();
                Network_Send.Instance.C2G_Friend_Delete(item.FriendPID);
            }
        }
    }

    /// <summary>
    /// Rejects empty input and the player's own name with warnings before sending a nickname
    /// search. The reply is handled by OnRecvSearchNickName.
    /// </summary>
    public void SendSearchNickName(string name)
    {
        if (ObjectManager.instance == null)
            return;
        if (string.IsNullOrEmpty(name) == true)
        {
            CommonUtil.OpenWarningMsg(20059);
            return;
        }
        if (name == ObjectManager.instance.playerData.szName)
        {
            CommonUtil.OpenWarningMsg(6104);
            return;
        }
        if (Network_Send.Instance != null)
        {
            Network_Send.Instance.C2G_Friend_NickNameSearch(name);
        }
    }

    public void OnSendSearchRecommend()
    {
        if (Network_Send.Instance != null)
        {
            Network_Send.Instance.C2G_Friend_SearchRecommend();
        }
    }

    /// <summary>
    /// Layout for a visible search result: the view moves down to y -100, the clip is cut to 360
    /// high, and RecommendLabel goes to y 86.
    /// </summary>
    public void SearchSeting()
    {
        scrollView.transform.localPosition = new Vector3(0, -100f, 0);
        scrollView.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 1200f, 360f);
        scrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        RecommendLabel.transform.localPosition = new Vector3(0, 86f, 0);
        Refresh();
    }

    /// <summary>
    /// A found player who is already in FriendList only gets a warning. Otherwise the single
    /// searchResult row shows that player in recommend mode above the list.
    /// </summary>
    public void OnRecvSearchNickName(FriendMember result)
    {
        if (ObjectManager.instance == null)
            return;

        FriendMember member = ObjectManager.instance.playerData.FriendList.Find(s => s.PID == result.PID);
        if (member != null)
        {
            CommonUtil.OpenWarningMsg(6120);
            return;
        }

        searchResult.Init(FRIEND_TABINFO.FRIEND_TABINFO_RECOMMEND, result);
        searchResult.gameObject.SetActive(true);
        SearchSeting();
    }

    /// <summary>
    /// Redraws only if the recommend tab is still open.
    /// </summary>
    public void OnRecvSearchRecommend()
    {
        if (currTabIndex != 3)
            return;

        SetRecommendList();
    }

    /// <summary>
    /// Away from the requests tab, the player is removed from FriendRecommendList and the requests
    /// tab gets its badge; on the recommend tab, the matching row is also hidden. On the requests
    /// tab, a hidden row is filled and moved to CurrList, which appends it as the last child, and
    /// the tab's buttons are re-enabled.
    /// </summary>
    public void OnRecvFriendRequest(FriendMember result)
    {
        if (ObjectManager.instance == null)
            return;

        if (currTabIndex != 2)
        {
            ObjectManager.instance.playerData.FriendListDelete(ObjectManager.instance.playerData.FriendRecommendList, result.PID);
            CommonUtil.FindChild(tabs[2].transform, "NewRecvImage").gameObject.SetActive(true);
            if (currTabIndex == 3)
            {
                for (int i = 0; i < CurrList.transform.childCount; ++i)
                {
                    if (CurrList.transform.GetChild(i).GetComponent<UIFriendCharacterItemInfo>().FriendPID == result.PID)
                    {
                        CurrList.transform.GetChild(i).parent = HideObj.transform;
                        Refresh();
                        break;
                    }
                }
            }
        }
        else
        {
            // Needs at least one row still left in HideObj.
            GameObject Temp = HideObj.transform.GetChild(0).gameObject;
            Temp.GetComponent<UIFriendCharacterItemInfo>().Init(FRIEND_TABINFO.FRIEND_TABINFO_REQUEST, result);
            HideObj.transform.GetChild(0).parent = CurrList.transform;

            tabs[currTabIndex].BtnOnOff(true);
            Refresh();
        }
    }

    /// <summary>
    /// Same pattern for the received tab. Refresh runs in both branches, so the counters update
    /// even when only the badge changes.
    /// </summary>
    public void OnRecvFriendRecv(FriendMember result)
    {
        if (currTabIndex != 1)
            CommonUtil.FindChild(tabs[1].transform, "NewRecvImage").gameObject.SetActive(true);
        else
        {
            GameObject Temp = HideObj.transform.GetChild(0).gameObject;
            Temp.GetComponent<UIFriendCharacterItemInfo>().Init(FRIEND_TABINFO.FRIEND_TABINFO_RECV, result);
            HideObj.transform.GetChild(0).parent = CurrList.transform;
            tabs[currTabIndex].BtnOnOff(true);
        }
        Refresh();
    }

    /// <summary>
    /// Away from the friends tab only the badge is lit; on the friends tab the whole list is
    /// rebuilt from FriendList.
    /// </summary>
    public void OnRecvFriendAccept()
    {
        if (currTabIndex != 0)
            CommonUtil.FindChild(tabs[0].transform, "NewRecvImage").gameObject.SetActive(true);
        else
            SetFriendList();
    }

    /// <summary>
    /// Delete replies only touch rows while their own tab is displayed, because CurrList holds
    /// whichever list is open. Other tabs rebuild from PlayerData when they are opened.
    /// </summary>
    public void OnRecvFriendRequestDelete(int PID)
    {
        if (currTabIndex != 2)
            return;
        DeleteCurrList(PID);
    }

    public void OnRecvFriendRecvDelete(int PID)
    {
        if (currTabIndex != 1)
            return;
        DeleteCurrList(PID);
    }

    public void OnRecvFriendDelete(int PID)
    {
        if (currTabIndex != 0)
            return;
        DeleteCurrList(PID);
    }

    /// <summary>
    /// Finds the friend row by PID and passes the new send state to it. Other tabs ignore the
    /// update.
    /// </summary>
    public void OnRecvFriendShipSendState(FriendShipPointMember pointMember)
    {
        if (currTabIndex != 0)
            return;
        int listCount = CurrList.transform.childCount;
        for (int i = 0; i < listCount; ++i)
        {
            if (CurrList.GetChild(i).GetComponent<UIFriendCharacterItemInfo>().FriendPID == pointMember.PID)
            {
                CurrList.GetChild(i).GetComponent<UIFriendCharacterItemInfo>().RecvFriendShipSendState(pointMember.State);
                break;
            }
        }
        Refresh();
    }

    public void OnRecvFriendShipRecvState(FriendShipPointMember pointMember)
    {
        if (currTabIndex != 0)
            return;
        int listCount = CurrList.transform.childCount;
        for (int i = 0; i < listCount; ++i)
        {
            if (CurrList.GetChild(i).GetComponent<UIFriendCharacterItemInfo>().FriendPID == pointMember.PID)
            {
                CurrList.GetChild(i).GetComponent<UIFriendCharacterItemInfo>().RecvFriendShipRecvState(pointMember.State);
                break;
            }
        }
        Refresh();
    }

    /// <summary>
    /// Login and logout both rebuild the whole friends list rather than patching one row.
    /// </summary>
    public void OnRecvFriendLogin()
    {
        if (currTabIndex != 0)
            return;
        SetFriendList();
    }

    public void OnRecvFriendLogout()
    {
        if (currTabIndex != 0)
            return;
        SetFriendList();
    }

    /// <summary>
    /// Error codes not listed here show nothing.
    /// </summary>
    public void OnRecvFriendError(FRIEND_ERROR ErrorType)
    {
        switch (ErrorType)
        {
            case FRIEND_ERROR.FE_ERROR_NOT_FIND_PLAYER:
                CommonUtil.OpenWarningMsg(20004);
                break;
            case FRIEND_ERROR.FE_ERROR_REQUEST:
                CommonUtil.OpenWarningMsg(6109);
                break;
            case FRIEND_ERROR.FE_ERROR_ACCEPT:
                CommonUtil.OpenWarningMsg(6109);
                break;
        }
    }

    /// <summary>
    /// Uses the count of the last MoneyList entry whose index is 14005, or 0 if there is none, and
    /// writes it to the second child label of FriendShipCount.
    /// </summary>
    public void OnRecvMoney()
    {
        if (ObjectManager.instance == null)
            return;

        int money = 0;
        List<ItemData> item = ObjectManager.instance.playerData.MoneyList;
        for (int i = 0; i < item.Count; ++i)
        {
            if (item[i].index == 14005)
            {
                money = item[i].itemCount;
            }
        }

        FriendShipCount.transform.GetChild(1).GetComponent<UILabel>().text = money.ToString();
    }

    /// <summary>
    /// Re-enables the recommend refresh button and gives it the active sprite.
    /// </summary>
    public void OnRecvRecommendCoolTime()
    {
        RefreshRecommendListBtn.enabled = true;
        RefreshRecommendListBtn.GetComponentInChildren<UISprite>().spriteName = ActiveBtnSprName;
    }

    /// <summary>
    /// Hides the first row whose FriendPID matches PID. An unknown PID leaves the rows unchanged
    /// but still refreshes.
    /// </summary>
    public void DeleteCurrList(int PID)
    {
        int listCount = CurrList.transform.childCount;
        if (listCount <= 0)
            return;

        for (int i = 0; i < listCount; ++i)
        {
            if (CurrList.GetChild(i).GetComponent<UIFriendCharacterItemInfo>().FriendPID == PID)
            {
                CurrList.GetChild(i).parent = HideObj.transform;
                break;
            }
        }
        listCount = CurrList.transform.childCount;
        Refresh();
    }

    /// <summary>
    /// Ignores an empty message; otherwise it replaces the input's text with the message.
    /// </summary>
    public void OnChangeChat(string msg)
    {
        if (msg == string.Empty)
            return;
        StringBuilder stb = new StringBuilder();
        stb.Append(msg);
        inputText.value = stb.ToString();
    }

    /// <summary>
    /// Updates the counters for the open tab. Every tab except recommend shows the friend count
    /// against a cap of 30, and tabs 1 and 2 also show the received or sent count. Then the grid
    /// repositions and the scroll view resets, so the layout matches rows that were just added or
    /// removed.
    /// </summary>
    public void Refresh()
    {
        PlayerData PD = ObjectManager.instance.playerData;
        if (PD == null)
            return;

        if (currTabIndex != 3)
        {
            StringBuilder stb = new StringBuilder();
            stb.AppendFormat("{0}/30명", PD.FriendList.Count);
            FriendCount.transform.GetChild(1).GetComponent<UILabel>().text = stb.ToString();
        }
        if (currTabIndex == 1)
        {
            StringBuilder stb = new StringBuilder();
            stb.AppendFormat("{0}/30명", PD.FriendRecvList.Count);
            WaitCount.transform.GetChild(1).GetComponent<UILabel>().text = stb.ToString();
        }
        if (currTabIndex == 2)
        {
            StringBuilder stb = new StringBuilder();
            stb.AppendFormat("{0}/30명", PD.FriendRequestList.Count);
            WaitCount.transform.GetChild(1).GetComponent<UILabel>().text = stb.ToString();
        }

        CurrList.Reposition();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Keeps the clicked row for WarningOkBtnClick and asks for confirmation with a message built
    /// from system string 6121 and the row's nickname.
    /// </summary>
    public void ClickDelete(GameObject obj)
    {
        tempObj = obj;
        StringBuilder stb = new StringBuilder();
        stb.AppendFormat(CommonUtil.GetSystemStr(6121, obj.GetComponent<UIFriendCharacterItemInfo>().NickNameLabel.text));
        UIMessageBox_TwoButton.Open(stb.ToString(), "WarningOkBtnClick", this.gameObject, UIMessageBox_TwoButton.TwoButtonType.OK);
    }

    /// <summary>
    /// Sends points to each friend whose PointSend is 0 through row i. This relies on the CurrList
    /// rows matching FriendList order, as SetFriendList leaves them. One warning shows if nothing
    /// was sent and another if something was.
    /// </summary>
    public void AllSend()
    {
        PlayerData PD = ObjectManager.instance.playerData;
        if (PD == null) return;

        // Blocks repeats for one second while Update counts allCoolTime down.
        if (allCoolTime > 0.0f)
            return;
        allCoolTime = 1f;

        bool sendCheck = false;
        for (int i = 0; i < PD.FriendList.Count; ++i)
        {
            if (PD.FriendList[i].PointSend == 0)
            {
                CurrList.GetChild(i).GetComponent<UIFriendCharacterItemInfo>().ClickSnedFriendShipSend(true);
                sendCheck = true;
            }
        }
        if (!sendCheck)
        {
            CommonUtil.OpenWarningMsg(20050);
        }
        else
        {
            CommonUtil.OpenWarningMsg(6106);
        }
    }

    /// <summary>
    /// Same as AllSend, but for friends whose PointRecv is 1.
    /// </summary>
    public void AllRecv()
    {
        PlayerData PD = ObjectManager.instance.playerData;
        if (PD == null) return;

        if (allCoolTime > 0.0f)
            return;
        allCoolTime = 1f;

        bool recvCheck = false;
        for (int i = 0; i < PD.FriendList.Count; ++i)
        {
            if (PD.FriendList[i].PointRecv == 1)
            {
                recvCheck = true;
                CurrList.GetChild(i).GetComponent<UIFriendCharacterItemInfo>().ClickSnedFriendShipRecv(true);
            }
        }
        if (!recvCheck)
        {
            CommonUtil.OpenWarningMsg(20053);
        }
        else
        {
            CommonUtil.OpenWarningMsg(6113);
        }
    }

    /// <summary>
    /// Accepts from the top: each pass clicks child 0 and hides it, so the next row becomes child
    /// 0.
    /// </summary>
    public void AllAccept()
    {
        PlayerData PD = ObjectManager.instance.playerData;
        if (PD == null) return;

        if (allCoolTime > 0.0f)
            return;
        allCoolTime = 1f;

        if (PD.FriendRecvList.Count <= 0)
        {
            CommonUtil.OpenWarningMsg(20051);
            return;
        }

        // Stops once the friend cap of 30 is reached. For example, 28 friends and 5 received
        // entries give a maxCount of 2, so two rows are accepted, then a warning shows and the
        // method returns without the success message.
        int maxCount = 30 - PD.FriendList.Count;
        int checkCount = 0;
        for (int i = 0; i < PD.FriendRecvList.Count; ++i)
        {
            CurrList.GetChild(0).GetComponent<UIFriendCharacterItemInfo>().ClickSendAccept(true);
            CurrList.GetChild(0).parent = HideObj.transform;
            checkCount += 1;
            if (maxCount <= checkCount)
            {
                CommonUtil.OpenWarningMsg(6109);
                return;
            }
        }
        CommonUtil.OpenWarningMsg(6114);
    }

    /// <summary>
    /// Refuses every received row, again always through child 0 as the rows are hidden one by one.
    /// </summary>
    public void AllRefuse()
    {
        PlayerData PD = ObjectManager.instance.playerData;
        if (PD == null) return;

        if (allCoolTime > 0.0f)
            return;
        allCoolTime = 1f;

        if (PD.FriendRecvList.Count <= 0)
        {
            CommonUtil.OpenWarningMsg(20052);
            return;
        }

        for (int i = 0; i < PD.FriendRecvList.Count; ++i)
        {
            CurrList.GetChild(0).GetComponent<UIFriendCharacterItemInfo>().ClickSendRefuse(true);
            CurrList.GetChild(0).parent = HideObj.transform;
        }
        CommonUtil.OpenWarningMsg(6115);
    }

    /// <summary>
    /// Same pattern for cancelling every sent request.
    /// </summary>
    public void AllCancle()
    {
        PlayerData PD = ObjectManager.instance.playerData;
        if (PD == null) return;

        if (allCoolTime > 0.0f)
            return;
        allCoolTime = 1f;

        if (PD.FriendRequestList.Count <= 0)
        {
            CommonUtil.OpenWarningMsg(20054);
            return;
        }

        for (int i = 0; i < PD.FriendRequestList.Count; ++i)
        {
            CurrList.GetChild(0).GetComponent<UIFriendCharacterItemInfo>().ClickSendCancel(true);
            CurrList.GetChild(0).parent = HideObj.transform;
        }
        CommonUtil.OpenWarningMsg(6115);
    }

    /// <summary>
    /// Sends requests to the recommend rows in place, without hiding them, limited to 30 minus the
    /// pending requests. For example, 27 pending requests give a count of 3, so rows 0 to 2 are
    /// sent and at i = 3 a warning ends the loop.
    /// </summary>
    public void AllRequest()
    {
        PlayerData PD = ObjectManager.instance.playerData;
        if (PD == null) return;

        if (allCoolTime > 0.0f)
            return;
        allCoolTime = 1f;

        if (PD.FriendRecommendList.Count <= 0)
        {
            CommonUtil.OpenWarningMsg(20058);
            return;
        }

        int count = 30 - PD.FriendRequestList.Count;

        for (int i = 0; i < PD.FriendRecommendList.Count; ++i)
        {
            if (count <= i)
            {
                CommonUtil.OpenWarningMsg(6109);
                return;
            }
            CurrList.GetChild(i).GetComponent<UIFriendCharacterItemInfo>().ClickSendRecommendRequest(true);
        }

        CommonUtil.OpenWarningMsg(6116);
    }

    /// <summary>
    /// Outside the cooldown, this empties the cached recommend list, sends the recommend search,
    /// tells UIGameMenu to refresh and restores the layout if a search result was showing. During
    /// the cooldown it warns, unless msgoff is true, as ClickTab passes.
    /// </summary>
    public void ClickRefreshRecommendList(bool msgoff = false)
    {
        if (!UIGameMenu.instance.isRecommendListCoolTime)
        {
            PlayerData PD = ObjectManager.instance.playerData;
            if (PD == null) return;
            PD.FriendRecommendList.Clear();
            OnSendSearchRecommend();
            UIGameMenu.instance.RefreshRecommendList();
            SearchResultInit();
        }
        else
        {
            if (!msgoff)
                CommonUtil.OpenWarningMsg(20055);
        }
    }

    /// <summary>
    /// Acts only on the recommend tab: it hides the search result and puts back the layout that
    /// SetRecommendList uses.
    /// </summary>
    public void SearchResultInit()
    {
        if (currTabIndex != 3)
            return;
        searchResult.gameObject.SetActive(false);
        scrollView.transform.localPosition = new Vector3(0, -50f, 0);
        scrollView.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 1200f, 460f);
        scrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        RecommendLabel.transform.localPosition = new Vector3(0, 190f, 0);
        Refresh();
    }

    /// <summary>
    /// Moves the shared UI_Tab_EFF effect onto the clicked tab, sets its two children, and turns it
    /// off then on so it runs its enable logic again. Nothing happens if UIGameMenu lists no such
    /// effect.
    /// </summary>
    public void BtnEffectTab(GameObject obj)
    {
        GameObject objTEMP = UIGameMenu.instance.uiEffectList.Find(s => s.name == "UI_Tab_EFF");
        if (objTEMP != null)
        {
            objTEMP.transform.position = obj.transform.position;
            objTEMP.transform.GetChild(0).transform.localPosition = new Vector3(0, 37f, 0);
            objTEMP.transform.GetChild(0).transform.localScale = new Vector3(0.6f, 1, 1);
            objTEMP.transform.GetChild(1).transform.localPosition = new Vector3(0, 0, 0);
            objTEMP.transform.GetChild(1).transform.localScale = new Vector3(1f, 1, 1);
            objTEMP.SetActive(false);
            objTEMP.SetActive(true);
        }
    }
}
