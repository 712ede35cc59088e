/*
 * Drives the party window: five member slots in m_GridParty, leader-only controls, party requests
 * sent through Network_Send, and a tabbed list below for friends, guild and search. Init runs the
 * party state check, fills the slots and resets to tab 0. OnRecvPartyInfo repeats the first two
 * steps when party data arrives. UIPartyMember.ClickItem stores the chosen slot in mSelectMember,
 * which recall, go-to and leader transfer act on. The tab list reuses pooled UIPartySearchItem
 * objects, which ArrangeList moves between HideObj and SearchGrid so the grid holds one child per
 * entry shown.
 */
using UnityEngine;
using System.Collections.Generic;

using VelveVio;
using LantaRex;

public class UIPartyManager : MonoBehaviour
{
    static private UIPartyManager _instance = null;
    static public UIPartyManager instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    private int m_nLeaderID = 0;
    public GameObject goMenu_Leader;

    public GameObject PartyManaged;
    public GameObject SearchWindow;
    public UIGrid m_GridParty;

    public TweenPosition partyManagedTweenPos;
    public TweenPosition SearchWindowTweenPos;

    /// <summary>
    /// Slot last reported by UIPartyMember.ClickItem. Only used slots are stored here, and
    /// RefreshUIMembers does not reset it.
    /// </summary>
    UIPartyMember mSelectMember;

    const int DEF_MAX_COUNT = 5;              //ui 상 최대맥스 갯수

	public UITabBase[] TabArray;
	/// <summary>
	/// Index into TabArray of the open tab. The friend-event handlers refresh only while it is 0.
	/// </summary>
	int currIndex = 0;

    public GameObject btnLeave;
    public GameObject btnDisband;
    public UIInput inputBox;
    public GameObject btns;

    public UIScrollView SearchWindowView;
    public UIGrid SearchGrid;
    public GameObject HideObj;
    public UILabel tempAnnounceLabel;

    public UIPartySearchItem searchResult;


    void Awake()
    {
        _instance = this;
    }

    public void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        UIGame.instance.OnRecvNewInfo("Party", false, false);
        _CheckPartyState();
        RefreshUIMembers();
		// Passing null forces tab 0 (friends) and rebuilds its list.
		ClickTab(null);
        inputBox.gameObject.SetActive(false);
    }

    public void OnRecvPartyInfo()
    {
        _CheckPartyState();
        RefreshUIMembers();
    }

    void RefreshUIMembers()
    {
        ClearUI();

        PlayerData player_data = ObjectManager.instance.playerData;
        List<PartyMember> memberlist = player_data.List_PartyMembers;

        // With no party, the action buttons and the PartyManaged panel are hidden, and every slot
        // stays off from ClearUI.
        if( memberlist.Count <= 0 )
        {
            this.btns.SetActive(false);
            this.PartyManaged.SetActive(false);
            return;
        }

        this.btns.SetActive(true);

        for (int i = 0; i < memberlist.Count; ++i)
        {
            // Slot i shows memberlist[i], so the order of List_PartyMembers decides slot order.
            // This assumes m_GridParty has a child for each member.
            UIPartyMember item = this.m_GridParty.GetChild(i).GetComponent<UIPartyMember>();
            item.SetUIInfo(memberlist[i]);
        }

        int EmptyCount = DEF_MAX_COUNT - memberlist.Count;
        // Turns off the slots after the last member, walking down from the end. With 3 members
        // EmptyCount is 2, and the loop runs for i = 4 and i = 3.
        for (int i = DEF_MAX_COUNT - 1; i > DEF_MAX_COUNT - EmptyCount - 1; i--)
        {
            UIPartyMember item = this.m_GridParty.GetChild(i).GetComponent<UIPartyMember>();
            item.SetSlotOFF();
        }
        m_GridParty.Reposition();
    }

    public void ClearUI()
    {
        int count = m_GridParty.transform.childCount;

        // Only children that carry a UIPartyMember are switched off.
        for (int i = 0; i < count; i++)
        {
            UIPartyMember item = m_GridParty.GetChild(i).GetComponent<UIPartyMember>();
            if (item)
			{
				item.SetSlotOFF();
			}
        }
    }
    
    void _CheckPartyState()
    {
        // The search window slide restarts on every call, both in Init and on each party update.
        SearchWindowTweenPos.enabled = true;
        SearchWindowTweenPos.ResetToBeginning();

        PlayerData player_data = ObjectManager.instance.playerData;

        // An empty party changes nothing here and skips the leader update. A party of one hides
        // PartyManaged. With two or more, PartyManaged is shown and its tween restarts only when
        // it was hidden, so repeated updates do not replay the slide.
        if (player_data.List_PartyMembers.Count > 0)
        {
            if (player_data.List_PartyMembers.Count == 1)
            {
                if (PartyManaged.activeSelf)
                {
                    PartyManaged.SetActive(false);
                }
            }
            else
            {
                if (!PartyManaged.activeSelf)
                {
                    PartyManaged.SetActive(true);
                    partyManagedTweenPos.enabled = true;                    
                    partyManagedTweenPos.ResetToBeginning();
                }
            }

            UIUpdatePartyLeader();           
        }
    }

    public void UIUpdatePartyLeader()
    {
        PlayerData player_data = ObjectManager.instance.playerData;

        // The leader gets the leader menu and Disband. Any other member gets Leave instead.
        if (player_data.nOID == player_data.PARTY_LEADER_ID)
        {
            goMenu_Leader.gameObject.SetActive(true);
            btnLeave.SetActive(false);
            btnDisband.SetActive(true);
        }
        else
        {
            goMenu_Leader.gameObject.SetActive(false);
            btnLeave.SetActive(true);
            btnDisband.SetActive(false);
        }
    }

    public void SendParty_Invite(int nTouchID)
    {
        // nTouchID is an object ID looked up in ObjectManager, and the invite is sent by that
        // object's name.
        ObjectData obj_data = ObjectManager.instance.GetObject(nTouchID);

		// No invite is sent while a raid search is running; warning 20073 is shown instead.
		if (UIRaidSearchingBtn.instance != null && UIRaidSearchingBtn.instance.isSearching)
		{
            CommonUtil.OpenWarningMsg(20073);
			return;
		}

        MiroZa.Network_Send.Instance.C2G_Party_Invite(obj_data.szName);
    }

    public void OnPartyMemberRecall()
    {
        // Checks run in order: nothing selected (5101), the selected slot is the player (5102),
        // then either map is an instance (5118). Only when all pass is the recall sent and message
        // 5103 shown with the member's name.
        if (mSelectMember == null)
        {
            CommonUtil.OpenWarningMsg(5101);
            return;
        }

        if (mSelectMember.m_OID == ObjectManager.instance.playerData.nOID)
        {
            CommonUtil.OpenWarningMsg(5102);
            return;
        }
        
        int MapID = ObjectManager.instance.playerData.nMapID;
        XML_Map_Table MapTable = MonoSingleton<TableManager>.instance.GetTable<XML_Map_Table>() as XML_Map_Table;
        // Both the player's current map and the member's map are looked up in the map table by
        // index. A move to or from a map of type "instance" is refused.
        XML_Map CurMap = MapTable.smap.Find(s => s.index == MapID);
        XML_Map TarMap = MapTable.smap.Find(s => s.index == mSelectMember.m_mapID);
        if(CurMap.type == "instance" || TarMap.type == "instance")
        {
            CommonUtil.OpenWarningMsg(5118);
            return;
        }

        MiroZa.Network_Send.Instance.C2G_Party_ReCallMeMember(mSelectMember.m_OID);
        CommonUtil.OpenWarningMsg(5103, mSelectMember.m_CharName);
    }

    public void OnGotoMember()
    {
        // Without a selection this returns silently, with no warning as recall gives.
        if (mSelectMember == null)
        {
            return;
        }

        int MapID = ObjectManager.instance.playerData.nMapID;
        XML_Map_Table MapTable = MonoSingleton<TableManager>.instance.GetTable<XML_Map_Table>() as XML_Map_Table;
        XML_Map CurMap = MapTable.smap.Find(s => s.index == MapID);
        XML_Map TarMap = MapTable.smap.Find(s => s.index == mSelectMember.m_mapID);
        if (CurMap.type == "instance" || TarMap.type == "instance")
        {
            CommonUtil.OpenWarningMsg(5117);
            return;
        }

        MiroZa.Network_Send.Instance.C2G_Party_GotoMember(mSelectMember.m_OID);
    }

    public void OnPartyDisband()
    {
        PlayerData player_data = ObjectManager.instance.playerData;

        // Only the leader can disband. PARTY_LEADER_ID is zeroed locally right after sending, so
        // checks such as UIUpdatePartyLeader then treat the player as not leading.
        if (player_data.PARTY_LEADER_ID == player_data.nOID)
        {
            MiroZa.Network_Send.Instance.C2G_Party_Disband();
            player_data.PARTY_LEADER_ID = 0;
        }
    }

    public void OnPartyLeaderChange()
    {
        // Leadership goes to the selected slot's OID. Nothing is sent when no slot is selected.
        if (mSelectMember == null)
        {
            return;
        }

        MiroZa.Network_Send.Instance.C2G_Party_TransferLeader(mSelectMember.m_OID);
    }

    public void OnPartyLeave()
    {
        MiroZa.Network_Send.Instance.C2G_Party_Leave();
    }

    public void UIClearSelect()
    {
        UIPartyMember item = null;

        int count = m_GridParty.transform.childCount;

        // UIPartyMember.ClickItem calls this before checking itself, so only the clicked slot is
        // left with a check mark.
        for (int i = 0; i < count; i++)
        {
            item = m_GridParty.GetChild(i).GetComponent<UIPartyMember>();
            item.ClearSelect();
        }
    }

    public void ClickItem(UIPartyMember item)
    {
        mSelectMember = item;
    }

	//Tab
	// TAB info
	enum TABINFO
	{
		/// <summary>
		/// FRIEND 0, GUILD 1 and SEARCH 2 match the numeric names of the tab GameObjects that
		/// ClickTab parses.
		/// </summary>
		FRIEND = 0,
		GUILD,
		SEARCH,
	};

	#region Tab_Code
	public void ClickTab(GameObject obj)
	{
		int click;

		if (obj == null)
		{
			click = 0;
			TabArray[0].Toggle();
		}
		else
		{
			// The tab index comes from the clicked GameObject's name, so tabs must be named "0",
			// "1" and "2". int.Parse throws on any other name.
			click = int.Parse(obj.name);
			if (click == currIndex) return;

			// A click on the guild tab only shows warning 6101 and never opens it.
			if (click == 1)
			{
				CommonUtil.OpenWarningMsg(6101);
				return;
			}
		}

		TabArray[currIndex].Toggle();
		currIndex = click;
		TabArray[currIndex].Toggle();

        // Both the single search result and the input box are hidden on every switch.
        // SetSearchList shows the input box again.
        searchResult.gameObject.SetActive(false);
		inputBox.gameObject.SetActive(false);
		switch(currIndex)
		{
		 case (int)TABINFO.FRIEND:
			SetFriendList();
			break;
		 case (int)TABINFO.GUILD:
			SetGuildList();
			break;
		 case (int)TABINFO.SEARCH:
			SetSearchList();
			break;
		}
	}

	void SetFriendList()
	{
        // Friend and guild layouts use a 490 by 450 clip region with the grid at y 180. Search
        // uses a shorter 550 by 270 region placed lower, leaving room for the input box.
        SearchWindowView.transform.localPosition = new Vector3(0f, -67f, 0f);
        SearchWindowView.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 490, 450);
        SearchWindowView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        SearchGrid.transform.localPosition = new Vector3(0f, 180, 0f);

        int count = ObjectManager.instance.playerData.FriendList.Count;

        // The grid gets exactly one pooled item per friend before the items are filled.
        ArrangeList(count);

        // Sorting happens before the fill loop, so child i shows the i-th friend in sorted order.
        ObjectManager.instance.playerData.SortFriendList();

        for (int i = 0; i < count; i++)
        {
            Transform child = SearchGrid.transform.GetChild(i);
            if (child != null)
            {
                UIPartySearchItem tempChild = child.GetComponent<UIPartySearchItem>();
                if (tempChild != null)
                {
                    tempChild.SetUIPartySearchItem(ObjectManager.instance.playerData.FriendList[i]);
                }
            }
        }
        SearchGrid.Reposition();
        SearchWindowView.ResetPosition();

        tempAnnounceLabel.gameObject.SetActive(false);

	}
	void SetGuildList()
	{
        SearchWindowView.transform.localPosition = new Vector3(0f, -67f, 0f);
        SearchWindowView.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 490, 450);
        SearchWindowView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        SearchGrid.transform.localPosition = new Vector3(0f, 180, 0f);
        // The guild list is always empty, and the announce label shows a fixed not-ready text
        // instead.
        ArrangeList(0);
        tempAnnounceLabel.gameObject.SetActive(true);
        SearchGrid.Reposition();
        SearchWindowView.ResetPosition();
        tempAnnounceLabel.text = "준비중입니다";
	}

	void SetSearchList()
	{
		inputBox.gameObject.SetActive(true);
        SearchWindowView.transform.localPosition = new Vector3(0f, -152f, 0f);
        SearchWindowView.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 550, 270);
        SearchWindowView.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        SearchGrid.transform.localPosition = new Vector3(0f, 90f, 0f);
        // Search starts empty. A result appears only through OnRecvSearchNickName, in searchResult
        // rather than the grid.
        ArrangeList(0);
        SearchGrid.Reposition();
        SearchWindowView.ResetPosition();
        tempAnnounceLabel.gameObject.SetActive(true);
        tempAnnounceLabel.text = string.Empty;
	}

	public void OnSearch(GameObject goInput)
	{
		// Reads the typed name from the label on goInput and sends a party invite with it, then
		// clears both the label and the input value.
		if (goInput)
		{
            string tempName = goInput.GetComponent<UILabel>().text;

            MiroZa.Network_Send.Instance.C2G_Party_Invite(tempName);

            goInput.GetComponent<UILabel>().text = string.Empty;
            inputBox.value = string.Empty;
		}
	}

	public void SendSearchNickName(string name)
	{
		if (ObjectManager.instance == null)
		{
			return;
		}
		// Searching for the player's own name shows warning 6104 and sends nothing.
		if (name == ObjectManager.instance.playerData.szName)
		{
			CommonUtil.OpenWarningMsg(6104);
			return;
		}

		if (MiroZa.Network_Send.Instance != null)
		{
            MiroZa.Network_Send.Instance.C2G_Friend_NickNameSearch(name);
        }
	}

	public void OnRecvSearchNickName(FriendMember result)
	{
		// A nickname search shows its single hit in searchResult, separate from the pooled grid
		// items.
		searchResult.gameObject.SetActive(true);
        searchResult.SetUIPartySearchItem(result);
	}

    public void OnSendSearchRecommend()
    {
        if (MiroZa.Network_Send.Instance != null)
        {
            MiroZa.Network_Send.Instance.C2G_Friend_SearchRecommend();
        }
    }
	#endregion

	public void BtnExit(GameObject obj)
	{
		obj.SetActive(false);
        // Hides the given panel. The whole window closes only once both PartyManaged and
        // SearchWindow are hidden.
        if (!PartyManaged.activeSelf && !SearchWindow.activeSelf)
        {
            UIGameMenu.instance.Close_Window();
        }
	}

	public void ArrangeList(int count)
	{
        // Moves pooled items until SearchGrid holds count children, always taking child 0. Going
        // from 2 to 5 moves 3 items out of HideObj, and going from 5 to 0 moves all 5 back.
        // HideObj must hold enough items for any growth.
        int nextcount = SearchGrid.transform.childCount;
        if (count == nextcount)
        {
            return;
        }

        if (count > nextcount)
        {
            for ( int i = 0; i < (count - nextcount ); ++i)
            {
                HideObj.transform.GetChild(0).parent = SearchGrid.transform;
            }
        }
        else {
            for ( int i = 0; i < (nextcount- count); ++i)
            {
                SearchGrid.transform.GetChild(0).parent = HideObj.transform;
            }
        }
	}

    public void OnRecvFriendDelete(int PID)
    {
        // Friend events refresh the list only while the friend tab is open, and are ignored on
        // other tabs.
        if(currIndex != 0)
        {
            return;
        }

        SetFriendList();
    }

    public void OnRecvFriendAccept()
    {
        // Same rule as friend deletion: only the open friend tab is refreshed.
        if (currIndex != 0)
        {
            return;
        }

        SetFriendList();
    }

    public void OnRecvFriendLogin()
    {
        if (currIndex != 0)
        {
            return;
        }

        SetFriendList();
    }

    public void OnRecvFriendLogout()
    {
        if (currIndex != 0)
        {
            return;
        }

        SetFriendList();
    }

    /// <summary>
    /// Button callbacks that play a touch effect on the pressed button through UIGameMenu.
    /// </summary>
    public void BtnEffectFunc_Orgin(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch", obj);
    }

    public void BtnEffectFunc_Blue(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Blue", obj);
    }

    public void BtnEffectFunc_Gray(GameObject obj)
    {
        UIGameMenu.instance.PlayUIEffect("UI_touch2_Gray", obj);
    }
}
