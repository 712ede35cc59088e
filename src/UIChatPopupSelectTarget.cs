/*
 * Whisper target picker popup whose friend, guild and search tabs share one grid. Awake fills a
 * hidden holder with 30 list items, and ArrangeList moves items between that holder and the
 * visible grid so the grid holds as many as the tab needs. Opening the popup registers it with
 * UIGameMenu and resets it to the friend tab. The search tab sends a nickname query to the server
 * and shows the reply in a separate result item.
 */
using UnityEngine;
using VelveVio;
using MiroZa;

public class UIChatPopupSelectTarget : UIChatPopup
{
    /// <summary>
    /// Values match the tab buttons' GameObject names and serve as indexes into tabArray.
    /// </summary>
    enum TABINFO
    {
        FRIEND = 0,
        GUILD,
        SEARCH,
    }

    public UIScrollView scrollView;
    public GameObject inputBox;
    public UIGrid CurrList;
    public GameObject HideObj;
    public UILabel tempLabel;

    public UIChatWisperListItem SearchResult;
    
    void Awake()
    {
        GameObject item = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIItem/UIChatWisperListItem") as GameObject;
        // A fixed pool of 30 items is parked under HideObj; lists are built by moving these items,
        // not by creating new ones.
        for (int i = 0; i < 30; i++ )
        {
            GameObject obj = Object.Instantiate(item);
            obj.transform.parent = HideObj.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
        }
    }

    void OnEnable()
    {
        // Registers with UIGameMenu's popup list each time it is shown, then resets to the friend
        // tab.
        UIGameMenu.instance.uiPopupObjList.Add(gameObject);
        ClickTab();
    }

    void OnDisable()
    {
        inputBox.GetComponent<UIInput>().value = string.Empty;
        SearchResult.gameObject.SetActive(false);
    }

    /// <summary>
    /// With a button, its name is the tab index, and clicking the current tab does nothing. With
    /// null, the current tab is toggled off and the friend tab toggled on. Either way the search
    /// result and the input box are cleared before the tab's list is built.
    /// </summary>
    public override void ClickTab(GameObject obj = null)
    {
        int btnIndex;

        if (obj != null)
        {
            btnIndex = int.Parse(obj.name);

            if (btnIndex != currTab)
            {
                tabArray[currTab].Toggle();
                currTab = btnIndex;
                tabArray[currTab].Toggle();
            }
            else
            {
                return;
            }
        }
        else
        {
            if(currTab >= 0)
            {
                tabArray[currTab].Toggle();
            }
            currTab = (int)TABINFO.FRIEND;
            btnIndex = currTab;
            tabArray[currTab].Toggle();
        }

        SearchResult.gameObject.SetActive(false);
        inputBox.GetComponent<UIInput>().value = string.Empty;
        switch ((TABINFO)btnIndex)
        {
            case TABINFO.FRIEND:
                SetFriendList();
                tempLabel.text = string.Empty;
                break;
            case TABINFO.GUILD:
                SetGuildList();
                tempLabel.text = "준비중입니다.";
                break;
            case TABINFO.SEARCH:
                SetSearchList();
                tempLabel.text = string.Empty;
                break;
        }
    }

    void SetFriendList()
    {
        if(ObjectManager.instance == null)
        {
            return;
        }
        if(ObjectManager.instance.playerData == null)
        {
            return;
        }
        inputBox.SetActive(false);

        int listCount = ObjectManager.instance.playerData.FriendList.Count;

        ArrangeList(listCount);

        for (int i = 0; i < listCount; i++)
        {
            // Grid children line up with FriendList by index, so ArrangeList must run first.
            CurrList.transform.GetChild(i).GetComponent<UIChatWisperListItem>().SetData(ObjectManager.instance.playerData.FriendList[i]);
        }
        CurrList.Reposition();
        scrollView.ResetPosition();
    }

    void SetGuildList()
    {
        if (ObjectManager.instance == null)
        {
            return;
        }
        if (ObjectManager.instance.playerData == null)
        {
            return;
        }
        inputBox.SetActive(false);
        int listCount = 0;

        ArrangeList(listCount);
    }

    void SetSearchList()
    {
        if (ObjectManager.instance == null)
        {
            return;
        }
        if (ObjectManager.instance.playerData == null)
        {
            return;
        }
        // Only the search tab shows the input box; both the guild and the search grid are emptied.
        inputBox.SetActive(true);

        int listCount = 0;

        ArrangeList(listCount);
    }

    /// <summary>
    /// Moves items one at a time from the front of one parent to the other until the grid has count
    /// children. A grid of 5 with count 8 takes 3 from HideObj, and with count 2 it returns 3.
    /// </summary>
    public void ArrangeList(int count)
    {
        int gridSize = CurrList.transform.childCount;

        if (count == gridSize)
        {
            return;
        }
        else if (count > gridSize)
        {
            for (int i = 0; i < count - gridSize; i++)
            {
                HideObj.transform.GetChild(0).parent = CurrList.transform;
            }
        }
        else
        {
            for (int i = 0; i < gridSize - count; i++)
            {
                CurrList.transform.GetChild(0).parent = HideObj.transform;
            }
        }
    }

    /// <summary>
    /// Searching for one's own name shows a warning and clears the box without contacting the
    /// server.
    /// </summary>
    public void SendSearchNickName(string name)
    {
        if (ObjectManager.instance == null)
        {
            return;
        }

        if (name == ObjectManager.instance.playerData.szName)
        {
            CommonUtil.OpenWarningMsg(SYSTEM_STRING.SEARCH_SELF_NICKNAME);
            inputBox.GetComponent<UIInput>().value = string.Empty;
            return;
        }

        if (Network_Send.Instance != null)
        {
            Network_Send.Instance.C2G_Friend_NickNameSearch(name);
        }
    }
    
    /// <summary>
    /// Shows the server's reply in the single result item and clears the input box.
    /// </summary>
    public void OnRecvSearchNickName(FriendMember result)
    {
        if (ObjectManager.instance == null)
        {
            return;
        }
        SearchResult.gameObject.SetActive(true);
        SearchResult.SetData(result);
        inputBox.GetComponent<UIInput>().value = string.Empty;

    }
    /// <summary>
    /// Only the player-not-found error shows a message; other errors are ignored.
    /// </summary>
    public void OnRecvFriendError(FRIEND_ERROR ErrorType)
    {
        switch (ErrorType)
        {
            case FRIEND_ERROR.FE_ERROR_NOT_FIND_PLAYER:
                UIMessageBox.Open(CommonUtil.GetSystemStr(SYSTEM_STRING.NO_MATCHED_USER));
                break;
        }
    }

    /// <summary>
    /// Friend login and logout rebuild the whole friend list. They only rebuild it while the friend
    /// tab is showing.
    /// </summary>
    public void OnRecvFriendLogin()
    {
        if (currTab == (int)TABINFO.FRIEND)
        {
            SetFriendList();
        }
    }

    public void OnRecvFriendLogout()
    {
        if (currTab == (int)TABINFO.FRIEND)
        {
            SetFriendList();
        }
    }
}
