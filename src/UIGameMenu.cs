/*
 * Runs the game's menu windows as a one-window stack. OpenMenu loads a prefab for a UI_TYPE and
 * parents it under goMenuRoot. It then destroys the window it replaces and pushes that window's
 * type onto uiTypeList, so Goto_BackMenu (the Escape key) can reopen it later. Result popups go in
 * uiPopupObjList, and the back key hides those before it closes windows; Close_Window destroys the
 * tracked windows and empties all three lists. The same object also spawns one-off overlays (item
 * info, direction pages, tutorials, reward and message boxes) and plays named UI sounds and
 * effects. It also runs a five-second teleport casting coroutine that blocks input and then
 * messages a receiver or sends a cash teleport request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class UIGameMenu : MonoBehaviour
{
    /// <summary>
    /// Order matters: OpenIngameTutorial(int) casts a system guide index straight to this enum, so
    /// index 1 gives SKILL and index 12 gives BATTLE. NONE (0) and any value past BATTLE match no
    /// case and load no tutorial.
    /// </summary>
    public enum TUTORIAL_TYPE
    {
        NONE,
        SKILL,
        PASSIVESKILL,
        GUARDIAN,
        BLACKSMITHLEVELUP,
        BLACKSMITHENCHANT,
        BLACKSMITHGRADEUP,
        BLACKSMITHCOMPOSE,
        BLACKSMITHOPTIONCHANGE,
        CRAFT,
        TRAINING,
        CHALLENGE,
        BATTLE,
    }

    /// <summary>
    /// Selects the page OpenUIDirection shows. NONE and OPTIOCHANGE have no case there, so passing
    /// them does nothing.
    /// </summary>
    public enum DIRECTIONTYPE
    {
        NONE,
        ENCHANT,
        COMPOSE,
        PROMOTION,
        OPTIOCHANGE,
        TRANSCEND,
        SKILLUP,
        GUARDIANREGISTER,
        GUARDIANLEVELUP,
        GUARDIANGRADEUP,
        GUARDIANSUMMON,
        GUARDIANDECOMPOSITION,
    }

    /// <summary>
    /// Identifies each menu window. _GetPrefabName maps a type to its resource path. MAIN is
    /// handled by closing everything instead of loading a prefab, and SOCKET, QUESTREWARD, SUB and
    /// MAX have no path entry, so they map to an empty string.
    /// </summary>
    [System.Serializable]
    public enum UI_TYPE
    {
        MAIN,           // 메인 UI 팝업
        MENU,           // 메뉴 UI 팝업
        INVENTORY,      // 인벤토리 UI 팝업
        WORLDMAP,       // 월드맵 UI 팝업
        SKILL,          // 스킬 UI 팝업
        STORE,          // 상점 UI 팝업
        QUEST,          // 퀘스트 UI 팝업
        OPTION,         // 옵션 UI 팝업
        MAIL,           // 우편함 UI 팝업
        DUNGEON,        // 던젼 UI 팝업
        REWARD,
        QUEST_POPUP,    // 퀘스트 진행정도 팝업
        BLACKSMITH,     // 대장간 UI
        CRAFT,          // 제작 UI
        SOCKET,         // 소켓 UI 팝업
        WORKSHOP,       // 공방 UI 팝업
        ACHIEVEMENT,    // 업적 UI 팝업
        COLLECT,        // 도감 UI 팝업
        ACTIVITY,       // 이벤트? UI 팝업
        CHAT,           // 중앙채팅 UI 팝업
        PARTY,
        FRIEND,
        TRAINING,
        CHALLENGE,
        INFINITYTOWER,
        FREEFIGHTTOWER,
        SHADOWDUNGEON,
        GOLDDUNGEON,
        EXPDUNGEON,
        DAYDUNGEON,
        EQUIPDUNGEON,
        ELITEDUNGEON,
        BATTLE,
        BATTLE_SOLO,
        GURDIANBOOK,
        PVPRESULT,
        QUESTREWARD,
        PVPLIST,
        RAID,

        POPUPITEMRECEIVE,
        SUB,
        MAX
    }

    /// <summary>
    /// Pairs an opened window instance with the type it was opened as, so the type can still go
    /// onto the back stack after the instance is destroyed.
    /// </summary>
    public class UILISTINFO
    {
        public UI_TYPE type;            // UI  타입
        public GameObject obj;
    }

    public static int LimitSkillUILevel = 3;

    /// <summary>
    /// Chooses what CoTelCasting does once its wait ends: send a named message to a receiver
    /// object, or send a cash teleport request to the server.
    /// </summary>
    private enum CASTINGTELTYPE
    {
        SINGLEDUNGEON,
        CASHTEL,
    }
    /// <summary>
    /// Set by each StartTelCasting overload but read only when CoTelCasting finishes. It must still
    /// match that coroutine's parameter array at that moment, so starting another casting during
    /// the wait changes how the first one ends.
    /// </summary>
    private CASTINGTELTYPE CastingTelType;

    /// <summary>
    /// Assigned in Awake with no duplicate check, so the most recently awakened UIGameMenu becomes
    /// the shared instance.
    /// </summary>
    private static UIGameMenu _instance;
    public static UIGameMenu instance { get { return _instance; } }

    /// <summary>
    /// Through OpenMenu this holds at most the one visible window, because each open destroys and
    /// replaces the last entry. DirectOpenMenu appends without removing one.
    /// </summary>
    public List<UILISTINFO> uilist = new List<UILISTINFO>();        // UI 리스트 정보
    /// <summary>
    /// Used as a stack: the last element is the type Goto_BackMenu reopens and the one
    /// LoadingComPleteOpenUi restores.
    /// </summary>
    public List<UI_TYPE> uiTypeList = new List<UI_TYPE>();          // UI 뒤로 가기  타입 리스트 정보
    /// <summary>
    /// Goto_BackMenu scans this from the end, so the newest active popup is hidden first. Entries
    /// are deactivated and removed, not destroyed.
    /// </summary>
    public List<GameObject> uiPopupObjList = new List<GameObject>();// UI 떠있는 팝업 리스트 정보

    /// <summary>
    /// In this class only ClearMessageBox reads it; entries are destroyed there but stay in the
    /// list.
    /// </summary>
    public List<GameObject> messageBoxList = new List<GameObject>();
    /// <summary>
    /// Searched by clip name in PlayUISound; the first clip with a matching name is played.
    /// </summary>
    public List<AudioClip> uiSoundList = new List<AudioClip>();
    /// <summary>
    /// Pooled effect objects that PlayUIEffect reuses by object name; this class never instantiates
    /// them.
    /// </summary>
    public List<GameObject> uiEffectList = new List<GameObject>();

    /// <summary>
    /// Parent for almost every window and popup this class creates; only the MENU window goes under
    /// UIGame's root instead.
    /// </summary>
    public GameObject goMenuRoot;

    public int StoreRandomItemIndex = 0;        // 상점 UI에서 랜덤으로 결정된 인덱스 번호

    /// <summary>
    /// True for 20 seconds after RefreshRecommendList, then cleared by CheckRecommendCoolTime.
    /// </summary>
    public bool isRecommendListCoolTime = false;
    public List<VelveVio.INVEN_TAB_TYPE> invenNewIconList = new List<VelveVio.INVEN_TAB_TYPE>();

    /// <summary>
    /// Shown while a teleport casting runs to cover the screen against input. Start hides it, and
    /// both the end of CoTelCasting and StopTelCasting hide it again.
    /// </summary>
    public GameObject inputBlock;

    /// <summary>
    /// Within this class it is only set, to true, by OpenIngameTutorial(int), and nothing here
    /// resets it.
    /// </summary>
    public bool isSystemGuideMode = false;
    /// <summary>
    /// OpenRandomBoxResult uses this to find the box row, and resets it to 0 after a row is found.
    /// </summary>
    public int randomBoxIndex = 0;
    /// <summary>
    /// Handle of the running teleport casting, or null once it finishes or is stopped through
    /// StopTelCasting.
    /// </summary>
    public Coroutine CastingTelRoutine;

    /// <summary>
    /// Holds the instantiated casting effect, parented to the player so it follows them until
    /// CoTelCasting or StopTelCasting destroys it.
    /// </summary>
    private GameObject teleportEff;
    
    /// <summary>
    /// Registers the shared instance before anything else. On a connection that is not the first,
    /// it also builds the open-event package panel under this object's first child, at 0.9 scale on
    /// X and Y with zero Z scale, centred on its parent.
    /// </summary>
    private void Awake()
    {
        _instance = this;

        if (false == StarGateManager.instance.isFirstConnect)
        {
            GameObject openEventObj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIOpenEvent_Pakage") as GameObject;
            openEventObj = GameObject.Instantiate(openEventObj);
            openEventObj.transform.parent = gameObject.transform.GetChild(0);
            openEventObj.transform.localScale = new Vector3(0.9f, 0.9f, 0f);
            openEventObj.transform.localPosition = Vector3.zero;

            return;
        }
    }

    public void InvokeOpenReward()
    {
        // Invoke finds StartOpenReward by its name string, so renaming that method breaks the
        // delayed call without a compile error.
        Invoke("StartOpenReward", 3f);
    }

    /// <summary>
    /// Opens the connect-reward window only when reward data exists and GetOneDayShow returns
    /// false. Right after OpenMenu, if UIConnectReward.instance is set by then, it starts that
    /// window's scale-in.
    /// </summary>
    private void StartOpenReward()
    {
        if (null == ConnectRewardData.instance)
            return;

        if (false == ConnectRewardData.instance.GetOneDayShow())
        {
           
            instance.PlayUISound("UI_Button_Click_01");
            OpenMenu(UI_TYPE.REWARD);
            if (null != UIConnectReward.instance)
                UIConnectReward.instance.StartOpenScale();
        }
    }

    // Use this for initialization
    void Start()
    {
        // The block panel starts hidden; only CoTelCasting shows it.
        inputBlock.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // While a tutorial is on screen the Escape key is ignored here, and Goto_BackMenu also
        // returns early in that case.
        if (null == UITutorialBase.instance)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Goto_BackMenu();
            }
        }
    }

    /// <summary>
    /// Returns the new window, or null when CheckUIType blocks the type or when MAIN is requested,
    /// which only closes everything. For any other type the current window, if there is one, is
    /// destroyed and its type pushed on uiTypeList before the new window is recorded. Example: with
    /// INVENTORY open, OpenMenu(SKILL) pushes INVENTORY, destroys the inventory object and leaves
    /// uilist holding only SKILL.
    /// </summary>
    public GameObject OpenMenu(UI_TYPE type)
    {
        // A level-gated type below its required level shows a message and opens nothing.
        if (CheckUIType(type))
            return null;

        GameObject ts = null;

        // OnRecvOpenMenu is sent only while a TutorialManager exists, for any type that passed the
        // level check, MAIN included.
        if (null != TutorialManager.instance)
        {
            CommonUtil.SendMSG("OnRecvOpenMenu", type);
        }

        if (type == UI_TYPE.MAIN)
        {
            Close_Window();
        }
        else
        {
            UILISTINFO uiobjinfo = new UILISTINFO();

            string prefab_name = _GetPrefabName(type);

            ts = MonoSingleton<ResourceManager>.instance.LoadUI(prefab_name) as GameObject;
            ts = GameObject.Instantiate(ts, Vector3.zero, Quaternion.identity);

            // The MENU window goes under UIGame's root instead of the menu root that the other
            // windows share.
            if (type != UI_TYPE.MENU)
                ts.transform.parent = goMenuRoot.transform;
            else
                ts.transform.parent = UIGame.instance.root.transform;

            // Setting transform.parent keeps the world position, so the local values are reset to
            // place the window exactly on its parent.
            ts.transform.localPosition = Vector3.zero;
            ts.transform.localRotation = Quaternion.identity;
            ts.transform.localScale = Vector3.one;
            
            // The item-receive popup is returned untracked. It neither replaces the current window
            // nor enters the back stack, so Goto_BackMenu and Close_Window leave it alone.
            if (type == UI_TYPE.POPUPITEMRECEIVE)
                return ts;

            // 만약 현재 오픈된 UI가 있으면 백키배열에 넣어준다.
            if (uilist.Count > 0)
            {
                // The type is pushed before the object is destroyed so it survives the object.
                // DestroyImmediate removes the old window in this frame, so the old and new
                // windows never overlap.
                uiTypeList.Add(uilist[uilist.Count - 1].type);
                GameObject.DestroyImmediate(uilist[uilist.Count - 1].obj);
                uilist.RemoveAt(uilist.Count - 1);
            }

            // UI를 오픈해준다.
            uiobjinfo.obj = ts;
            uiobjinfo.type = type;
            uilist.Add(uiobjinfo);
        }

        return ts;
    }

    /// <summary>
    /// Restore path. It skips the level check and the tutorial message, and appends the window
    /// without destroying the current one. It then pops the top of uiTypeList, on the assumption
    /// that the caller passed that top type. A non-MAIN call needs at least one entry on
    /// uiTypeList.
    /// </summary>
    public GameObject DirectOpenMenu(UI_TYPE type)
    {
        GameObject ts = null;

        if (type == UI_TYPE.MAIN)
        {
            Close_Window();
        }
        else
        {
            UILISTINFO uiobjinfo = new UILISTINFO();

            string prefab_name = _GetPrefabName(type);

            ts = MonoSingleton<ResourceManager>.instance.LoadUI(prefab_name) as GameObject;
            ts = GameObject.Instantiate(ts, Vector3.zero, Quaternion.identity);

            if (type != UI_TYPE.MENU)
                ts.transform.parent = goMenuRoot.transform;
            else
                ts.transform.parent = UIGame.instance.root.transform;

            ts.transform.localPosition = Vector3.zero;
            ts.transform.localRotation = Quaternion.identity;
            ts.transform.localScale = Vector3.one;

   

            if (type == UI_TYPE.POPUPITEMRECEIVE)
                return ts;

            // UI를 오픈해준다.
            uiobjinfo.obj = ts;
            uiobjinfo.type = type;
            uilist.Add(uiobjinfo);


           
           

            // Pops the entry that was just reopened, so each restore shrinks the stack by one.
            // Example: [MENU, INVENTORY] reopens INVENTORY and leaves [MENU].
            uiTypeList.RemoveAt(uiTypeList.Count - 1);
            
        }

        return ts;
    }

    /// <summary>
    /// Reopens the most recent back-stack window after a loading step; with an empty stack it does
    /// nothing.
    /// </summary>
    public void LoadingComPleteOpenUi()
    {
        if(uiTypeList.Count > 0)
            DirectOpenMenu(uiTypeList[uiTypeList.Count-1]);
    }

    /// <summary>
    /// Back-key handler with a fixed priority. A running direction page, random box result,
    /// tutorial or blacksmith direction stops it first. Next, the newest active popup is hidden.
    /// Otherwise the current window closes and the previous one reopens, and when no window is open
    /// a quit box appears.
    /// </summary>
    public void Goto_BackMenu()
    {
        // Each of these four checks returns before anything is closed, so a playing sequence can't
        // be cut off by the back key.
        if(null != UIDirectionPageBase.instance)
        {
            if (true == UIDirectionPageBase.instance.gameObject.activeSelf)
                return;
        }
        if (null != UIRandomBoxResult.instance)
        {
            if (true == UIRandomBoxResult.instance.isPlaying)
                return;
        }
        if(null != UITutorialBase.instance)
        {
            return;
        }
        if(null != UIBlackSmith.instance)
        {
            if (UIBlackSmith.instance.isPlayDirection)
                return;
        }

        // Walks from the newest popup backward. Null or inactive entries are skipped and stay in
        // the list, and only one active popup is hidden per press.
        for (int i = uiPopupObjList.Count-1; i >= 0; --i)
        {
            if (null != uiPopupObjList[i])
            {
                if (uiPopupObjList[i].activeSelf)
                {
                    // While the option-change effect's routine is running, the popup stays open
                    // and the press is ignored.
                    if(null != UIBlackSmith_PopupOptionEffect.instance)
                    {
                        if (null != UIBlackSmith_PopupOptionEffect.instance.currRoutine)
                            return;
                    }

                    uiPopupObjList[i].SetActive(false);
                    uiPopupObjList.RemoveAt(i);
                    return;
                }
            }
        }
        
        // With no window open the back key brings up the quit box; each such press instantiates
        // another one.
        if (uilist.Count == 0)
        {
            GameObject ts = MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIQuitBox") as GameObject;
            ts = GameObject.Instantiate(ts);
            ts.transform.parent = goMenuRoot.transform;

            CommonUtil.InitTransform(ts.transform);
        }
        else
        {
            // Close is sent before the destroy so the window can run its own Close handler;
            // DontRequireReceiver lets windows with no Close method pass.
            uilist[uilist.Count - 1].obj.SendMessage("Close", SendMessageOptions.DontRequireReceiver);
            GameObject.DestroyImmediate(uilist[uilist.Count - 1].obj);
            uilist.RemoveAt(uilist.Count - 1);

            // The top type is popped before calling OpenMenu. Because uilist is now empty,
            // OpenMenu pushes nothing and the stack really shrinks. Example: stack [MENU] with
            // INVENTORY open ends with MENU open and an empty stack. With an empty stack, MAIN is
            // requested instead, which clears everything.
            if (uiTypeList.Count > 0)
            {
                UI_TYPE uiOpenType = uiTypeList[uiTypeList.Count - 1];
                uiTypeList.RemoveAt(uiTypeList.Count - 1);

                OpenMenu(uiOpenType);
            }
            else
            {
                OpenMenu(UI_TYPE.MAIN);
            }
            PlayUISound("UI_Menu_02");
        }
    }

    /// <summary>
    /// Sends Close to each tracked window and destroys it, then empties uilist, the back stack and
    /// the popup list. Popups are only dropped from the list, not hidden or destroyed.
    /// </summary>
    public void Close_Window()
    {
        if (null != TutorialManager.instance)
        {
            CommonUtil.SendMSG("OnRecvCloseMenu");
        }

        int size = uilist.Count;
        for(int i = 0; i < size; ++i)
        {
            // Unity's null check reports destroyed objects as null, so windows already destroyed
            // elsewhere are skipped.
            if(null != uilist[i].obj)
            {
                uilist[i].obj.SendMessage("Close", SendMessageOptions.DontRequireReceiver);
                GameObject.DestroyImmediate(uilist[i].obj);
            }
        }

        uilist.Clear();
        uiTypeList.Clear();
        uiPopupObjList.Clear();
    }

    public void ShowQuestPopup(int questNum, bool bValue)
    {
    }

    /// <summary>
    /// Linear search of the tracked windows for a UIRaid component; the first match is returned, or
    /// null. The Unity object's implicit bool conversion serves as the null test.
    /// </summary>
    public UIRaid GetUIRaid()
    {
        UIRaid ts = null;

        int size = uilist.Count;
        for (int i = 0; i < size; ++i)
        {
            if (uilist[i].obj.GetComponent<UIRaid>())
            {
                ts = uilist[i].obj.GetComponent<UIRaid>();
                break;
            }
        }

        return ts;
    }

    /// <summary>
    /// Same search as GetUIRaid, for the store component.
    /// </summary>
    public UIStore GetUIStore()
    {
        UIStore ts = null;

        int size = uilist.Count;
        for (int i = 0; i < size; ++i)
        {
            if (uilist[i].obj.GetComponent<UIStore>() != null)
            {
                ts = uilist[i].obj.GetComponent<UIStore>();
                break;
            }
        }

        return ts;
    }

    /// <summary>
    /// Returns the party manager on a tracked window, or null when no party window is in uilist.
    /// </summary>
    public UIPartyManager GetUIParty()
    {
        UIPartyManager ts = null;

        int size = uilist.Count;
        for (int i = 0; i < size; ++i)
        {
            if (uilist[i].obj.GetComponent<UIPartyManager>() != null)
            {
                ts = uilist[i].obj.GetComponent<UIPartyManager>();
                break;
            }
        }

        return ts;
    }

    /// <summary>
    /// Returns the inventory component of a tracked window, or null.
    /// </summary>
    public UIInventory GetUIInventory()
    {
        UIInventory ts = null;

        int size = uilist.Count;
        for (int i = 0; i < size; ++i)
        {
            if (uilist[i].obj.GetComponent<UIInventory>() != null)
            {
                ts = uilist[i].obj.GetComponent<UIInventory>();
                break;
            }
        }

        return ts;
    }

    /// <summary>
    /// Returns the blacksmith component of a tracked window, or null.
    /// </summary>
    public UIBlackSmith GetUIBlackSmith()
    {
        UIBlackSmith ts = null;

        int size = uilist.Count;
        for (int i = 0; i < size; ++i)
        {
            if (uilist[i].obj.GetComponent<UIBlackSmith>() != null)
            {
                ts = uilist[i].obj.GetComponent<UIBlackSmith>();
                break;
            }
        }

        return ts;
    }


    /// <summary>
    /// Returns the skill window component of a tracked window, or null.
    /// </summary>
    public UISkill GetUISkillWindow()
    {
        UISkill skillWindow = null;

        int size = uilist.Count;
        for (int i = 0; i < size; ++i)
        {
            if (uilist[i].obj.GetComponent<UISkill>() != null)
            {
                skillWindow = uilist[i].obj.GetComponent<UISkill>();
                break;
            }
        }

        return skillWindow;
    }


    /// <summary>
    /// The type argument is ignored; every tracked window is closed whatever type is passed.
    /// </summary>
    public void CloseMenu(UI_TYPE type)
    {
        Close_Window();
    }

    /// <summary>
    /// Maps a type to the resource path given to ResourceManager.LoadUI. Types without a case
    /// return an empty string, and the numeric prefixes are part of the asset names.
    /// </summary>
    private string _GetPrefabName(UI_TYPE type)
    {
        string prefabName = string.Empty;

        switch (type)
        {
            // UI List
            case UI_TYPE.MENU: prefabName = "UI/Main/01_UIMenu"; break;
            case UI_TYPE.INVENTORY: prefabName = "UI/Main/02_UIInventory"; break;
            case UI_TYPE.WORLDMAP: prefabName = "UI/Main/03_UImap"; break;
            case UI_TYPE.SKILL: prefabName = "UI/Main/04_UISkill"; break;
            case UI_TYPE.STORE: prefabName = "UI/Main/05_UIStore"; break;
            case UI_TYPE.QUEST: prefabName = "UI/Main/06_UIQuest"; break;
            case UI_TYPE.OPTION: prefabName = "UI/Main/07_UIOption"; break;
            case UI_TYPE.MAIL: prefabName = "UI/Main/08_UIMail"; break;

            case UI_TYPE.REWARD: prefabName = "UI/Main/09_UIReward"; break;

            case UI_TYPE.DUNGEON: prefabName = "UI/Main/10_UIDungeon"; break;

            case UI_TYPE.QUEST_POPUP: prefabName = "UI/Main/12_UIQuestPopup"; break;

            case UI_TYPE.BLACKSMITH: prefabName = "UI/Main/13_UIBlackSmith"; break;

            case UI_TYPE.CRAFT: prefabName = "UI/Main/14_UIItemCraft"; break;
            case UI_TYPE.WORKSHOP: prefabName = "UI/Main/15_UIworkshop"; break;
            case UI_TYPE.ACHIEVEMENT: prefabName = "UI/Main/16_UIAchievement"; break;
            case UI_TYPE.COLLECT: prefabName = "UI/Main/17_UICollect"; break;
            case UI_TYPE.ACTIVITY: prefabName = "UI/Main/18_UIActivity"; break;

            case UI_TYPE.PARTY: prefabName = "UI/Main/19_UIParty"; break;
            case UI_TYPE.RAID: prefabName = "UI/Main/24_UIRaid"; break;

            case UI_TYPE.FRIEND: prefabName = "UI/Main/20_UIFriend"; break;

            case UI_TYPE.CHAT: prefabName = "UI/Main/UIChatWindow"; break;


            // UI 도전의 전당
            case UI_TYPE.TRAINING: prefabName = "UI/Main/UI_Training"; break;
            case UI_TYPE.CHALLENGE: prefabName = "UI/Main/UI_Challenge"; break;

            case UI_TYPE.INFINITYTOWER: prefabName = "UI/Main/UI_Challenge_InfinityTower"; break;
            case UI_TYPE.FREEFIGHTTOWER: prefabName = "UI/Main/UI_Challenge_FreeFightTower"; break;

            case UI_TYPE.GOLDDUNGEON: prefabName = "UI/Main/UIGoldDungeon"; break;
            case UI_TYPE.EXPDUNGEON: prefabName = "UI/Main/UIExpDungeon"; break;
            case UI_TYPE.EQUIPDUNGEON: prefabName = "UI/Main/UIEquipDungeon"; break;
            case UI_TYPE.ELITEDUNGEON: prefabName = "UI/Main/UIEliteDungeon"; break;
            case UI_TYPE.DAYDUNGEON: prefabName = "UI/Main/UIDayDungeon"; break;

            case UI_TYPE.BATTLE: prefabName = "UI/Main/UI_Battle"; break;
            case UI_TYPE.BATTLE_SOLO: prefabName = "UI/Main/UI_Battle_Solo"; break;

            // UI 도감
            case UI_TYPE.GURDIANBOOK: prefabName = "UI/Main/UIGuardianBook"; break;
            case UI_TYPE.PVPRESULT: prefabName = "UI/Main/UIPvpResult"; break;

            // UI 메뉴 외부 아이템 획득용
            case UI_TYPE.POPUPITEMRECEIVE: prefabName = "UI/Main/UIPopupReceive"; break;

            // 그림자 토벌전
            case UI_TYPE.SHADOWDUNGEON: prefabName = "UI/Main/UI_Challenge_Shadow"; break;
            case UI_TYPE.PVPLIST: prefabName = "UI/Main/25_UIPK"; break;
        }

        return prefabName;
    }

    /// <summary>
    /// Returns true for every type except MAIN, PARTY, PVPRESULT and POPUPITEMRECEIVE. Types listed
    /// with a bare break and types with no case both keep the default true.
    /// </summary>
    private bool GetBlurCheck(UI_TYPE type)
    {
        bool retValue = true;

        switch (type)
        {
            case UI_TYPE.MAIN:
                retValue = false;
                break;

            case UI_TYPE.MENU: break;
            case UI_TYPE.INVENTORY: break;
            case UI_TYPE.WORLDMAP: break;
            case UI_TYPE.SKILL: break;
            case UI_TYPE.STORE: break;
            case UI_TYPE.QUEST: break;
            case UI_TYPE.OPTION: break;
            case UI_TYPE.MAIL: break;
            case UI_TYPE.REWARD: break;
            case UI_TYPE.DUNGEON: break;
            case UI_TYPE.QUEST_POPUP: break;
            case UI_TYPE.BLACKSMITH: break;
            case UI_TYPE.CRAFT: break;
            case UI_TYPE.WORKSHOP: break;
            case UI_TYPE.ACHIEVEMENT: break;
            case UI_TYPE.COLLECT: break;
            case UI_TYPE.ACTIVITY: break;

            case UI_TYPE.PARTY:
                retValue = false;
                break;

            case UI_TYPE.RAID: break;

            case UI_TYPE.FRIEND: break;

            case UI_TYPE.CHAT: break;

            // UI 도전의 전당
            case UI_TYPE.TRAINING: break;
            case UI_TYPE.CHALLENGE: break;
            case UI_TYPE.INFINITYTOWER: break;
            case UI_TYPE.FREEFIGHTTOWER: break;
            case UI_TYPE.GOLDDUNGEON: break;
            case UI_TYPE.EXPDUNGEON: break;
            case UI_TYPE.EQUIPDUNGEON: break;
            case UI_TYPE.ELITEDUNGEON: break;
            case UI_TYPE.DAYDUNGEON: break;
            case UI_TYPE.BATTLE: break;
            case UI_TYPE.BATTLE_SOLO: break;
            case UI_TYPE.GURDIANBOOK: break;
            case UI_TYPE.PVPRESULT:
                retValue = false;
                break;

            // UI 메뉴 외부 아이템 획득용
            case UI_TYPE.POPUPITEMRECEIVE:
                retValue = false;
                break;
        }

        return retValue;
    }

    /// <summary>
    /// Each call instantiates a fresh item info popup under the menu root. It isn't added to
    /// uiPopupObjList, so the popup pass in Goto_BackMenu doesn't hide it.
    /// </summary>
    public void OpenItemPopupInfo(int itemIndex)
    {
        GameObject popupInfo;
        string prefabName = "UI/Main/UIItemPopupInfo";

        popupInfo = MonoSingleton<ResourceManager>.instance.LoadUI(prefabName) as GameObject;
        popupInfo = GameObject.Instantiate(popupInfo, Vector3.zero, Quaternion.identity);
            
        popupInfo.transform.parent = goMenuRoot.transform;
        popupInfo.transform.localPosition = Vector3.zero;
        popupInfo.transform.localRotation = Quaternion.identity;
        popupInfo.transform.localScale = Vector3.one;

        popupInfo.GetComponent<UIItemPopupInfo>().SetInfo(itemIndex);
    }

    /// <summary>
    /// Same popup as the index overload, filled from an ItemData object.
    /// </summary>
    public void OpenItemPopupInfo(ItemData data)
    {
        GameObject popupInfo;
        string prefabName = "UI/Main/UIItemPopupInfo";

        popupInfo = MonoSingleton<ResourceManager>.instance.LoadUI(prefabName) as GameObject;
        popupInfo = GameObject.Instantiate(popupInfo, Vector3.zero, Quaternion.identity);

        popupInfo.transform.parent = goMenuRoot.transform;
        popupInfo.transform.localPosition = Vector3.zero;
        popupInfo.transform.localRotation = Quaternion.identity;
        popupInfo.transform.localScale = Vector3.one;

        popupInfo.GetComponent<UIItemPopupInfo>().SetInfo(data);
    }

    /// <summary>
    /// Instead of calling SetInfo, this overload hands the blacksmith item to the popup's
    /// blackSmithItemInfo field.
    /// </summary>
    public void OpenItemPopupInfo(UIBlackSmith_Item blacksmithitem)
    {
        GameObject popupInfo;
        string prefabName = "UI/Main/UIItemPopupInfo";

        popupInfo = MonoSingleton<ResourceManager>.instance.LoadUI(prefabName) as GameObject;
        popupInfo = GameObject.Instantiate(popupInfo, Vector3.zero, Quaternion.identity);

        popupInfo.transform.parent = goMenuRoot.transform;
        popupInfo.transform.localPosition = Vector3.zero;
        popupInfo.transform.localRotation = Quaternion.identity;
        popupInfo.transform.localScale = Vector3.one;


        UIItemPopupInfo popupitem = popupInfo.GetComponent<UIItemPopupInfo>();

        popupitem.blackSmithItemInfo = blacksmithitem;
       
    }

    /// <summary>
    /// Returns the first tracked window of the given type, or null. Only windows in uilist are
    /// found, not back-stack types or untracked popups.
    /// </summary>
    public UILISTINFO GetUIListMember(UI_TYPE type)
    {
        for(int i = 0; i < uilist.Count; ++i)
        {
            if(uilist[i].type == type)
            {
                return uilist[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Each call schedules its own 20-second Invoke, and the flag is cleared by whichever scheduled
    /// call fires first.
    /// </summary>
    public void RefreshRecommendList()
    {
        isRecommendListCoolTime = true;
        Invoke("CheckRecommendCoolTime", 20.0f);
    }

    public void CheckRecommendCoolTime()
    {
        isRecommendListCoolTime = false;
        // Notifies receivers of OnRecvRecommendCoolTime that the cool time has ended.
        CommonUtil.SendMSG("OnRecvRecommendCoolTime");
    }

    /// <summary>
    /// Shows one direction page at a time through the UIDirectionPageBase.instance singleton. With
    /// no page showing, the prefab for the type is created and initialised. A page of the same
    /// concrete type is re-initialised in place. A page of another type is closed, and the method
    /// calls itself to take the create path.
    /// </summary>
    public void OpenUIDirection(DIRECTIONTYPE type)
    {
        GameObject ts = null;
        GameObject obj = null;

        switch(type)
        {
            case DIRECTIONTYPE.ENCHANT:
                if (null == UIDirectionPageBase.instance)
                {
                    ts = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIDirection/UIDirectionEnchant") as GameObject;
                    obj = GameObject.Instantiate(ts);
                    obj.transform.parent = goMenuRoot.transform;

                    CommonUtil.InitTransform(obj.transform);
                    // Reached through the shared instance, so the new page must have registered
                    // itself as that instance by the time Instantiate returns.
                    UIDirectionPageBase.instance.InitDirction();
                }
                else
                {
                    UIDirectionEnchant enchant = UIDirectionPageBase.instance as UIDirectionEnchant;
                    if (null == enchant)
                    {
                        // The recursive call takes the create path only if Close has cleared the
                        // instance.
                        UIDirectionPageBase.instance.Close();
                        OpenUIDirection(DIRECTIONTYPE.ENCHANT);
                    }
                    else
                    {
                        // The same kind of page is already showing, so its sequence restarts
                        // without creating another object.
                        UIDirectionPageBase.instance.InitDirction();
                    }
                }
                break;
            case DIRECTIONTYPE.PROMOTION:
                if(null == UIDirectionPageBase.instance)
                {
                    ts = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIDirection/UIDirectionPromotion") as GameObject;
                    obj = GameObject.Instantiate(ts);
                    obj.transform.parent = goMenuRoot.transform;

                    CommonUtil.InitTransform(obj.transform);
                    UIDirectionPageBase.instance.InitDirction();
                }
                else
                {
                    UIDirectionPromotion promotion = UIDirectionPageBase.instance as UIDirectionPromotion;
                    if (null == promotion)
                    {
                        UIDirectionPageBase.instance.Close();
                        OpenUIDirection(DIRECTIONTYPE.PROMOTION);
                    }
                    else
                    {
                        UIDirectionPageBase.instance.InitDirction();
                    }
                }
                break;
            case DIRECTIONTYPE.COMPOSE:
                if (null == UIDirectionPageBase.instance)
                {
                    ts = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIDirection/UIDirectionCompose") as GameObject;
                    obj = GameObject.Instantiate(ts);
                    obj.transform.parent = goMenuRoot.transform;

                    CommonUtil.InitTransform(obj.transform);
                    UIDirectionPageBase.instance.InitDirction();
                }
                else
                {
                    UIDirectionCompose compose = UIDirectionPageBase.instance as UIDirectionCompose;
                    if (null == compose)
                    {
                        UIDirectionPageBase.instance.Close();
                        OpenUIDirection(DIRECTIONTYPE.COMPOSE);
                    }
                    else
                    {
                        UIDirectionPageBase.instance.InitDirction();
                    }
                }
                break;

            case DIRECTIONTYPE.TRANSCEND:
                if (null == UIDirectionPageBase.instance)
                {
                    ts = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIDirection/UIDirectionTranscend") as GameObject;
                    obj = GameObject.Instantiate(ts);
                    obj.transform.parent = goMenuRoot.transform;

                    CommonUtil.InitTransform(obj.transform);
                    UIDirectionPageBase.instance.InitDirction();
                }
                else
                {
                    UIDirectionTranscend transcend = UIDirectionPageBase.instance as UIDirectionTranscend;
                    if (null == transcend)
                    {
                        UIDirectionPageBase.instance.Close();
                        OpenUIDirection(DIRECTIONTYPE.TRANSCEND);
                    }
                    else
                    {
                        UIDirectionPageBase.instance.InitDirction();
                    }
                }
                break;

            case DIRECTIONTYPE.SKILLUP:
                if (null == UIDirectionPageBase.instance)
                {
                    ts = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIDirection/UIDirectionSkillup") as GameObject;
                    obj = GameObject.Instantiate(ts);
                    obj.transform.parent = goMenuRoot.transform;

                    CommonUtil.InitTransform(obj.transform);
                    UIDirectionPageBase.instance.InitDirction();
                }
                else
                {
                    UIDirectionSkillup skillup = UIDirectionPageBase.instance as UIDirectionSkillup;
                    if (null == skillup)
                    {
                        UIDirectionPageBase.instance.Close();
                        OpenUIDirection(DIRECTIONTYPE.SKILLUP);
                    }
                    else
                    {
                        UIDirectionPageBase.instance.InitDirction();
                    }
                }
                break;

            case DIRECTIONTYPE.GUARDIANREGISTER:
                if (null == UIDirectionPageBase.instance)
                {
                    ts = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIDirection/UIDIrectionGuardianRegister") as GameObject;
                    obj = GameObject.Instantiate(ts);
                    obj.transform.parent = goMenuRoot.transform;

                    CommonUtil.InitTransform(obj.transform);
                    UIDirectionPageBase.instance.InitDirction();
                }
                else
                {
                    UIDirectionGuardianRegister register = UIDirectionPageBase.instance as UIDirectionGuardianRegister;
                    if (null == register)
                    {
                        UIDirectionPageBase.instance.Close();
                        OpenUIDirection(DIRECTIONTYPE.GUARDIANREGISTER);
                    }
                    else
                    {
                        UIDirectionPageBase.instance.InitDirction();
                    }
                }
                break;
            case DIRECTIONTYPE.GUARDIANLEVELUP:
                if (null == UIDirectionPageBase.instance)
                {
                    ts = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIDirection/UIDIrectionGuardianLevelup") as GameObject;
                    obj = GameObject.Instantiate(ts);
                    obj.transform.parent = goMenuRoot.transform;

                    CommonUtil.InitTransform(obj.transform);
                    UIDirectionPageBase.instance.InitDirction();
                }
                else
                {
                    UIDirectionGuardianLevelup levelup = UIDirectionPageBase.instance as UIDirectionGuardianLevelup;
                    if (null == levelup)
                    {
                        UIDirectionPageBase.instance.Close();
                        OpenUIDirection(DIRECTIONTYPE.GUARDIANLEVELUP);
                    }
                    else
                    {
                        UIDirectionPageBase.instance.InitDirction();
                    }
                }
                break;

            case DIRECTIONTYPE.GUARDIANSUMMON:
                if (null == UIDirectionPageBase.instance)
                {
                    ts = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIDirection/UIDirectionGuardianSummon") as GameObject;
                    obj = GameObject.Instantiate(ts);
                    obj.transform.parent = goMenuRoot.transform;

                    CommonUtil.InitTransform(obj.transform);
                    UIDirectionPageBase.instance.InitDirction();
                }
                else
                {
                    UIDirectionGuardianSummon summon = UIDirectionPageBase.instance as UIDirectionGuardianSummon;
                    if (null == summon)
                    {
                        UIDirectionPageBase.instance.Close();
                        OpenUIDirection(DIRECTIONTYPE.GUARDIANSUMMON);
                    }
                    else
                    {
                        UIDirectionPageBase.instance.InitDirction();
                    }
                }
                break;
            case DIRECTIONTYPE.GUARDIANDECOMPOSITION:
                if (null == UIDirectionPageBase.instance)
                {
                    ts = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIDirection/UIDirectionGuardianDecomposition") as GameObject;
                    obj = GameObject.Instantiate(ts);
                    obj.transform.parent = goMenuRoot.transform;

                    CommonUtil.InitTransform(obj.transform);
                    UIDirectionPageBase.instance.InitDirction();
                }
                else
                {
                    UIDirectionGuardianDecomposition demcomposition = UIDirectionPageBase.instance as UIDirectionGuardianDecomposition;
                    if (null == demcomposition)
                    {
                        UIDirectionPageBase.instance.Close();
                        OpenUIDirection(DIRECTIONTYPE.GUARDIANDECOMPOSITION);
                    }
                    else
                    {
                        UIDirectionPageBase.instance.InitDirction();
                    }
                }
                break;

            case DIRECTIONTYPE.GUARDIANGRADEUP:
                if (null == UIDirectionPageBase.instance)
                {
                    ts = MonoSingleton<ResourceManager>.instance.LoadUI("UI/UIDirection/UIDIrectionGuardianGradeUp") as GameObject;
                    obj = GameObject.Instantiate(ts);
                    obj.transform.parent = goMenuRoot.transform;

                    CommonUtil.InitTransform(obj.transform);
                    UIDirectionPageBase.instance.InitDirction();
                }
                else
                {
                    UIDirectionGuardianGradeUp gradeup = UIDirectionPageBase.instance as UIDirectionGuardianGradeUp;
                    if (null == gradeup)
                    {
                        UIDirectionPageBase.instance.Close();
                        OpenUIDirection(DIRECTIONTYPE.GUARDIANGRADEUP);
                    }
                    else
                    {
                        UIDirectionPageBase.instance.InitDirction();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Each call adds a new boss warning object under the menu root; nothing in this class removes
    /// it.
    /// </summary>
    public void WarningBossMsg()
    {
        GameObject boss = MonoSingleton<ResourceManager>.instance.LoadUI("UI/Boss_appear") as GameObject;
        if (null != boss)
        {
            GameObject ts = GameObject.Instantiate(boss);
            ts.transform.parent = goMenuRoot.transform;

            CommonUtil.InitTransform(ts.transform);
        }
    }

    /// <summary>
    /// Spawns a wave counter overlay under the menu root; if the prefab fails to load, nothing is
    /// shown.
    /// </summary>
    public void OpenDungeonCounting()
    {
        GameObject wave = MonoSingleton<ResourceManager>.instance.LoadUI("UI/Wave_Count") as GameObject;
        if(null != wave)
        {
            GameObject ts = GameObject.Instantiate(wave);
            ts.transform.parent = goMenuRoot.transform;

            CommonUtil.InitTransform(ts.transform);
        }
    }

    /// <summary>
    /// The quest data is assigned after Instantiate, so the reward window's Awake has already run
    /// without it; only code that runs later sees the quest.
    /// </summary>
    public void OpenQuestReward(QuestManager.QuestData questData) // 퀘스트 완료 후 UI
    {
        GameObject open = MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIQuestReward") as GameObject;
        if (null != open)
        {
            GameObject obj = GameObject.Instantiate(open);
            obj.transform.parent = goMenuRoot.transform;

            CommonUtil.InitTransform(obj.transform);
            obj.GetComponent<UIQuestReward>().quest = questData;
        }
    }

    /// <summary>
    /// Destroys every live message box but leaves the list unchanged. Destroyed entries then test
    /// as null and are skipped on the next call.
    /// </summary>
    public void ClearMessageBox()
    {
        for(int i = 0; i < messageBoxList.Count; ++i)
        {
            GameObject msg = messageBoxList[i];

            if(null != msg)
            {
                GameObject.DestroyImmediate(msg);
            }
        }
    }

    /// <summary>
    /// Returns true when the player is below the level a type needs, after showing string 10001 for
    /// 1.5 seconds with the level in place of {0}. It returns false otherwise, and also when that
    /// string is missing, so the window opens. Gates: SKILL 3, TRAINING 10, CHALLENGE 15, BATTLE
    /// 40. Example: a level 12 player opening CHALLENGE sees the message with 15, and OpenMenu
    /// returns null.
    /// </summary>
    private bool CheckUIType(UI_TYPE type)
    {
        switch(type)
        {
            case UI_TYPE.SKILL:
            {
                    if (ObjectManager.instance.playerData.objectData.status.level < 3)
                    {
                        LantaRex.XML_SystemString_Table xmlSystemString = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_SystemString_Table>() as LantaRex.XML_SystemString_Table;
                        LantaRex.XML_SystemString popupMessage = xmlSystemString.str.Find(s => s.index == 10001);

                        // If the table has no such string, the check reports no block and the
                        // window opens despite the level.
                        if (null == popupMessage)
                            return false;

                        string message = popupMessage.path;

                        // #n is the table's line-break marker and is turned into a real newline.
                        message = message.Replace("#n", "\n");

                        message = message.Replace("{0}", "3"); // 스킬 제한 레벨 넣음
                        UIMessageBox_NonBtn.Open(message, 1.5f);
                        return true;
                    }
                break;
            }
            case UI_TYPE.TRAINING:
                {
                    if (ObjectManager.instance.playerData.objectData.status.level < 10)
                    {
                        LantaRex.XML_SystemString_Table xmlSystemString = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_SystemString_Table>() as LantaRex.XML_SystemString_Table;
                        LantaRex.XML_SystemString popupMessage = xmlSystemString.str.Find(s => s.index == 10001);

                        if (null == popupMessage)
                            return false;

                        string message = popupMessage.path;

                        message = message.Replace("#n", "\n");

                        message = message.Replace("{0}", "10"); // 수련의 전당 제한 레벨 넣음
                        UIMessageBox_NonBtn.Open(message, 1.5f);
                        return true;
                    }
                break;
            }
            case UI_TYPE.CHALLENGE:
                {
                    if (ObjectManager.instance.playerData.objectData.status.level < 15)
                    {
                        LantaRex.XML_SystemString_Table xmlSystemString = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_SystemString_Table>() as LantaRex.XML_SystemString_Table;
                        LantaRex.XML_SystemString popupMessage = xmlSystemString.str.Find(s => s.index == 10001);

                        if (null == popupMessage)
                            return false;

                        string message = popupMessage.path;

                        message = message.Replace("#n", "\n");

                        message = message.Replace("{0}", "15"); // 도전의 전당 제한 레벨 넣음
                        UIMessageBox_NonBtn.Open(message, 1.5f);
                        return true;
                    }
                break;
            }
            case UI_TYPE.BATTLE:
                {
                    if (ObjectManager.instance.playerData.objectData.status.level < 40)
                    {
                        LantaRex.XML_SystemString_Table xmlSystemString = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_SystemString_Table>() as LantaRex.XML_SystemString_Table;
                        LantaRex.XML_SystemString popupMessage = xmlSystemString.str.Find(s => s.index == 10001);

                        if (null == popupMessage)
                            return false;

                        string message = popupMessage.path;

                        message = message.Replace("#n", "\n");

                        message = message.Replace("{0}", "40"); // 전투의 시련 제한 레벨 넣음
                        UIMessageBox_NonBtn.Open(message, 1.5f);
                        return true;
                    }
                break;
            }
        }

        return false;
    }

    /// <summary>
    /// Skips a guide whose SystemGuideList entry is already 1 or more. Otherwise it sets guide mode
    /// and opens the tutorial whose enum value equals the index.
    /// </summary>
    public void OpenIngameTutorial(int systemguideIndex)
    {
        if (ObjectManager.instance.SystemGuideList[systemguideIndex] >= 1)
            return;
        
        isSystemGuideMode = true;
        OpenIngameTutorial((TUTORIAL_TYPE)systemguideIndex);
        return;
    }

    /// <summary>
    /// Creates the chosen tutorial prefab under the menu root, then starts whichever tutorial is
    /// registered as UITutorialBase.instance. For a type with no case, an existing tutorial is
    /// still started if one is registered.
    /// </summary>
    public void OpenIngameTutorial(TUTORIAL_TYPE type)
    {
        switch(type)
        {
            case TUTORIAL_TYPE.SKILL: // 스킬 튜토리얼
                {
                    GameObject tutoby = MonoSingleton<ResourceManager>.instance.LoadUI("UI/IngameTutorial/UISkillTutorial") as GameObject;
                    if (null != tutoby)
                    {
                        GameObject obj = GameObject.Instantiate(tutoby);
                        obj.transform.parent = goMenuRoot.transform;
                        CommonUtil.InitTransform(obj.transform);
                    }
                    break;
                }
            case TUTORIAL_TYPE.PASSIVESKILL: // 패시브 스킬 튜토리얼
                {
                    GameObject tutoby = MonoSingleton<ResourceManager>.instance.LoadUI("UI/IngameTutorial/UIPassiveSkillTutorial") as GameObject;
                    if (null != tutoby)
                    {
                        GameObject obj = GameObject.Instantiate(tutoby);
                        obj.transform.parent = goMenuRoot.transform;
                        CommonUtil.InitTransform(obj.transform);
                    }
                    break;
                }
            case TUTORIAL_TYPE.GUARDIAN: // 수호신 튜토리얼
                {
                    GameObject tutoby = MonoSingleton<ResourceManager>.instance.LoadUI("UI/IngameTutorial/UIGuardianTutorial") as GameObject;
                    if (null != tutoby)
                    {
                        GameObject obj = GameObject.Instantiate(tutoby);
                        obj.transform.parent = goMenuRoot.transform;
                        CommonUtil.InitTransform(obj.transform);
                    }
                    break;
                }
            case TUTORIAL_TYPE.BLACKSMITHLEVELUP: // 대장간 제련 튜토리얼
                {
                    GameObject tutoby = MonoSingleton<ResourceManager>.instance.LoadUI("UI/IngameTutorial/UIItemLevelUpTutorial") as GameObject;
                    if (null != tutoby)
                    {
                        GameObject obj = GameObject.Instantiate(tutoby);
                        obj.transform.parent = goMenuRoot.transform;
                        CommonUtil.InitTransform(obj.transform);
                    }
                    break;
                }
            case TUTORIAL_TYPE.BLACKSMITHENCHANT: // 대장간 강화 튜토리얼
                {
                    GameObject tutoby = MonoSingleton<ResourceManager>.instance.LoadUI("UI/IngameTutorial/UIItemEnchantTutorial") as GameObject;
                    if (null != tutoby)
                    {
                        GameObject obj = GameObject.Instantiate(tutoby);
                        obj.transform.parent = goMenuRoot.transform;
                        CommonUtil.InitTransform(obj.transform);
                    }
                    break;
                }
            case TUTORIAL_TYPE.BLACKSMITHGRADEUP: // 대장간 승급 튜토리얼
                {
                    GameObject tutoby = MonoSingleton<ResourceManager>.instance.LoadUI("UI/IngameTutorial/UIItemGradeupTutorial") as GameObject;
                    if (null != tutoby)
                    {
                        GameObject obj = GameObject.Instantiate(tutoby);
                        obj.transform.parent = goMenuRoot.transform;
                        CommonUtil.InitTransform(obj.transform);
                    }
                    break;
                }
            case TUTORIAL_TYPE.BLACKSMITHCOMPOSE: // 대장간 조합 튜토리얼
                {
                    GameObject tutoby = MonoSingleton<ResourceManager>.instance.LoadUI("UI/IngameTutorial/UIItemComposeTutorial") as GameObject;
                    if (null != tutoby)
                    {
                        GameObject obj = GameObject.Instantiate(tutoby);
                        obj.transform.parent = goMenuRoot.transform;
                        CommonUtil.InitTransform(obj.transform);
                    }
                    break;
                }
            case TUTORIAL_TYPE.BLACKSMITHOPTIONCHANGE: // 대장간 옵션 변경 튜토리얼
                {
                    GameObject tutoby = MonoSingleton<ResourceManager>.instance.LoadUI("UI/IngameTutorial/UIItemOptionChanageTutorial") as GameObject;
                    if (null != tutoby)
                    {
                        GameObject obj = GameObject.Instantiate(tutoby);
                        obj.transform.parent = goMenuRoot.transform;
                        CommonUtil.InitTransform(obj.transform);
                    }
                    break;
                }
            case TUTORIAL_TYPE.CRAFT: // 제조  튜토리얼
                {
                    GameObject tutoby = MonoSingleton<ResourceManager>.instance.LoadUI("UI/IngameTutorial/UICraftTutorial") as GameObject;
                    if (null != tutoby)
                    {
                        GameObject obj = GameObject.Instantiate(tutoby);
                        obj.transform.parent = goMenuRoot.transform;
                        CommonUtil.InitTransform(obj.transform);
                    }
                    break;
                }
            case TUTORIAL_TYPE.TRAINING: // 수련의 전당 튜토리얼
                {
                    GameObject tutoby = MonoSingleton<ResourceManager>.instance.LoadUI("UI/IngameTutorial/UITrainingTutorial") as GameObject;
                    if (null != tutoby)
                    {
                        GameObject obj = GameObject.Instantiate(tutoby);
                        obj.transform.parent = goMenuRoot.transform;
                        CommonUtil.InitTransform(obj.transform);
                    }
                    break;
                }
            case TUTORIAL_TYPE.CHALLENGE: // 도전의 전당 튜토리얼
                {
                    GameObject tutoby = MonoSingleton<ResourceManager>.instance.LoadUI("UI/IngameTutorial/UIChallengeTutorial") as GameObject;
                    if (null != tutoby)
                    {
                        GameObject obj = GameObject.Instantiate(tutoby);
                        obj.transform.parent = goMenuRoot.transform;
                        CommonUtil.InitTransform(obj.transform);
                    }
                    break;
                }
            case TUTORIAL_TYPE.BATTLE: // 전투의 시련 튜토리얼
                {
                    GameObject tutoby = MonoSingleton<ResourceManager>.instance.LoadUI("UI/IngameTutorial/UIBattleTutorial") as GameObject;
                    if (null != tutoby)
                    {
                        GameObject obj = GameObject.Instantiate(tutoby);
                        obj.transform.parent = goMenuRoot.transform;
                        CommonUtil.InitTransform(obj.transform);
                    }
                    break;
                }
        }

        // StartTutorial goes through the shared instance, so it reaches the tutorial just created
        // only if that object registered itself during Instantiate.
        if(null != UITutorialBase.instance)
        {
            UITutorialBase.instance.StartTutorial();
        }
    }

    /// <summary>
    /// Looks up the box by randomBoxIndex. Direct mode 0 shows the result window with that index;
    /// mode 1 and other values show nothing here. The index is reset to 0 only when the row exists,
    /// so an unknown index is kept.
    /// </summary>
    public void OpenRandomBoxResult()
    {
        LantaRex.XML_RandomBox_Table xmlTable = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_RandomBox_Table>() as LantaRex.XML_RandomBox_Table;
        LantaRex.XML_RandomBox xmlRandomBox = xmlTable.random_box.Find(s => s.index == randomBoxIndex);

        if (null == xmlRandomBox)
            return;

        if (0 == xmlRandomBox.direct)
        {
            GameObject WarningMsg = MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIRandomBoxResult") as GameObject;

            if (null != WarningMsg)
            {
                GameObject Warning = GameObject.Instantiate(WarningMsg);
                Warning.transform.parent = goMenuRoot.transform;
                CommonUtil.InitTransform(Warning.transform);

                // The index is copied into the window before randomBoxIndex is reset below.
                Warning.GetComponent<UIRandomBoxResult>().randomBoxIndex = randomBoxIndex;
            }
        }
        else if (1 == xmlRandomBox.direct)
        {

        }

        randomBoxIndex = 0;
    }



    /// <summary>
    /// Adding the result to uiPopupObjList lets the back key hide it before it touches the current
    /// window.
    /// </summary>
    public void OpenDungeonResult()
    {
        GameObject DungeonResult = MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/11_UIDungeon_result") as GameObject;

        if (null != DungeonResult)
        {
            GameObject Result = GameObject.Instantiate(DungeonResult);
            Result.transform.parent = goMenuRoot.transform;
            CommonUtil.InitTransform(Result.transform);

            uiPopupObjList.Add(Result);

        }
    }

    /// <summary>
    /// Started by name so the coroutine receives the raid index as its single argument.
    /// </summary>
    public void OpenRaidResult(byte raidindex)
    {
        StartCoroutine("openRaidResultRoutine", raidindex);
    }

    /// <summary>
    /// Waits 3 seconds of scaled time, shows the raid result and tracks it as a popup, then passes
    /// the raid index to UIRaid_Result.instance. If the prefab fails to load, an existing instance
    /// still receives the index.
    /// </summary>
    IEnumerator openRaidResultRoutine(byte raidindex)
    {
        yield return new WaitForSeconds(3);

        GameObject cashingObj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIRaidResult") as GameObject;

        if (null != cashingObj)
        {
            GameObject result = GameObject.Instantiate(cashingObj);
            result.transform.parent = goMenuRoot.transform;
            CommonUtil.InitTransform(result.transform);

            uiPopupObjList.Add(result);
        }


        if(null != UIRaid_Result.instance)
        {
            UIRaid_Result.instance.raidIndex = raidindex;
        }
    }

    /// <summary>
    /// Hides the whole UIGame object before showing the reward, but only when the prefab loaded;
    /// this class does not show UIGame again.
    /// </summary>
    public void OpenSystemGuideResult(int systemIndex)
    {
        GameObject SystemGuideRewardUI = MonoSingleton<ResourceManager>.instance.LoadUI("UI/IngameTutorial/UISystemGguideReward") as GameObject;
        if (null != SystemGuideRewardUI)
        {
            if(UIGame.instance.gameObject.activeSelf)
            {
                UIGame.instance.gameObject.SetActive(false);
            }

            GameObject result = GameObject.Instantiate(SystemGuideRewardUI);
            result.transform.parent = goMenuRoot.transform;
            CommonUtil.InitTransform(result.transform);

            result.GetComponent<UISystemGguideReward>().systemguideIndex = systemIndex;
        }
    }

    /// <summary>
    /// The box opens only when the OID belongs to a current party member, and that member's name is
    /// shown as the leader's.
    /// </summary>
    public void OpenPartRecallMsgBox(int LeaderOID)
    {
        VelveVio.PartyMember Leader = ObjectManager.instance.playerData.List_PartyMembers.Find(s => s.Member_OID == LeaderOID);
        if (null == Leader)
            return;

        GameObject MessageBox = MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIPartyRecallMsgBox") as GameObject;

        if(null != MessageBox)
        {
            GameObject Msg = GameObject.Instantiate(MessageBox);
            Msg.transform.parent = goMenuRoot.transform;
            CommonUtil.InitTransform(Msg.transform);

            Msg.GetComponent<UIPartyRecallMsgBox>().LeaderName = Leader.Member_Name;
        }
    }

    /// <summary>
    /// An unknown name plays nothing and reports no error.
    /// </summary>
    public void PlayUISound(string name)
    {
        AudioClip s = uiSoundList.Find(x => x.name == name);

        if(null != s)
        {
            NGUITools.PlaySound(s);
        }
    }

    /// <summary>
    /// Moves a pooled effect to the target's world position, then turns it off and on, which
    /// re-runs its enable logic even if it was already active. No copy is made, so a second call
    /// moves the same effect.
    /// </summary>
    public void PlayUIEffect(string name, GameObject obj)
    {
        if(null != obj)
        {
            GameObject eff = uiEffectList.Find(x => x.name == name);

            if (null != eff)
            {
                eff.transform.position = obj.transform.position;
                eff.gameObject.SetActive(false);
                eff.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Posts the text into chat first, then also shows it in an emergency message box under the
    /// menu root.
    /// </summary>
    public void OpenEmergencyMsg(string Msg)
    {
        MonoSingleton<ChatManager>.instance.RecvChat(0, string.Empty, Msg, true);
        GameObject popupInfo;
        string prefabName = "UI/Main/UIEmegencyMessageBox";

        popupInfo = MonoSingleton<ResourceManager>.instance.LoadUI(prefabName) as GameObject;
        popupInfo = GameObject.Instantiate(popupInfo, Vector3.zero, Quaternion.identity);

        popupInfo.transform.parent = goMenuRoot.transform;
        CommonUtil.InitTransform(popupInfo.transform);

        popupInfo.GetComponent<UIEmegencyMessageBox>().SetMsg(Msg);


    }

    /// <summary>
    /// A coroutine started by name takes one argument, so the method name and receiver travel in an
    /// object array: [0] the name, [1] the receiver.
    /// </summary>
    public void StartTelCasting(string FunctionName, GameObject goReceiver)
    {
        CastingTelType = CASTINGTELTYPE.SINGLEDUNGEON;

        object[] param = new object[2];
        param[0] = FunctionName;
        param[1] = goReceiver;
        CastingTelRoutine = StartCoroutine("CoTelCasting", param);
    }

    /// <summary>
    /// Array layout here is [0] the map index and [1] the position; CoTelCasting unboxes them in
    /// that order.
    /// </summary>
    public void StartTelCasting(int mapIndex,Vector3 pos)
    {
        CastingTelType = CASTINGTELTYPE.CASHTEL;

        object[] param = new object[2];
        param[0] = mapIndex;
        param[1] = pos;
        CastingTelRoutine = StartCoroutine("CoTelCasting", param);
    }

    /// <summary>
    /// StopCoroutine with the name stops CoTelCasting routines started by name on this object. This
    /// method then undoes the coroutine's setup, since the cleanup after the wait never runs.
    /// </summary>
    public void StopTelCasting()
    {
        StopCoroutine("CoTelCasting");
        if (null != teleportEff)
            Destroy(teleportEff);

        CastingTelRoutine = null;
        inputBlock.SetActive(false);
        UIGameStick.instance.enabled = true;
    }

    /// <summary>
    /// Blocks input and the stick, calls StopQuest on the player's animator and puts the cast
    /// effect on the player. After a 5-second wait it restores input and then acts on
    /// CastingTelType. Because of this order, the teleport or message happens only after the full
    /// wait; a StopTelCasting during the wait prevents it.
    /// </summary>
    private IEnumerator CoTelCasting(object[] param)
    {
        inputBlock.SetActive(true);
        UIGameStick.instance.enabled = false;

        
        ObjectManager.instance.playerData.objectData.animator.StopQuest();
         
        teleportEff = MonoSingleton<ResourceManager>.instance.LoadEffect("Assets/Design/Fx/Prefabs/Opening_Eff/Teleport_Eff_cast2.prefab") as GameObject;
        if (null != teleportEff)
        {
            // The effect is spawned at the player and parented to them, so it moves with the
            // player during the cast.
            teleportEff = GameObject.Instantiate(teleportEff, ObjectManager.instance.playerData.objectData.gameObject.transform.position, Quaternion.identity);
            teleportEff.transform.parent = ObjectManager.instance.playerData.objectData.gameObject.transform;

            CommonUtil.InitTransform(teleportEff.transform);
        }
        
        float currTime = 0.0f;

        // The wait adds up Time.deltaTime each frame, so it follows the time scale; at timeScale
        // 0.5 it lasts about 10 real seconds.
        while (currTime < 5.0f)
        {
            currTime += Time.deltaTime;
            yield return null;
        }

        Destroy(teleportEff);
        inputBlock.SetActive(false);
        UIGameStick.instance.enabled = true;

        switch (CastingTelType)
        {
            case CASTINGTELTYPE.SINGLEDUNGEON:
                // The receiver gets the named message with itself as the argument.
                GameObject receiver = param[1] as GameObject;
                receiver.SendMessage((string)param[0], receiver);
                break;
            case CASTINGTELTYPE.CASHTEL:
                // These casts must match what StartTelCasting(int, Vector3) stored: an int, then a
                // Vector3.
                MiroZa.Network_Send.Instance.C2G_CashTeleport((int)param[0],(Vector3)param[1]);
                break;
        }
        CastingTelRoutine = null;
        yield break;
    }


    /// <summary>
    /// Skipped when player data exists and isTelRevival is set; with no player data the revival box
    /// still opens.
    /// </summary>
    public void openRevival()
    {
        if (null != ObjectManager.instance.playerData && ObjectManager.instance.playerData.isTelRevival)
            return;

        GameObject open = MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIMessageBox_Revival") as GameObject;
        open = GameObject.Instantiate(open);
        open.transform.parent = goMenuRoot.transform;
        CommonUtil.InitTransform(open.transform);
    }

    /// <summary>
    /// Each call adds another server check box under the menu root.
    /// </summary>
    public void OpenServerCheckBox()
    {
        GameObject open = MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIServerCheck") as GameObject;
        open = GameObject.Instantiate(open);
        open.transform.parent = goMenuRoot.transform;
        CommonUtil.InitTransform(open.transform);
    }

}
