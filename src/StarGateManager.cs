/*
 * Drives the client's top-level flow as one persistent object: a state property starts one
 * coroutine per state, taking the player from data-table loading and the server select scene,
 * through character select, into map loading. Map loading runs again for teleports and reloads.
 * Network steps are chained through callbacks handed to NetworkManager, together with the response
 * protocol each one waits for. The reconnect and return-to-server-select routines drive the same
 * handshake by polling one flag that a single callback sets. RunMainGame fades the screen, swaps
 * scenes, builds the player, camera and persistent UI, sends the start packet and starts a
 * one-second ping loop that opens a reconnect box when its counter reaches 10. Update runs a clock
 * drift check in game and editor debug keys, and static helpers keep per-character options in
 * PlayerPrefs keyed by character name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using MiroZa;
using UnityEngine.UI;
using Cinemachine;
using SelsaLia;
using System.Text.RegularExpressions;
using UnityEngine.Playables;
using Assets.UTime;

public class StarGateManager : MonoBehaviour {
    //TIMER
    public static bool kickPlayer = true;
    /// <summary>
    /// Offset in seconds that GetServerDateTime adds to the device clock; it starts at 0, so until
    /// something assigns it the result equals DateTime.Now.
    /// </summary>
    public double TimeGap = 0;
    private static StarGateManager _instance;
    /// <summary>
    /// _instance is assigned in Awake and not cleared here; isInstance and instance both return it,
    /// so either is null only before the first Awake.
    /// </summary>
    public static StarGateManager isInstance
    {
        get
        {
            return _instance;
        }
    }
    public static StarGateManager instance
    {
        get
        {
            return _instance;
        }
    }
    /// <summary>
    /// States handled by the currentState setter; SINGLEMODE and TUTORIALMODE start the same
    /// RunMainGame coroutine as MAINGAME, which then reads _currentState to choose the tutorial map
    /// and its extra steps.
    /// </summary>
    public enum E_MAINLOGIC_STATE
    {
        E_STATE_NONE,
        E_STATE_LOGO,
        E_STATE_SERVERSELECT,
        E_STATE_CHARSELECT,
        E_STATE_MAINGAME,
        E_STATE_SINGLEMODE,
        E_STATE_TUTORIALMODE,
    }
    private E_MAINLOGIC_STATE _currentState;

    public bool isTeleport
    {
        get
        {
            return _isTeleport;
        }
        set
        {
            _isTeleport = value;
            if (_isTeleport == true)
            {
                // Assigning NONE first makes the MAINGAME assignment a change, so the setter stops
                // the running state coroutine and starts RunMainGame again even when the state was
                // already MAINGAME; RunMainGame clears _isTeleport after sending the teleport
                // packet.
                instance.currentState = StarGateManager.E_MAINLOGIC_STATE.E_STATE_NONE;
                instance.currentState = StarGateManager.E_MAINLOGIC_STATE.E_STATE_MAINGAME;
            }
        }
    }

    /// <summary>
    /// A change of value stops the coroutine saved in _curCoroutine and starts the one for the new
    /// state by name, keeping its handle. Assigning the current value again does nothing, so
    /// re-entering a state needs a detour through another value. Coroutines started elsewhere by
    /// name, such as LoadCharSelect or ClientPingCheck, are not stopped here.
    /// </summary>
    public E_MAINLOGIC_STATE currentState
    {
        get { return _currentState; }
        set
        {
            if (_currentState != value)
            {
                if (_curCoroutine != null)
                {
                    StopCoroutine(_curCoroutine);
                }
                _curCoroutine = null;
                _currentState = value;
                switch (value)
                {
                    case E_MAINLOGIC_STATE.E_STATE_NONE:
                        break;
                    case E_MAINLOGIC_STATE.E_STATE_LOGO:
                        _curCoroutine = StartCoroutine("RunLogo");
                        break;
                    case E_MAINLOGIC_STATE.E_STATE_SERVERSELECT:
                        _curCoroutine = StartCoroutine("RunServerSelect");
                        break;
                    case E_MAINLOGIC_STATE.E_STATE_CHARSELECT:
                        _curCoroutine = StartCoroutine("RunCharSelect");
                        break;
                    case E_MAINLOGIC_STATE.E_STATE_MAINGAME:
                        _curCoroutine = StartCoroutine("RunMainGame");
                        break;
                    case E_MAINLOGIC_STATE.E_STATE_SINGLEMODE:
                        _curCoroutine = StartCoroutine("RunMainGame");
                        break;
                    case E_MAINLOGIC_STATE.E_STATE_TUTORIALMODE:
                        _curCoroutine = StartCoroutine("RunMainGame");
                        break;
                }
            }
            _currentState = value;
        }
    }

    /// <summary>
    /// A byte cannot go below zero, so the check only catches 0 and stores 1 instead:
    /// StartClientPingCheck's reset to 0 yields 1, and an increment past 255 wraps to 0 and also
    /// becomes 1.
    /// </summary>
    public byte clientPingCount
    {
        get
        {
            return _clientPingCount;
        }
        set
        {
            _clientPingCount = value;
            if (_clientPingCount <= 0)
            {
                _clientPingCount = 1;
            }
        }
    }

    /// <summary>
    /// Each assignment sends C2G_R_Ping with the new value at once, so setting this property is
    /// also the send step, even when the value is unchanged.
    /// </summary>
    public byte serverPingCount
    {
        get
        {
            return _serverPingCount;
        }
        set
        {
            _serverPingCount = value;
            Network_Send.Instance.C2G_R_Ping(serverPingCount);
        }
    }

    /// <summary>
    /// Start/end pair for one gold dungeon reward band; RunServerSelect builds five of them from
    /// one table row.
    /// </summary>
    public class Dungeon_Reward
    {
        public int startValue;
        public int endValue;
    }
    /// <summary>
    /// Values copied out of the game data table by RunServerSelect; a field whose const_type row is
    /// absent keeps zero, and gold_dungeon_reward then keeps five null slots.
    /// </summary>
    public class GameDataInfo
    {
        public int inventory_default_num;
        public int inventory_max_num;
        public int inventory_expand_price;
        public int inventory_expand_count;
        public int hp_potion_cooltime;
        public int mp_potion_cooltime;

        //골드 던전
        public int gold_dungeon_defalut_count;
        public int gold_dungeon_reset_count;
        public int gold_dungeon_reset_price;
        /// <summary>
        /// Five slots filled by index 0 to 4 in RunServerSelect; they stay null until a
        /// gct_gold_dungeon row is read.
        /// </summary>
        public Dungeon_Reward[] gold_dungeon_reward = new Dungeon_Reward[5];
        public int gold_dungeon_clear_Time;
        public int gold_dungeon_clear_bonus;
        //경험치 던전
        public int exp_dungeon_defalut_count;
        public int exp_dungeon_reset_count;
        public int exp_dungeon_reset_price;
        /// <summary>
        /// Five entries each, paired by index with exp_dungeon_MaxExp; both come from the
        /// gct_exp_dungeon row.
        /// </summary>
        public int[] exp_dungeon_KillPerExp = new int[5];
        public int[] exp_dungeon_MaxExp = new int[5];
        //오늘의 던전
        public int day_dungeon_defalut_count;
        public int day_dungeon_reset_count;
        public int day_dungeon_reset_price;
        //아이템 강화 던전
        public int equip_dungeon_defalut_count;
        public int equip_dungeon_reset_count;
        public int equip_dungeon_reset_price;
        //월드 보스
        public int raid_dungeon_default_count;
        //시그니처 스킬 강화비(골드)
        public int signature_skill_up_spend_gold;
        //초월 정보
        public int transcend_limit_count;//최대 레벨
        public int transcend_level;//초월 레벨
        public int transcend_spend_gold;//초월 비용(골드)
        //지식의 방
        public int infinitytower_dungeon_count;
        //명예의 방
        public int infinity_honor_dungeon_count;
        //PVP 던전 제한
        public int pvp_dungeon_count;
        //수정의 방 제한
        public int shadow_dungeon_count;
        //정예의 방 제한
        public int elite_dungeon_count;
        //PK(PVP) 제한 레벨
        public int PkLimitLevel;
        public int AutoAttackRangeLimit;

        public int CashRevivalPrice;
        public int EscapeCooltime;


        public float AllChatCooltime;

        public float maxGuardianGlobalCoolTime;

        /// <summary>
        /// Holds one rage value per class row, in class table order 0, 2, 1, 3, appended on every
        /// pass through RunServerSelect.
        /// </summary>
        public List<int> class_HitRageList = new List<int>();

        public int changeEventItemIndex1;
        public int changeEventItemIndex2;
        public int changeEventItemIndex3;
        public int changeBoxItemIndex;
    }
    public GameDataInfo gameData = new GameDataInfo();

    public int serverDay = 0;
    /// <summary>
    /// Cast to the gold, exp or day dungeon difficulty enum by StartGolddeon, StartExpdeon and
    /// StartDaydeon.
    /// </summary>
    public int currentDundeonLevel = 0;
    public int shadowClassType;

    /// <summary>
    /// Handle of the coroutine the currentState setter started last, used by the setter to stop it
    /// on the next change.
    /// </summary>
    private Coroutine _curCoroutine;

    /// <summary>
    /// Set by OnTimeReceived from the UTC time request and advanced by Time.deltaTime in every
    /// Update; until the reply arrives it advances from the default DateTime value. SingularSDK
    /// events format it as their TIME field.
    /// </summary>
    public DateTime systemTime;

    public enum E_SERVERSELECT_STATE
    {
        E_STATE_NONE,
        E_STATE_CONNECT,
        E_STATE_LOGIN,
    }





    /// <summary>
    /// RunMainGame sets this false for maps of type town and true for every other type, the
    /// tutorial included.
    /// </summary>
    [HideInInspector]
    public bool isCombatArea = false;
    /// <summary>
    /// Copied from the matching map table row in RunMainGame; the tutorial branch leaves it
    /// unchanged.
    /// </summary>
    [HideInInspector]
    public int currMapID = 0;

    private bool _isTeleport = false;

    /// <summary>
    /// Captured by SendReStart just before the restart request: the current character's name and
    /// CommonUtil.GetPlayerBattlePoint().
    /// </summary>
    public ulong restartCombatPoint = 0;
    public string restartCharName = string.Empty;

    /// <summary>
    /// _isFirstConnectGame is set when a newly created character enters the game; RunMainGame then
    /// plays the opening cut scene once and clears it. isFirstConnect is set at the same time and
    /// is not cleared in this class.
    /// </summary>
    private bool _isFirstConnectGame = false;
    public bool isFirstConnect = false;
    private byte _clientPingCount = 0;
    private byte _serverPingCount = 0;
    
    public List<UIGameMenu.UI_TYPE> UiTypeList = new List<UIGameMenu.UI_TYPE>();

    /// <summary>
    /// State for Update's drift check: nowSystemTime holds the wall-clock second (0 to 59) read
    /// each frame, and timer is a second counter that starts from that value and grows by
    /// Time.deltaTime; both are static.
    /// </summary>
    public static float nowSystemTime = 0;
    public static float timer = 0;
    private int resetTime = 0;
    /// <summary>
    /// Seconds that timer may run ahead of the wall-clock second before Update sets kickPlayer
    /// false.
    /// </summary>
    public float tolerance = 4;
    /// <summary>
    /// checkKickPlayer false makes the next checked frame resync timer; checkStart gates the whole
    /// check and is true only from the end of RunMainGame until the next run of it begins.
    /// </summary>
    private bool checkKickPlayer = false;
    private bool checkStart = false;

    /// <summary>
    /// firstConnect makes RunMainGame send the start packet and set menu badges; firstLoadingRes
    /// makes it create the light and UI roots. RunMainGame clears both after use, and
    /// callback_G2C_ReCharacterList and LogOut set both back to true after destroying the UI roots.
    /// </summary>
    private bool firstConnect = true;
    private bool firstLoadingRes = true;

    /// <summary>
    /// RunMainGame sets this false, sends the start packet and waits until another component sets
    /// it true.
    /// </summary>
    public bool isStartPacketRecv = false;

    /// <summary>
    /// Raised by FadeOutComplete and FadeInComplete, the callbacks given to PostEffectCamera;
    /// RunMainGame clears each before a fade and polls it every frame until the fade reports
    /// completion.
    /// </summary>
    private bool _FadeOutComplete = false;
    private bool _FadeInComplete = false;


    /// <summary>
    /// goMainMenu and uiObject are the persistent UI roots built in RunMainGame or InitUIResources
    /// and marked DontDestroyOnLoad; loadingProgress holds the scene load in progress from
    /// LoadSceneAsync until RunMainGame sets it to null before hiding the loading page.
    /// </summary>
    public GameObject goMainMenu = null;
    public AsyncOperation loadingProgress = null;
    private GameObject uiObject = null;

    /// <summary>
    /// _instance is set in Awake rather than Start so that other components' Start code can already
    /// reach instance.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        OptionManager op = OptionManager.instance;
    }

    /// <summary>
    /// Callback for UTime.GetUtcTimeAsync: a successful reply is converted to local time, and on
    /// failure the device clock is used, so systemTime is set either way.
    /// </summary>
    void OnTimeReceived(bool success, string error, DateTime time)
    {
        if (success)
        {
            systemTime = time.ToLocalTime();
        }
        else
        {
            systemTime = System.DateTime.Now;
        }
    }

    /// <summary>
    /// Runs once on the persistent object: it survives scene loads, keeps the screen awake,
    /// requests the UTC time (answered in OnTimeReceived) and enters SERVERSELECT, which starts
    /// RunServerSelect.
    /// </summary>
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        UTime.GetUtcTimeAsync(OnTimeReceived);

        UTime.HasConnection(delegate (bool connection)
        {
            Debug.Log("Connection: " + connection);
        });

        currentState = E_MAINLOGIC_STATE.E_STATE_SERVERSELECT;
    }

    void Update()
    {
        // The drift check is live only while checkStart and the static kickPlayer are true and a
        // player exists. timer is resynced to the wall-clock second on the first checked frame and
        // whenever the previous frame's second was 10 or 50; it then grows by frame time, and
        // tempTime is how far it has run ahead. With tolerance 4, at wall second 30 a timer of 35
        // gives 5, which is above 4, so kickPlayer turns false. Below second 10 the timer may
        // still hold the count from before the wrap: 58 against second 2 gives 56, so the limit
        // there is 64.
        if (checkStart == true && kickPlayer == true && ObjectManager.instance.playerData != null) {
            if (checkKickPlayer == false || nowSystemTime == 10 || nowSystemTime == 50)
            {
                checkKickPlayer = true;
                timer = DateTime.Now.Second;
                resetTime = 0;
            }
            nowSystemTime = DateTime.Now.Second;
            timer += Time.deltaTime;
            // A counter past 60 cannot match any second value, so it is resynced to the current
            // wall-clock second instead of being wrapped.
            if (timer > 60)
            {
                timer = DateTime.Now.Second;
                resetTime = 0;
            }
            float tempTime = (timer - nowSystemTime);
            if (tempTime > tolerance && nowSystemTime > 10)
            {
                kickPlayer = false;
            }
            if(tempTime > (60 + tolerance) && nowSystemTime < 10)
            {
                kickPlayer = false;
            }

            // kickPlayer is static and this block only runs while it is true, so the event is sent
            // on the frame the flag drops and not again until something sets the flag back to
            // true.
            if(kickPlayer == false)
            {
                SingularSDK.Event("CheckSpeedHack", "TIME", instance.systemTime.ToString("yyyy/MM/dd HH:mm:ss"), "ID", AccountManager.instance.userID, "PID", ObjectManager.instance.playerData.nPID.ToString(), "DIFFTIME", tempTime.ToString());
            }
        }
        // Advances the fetched clock by frame time every frame, whether or not the drift check
        // runs.
        systemTime = systemTime.AddSeconds(Time.deltaTime);

        // Debug keys that work only when running in the Windows editor. GetKeyUp and GetKeyDown
        // fire once per press, while F3, F4 and F10 use GetKey and so act on every frame the key
        // is held.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetKeyUp(KeyCode.F5))
            {

                // F5 reproduces a lost connection: in character select through the forced warning,
                // which also disconnects, and elsewhere by creating the reconnect box, placed
                // under the game menu root when that menu exists.
                if (UI_CharSelectScene.instance != null)
                {
                    OpenForcedWarnning(UIForcedWarnning.FORCED_TYPE.CHARSELECTDISCONNECT);
                }
                else
                {
                    GameObject obj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIReconnectBox") as GameObject;
                    obj = GameObject.Instantiate<GameObject>(obj);
                    if (UIGameMenu.instance != null)
                    {
                        obj.transform.parent = UIGameMenu.instance.goMenuRoot.transform;
                    }
                    CommonUtil.InitTransform(obj.transform);
                }
            }

            if (Input.GetKeyUp(KeyCode.F6))
            {
                // F6 sends the gender bit value with bit 0 set; F7 sends it with all bits clear.
                byte temp = 0;
                temp = (byte)(temp | 1);
                Network_Send.Instance.C2G_Etcp_Update_Gender_Bit(temp);
            }
            if (Input.GetKeyUp(KeyCode.F7))
            {
                byte temp = 0;
                Network_Send.Instance.C2G_Etcp_Update_Gender_Bit(temp);
            }

            // Alt+X toggles the UI cameras: when the menu camera draws anything, both are narrowed
            // (UI_Allways only, and nothing at all); otherwise both layer sets are restored.
            if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.X))
            {
                Camera cam = UIGame.instance.gameObject.GetComponentInChildren<Camera>();
                Camera uiCam = UIGameMenu.instance.gameObject.GetComponentInChildren<Camera>();

                if (uiCam.cullingMask != LayerMask.GetMask("Nothing"))
                {
                    cam.cullingMask = LayerMask.GetMask("UI_Allways");
                    uiCam.cullingMask = LayerMask.GetMask("Nothing");
                }
                else
                {
                    cam.cullingMask = LayerMask.GetMask("UI", "UI_Allways", "UI_Gage");
                    uiCam.cullingMask = LayerMask.GetMask("UI","Bloom");
                }
            }
            if(Input.GetKey(KeyCode.F3))
            {
                ObjectManager.instance.playerObject.animator.isUsePad = false;
            }
            if(Input.GetKey(KeyCode.F4))
            {
                ObjectManager.instance.playerObject.animator.isUsePad = true;
            }


            if (Input.GetKey(KeyCode.F10))
            {
                Network_Send.Instance.C2G_Teleport(1);
            }
        }
    }

    void OnApplicationQuit()
    {
        OptionManager.instance.SaveOption();
    }

    /// <summary>
    /// Gold and exp dungeon entry requests are sent only outside single mode; StartDaydeon has no
    /// such check. Each casts currentDundeonLevel to its own difficulty enum.
    /// </summary>
    public void StartGolddeon()
    {
        if (Network_Send.Instance.singleMode == false)
        {
            Network_Send.Instance.C2G_Enter_GoldDungeon_Packet((GOLD_DUNGEON_DIFFICULY)currentDundeonLevel);
        }
    }
    public void StartExpdeon()
    {
        if (Network_Send.Instance.singleMode == false)
        {
            Network_Send.Instance.C2G_Enter_ExpDungeon_Packet((EXP_DUNGEON_DIFFICULY)currentDundeonLevel);
        }
    }
    public void StartDaydeon()
    {
        Network_Send.Instance.C2G_Enter_DayDungeon_Packet((DAY_DUNGEON_DIFFICULY)currentDundeonLevel);
    }

    /// <summary>
    /// Only clears the single-mode flag on Network_Send; no state change or scene load follows.
    /// </summary>
    public void CloseSingleMode()
    {
        Network_Send.Instance.singleMode = false;
    }

    /// <summary>
    /// RunLogo and RunCharSelect only yield one frame; the character select scene is loaded by
    /// LoadCharSelect instead.
    /// </summary>
    IEnumerator RunLogo() {
        yield return null;
    }

    /// <summary>
    /// Entered from Start, LogOut and ReServerSelect. It waits for asset bundles and creates and
    /// loads the table manager only if none exists yet. It then fills ObjectManager's strings and
    /// gameData, and starts IAP and the achievement tables when those managers exist. Last, it
    /// loads the server select scene.
    /// </summary>
    IEnumerator RunServerSelect()
    {
        while (!AssetBundleManager.instance.isLoaingComplete) {
            yield return null;
        }
        if (TableManager.isInstance == null)
        {
            TableManager.CreateInstance();
            TableManager.instance.StartLoad();
            while (!TableManager.instance.isComplete)
            {
                yield return null;
            }
        }

        LantaRex.XML_String_Table table = TableManager.instance.GetTable<LantaRex.XML_String_Table>() as LantaRex.XML_String_Table;
        ObjectManager.instance.SetStringData(table.str);

        //StoreManager
        if(StoreManager.instance != null)
        {
            StoreManager.instance.StartIAP();
        }
        //업적을 위한 테이블 로드
        if (ClientAchievementManager.instance != null)
        {
            ClientAchievementManager.instance.TableLoad();
        }

        // Reads only the first tabledata and the first general_const_value block. Each row is
        // matched on const_type, types not listed are skipped, and when a type repeats, the later
        // row overwrites the earlier one.
        LantaRex.XML_GameData_Table gameDataTable = TableManager.instance.GetTable<LantaRex.XML_GameData_Table>() as LantaRex.XML_GameData_Table;
        List<LantaRex.XML_GameData_general_const_value> infolist = gameDataTable.tabledata[0].general_const_value[0].const_value;
        for (int i = 0; i < infolist.Count; i++)
        {
            if (infolist[i].const_type == "gct_inventory_default_num")
            {   //인벤토리 기본 갯수값
                gameData.inventory_default_num = infolist[i].value_1;
            }
            else if (infolist[i].const_type == "gct_inventory_max_num")
            {   //인벤토리 최대 갯수값
                gameData.inventory_max_num = infolist[i].value_1;
            }
            else if (infolist[i].const_type == "gct_inventory_expand_price")
            {   //인벤토리 확장당 가격
                gameData.inventory_expand_price = infolist[i].value_1;
            }
            else if (infolist[i].const_type == "gct_inventory_expand_count")
            {   //인벤토리 확장당 몇개씩 ?
                gameData.inventory_expand_count = infolist[i].value_1;
            }
            else if (infolist[i].const_type == "gct_hp_potion_cootime")
            {   //HP포션 쿨타임
                gameData.hp_potion_cooltime = infolist[i].value_1;
            }
            else if (infolist[i].const_type == "gct_mp_potion_cootime")
            {   //MP포션 쿨타임
                gameData.mp_potion_cooltime = infolist[i].value_1;
            }
            else if (infolist[i].const_type == "gct_gold_dungeon")
            {   //골드 던전
                gameData.gold_dungeon_defalut_count = infolist[i].value_1;
                gameData.gold_dungeon_reset_count = infolist[i].value_2;
                gameData.gold_dungeon_reset_price = infolist[i].value_3;

                // Band k takes its start from value_(4+k) and its end from value_(9+k): band 0
                // uses value_4 and value_9, and band 4 uses value_8 and value_13. A new
                // Dungeon_Reward is made per band, so the five slots never share one object.
                Dungeon_Reward reward = new Dungeon_Reward();
                reward.startValue = infolist[i].value_4;
                reward.endValue = infolist[i].value_9;
                gameData.gold_dungeon_reward[0] = reward;
                reward = new Dungeon_Reward();
                reward.startValue = infolist[i].value_5;
                reward.endValue = infolist[i].value_10;
                gameData.gold_dungeon_reward[1] = reward;
                reward = new Dungeon_Reward();
                reward.startValue = infolist[i].value_6;
                reward.endValue = infolist[i].value_11;
                gameData.gold_dungeon_reward[2] = reward;
                reward = new Dungeon_Reward();
                reward.startValue = infolist[i].value_7;
                reward.endValue = infolist[i].value_12;
                gameData.gold_dungeon_reward[3] = reward;
                reward = new Dungeon_Reward();
                reward.startValue = infolist[i].value_8;
                reward.endValue = infolist[i].value_13;
                gameData.gold_dungeon_reward[4] = reward;

                gameData.gold_dungeon_clear_Time = infolist[i].value_14;
                gameData.gold_dungeon_clear_bonus = infolist[i].value_15;
            }
            else if (infolist[i].const_type == "gct_exp_dungeon")
            {   //경험치 던전
                gameData.exp_dungeon_defalut_count = infolist[i].value_1;
                gameData.exp_dungeon_reset_count = infolist[i].value_2;
                gameData.exp_dungeon_reset_price = infolist[i].value_3;
                // KillPerExp slot k is value_(4+k) and MaxExp slot k is value_(9+k), the same
                // column layout as the gold dungeon bands.
                gameData.exp_dungeon_KillPerExp[0] = infolist[i].value_4;
                gameData.exp_dungeon_KillPerExp[1] = infolist[i].value_5;
                gameData.exp_dungeon_KillPerExp[2] = infolist[i].value_6;
                gameData.exp_dungeon_KillPerExp[3] = infolist[i].value_7;
                gameData.exp_dungeon_KillPerExp[4] = infolist[i].value_8;
                gameData.exp_dungeon_MaxExp[0] = infolist[i].value_9;
                gameData.exp_dungeon_MaxExp[1] = infolist[i].value_10;
                gameData.exp_dungeon_MaxExp[2] = infolist[i].value_11;
                gameData.exp_dungeon_MaxExp[3] = infolist[i].value_12;
                gameData.exp_dungeon_MaxExp[4] = infolist[i].value_13;
            }
            else if (infolist[i].const_type == "gct_day_dungeon")
            {   //오늘의 던전
                gameData.day_dungeon_defalut_count = infolist[i].value_1;
                gameData.day_dungeon_reset_count = infolist[i].value_2;
                gameData.day_dungeon_reset_price = infolist[i].value_3;
            }
            else if (infolist[i].const_type == "gct_equip_dungeon")
            {   //아이템 강화 던전
                gameData.equip_dungeon_defalut_count = infolist[i].value_1;
                gameData.equip_dungeon_reset_count = infolist[i].value_2;
                gameData.equip_dungeon_reset_price = infolist[i].value_3;
            }
            else if (infolist[i].const_type == "gct_raid_dungeon")
            {   //월드보스
                gameData.raid_dungeon_default_count = infolist[i].value_1;
            }
            else if (infolist[i].const_type == "gct_item_transcend_info")
            {   //초월정보
                gameData.transcend_limit_count = infolist[i].value_1;
                gameData.transcend_level = infolist[i].value_2;
                gameData.transcend_spend_gold = infolist[i].value_3;
            }
            else if (infolist[i].const_type == "gct_item_signature_skill_up_info")
            {   //시그니처 스킬 강화비(골드)
                gameData.signature_skill_up_spend_gold = infolist[i].value_1;
            }
            else if (infolist[i].const_type == "gct_infinitytower_dungeon")
            {   //지식의 방
                gameData.infinitytower_dungeon_count = infolist[i].value_1;
            }
            else if (infolist[i].const_type == "gct_infinity_honor_dungeon")
            {   //명예의 방
                gameData.infinity_honor_dungeon_count = infolist[i].value_1;
            }
            else if (infolist[i].const_type == "gct_pvp_dungeon")
            {   //PVP 제한
                gameData.pvp_dungeon_count = infolist[i].value_1;
            }
            else if(infolist[i].const_type == "gct_shadow_dungeon")
            {   //수정의 방의 제한
                gameData.shadow_dungeon_count = infolist[i].value_1;
            }
            else if(infolist[i].const_type == "gct_elite_dungeon")
            {   //정예의 방의 제한
                gameData.elite_dungeon_count = infolist[i].value_1;
            }
            else if(infolist[i].const_type == "gct_general_1")
            {
                // Only the listed columns of gct_general_1 are read; value_17 and value_20 are
                // ints widened into the float fields.
                gameData.PkLimitLevel = infolist[i].value_9;
                gameData.AutoAttackRangeLimit = infolist[i].value_14;
                gameData.maxGuardianGlobalCoolTime = infolist[i].value_17;

                gameData.CashRevivalPrice = infolist[i].value_18;
                gameData.EscapeCooltime = infolist[i].value_19;
                gameData.AllChatCooltime = infolist[i].value_20;

            }
            else if(infolist[i].const_type == "gct_general_2")
            {
                gameData.changeEventItemIndex1 = infolist[i].value_10;
                gameData.changeEventItemIndex2 = infolist[i].value_11;
                gameData.changeEventItemIndex3 = infolist[i].value_12;
                gameData.changeBoxItemIndex = infolist[i].value_13;

            }
        }

        // Appends four rage values in class table order 0, 2, 1, 3, so list index 1 holds
        // classdata[2] and index 2 holds classdata[1]. The list is not cleared here, so each pass
        // adds four more entries.
        LantaRex.XML_ClassDataTable classDataTable = TableManager.instance.GetTable<LantaRex.XML_ClassDataTable>() as LantaRex.XML_ClassDataTable;
        gameData.class_HitRageList.Add(classDataTable.classdata[0].get_Rage);
        gameData.class_HitRageList.Add(classDataTable.classdata[2].get_Rage);
        gameData.class_HitRageList.Add(classDataTable.classdata[1].get_Rage);
        gameData.class_HitRageList.Add(classDataTable.classdata[3].get_Rage);

        // Loaded by full asset path with the non-async API; Unity performs the switch on a
        // following frame, after which this coroutine ends.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Assets/Scenes/ServerSelect_mobile");

        yield return null;
    }

    IEnumerator RunCharSelect() {        
        yield return null;        
    }

    /// <summary>
    /// Callbacks handed to PostEffectCamera.FadeOut and FadeIn; they only raise the flags that
    /// RunMainGame polls.
    /// </summary>
    private void FadeOutComplete()
    {
        _FadeOutComplete = true;
    }
    private void FadeInComplete()
    {
        _FadeInComplete = true;
    }

    /// <summary>
    /// Started for MAINGAME, SINGLEMODE and TUTORIALMODE, and again for teleports and reloads. The
    /// order matters: the drift check is stopped, and the screen is faded and the old scene swapped
    /// for ClearScene before assets are freed. The loading page must be visible before the map
    /// loads, and the player must exist before the camera can follow it. The start packet is sent
    /// only after map, player, camera and UI are ready, and the drift check is re-enabled at the
    /// very end.
    /// </summary>
    IEnumerator RunMainGame() {
        checkKickPlayer = false;
        checkStart = false;
        if (PostEffectCamera.instance != null)
        {
            _FadeOutComplete = false;
            PostEffectCamera.instance.FadeOut(1f, FadeOutComplete);
            while (_FadeOutComplete == false)
            {
                yield return null;
            }
            SoundManager.instance.isMuteEffectSound = true;
        }

        // Pooled effects are cleared and ClearScene is loaded in single mode, so the previous map
        // is unloaded before Resources.UnloadUnusedAssets and GC.Collect run; the following yield
        // gives the scene change a frame.
        MonoSingleton<EffectPool>.instance.ClearAll();
        SceneManager.LoadScene("ClearScene");

        Resources.UnloadUnusedAssets();
        GC.Collect();

        yield return null;

        // Waits until the loading page root is actually active before fading back in, so the fade
        // reveals the loading page rather than an empty scene.
        UILoadingPage.instance.isShow = true;
        while (!UILoadingPage.instance.root.activeSelf)
        {
            yield return null;
        }
        if (PostEffectCamera.instance != null)
        {
            _FadeInComplete = false;
            PostEffectCamera.instance.FadeIn(1f, FadeInComplete);
            while (_FadeInComplete == false)
            {
                yield return null;
            }
        }

        // loadingTime is read again after each stage, so the logged spans measure the map, player,
        // camera, UI and remaining stages separately.
        long loadingTime = DateTime.Now.Ticks;

        loadingTime = DateTime.Now.Ticks;
        string mapSceneName = string.Empty;
        string mapName = string.Empty;
        string mapType = string.Empty;
        string mapBundle = string.Empty;

        PlayerData player = ObjectManager.instance.playerData;

        Vector3 cameraRot = Vector3.zero;

        if(this._currentState != E_MAINLOGIC_STATE.E_STATE_TUTORIALMODE)
        {
            LantaRex.XML_Map_Table mapTable = TableManager.instance.GetTable<LantaRex.XML_Map_Table>() as LantaRex.XML_Map_Table;

            // A map id of 0 is replaced by 1 before the lookup; if no row matches, scene, name,
            // type and bundle stay empty and cameraRot stays zero.
            if (ObjectManager.instance.playerData.nMapID == 0)
            {
                ObjectManager.instance.playerData.nMapID = 1;
            }

            for (int i = 0; i < mapTable.smap.Count; ++i)
            {
                if (mapTable.smap[i].index == ObjectManager.instance.playerData.nMapID)
                {
                    currMapID = mapTable.smap[i].index;
                    mapSceneName = mapTable.smap[i].scene.ToLower();
                    mapName = mapTable.smap[i].name;
                    mapType = mapTable.smap[i].type;
                    mapBundle = mapTable.smap[i].asset;

                    cameraRot = new Vector3(mapTable.smap[i].cameraX, mapTable.smap[i].cameraY, 0);
                    break;
                }
            }
        }
        else
        {
            //튜토리얼 맵 세팅
            mapSceneName = "tutorial_field";
            // The tutorial map is not read from the map table: its name, the type instance, its
            // bundle and its camera angles are fixed here, and currMapID keeps its old value.
            mapName = "튜토리얼맵";
            mapType = "instance";
            mapBundle = "vb_scene_tutorial_field";
            cameraRot = new Vector3(0, 0.4f, 0);
        }

        // All tracked objects are removed before the new scene loads. When OpenAsssetBundle
        // returns info, the first scene path whose lowercase form contains the scene name is
        // loaded; a path ending in tutorial_field.unity matches tutorial_field, and with no match
        // nothing is loaded here. Without bundle info the scene is loaded by name.
        ObjectManager.instance.RemoveObjectAll();
        AssetBundleManager.AssetInfo assetScene = AssetBundleManager.instance.OpenAsssetBundle(mapBundle + ".unity3d");
        if (assetScene != null)
        {
            while (assetScene.bundle == null)
            {
                yield return null;
            }
            string[] arrBundleNames = assetScene.bundle.GetAllScenePaths();
            for (int i = 0; i < arrBundleNames.Length; i++)
            {
                if (arrBundleNames[i].ToLower().Contains(mapSceneName))
                {
                    yield return StartCoroutine(LoadSceneAsync(arrBundleNames[i]));
                    break;
                }
            }
        }
        else
        {
            yield return StartCoroutine(LoadSceneAsync(mapSceneName));
        }

        // The tutorial adds a second scene additively on top of the map, by bundle path or by
        // name.
        if (_currentState == E_MAINLOGIC_STATE.E_STATE_TUTORIALMODE)
        {
            assetScene = AssetBundleManager.instance.OpenAsssetBundle("vb_scene_tutorial_scene.unity3d");
            if (assetScene != null)
            {
                while (assetScene.bundle == null)
                {
                    yield return null;
                }
                string[] arrBundleNames = assetScene.bundle.GetAllScenePaths();
                for (int i = 0; i < arrBundleNames.Length; i++)
                {
                    if (arrBundleNames[i].ToLower().Contains("tutorialscene"))
                    {
                        yield return StartCoroutine(LoadSceneAsync(arrBundleNames[i], true));
                        break;
                    }
                }
            }
            else
            {
                yield return StartCoroutine(LoadSceneAsync("TutorialScene", true));
            }
        }

        CommonUtil.SendMSG("OnRecvMapName", mapName);
        if (UIGame.instance != null)
        {
            UIGame.instance.mapName.color = new Color32(255, 59, 59, 255);
            if(ObjectManager.instance.playerData != null)
            {
                if(ObjectManager.instance.playerData.objectData != null)
                {
                    if (ObjectManager.instance.playerData.objectData.animator != null)
                    {
                        // Each level of the chain is null-checked; isSafeZone is cleared for every
                        // map here, whatever its type.
                        ObjectManager.instance.playerData.objectData.animator.isSafeZone = false;
                    }
                }
            }
        }

        TimeSpan spanTime = new TimeSpan(DateTime.Now.Ticks - loadingTime);
        Debug.Log("MapLoadingTime = " + spanTime.TotalSeconds);
        loadingTime = DateTime.Now.Ticks;

        if (mapType == "town")
        {
            isCombatArea = false;
        }
        else
        {
            isCombatArea = true;
        }

        string prefabPath = string.Empty;
        LantaRex.XML_Char_Table charTable = TableManager.instance.GetTable<LantaRex.XML_Char_Table>() as LantaRex.XML_Char_Table;
        // Picks the first character row whose class and race both match the player. Without a
        // match prefabPath stays empty, and the whole body build, including the wait for loading,
        // is skipped.
        for (int i = 0; i < charTable.character.Count; ++i)
        {
            if (charTable.character[i].class_type == player.charType.byClass && charTable.character[i].race == player.charType.byRace)
            {
                prefabPath = charTable.character[i].path;
                break;
            }
        }

        if (!string.IsNullOrEmpty(prefabPath))
        {
            ObjectData obj = ObjectManager.instance.GetObject(player.nOID);

            //지형에 맞게 높이 조정
            Ray ray = new Ray();
            // Casts a ray down from height 1000 over 2000 units against the BackGround layer to
            // find the ground under the stored position. setPos takes scaled integers, x and z
            // times 10 and y times 100: x 12.5, hit y 4.25 and z 7.5 become 125, 425 and 75. If
            // nothing is hit, the position stays as it was.
            ray.direction = Vector3.down;
            ray.origin = new Vector3(obj.orgPos.pos.x, 1000, obj.orgPos.pos.z);
            RaycastHit hitObj;
            if (Physics.Raycast(ray, out hitObj, 2000, LayerMask.GetMask("BackGround")))
            {
                obj.orgPos.setPos((int)(obj.orgPos.pos.x * 10), (int)(hitObj.point.y * 100), (int)(obj.orgPos.pos.z * 10));
            }

            obj.MakeGameObject();
            // Bit 0 of buff_state chooses the build. When it is clear, the body is built from the
            // prefab, and the guardian too if a guardian index is set and none exists yet. When it
            // is set, only the body path is recorded and the animator starts the guardian change.
            if ((obj.buff_state & 1) == 0)
            {
                obj.MakeBody(prefabPath);
                if (ObjectManager.instance.playerData.guardianObject == null && ObjectManager.instance.playerData.guardian_Index != 0)
                {
                    ObjectManager.instance.playerData.MakeGuardian();
                }
            }
            else
            {
                obj.bodyFilePath = prefabPath;
                obj.animator.StartChangeGuardian();
            }

            if (obj.gameObject != null)
            {
                NetworkObjectPC pc = obj.gameObject.GetComponent<NetworkObjectPC>();
                if (pc != null)
                {
                    pc.Reset();
                }
            }

            // Waits for the player object to report loading complete, with no timeout.
            while (obj.isLoadingComplete == false)
            {
                yield return null;
            }
        }
        spanTime = new TimeSpan(DateTime.Now.Ticks - loadingTime);
        Debug.Log("Player LoadingTime = " + spanTime.TotalSeconds);
        loadingTime = DateTime.Now.Ticks;


        GameObject camera = null;
        // The camera prefab comes from the vb_main.dat bundle when OpenAsssetBundle returns info,
        // waiting for the bundle and then the async asset load, and from Resources otherwise;
        // asset is kept for the light load below.
        AssetBundleManager.AssetInfo asset = AssetBundleManager.instance.OpenAsssetBundle("vb_main.dat");
        if (asset != null)
        {
            while (asset.bundle == null)
            {
                yield return null;
            }
            AssetBundleRequest req = asset.bundle.LoadAssetAsync("Assets/Resources/Camera/FreeLockGameCamera.prefab");
            while (req.isDone == false)
            {
                yield return null;
            }
            camera = GameObject.Instantiate(req.asset) as GameObject;
        }
        else
        {
            camera = GameObject.Instantiate(Resources.Load("Camera/FreeLockGameCamera")) as GameObject;
        }

        

        FreeLockGameCamera freelockgamecamera = camera.GetComponent<FreeLockGameCamera>();
        
        freelockgamecamera.cinemaFreeLook.Follow = ObjectManager.instance.playerData.objectData.animator.gameObject.transform;
        // A pending teleport index overrides the map's camera angles and the player's facing with
        // the matching map_teleport row. The index is reset to 0 even when no row matches, so it
        // applies to one load only. Without it, the player faces the stored rotation.
        if (ObjectManager.instance.tempTeleportIndex > 0)
        {
            LantaRex.XML_GameData_Table gamedataTable = TableManager.instance.GetTable<LantaRex.XML_GameData_Table>() as LantaRex.XML_GameData_Table;
            LantaRex.XML_GameData_map_teleport tempData = gamedataTable.tabledata[0].map_teleport[0].tel.Find(s => s.index == ObjectManager.instance.tempTeleportIndex);
            if (tempData != null)
            {
                cameraRot.x = tempData.cameraX;
                cameraRot.y = tempData.cameraY;
                player.objectData.orgPos.setAngle(tempData.dir);
                player.objectData.animator.gameObject.transform.localRotation = Quaternion.Euler(0, tempData.dir, 0);
            }
            ObjectManager.instance.tempTeleportIndex = 0;
        }
        else
        {
            player.objectData.animator.gameObject.transform.localRotation = player.objectData.orgPos.rot;
        }
        freelockgamecamera.cinemaFreeLook.m_XAxis.Value = cameraRot.x;
        freelockgamecamera.cinemaFreeLook.m_YAxis.Value = cameraRot.y;

        // The look target is searched under the first child of the player's animator object, with
        // Camera_Look as the fallback when TopSocket is not found.
        Transform lookat = CommonUtil.FindChild(ObjectManager.instance.playerData.objectData.animator.gameObject.transform.GetChild(0), "TopSocket");
        if (lookat != null)
        {
            freelockgamecamera.cinemaFreeLook.LookAt = lookat;
        }
        else
        {
            lookat = CommonUtil.FindChild(ObjectManager.instance.playerData.objectData.animator.gameObject.transform.GetChild(0), "Camera_Look");
            freelockgamecamera.cinemaFreeLook.LookAt = lookat;
        }

        spanTime = new TimeSpan(DateTime.Now.Ticks - loadingTime);
        Debug.Log("Camera LoadingTime = " + spanTime.TotalSeconds);
        loadingTime = DateTime.Now.Ticks;


        if (_currentState != E_MAINLOGIC_STATE.E_STATE_TUTORIALMODE)
        {
            SoundManager.instance.PlaySound_BGM(-1);
        }
        else
        {
            SoundManager.instance.PlaySound_BGM(2004);
        }


        // Runs on the first load after login or restart. The character light and both UI roots are
        // created once and marked DontDestroyOnLoad, so later single-mode scene loads keep them,
        // and then options are initialized. The light reuses the vb_main.dat asset info, and asset
        // is then switched to vb_ui.dat for the UI prefabs.
        if (firstLoadingRes)
        {
            firstLoadingRes = false;
            GameObject light = null;
            if (asset != null)
            {
                while (asset.bundle == null)
                {
                    yield return null;
                }
                AssetBundleRequest req = asset.bundle.LoadAssetAsync("Assets/Resources/Light/CharLight.prefab");
                while (req.isDone == false)
                {
                    yield return null;
                }
                light = GameObject.Instantiate(req.asset) as GameObject;
            }
            else
            {
                //CharLight
                light = GameObject.Instantiate(Resources.Load("Light/CharLight")) as GameObject;
            }
            DontDestroyOnLoad(light);
            asset = AssetBundleManager.instance.OpenAsssetBundle("vb_ui.dat");
            if (asset != null)
            {
                while (asset.bundle == null)
                {
                    yield return null;
                }
                AssetBundleRequest req = asset.bundle.LoadAssetAsync("Assets/Resources/UI/Main/00_UIGame_Main3.prefab");
                while (req.isDone == false)
                {
                    yield return null;
                }
                uiObject = GameObject.Instantiate(req.asset) as GameObject;
                DontDestroyOnLoad(uiObject);

                req = asset.bundle.LoadAssetAsync("Assets/Resources/UI/Main/00_UIGame_Menu.prefab");
                while (req.isDone == false)
                {
                    yield return null;
                }
                goMainMenu = GameObject.Instantiate(req.asset) as GameObject;
                DontDestroyOnLoad(goMainMenu);
            }
            else
            {
                uiObject = GameObject.Instantiate(Resources.Load("UI/Main/00_UIGame_Main3")) as GameObject;
                DontDestroyOnLoad(uiObject);
                goMainMenu = GameObject.Instantiate(Resources.Load("UI/Main/00_UIGame_Menu")) as GameObject;
                DontDestroyOnLoad(goMainMenu);
            }
            OptionManager.instance.InitOption();
        }


        spanTime = new TimeSpan(DateTime.Now.Ticks - loadingTime);
        Debug.Log("UI LoadingTime = " + spanTime.TotalSeconds);
        loadingTime = DateTime.Now.Ticks;

        // 맵을 읽었는지 보고하기
        CommonUtil.SendMSG("OnRecvMapInfo");

        // A running player task is cleared on maps that are neither town nor outdoor; quests are
        // reset on every load.
        if (mapType != "town" && mapType != "outdoor")
        {
            QuestManager.instance.runningPlayerTask = null;
        }

        QuestManager.instance.resetQuest();

        if (UIGame.instance != null && !UIGame.instance.gameObject.activeSelf)
        {
            UIGame.instance.gameObject.SetActive(true);
        }
        if (UIGameMenu.instance != null)
        {
            UIGameMenu.instance.LoadingComPleteOpenUi();
        }
        

        // Teleport path: the player is snapped to the ground under its current position, and the
        // teleport packet reports height times 100 and the channel. The flag is cleared before
        // further setup, so it applies once.
        if (_isTeleport)
        {
            RaycastHit hitObj;
            if (Physics.Raycast(new Ray() { direction = Vector3.down, origin = new Vector3(ObjectManager.instance.playerData.objectData.animator.transform.position.x, 1000, ObjectManager.instance.playerData.objectData.animator.transform.position.z) }, out hitObj, 2000, LayerMask.GetMask("BackGround")))
            {
                ObjectManager.instance.playerData.objectData.animator.MovePos(hitObj.point);
            }

            Network_Send.Instance.C2G_Teleport_Packet(1, (int)(ObjectManager.instance.playerData.objectData.orgPos.pos.y * 100), ObjectManager.instance.playerData.channel);
            _isTeleport = false;
            ObjectManager.instance.playerData.objectData.animator.networkObjectPC.isPause = false;
            if (UIWorldMap.instance != null)
            {
                UIWorldMap.instance.ClickMap(ObjectManager.instance.playerData.nMapID.ToString());
            }

            // Non-instance maps end any single dungeon UI; instance maps reset cooldowns instead.
            // isInstancePlay records which case applied.
            if (mapType != "instance")
            {
                UIGame.instance.SingleDungeonEnd();
                ObjectManager.instance.isInstancePlay = false;
            }
            else
            {
                ObjectManager.instance.playerData.InitCoolTime();
                ObjectManager.instance.isInstancePlay = true;
            }

            if (ObjectManager.instance.playerObject != null)
            {
                // After a revival teleport, the server state decides when online: bit 0 clear
                // adopts serverState with full HP and MP, and bit 0 set sends a revival request.
                // In single mode, bit 0 is cleared locally in GState and waitState and HP and MP
                // are refilled. Without a revival, state, HP and MP are restored from the
                // server-side values.
                if (ObjectManager.instance.playerData.isTelRevival)
                {
                    if (Network_Send.Instance.singleMode == false)            //싱글모드에서는 서버에 부활요청을 보내지 않는다...
                    {
                        if ((ObjectManager.instance.playerData.objectData.serverState & 1L) == 0) //로딩 후에 서버상태가 살아있
                        {
                            ObjectManager.instance.playerData.objectData.GState = ObjectManager.instance.playerData.objectData.serverState;
                            ObjectManager.instance.playerObject.status.cur_hp = ObjectManager.instance.playerObject.status.max_hp;
                            ObjectManager.instance.playerObject.status.cur_mp = ObjectManager.instance.playerObject.status.max_mp;

                        }
                        else  //서버상태가 죽음
                        {
                            Network_Send.Instance.C2G_Etcp_Revival(1);
                        }
                    }
                    else
                    {
                        ObjectManager.instance.playerObject.GState &= ~1L;
                        ObjectManager.instance.playerObject.waitState &= ~1L;
                        ObjectManager.instance.playerObject.status.cur_hp = ObjectManager.instance.playerObject.status.max_hp;
                        ObjectManager.instance.playerObject.status.cur_mp = ObjectManager.instance.playerObject.status.max_mp;
                    }

                    ObjectManager.instance.playerData.isTelRevival = false;
                }
                else  //서버상태로 되돌린다.
                {
                    ObjectManager.instance.playerObject.GState = ObjectManager.instance.playerObject.serverState;
                    ObjectManager.instance.playerObject.status.cur_hp = ObjectManager.instance.playerObject.status.real_hp;
                    ObjectManager.instance.playerObject.status.cur_mp = ObjectManager.instance.playerObject.status.real_mp;
                }
            }
            if (ObjectManager.instance.playerObject != null)
            {
                if (ObjectManager.instance.playerObject.animator !=  null)
                {
                    ObjectManager.instance.playerObject.animator.isUsePad = true;
                }
            }
        }

        // cutSceneName defaults to the plain scene name and is replaced by the bundle path when
        // one matches; that same value is unloaded later, once the cut scene director stops.
        string cutSceneName = "Opening_village_Cut";
        // Only for a character that was just created: the opening cut scene is loaded additively,
        // and the game UI and object UI camera are hidden until it ends.
        if (_isFirstConnectGame)
        {
            assetScene = AssetBundleManager.instance.OpenAsssetBundle("vb_scene_village_cut_scene.unity3d");
            if (assetScene != null)
            {
                while (assetScene.bundle == null)
                {
                    yield return null;
                }
                string[] arrBundleNames = assetScene.bundle.GetAllScenePaths();
                for (int i = 0; i < arrBundleNames.Length; i++)
                {
                    if (arrBundleNames[i].ToLower().Contains("opening_village_cut"))
                    {
                        cutSceneName = arrBundleNames[i];
                        yield return StartCoroutine(LoadSceneAsync(cutSceneName, true));
                        break;
                    }
                }
            }
            else
            {
                yield return StartCoroutine(LoadSceneAsync("Opening_village_Cut", true));
            }
            if (UIGame.instance != null)
            {
                UIGame.instance.gameObject.SetActive(false);
            }
            if(CameraController.instance != null)
            {
                CameraController.instance.objectUICamera.gameObject.SetActive(false);
            }
        }

        // Fades out, hides the loading page and waits until its root is inactive, then fades in.
        // Effect sound is unmuted only in the PostEffectCamera branch, the same condition under
        // which it was muted.
        if (PostEffectCamera.instance != null)
        {
            _FadeOutComplete = false;
            PostEffectCamera.instance.FadeOut(1f, FadeOutComplete);
            while(_FadeOutComplete == false)
            {
                yield return null;
            }
        }
 
        loadingProgress = null;
        UILoadingPage.instance.isShow = false;
        while (UILoadingPage.instance.root.activeSelf)
        {
            yield return null;
        }

        if (PostEffectCamera.instance != null)
        {
            _FadeInComplete = false;
            PostEffectCamera.instance.FadeIn(1f, FadeInComplete);
            while (_FadeInComplete == false)
            {
                yield return null;
            }
            SoundManager.instance.isMuteEffectSound = false;

            // Every AudioSource found that has a clip and is not playing is started once the
            // fade-in finishes.
            AudioSource[] targetComponents = (AudioSource[])GameObject.FindObjectsOfType(typeof(AudioSource));
            for (int ch = 0; ch < targetComponents.Length; ch++)
            {
                if (targetComponents[ch].clip != null && targetComponents[ch].isPlaying == false)
                {
                    targetComponents[ch].Play();
                }
            }

        }

        if (Network_Send.Instance.singleMode && SingleGameManager.instance != null)
        {
            SingleGameManager.instance.isStart = true;
        }

        if (_currentState == E_MAINLOGIC_STATE.E_STATE_TUTORIALMODE)
        {
            TutorialManager.instance.Play();
        }

        spanTime = new TimeSpan(DateTime.Now.Ticks - loadingTime);
        Debug.Log("Other LoadingTime = " + spanTime.TotalSeconds);
        loadingTime = DateTime.Now.Ticks;

        QuestManager.instance.moveMap(ObjectManager.instance.playerData.nMapID);
        UIGame.instance.LoadMapLabel(null);


        // Waits while the opening director is playing, then restores the UI and camera and unloads
        // the cut scene. If the object or director is missing, the UI hidden by the earlier step
        // is not shown again here.
        if (_isFirstConnectGame)
        {
            GameObject cutSceneObj = GameObject.Find("Opening_village_ALL");
            if (cutSceneObj != null)
            {
                PlayableDirector director = cutSceneObj.GetComponent<PlayableDirector>();
                if (director != null)
                {
                    while (director.state == PlayState.Playing)
                    {
                        yield return null;
                    }
                    if (UIGame.instance != null)
                    {
                        UIGame.instance.gameObject.SetActive(true);
                    }
                    if (CameraController.instance != null)
                    {
                        CameraController.instance.objectUICamera.gameObject.SetActive(true);
                    }
                    UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(cutSceneName);
                }
            }

            NetworkManager.instance.isPause = false;
            _isFirstConnectGame = false;
        }

        // Runs on the first entry after login or restart, and after a reload requested by
        // ReConnectRoutine: the start packet is sent with the network unpaused, and the coroutine
        // waits until isStartPacketRecv becomes true.
        if (firstConnect || isReLoading)
        {
            isStartPacketRecv = false;
            Network_Send.Instance.C2G_Start_Packet();
            NetworkManager.instance.isPause = false;

            while (isStartPacketRecv == false)
            {
                yield return null;
            }

            if (firstConnect && UIGame.instance != null)
            {
                if (ObjectManager.instance.playerData.objectData.status.level >= 10)
                {
                    // Badges depend on remaining entries, default count minus times entered: with
                    // a day dungeon default of 3 and 1 entry, 3 - 1 = 2 is above 0, so TRAINING is
                    // marked. Levels 10, 15 and 40 gate the training, challenge and battle groups.
                    if (gameData.day_dungeon_defalut_count - ObjectManager.instance.playerData.objectData.status.day_dungeon_entrance_times > 0
                        || gameData.gold_dungeon_defalut_count - ObjectManager.instance.playerData.objectData.status.gold_dungeon_entrance_times > 0
                        || gameData.exp_dungeon_defalut_count - ObjectManager.instance.playerData.objectData.status.exp_dungeon_entrance_times > 0
                        || gameData.equip_dungeon_defalut_count - ObjectManager.instance.playerData.objectData.status.equip_dungeon_entrance_times > 0)
                    {
                        UIGame.instance.UIMenuNewInfo(UIGameMenu.UI_TYPE.TRAINING, true);
                    }
                }
                if (ObjectManager.instance.playerData.objectData.status.level >= 15)
                {
                    if (gameData.infinitytower_dungeon_count - ObjectManager.instance.playerData.objectData.status.infinity_tower_dungeon_entrance_times > 0
                        || gameData.infinity_honor_dungeon_count - ObjectManager.instance.playerData.objectData.status.infinity_honor_dungeon_entrance_times > 0
                        || gameData.elite_dungeon_count - ObjectManager.instance.playerData.objectData.status.elite_dungeon_entrance_times > 0
                        || gameData.shadow_dungeon_count - ObjectManager.instance.playerData.objectData.status.shadow_dungeon_entrance_times > 0)
                    {
                        UIGame.instance.UIMenuNewInfo(UIGameMenu.UI_TYPE.CHALLENGE, true);
                    }
                }
                if (ObjectManager.instance.playerData.objectData.status.level >= 40)
                {
                    if (gameData.pvp_dungeon_count - ObjectManager.instance.playerData.objectData.status.pvp_dungeon_entrance_times > 0)
                    {
                        UIGame.instance.UIMenuNewInfo(UIGameMenu.UI_TYPE.BATTLE, true);
                    }
                }
                //스킬 포인트 남을 시 스킬포인트 넘버링
                UIGame.instance.SkillCheck(false);
                UIGame.instance.LoadMapLabel(null);
            }
            firstConnect = false;

            if (isReLoading)
            {
                isReLoading = false;
            }
            // The ping loop starts only after the start reply, and StartClientPingCheck restarts
            // it if it was already running.
            StartClientPingCheck();
        }

        if(UIGamePad.instance != null) {
            UIGamePad.instance.ReleasePad();
        }

        // The network and the player's network object are unpaused on every path, since
        // LoadSceneAsync paused the network.
        ObjectManager.instance.playerData.objectData.animator.networkObjectPC.isPause = false;
        NetworkManager.instance.isPause = false;

        // checkKickPlayer false makes Update resync timer on its first checked frame, so time
        // spent loading does not count as drift.
        checkKickPlayer = false;
        checkStart = true;
        yield break;
    }

    /// <summary>
    /// Builds a local game without the map table. It sets single mode, shows UILoading, loads a
    /// fixed scene by name and places the player at setPos(150, 0, 0). It then builds the player
    /// object from the class and race prefab, creates a light and the UI roots from Resources, and
    /// preloads the player's effects.
    /// </summary>
    IEnumerator RunSingleGame() {
        PlayerData player = ObjectManager.instance.playerData;
        Network_Send.Instance.singleMode = true;

        UILoading.instance.ShowPage(true);
        yield return null;

        yield return StartCoroutine(LoadSceneAsync("bg_lab_1-2"));

        player.objectData.orgPos.setPos(150, 0, 0);
        string prefabPath = string.Empty;
        LantaRex.XML_Char_Table charTable = TableManager.instance.GetTable<LantaRex.XML_Char_Table>() as LantaRex.XML_Char_Table;
        for (int i = 0; i < charTable.character.Count; ++i)
        {
            if (charTable.character[i].class_type == player.charType.byClass && charTable.character[i].race == player.charType.byRace)
            {
                prefabPath = charTable.character[i].path;
                break;
            }
        }

        if (!string.IsNullOrEmpty(prefabPath))
        {
            ObjectData obj = ObjectManager.instance.GetObject(player.nOID);

            if (obj != null)
            {
                obj.MakeGameObject(prefabPath);
            }
            while (obj.isLoadingComplete == false)
            {
                yield return null;
            }
        }

        GameObject light = GameObject.Instantiate(Resources.Load("Light/CharLight")) as GameObject;
        InitUIResources();

        // Player의 패시브 효과들을 등록해줌
        MonoSingleton<EffectPool>.instance.PreLoadPlayerDataEffect(player.objectData);
    }
    /// <summary>
    /// Creates both UI roots from Resources, without the bundle path used in RunMainGame, and marks
    /// them DontDestroyOnLoad.
    /// </summary>
    void InitUIResources()
    {
        uiObject = GameObject.Instantiate(Resources.Load("UI/Main/00_UIGame_Main3")) as GameObject;
        DontDestroyOnLoad(uiObject);

        goMainMenu = GameObject.Instantiate(Resources.Load("UI/Main/00_UIGame_Menu")) as GameObject;
        DontDestroyOnLoad(goMainMenu);
    }

    /// <summary>
    /// Lobby flow: a successful connection triggers the lobby login request, whose L2C_R_ENTERLOBBY
    /// reply calls callback_LoginLobby, which notifies the server select UI when it exists.
    /// </summary>
    void callback_ConnectLobby()
    {
        SendLobbyLogin();
        Debug.Log("Connect Lobby Server!!");
    }
    void callback_LoginLobby()
    {
        Debug.Log("Login Lobby Server!!");
        if (UIServerSelect.instance != null)
        {
            UIServerSelect.instance.SuccessConnect();
        }
    }

    /// <summary>
    /// After the game server connection, C2G_LOGIN_EX is sent, and the G2C_MYPCINFO reply leads to
    /// callback_G2C_CharacterList.
    /// </summary>
    void callback_ConnectGame()
    {
        NetworkManager.instance.SendProtocol(C2G_PROTOCOL.C2G_LOGIN_EX, false, callback_G2C_CharacterList, G2C_PROTOCOL.G2C_MYPCINFO);
        Debug.Log("Connect Game Server!!");
    }

    /// <summary>
    /// Sets CHARSELECT, which starts RunCharSelect, and separately starts LoadCharSelect by name;
    /// LoadCharSelect still runs when the state was already CHARSELECT and is not tracked in
    /// _curCoroutine.
    /// </summary>
    void callback_G2C_CharacterList()
    {
        currentState = E_MAINLOGIC_STATE.E_STATE_CHARSELECT;
        StartCoroutine("LoadCharSelect");
    }

    /// <summary>
    /// Restart reply: the first-entry flags are raised, and the persistent UI roots and character
    /// light are destroyed so RunMainGame rebuilds them on the next entry. Quest, guide, shop and
    /// chat data are cleared before returning to character select.
    /// </summary>
    void callback_G2C_ReCharacterList()
    {
        firstConnect = true;
        firstLoadingRes = true;
        if(QuestManager.instance != null)
        {
            QuestManager.instance.RemoveAll();
        }
        
        GameObject.Destroy(UIGame.instance.gameObject);
        GameObject.Destroy(UIGameMenu.instance.gameObject);
        GameObject.Destroy(CharLightMgr.instance.gameObject);
        if(ObjectManager.instance != null)
        {
            ObjectManager.instance.SystemGuideList.Clear();
        }
        if (ShopManager.instance != null)
        {
            ShopManager.instance.ShopItemList.Clear();
        }
        if(ChatManager.instance != null)
        {
            ChatManager.instance.Clear();
        }
        currentState = E_MAINLOGIC_STATE.E_STATE_CHARSELECT;
        StartCoroutine("LoadCharSelect");
    }

    /// <summary>
    /// Waits for the character select bundle and loads the scene by full path when OpenAsssetBundle
    /// returns info; otherwise it loads the scene by name.
    /// </summary>
    IEnumerator LoadCharSelect()
    {
        AssetBundleManager.AssetInfo asset = AssetBundleManager.instance.OpenAsssetBundle("vb_scene_charselect.unity3d");
        if (asset != null)
        {
            while (asset.bundle == null)
            {
                yield return null;
            }
            SceneManager.LoadScene("Assets/Scenes/CharSelect_New2");
        }
        else
        {
            SceneManager.LoadScene("CharSelect_New2");
        }
        Debug.Log("Recv Char List");

        yield break;
    }

    /// <summary>
    /// Selects the created character by matching createNickName against szName among the account's
    /// players and stores its PID. It marks the first entry so RunMainGame plays the opening cut
    /// scene, logs the creation and sends the game enter request. The nickname is cleared only when
    /// no player matches.
    /// </summary>
    void callback_G2C_NewCharacter()
    {
        Debug.Log("callback_G2C_NewCharacter");
        List<PlayerData> playerList = ObjectManager.instance.GetAllMyPlayer();
        for (int i = 0; i < playerList.Count; i++)
        {
            if (AccountManager.instance.createNickName == playerList[i].szName)
            {
                ObjectManager.instance.playerData = playerList[i];
                ObjectManager.instance.playerUID = playerList[i].nPID;
                
                _isFirstConnectGame = true;
                isFirstConnect = true;

                SingularSDK.Event("CharCreate","TIME",instance.systemTime.ToString("yyyy/MM/dd HH:mm:ss"), "PID", playerList[i].nPID, "NICKNAME", playerList[i].szName);
                instance.SendGameEnter();

                return;
            }
        }
        AccountManager.instance.createNickName = string.Empty;
    }

    /// <summary>
    /// LOADPC reply: entering MAINGAME starts RunMainGame, unless the state is already MAINGAME, in
    /// which case nothing restarts.
    /// </summary>
    void callback_EnterGame()
    {
        Debug.Log("Recv Enter GameMap");
        currentState = E_MAINLOGIC_STATE.E_STATE_MAINGAME;
    }

    void callback_G2C_DeleteCharacter()
    {
        Debug.Log("Recv Delete Char");
        if (UICharacterSelect.instance != null)
        {
            UICharacterSelect.instance.SetCharacterList();
        }
    }

    /// <summary>
    /// Each Send method passes NetworkManager the request, the callback to run and the response
    /// protocol it waits for; the connect methods pass only the callback for the connection.
    /// </summary>
    public void SendLobbyConnect() {
        NetworkManager.instance.Connect(NetworkManager.E_CONNECT.E_CONNECT_LOBBY, callback_ConnectLobby);
    }

    public void SendLobbyLogin()
    {
        NetworkManager.instance.SendProtocol(C2G_PROTOCOL.C2L_ENTERLOBBY, false, callback_LoginLobby, G2C_PROTOCOL.L2C_R_ENTERLOBBY);
    }

    public void SendGameLogin()
    {
        NetworkManager.instance.Connect(NetworkManager.E_CONNECT.E_CONNECT_GAMESERVER, callback_ConnectGame);
    }

    public void SendNewChar() {
        NetworkManager.instance.SendProtocol(C2G_PROTOCOL.C2G_NEWPC, false, callback_G2C_NewCharacter, G2C_PROTOCOL.G2C_MYPCINFO);
    }

    public void SendGameEnter() {
        NetworkManager.instance.SendProtocol(C2G_PROTOCOL.C2G_LOADPC, false, callback_EnterGame, G2C_PROTOCOL.G2C_R_LOAD);
    }
    
    /// <summary>
    /// Stops the UpdateClientCount coroutine on ConnectRewardData by name and keeps the current
    /// name and battle point before asking to restart; the G2C_MYPCINFO reply runs
    /// callback_G2C_ReCharacterList.
    /// </summary>
    public void SendReStart()
    {
        ConnectRewardData.instance.StopCoroutine("UpdateClientCount");
        restartCharName = ObjectManager.instance.playerData.szName;
        restartCombatPoint = CommonUtil.GetPlayerBattlePoint();

        NetworkManager.instance.SendProtocol(C2G_PROTOCOL.C2G_RESTART, false, callback_G2C_ReCharacterList, G2C_PROTOCOL.G2C_MYPCINFO);
    }

    /// <summary>
    /// The delete request and its event are sent only when the PID belongs to a known player.
    /// </summary>
    public void SendDeleteChar(Int32 pID)
    {
        PlayerData playerData = ObjectManager.instance.GetPlayer(pID);
        if (playerData != null)
        {
            SingularSDK.Event("CharDelete", "TIME", instance.systemTime.ToString("yyyy/MM/dd HH:mm:ss"), "PID", pID, "NICKNAME", playerData.szName);
            NetworkManager.instance.CharDelete(pID, callback_G2C_DeleteCharacter, G2C_PROTOCOL.G2C_MYPCINFO);
        }
    }

#region Load Unity Scene
    /// <summary>
    /// Pauses network processing, then loads a scene in single or additive mode, polling until it
    /// is done. It does not unpause; the caller's later steps do that.
    /// </summary>
    IEnumerator LoadSceneAsync(string path, bool add = false)
    {
        NetworkManager.instance.isPause = true;
        if (add == false)
        {
            loadingProgress = SceneManager.LoadSceneAsync(path, LoadSceneMode.Single);
        }
        else
        {
            loadingProgress = SceneManager.LoadSceneAsync(path, LoadSceneMode.Additive);
        }
        
		while (!loadingProgress.isDone) {
			yield return null;
		}
		loadingProgress.allowSceneActivation = true;
    }
#endregion

    private void RecvLoadingDonePlayer()
    {

    }

    /// <summary>
    /// Character options are kept in PlayerPrefs under keys built from the character name: skill
    /// slot 2 of a character named Ari is USE_SKILL_Ari2. Six skill slots and one guardian cooldown
    /// are saved, and the save methods return early when there is no player.
    /// </summary>
    static public void SaveUsedSkill()
    {
        if (ObjectManager.instance.playerData == null) return;
        PlayerData tempPlayer = ObjectManager.instance.playerData;
        string key = string.Empty;
        for (int i = 0; i < 6; ++i)
        {
            key = "USE_SKILL_" + tempPlayer.szName + i;
            PlayerPrefs.SetInt(key, ObjectManager.instance.playerData.UseSkillList[i]);
        }
        key = "GuardianGlobalCoolTime_" + tempPlayer.szName;
        PlayerPrefs.SetFloat(key, tempPlayer.currGuardianGlobalCoolTime);
    }
    /// <summary>
    /// Reads the six slots and the cooldown back; missing keys read as 0.
    /// </summary>
    static public void LoadUsedSkill()
    {
        PlayerData tempPlayer = ObjectManager.instance.playerData;
        int val = 0;
        string key = string.Empty;
        for (int i = 0; i < 6; ++i)
        {
            key = "USE_SKILL_" + tempPlayer.szName + i;
            val = PlayerPrefs.GetInt(key, 0);
            ObjectManager.instance.playerData.UseSkillList[i] = val;
        }

        key = "GuardianGlobalCoolTime_" + tempPlayer.szName;
        tempPlayer.currGuardianGlobalCoolTime = PlayerPrefs.GetFloat(key, 0);
    }

    /// <summary>
    /// Saves three guardian slots and the auto-summon flag as 1 or 0, and refreshes the pad's
    /// guardian slots when the pad exists.
    /// </summary>
    static public void SaveUsedGuardian()
    {
        if (ObjectManager.instance.playerData == null) return;
        PlayerData tempPlayer = ObjectManager.instance.playerData;
        string key = tempPlayer.szName + "_guardianSlot_";
        for (int i = 0; i < 3; ++i)
        {
            PlayerPrefs.SetInt(key + i, ObjectManager.instance.playerData.UseGuardianList[i]);
        }

        if(UIGamePad.instance != null)
        {
            UIGamePad.instance.RefreshGuardianSlot();
        }

        key = tempPlayer.szName + "_guardianAuto";
        if(tempPlayer.guardian_autoSummonCheck)
        {
            PlayerPrefs.SetInt(key, 1);
        }
        else
        {
            PlayerPrefs.SetInt(key, 0);
        }

    }
    static public void SaveCounterAttack()
    {
        if (ObjectManager.instance.playerData == null) return;
        PlayerData tempPlayer = ObjectManager.instance.playerData;
        string key = tempPlayer.szName + "_counterAttack";
        PlayerPrefs.SetInt(key, ObjectManager.instance.playerData.CounterAttack);

        key = tempPlayer.szName + "_AutoPkOption";
        PlayerPrefs.SetInt(key, ObjectManager.instance.playerData.AutoPkOption);
    }

    /// <summary>
    /// Stored ints are cast to byte, so values outside 0 to 255 wrap; missing keys read as 0.
    /// </summary>
    static public void LoadCounterAttack()
    {
        if (ObjectManager.instance.playerData == null) return;
        PlayerData tempPlayer = ObjectManager.instance.playerData;
        string key = tempPlayer.szName + "_counterAttack";
        ObjectManager.instance.playerData.CounterAttack = (byte)PlayerPrefs.GetInt(key, 0);

        key = tempPlayer.szName + "_AutoPkOption";
        ObjectManager.instance.playerData.AutoPkOption = (byte)PlayerPrefs.GetInt(key, 0);
    }

    static public void SaveShowTargetUI()
    {
        if (ObjectManager.instance.playerData == null) return;
        PlayerData tempPlayer = ObjectManager.instance.playerData;
        string key = tempPlayer.szName + "_showTargetUI";
        PlayerPrefs.SetInt(key, ObjectManager.instance.playerData.isShowTargetUI);
    }

    static public void LoadShowTargetUI()
    {
        if (ObjectManager.instance.playerData == null) return;
        PlayerData tempPlayer = ObjectManager.instance.playerData;
        string key = tempPlayer.szName + "_showTargetUI";
        ObjectManager.instance.playerData.isShowTargetUI = (byte)PlayerPrefs.GetInt(key, 0);
    }

    /// <summary>
    /// Loads the three guardian slots, refreshes the pad, and turns auto-summon on only when the
    /// stored value is exactly 1.
    /// </summary>
    static public void LoadUsedGuardian()
    {
        PlayerData tempPlayer = ObjectManager.instance.playerData;
        if (tempPlayer == null) return;
        int val = 0;
        string key = tempPlayer.szName + "_guardianSlot_";
        for (int i = 0; i < 3; ++i)
        {
            val = PlayerPrefs.GetInt(key + i, 0);
            ObjectManager.instance.playerData.UseGuardianList[i] = val;
        }

        if (UIGamePad.instance != null)
        {
            UIGamePad.instance.RefreshGuardianSlot();
        }

        key = ObjectManager.instance.playerData.szName + "_guardianAuto";
        if (PlayerPrefs.GetInt(key, 0) == 1)
        {
            tempPlayer.guardian_autoSummonCheck = true;
        }
        else
        {
            tempPlayer.guardian_autoSummonCheck = false;
        }
    }

    /// <summary>
    /// The default potion is the table index for the first HP or MP potion key, or 0 if that key is
    /// absent, and a stored PlayerPrefs value for the character replaces it. With no saved key and
    /// a table index of 501, the active HP potion becomes 501.
    /// </summary>
    public void LoadUsedPotion()
    {
        LantaRex.XML_StringToIndex_Table table = TableManager.instance.GetTable<LantaRex.XML_StringToIndex_Table>() as LantaRex.XML_StringToIndex_Table;
        int dInfoIndex = 0;
        table.indexList.TryGetValue("Key_Instant_HpPotion_01", out dInfoIndex);

        string key = "USE_HP_POTION_TYPE_" + ObjectManager.instance.playerData.szName;
        int val = PlayerPrefs.GetInt(key, dInfoIndex);
        ObjectManager.instance.playerData.ActiveHPPotionItem = val;

        dInfoIndex = 0;
        table.indexList.TryGetValue("Key_Instant_MpPotion_01", out dInfoIndex);
        key = "USE_MP_POTION_TYPE_" + ObjectManager.instance.playerData.szName;
        val = PlayerPrefs.GetInt(key, dInfoIndex);
        ObjectManager.instance.playerData.ActiveMPPotionItem = val;
    }

    /// <summary>
    /// Device local time shifted by TimeGap seconds; a TimeGap of -30 returns a time 30 seconds
    /// earlier than DateTime.Now.
    /// </summary>
    public DateTime GetServerDateTime()
    {
        DateTime curTime = DateTime.Now;
        curTime = curTime.AddSeconds(TimeGap);
        return curTime;
    }

    /// <summary>
    /// Each pass raises the counter through the setter, waits while the network is paused, sends
    /// C2G_Ping with the count and sleeps one real second. From the reset value 1 it sends counts 2
    /// through 9, unless the counter is lowered in between. The pass that reaches 10 ends the loop:
    /// in game it shows the reconnect box, which is destroyed at once when there is no menu root,
    /// and in character select it opens the forced warning.
    /// </summary>
    IEnumerator ClientPingCheck()
    {
        while(true)
        {
            clientPingCount++;
            if (_clientPingCount >= 10)
            {
                if (UI_CharSelectScene.instance == null)
                {
                    if (UIReconnectBox.instance == null)
                    {
                        Debug.Log("재접시켜야함");
                        GameObject obj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIReconnectBox") as GameObject;
                        obj = GameObject.Instantiate<GameObject>(obj);
                        if (UIGameMenu.instance != null)
                        {
                            obj.transform.parent = UIGameMenu.instance.goMenuRoot.transform;
                            CommonUtil.InitTransform(obj.transform);
                        }
                        else
                        {
                            Destroy(obj);
                        }
                    }
                    
                }
                else
                {
                    OpenForcedWarnning(UIForcedWarnning.FORCED_TYPE.CHARSELECTDISCONNECT);
                    yield break;
                }
                break;
            }

            while (NetworkManager.instance.isPause)
            {
                yield return null;
            }
                
            Network_Send.Instance.C2G_Ping(clientPingCount);
            
            yield return new WaitForSecondsRealtime(1f);
        }
        yield break;
    }

    /// <summary>
    /// The handle shows whether a loop was started; stopping uses the coroutine name, which Unity
    /// supports for coroutines started by name, as this one is.
    /// </summary>
    public Coroutine ClientPingCheckRoutine = null;
    public void StartClientPingCheck()
    {
        clientPingCount = 0;
        if (ClientPingCheckRoutine != null)
        {
            StopCoroutine("ClientPingCheck");
        }
        ClientPingCheckRoutine = StartCoroutine("ClientPingCheck");
    }
    public void StopClientPingCheck()
    {
        StopCoroutine("ClientPingCheck");
    }



    public Coroutine currReconnectRoutine = null;
    /// <summary>
    /// Starts the reconnect chain with ServerCheck, which replaces currReconnectRoutine with
    /// ReConnectRoutine when its checks pass; any earlier chain held in the field is stopped first.
    /// </summary>
    public void StartReconnect()
    {
        if(currReconnectRoutine != null)
        {
            StopCoroutine(currReconnectRoutine);
        }
        currReconnectRoutine = StartCoroutine("ServerCheck");
    }

    /// <summary>
    /// After one real second, client-side data is cleared and four handshake steps run in order:
    /// lobby connect, lobby enter, game server connect and C2G_LOGIN_EX, each waiting for
    /// callback_ReconnectWait. The flag is cleared after each wait, so every step needs its own
    /// callback.
    /// </summary>
    IEnumerator ReConnectRoutine()
    {
        yield return new WaitForSecondsRealtime(1f);

        if(ClientAchievementManager.instance != null)
        {
            ClientAchievementManager.instance.DataClear();
        }

        if (QuestManager.instance != null)
        {
            QuestManager.instance.RemoveAll();
        }
        if (ObjectManager.instance != null)
        {
            ObjectManager.instance.SystemGuideList.Clear();
        }
        if (UIGame.instance != null)
        {
            UIGame.instance.SingleDungeonEnd();
        }
        if (ShopManager.instance != null)
        {
            ShopManager.instance.ShopItemList.Clear();
        }
        if (GameTalkUI.instance != null && GameTalkUI.instance.cinemaRoot != null)
            GameTalkUI.instance.cinemaRoot.SetActive(false);

        if(MonoSingleton<EffectPool>.instance != null)
        {
            MonoSingleton<EffectPool>.instance.ClearAll();
        }
        if (UIPartyHPManager.instance != null)
        {
            UIPartyHPManager.instance.ClearUI();
        }

        isReConnectWait = false;
        NetworkManager.instance.Connect(NetworkManager.E_CONNECT.E_CONNECT_LOBBY, callback_ReconnectWait);
        
        while (isReConnectWait == false)
        {
            yield return null;
        }
        isReConnectWait = false;

        NetworkManager.instance.SendProtocol(C2G_PROTOCOL.C2L_ENTERLOBBY, false, callback_ReconnectWait, G2C_PROTOCOL.L2C_R_ENTERLOBBY);

        while (isReConnectWait == false)
        {
            yield return null;
        }
        isReConnectWait = false;

        NetworkManager.instance.Connect(NetworkManager.E_CONNECT.E_CONNECT_GAMESERVER, callback_ReconnectWait);

        while (isReConnectWait == false)
        {
            yield return null;
        }
        isReConnectWait = false;

        NetworkManager.instance.SendProtocol(C2G_PROTOCOL.C2G_LOGIN_EX, false, callback_ReconnectWait, G2C_PROTOCOL.G2C_MYPCINFO);

        while (isReConnectWait == false)
        {
            yield return null;
        }

        //여기를 통과하고 나면 무조건 자신의 플레이어 정보를 동일하게 받고 들어와야함
        PlayerData tempPlayer = ObjectManager.instance.GetPlayer(ObjectManager.instance.playerUID);
        // The player is reselected by playerUID from the fresh data; if it is not found, the
        // previous playerData stays.
        if(tempPlayer != null)
        {
            ObjectManager.instance.playerData = tempPlayer;
        }
        

        // isReLoading is cleared before C2G_LOADPC. If it is still false after the reply, the
        // player, camera and start packet are redone in place. If something set it true meanwhile,
        // the game is reloaded through RunMainGame, which then sends the start packet.
        isReConnectWait = false;
        isReLoading = false;
        NetworkManager.instance.SendProtocol(C2G_PROTOCOL.C2G_LOADPC, false, callback_ReconnectWait, G2C_PROTOCOL.G2C_R_LOAD);

        while (isReConnectWait == false)
        {
            yield return null;
        }

        if (isReLoading == false)
        {
            PlayerData player = ObjectManager.instance.playerData;
            if (player == null)
            {
                currReconnectRoutine = null;
                yield break;
            }

            string prefabPath = string.Empty;
            LantaRex.XML_Char_Table charTable = TableManager.instance.GetTable<LantaRex.XML_Char_Table>() as LantaRex.XML_Char_Table;
            for (int i = 0; i < charTable.character.Count; ++i)
            {
                if (charTable.character[i].class_type == player.charType.byClass && charTable.character[i].race == player.charType.byRace)
                {
                    prefabPath = charTable.character[i].path;
                    break;
                }
            }

            if (!string.IsNullOrEmpty(prefabPath))
            {
                ObjectData obj = ObjectManager.instance.GetObject(player.nOID);

                //지형에 맞게 높이 조정
                Ray ray = new Ray();
                ray.direction = Vector3.down;
                ray.origin = new Vector3(obj.orgPos.pos.x, 1000, obj.orgPos.pos.z);
                RaycastHit hitObj;
                if (Physics.Raycast(ray, out hitObj, 2000, LayerMask.GetMask("BackGround")))
                {
                    obj.orgPos.setPos((int)(obj.orgPos.pos.x * 10), (int)(hitObj.point.y * 100), (int)(obj.orgPos.pos.z * 10));
                }

                if (obj != null)
                {
                    obj.MakeGameObject(prefabPath);
                }
                if (obj.gameObject != null)
                {
                    NetworkObjectPC pc = obj.gameObject.GetComponent<NetworkObjectPC>();
                    if (pc != null)
                    {
                        pc.Reset();
                    }
                }
                if (ObjectManager.instance.playerData.guardianObject == null && ObjectManager.instance.playerData.guardian_Index != 0)
                {
                    ObjectManager.instance.playerData.MakeGuardian();
                }
                while (obj.isLoadingComplete == false)
                {
                    yield return null;
                }
            }

            // Reuses the camera already in the scene through FreeLockGameCamera.instance instead
            // of creating one.
            FreeLockGameCamera.instance.cinemaFreeLook.Follow = ObjectManager.instance.playerData.objectData.animator.gameObject.transform;
            Transform lookat = CommonUtil.FindChild(ObjectManager.instance.playerData.objectData.animator.gameObject.transform.GetChild(0), "TopSocket");
            if (lookat != null)
            {
                FreeLockGameCamera.instance.cinemaFreeLook.LookAt = lookat;
            }
            else
            {
                lookat = CommonUtil.FindChild(ObjectManager.instance.playerData.objectData.animator.gameObject.transform.GetChild(0), "Camera_Look");
                FreeLockGameCamera.instance.cinemaFreeLook.LookAt = lookat;
            }

            ObjectManager.instance.RemoveObjectAll();
            Network_Send.Instance.C2G_Start_Packet();
            NetworkManager.instance.isPause = false;
            StartClientPingCheck();
        }
        else
        {
            // The same detour through NONE as in isTeleport, so RunMainGame restarts and, seeing
            // isReLoading, sends the start packet.
            currentState = E_MAINLOGIC_STATE.E_STATE_NONE;
            currentState = E_MAINLOGIC_STATE.E_STATE_MAINGAME;
        }
        if (UIReconnectBox.instance != null)
        {
            UIReconnectBox.instance.Close();
        }

        if (UIGame.instance != null && !UIGame.instance.gameObject.activeSelf)
        {
            UIGame.instance.gameObject.SetActive(true);
        }
        currReconnectRoutine = null;
        yield break;
    }

    /// <summary>
    /// ReConnectRoutine and ReServerSelect both poll this one flag, so a callback from either
    /// routine's request releases the wait in whichever routine is polling.
    /// </summary>
    bool isReConnectWait = false;
    /// <summary>
    /// Read by RunMainGame to send the start packet again and cleared there; ReConnectRoutine
    /// clears it before its load request.
    /// </summary>
    public bool isReLoading = false;
    void callback_ReconnectWait()
    {
        isReConnectWait = true;
    }
    /// <summary>
    /// Disconnects, stops the ping loop, raises the first-entry flags and clears data held by other
    /// managers. It destroys the persistent UI roots and light so RunMainGame rebuilds them, then
    /// enters SERVERSELECT, which runs RunServerSelect again.
    /// </summary>
    public void LogOut()
    {
        Connector.Instance.Disconnect();
        instance.StopClientPingCheck();
        firstConnect = true;
        firstLoadingRes = true;

        if (FireBaseManager.instance != null)
        {
            FireBaseManager.instance.LogOut();
        }
        if(ChatManager.instance != null)
        {
            ChatManager.instance.Clear();
        }
        if (ClientAchievementManager.instance != null)
        {
            ClientAchievementManager.instance.DataClear();
        }
        if (QuestManager.instance != null)
        {
            QuestManager.instance.RemoveAll();
        }
        if (ObjectManager.instance != null)
        {
            ObjectManager.instance.SystemGuideList.Clear();
        }
        if (UIGame.instance != null)
        {
            UIGame.instance.SingleDungeonEnd();
        }
        if (ShopManager.instance != null)
        {
            ShopManager.instance.ShopItemList.Clear();
        }
        if (GameTalkUI.instance != null && GameTalkUI.instance.cinemaRoot != null)
            GameTalkUI.instance.cinemaRoot.SetActive(false);

        if (MonoSingleton<EffectPool>.instance != null)
        {
            MonoSingleton<EffectPool>.instance.ClearAll();
        }
        if (UIPartyHPManager.instance != null)
        {
            UIPartyHPManager.instance.ClearUI();
        }

        GameObject.Destroy(UIGame.instance.gameObject);
        GameObject.Destroy(UIGameMenu.instance.gameObject);
        GameObject.Destroy(CharLightMgr.instance.gameObject);

        currentState = E_MAINLOGIC_STATE.E_STATE_SERVERSELECT;
    }

    /// <summary>
    /// Disconnects first, then picks a parent for the warning; later checks win, so server select
    /// beats character select, which beats the game menu. GetComponentInChildren&lt;Transform&gt;
    /// returns the object's own transform, because Unity checks the object itself first. With no
    /// parent, the app quits on Android, and on other platforms only the disconnect remains.
    /// </summary>
    public void OpenForcedWarnning(UIForcedWarnning.FORCED_TYPE type)
    {
        Connector.Instance.Disconnect();

        Transform trPar = null;
        
        if (UIGameMenu.instance != null)
        {
            trPar = UIGameMenu.instance.goMenuRoot.transform;
        }
        
        if (UI_CharSelectScene.instance != null)
        {
            trPar = UI_CharSelectScene.instance.gameObject.transform.parent;
        }
        if (UIServerSelect_mobile.instance != null)
        {
            trPar = UIServerSelect_mobile.instance.gameObject.GetComponentInChildren<Transform>();
        }

        if(trPar == null)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Application.Quit();
            }
            return;
        }

        GameObject obj;
        string PATH = "UI/Main/UIForcedWarnning";
        obj = MonoSingleton<ResourceManager>.instance.LoadUI(PATH) as GameObject;
        obj = GameObject.Instantiate<GameObject>(obj, Vector3.zero, Quaternion.identity);
        obj.transform.parent = trPar;
        CommonUtil.InitTransform(obj.transform);
        obj.GetComponent<UIForcedWarnning>().forced_type = type;
    }

    /// <summary>
    /// Fetches the server status JSON before reconnecting, and a network error skips every check.
    /// Otherwise, unless the fetched public address contains a fixed value, status 1 shows the
    /// maintenance box with its description and time window, and a version mismatch shows the
    /// version box. Both of those cases end the chain with the handle cleared.
    /// </summary>
    IEnumerator ServerCheck()
    {
        string protocolMsg = string.Format("http://status.game.example:8080/shop/servercheck");
        using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(protocolMsg))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError)
            {
                Debug.Log("[Error]Version Check Protocol:" + www.error);
            }
            else if (www.downloadHandler != null && !string.IsNullOrEmpty(www.downloadHandler.text))
            {
                Debug.Log(www.downloadHandler.text);
                PatchLuncher.ServerCheckResult data = LitJson.JsonMapper.ToObject<PatchLuncher.ServerCheckResult>(www.downloadHandler.text);

                Debug.Log(data.inspectInfo.app_and_version);
                string[] splitData = data.inspectInfo.app_and_version.Split('.');
                string[] nowSplitData = Application.version.Split('.');

                #region 점검 관련
                string myIP = string.Empty;
                using (UnityEngine.Networking.UnityWebRequest ipWww = UnityEngine.Networking.UnityWebRequest.Get("http://ipinfo.io/ip"))
                {
                    yield return ipWww.SendWebRequest();
                    if (!ipWww.isNetworkError)
                        myIP = ipWww.downloadHandler.text;
                }
                // Tabs and line breaks are stripped from the returned address before the match; if
                // the request failed, the address stays empty and the checks apply.
                myIP = Regex.Replace(myIP, @"\t|\n|\r", "");

                bool isMyIp = false;
                if (myIP.Contains("203.0.113.10"))
                {
                    isMyIp = true;
                }

                if (isMyIp == false)
                {
                    if (data.inspectInfo.status == 1)
                    {
                        DateTime stDate = DateTime.Parse(data.inspectInfo.st_date);
                        DateTime edDate = DateTime.Parse(data.inspectInfo.ed_date);

                        if (UIGameMenu.instance != null)
                        {
                            UIGameMenu.instance.OpenServerCheckBox();
                            UIServerCheck.instance.currType = UIServerCheck.CHECK_TYPE.VERSION;
                            UIServerCheck.instance.desc.text = data.inspectInfo.description + "\n" + stDate.ToString("yyyy/MM/dd HH:mm") + "~" + edDate.ToString("yyyy/MM/dd HH:mm");
                        }

                        if (UI_CharSelectScene.instance != null)
                        {
                            GameObject obj = MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIServerCheck") as GameObject;
                            obj = GameObject.Instantiate<GameObject>(obj);
                            obj.transform.parent = UI_CharSelectScene.instance.gameObject.transform.parent;
                            CommonUtil.InitTransform(obj.transform);
                        }

                        currReconnectRoutine = null;
                        yield break;
                    }
                    if (int.Parse(splitData[3]) > int.Parse(nowSplitData[3]) || int.Parse(splitData[2]) != int.Parse(nowSplitData[2]))
                    {
                        if (UIGameMenu.instance != null)
                        {
                            UIGameMenu.instance.OpenServerCheckBox();
                            UIServerCheck.instance.currType = UIServerCheck.CHECK_TYPE.VERSION;
                        }
                        currReconnectRoutine = null;
                        yield break;
                    }
                }

                #endregion
            }
        }

        // Reached after a network error, an empty reply or passed checks; the handle is replaced
        // by the reconnect routine's.
        currReconnectRoutine = StartCoroutine("ReConnectRoutine");


        yield break;
    }

    /// <summary>
    /// Acts only when no reconnect chain is tracked. StopAllCoroutines ends every coroutine on this
    /// component, including the state coroutine and the ping loop, before ReServerSelect starts.
    /// </summary>
    public void StartReServerSelet()
    {
        if(currReconnectRoutine == null)
        {
            StopAllCoroutines();
            currReconnectRoutine = StartCoroutine("ReServerSelect");
        }
    }

    /// <summary>
    /// Disconnects and runs the same status checks as ServerCheck. After one real second it clears
    /// client data and redoes only the lobby connect and enter steps, then returns to server
    /// select.
    /// </summary>
    IEnumerator ReServerSelect()
    {
        Connector.Instance.Disconnect();

        string protocolMsg;

        protocolMsg = string.Format("http://status.game.example:8080/shop/servercheck");
        using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(protocolMsg))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError)
            {
                Debug.Log("[Error]Version Check Protocol:" + www.error);
            }
            else if (www.downloadHandler != null && !string.IsNullOrEmpty(www.downloadHandler.text))
            {
                Debug.Log(www.downloadHandler.text);
                PatchLuncher.ServerCheckResult data = LitJson.JsonMapper.ToObject<PatchLuncher.ServerCheckResult>(www.downloadHandler.text);

                string[] splitData = data.inspectInfo.app_and_version.Split('.');
                string[] nowSplitData = Application.version.Split('.');

                string myIP = string.Empty;
                using (UnityEngine.Networking.UnityWebRequest ipWww = UnityEngine.Networking.UnityWebRequest.Get("http://ipinfo.io/ip"))
                {
                    yield return ipWww.SendWebRequest();
                    if (!ipWww.isNetworkError)
                        myIP = ipWww.downloadHandler.text;
                }
                myIP = Regex.Replace(myIP, @"\t|\n|\r", "");

                bool isMyIp = false;
                if (myIP.Contains("203.0.113.10"))
                {
                    isMyIp = true;
                }

                Debug.Log(data.inspectInfo.app_and_version);
                if (isMyIp == false)
                {
                    // Here the maintenance case stops only when the game menu exists; without it,
                    // the version check still runs. These early exits leave currReconnectRoutine
                    // set, so StartReServerSelet takes no action while it stays set.
                    if (data.inspectInfo.status == 1)
                    {
                        DateTime stDate = DateTime.Parse(data.inspectInfo.st_date);
                        DateTime edDate = DateTime.Parse(data.inspectInfo.ed_date);

                        if (UIGameMenu.instance != null)
                        {
                            UIGameMenu.instance.OpenServerCheckBox();
                            UIServerCheck.instance.currType = UIServerCheck.CHECK_TYPE.VERSION;
                            UIServerCheck.instance.desc.text = data.inspectInfo.description + "\n" + stDate.ToString("yyyy/MM/dd HH:mm") + "~" + edDate.ToString("yyyy/MM/dd HH:mm");
                            yield break;
                        }
                    }

                    if (int.Parse(splitData[3]) > int.Parse(nowSplitData[3]) || int.Parse(splitData[2]) != int.Parse(nowSplitData[2]))
                    {
                        if (UIGameMenu.instance != null)
                        {
                            UIGameMenu.instance.OpenServerCheckBox();
                            UIServerCheck.instance.currType = UIServerCheck.CHECK_TYPE.VERSION;
                        }
                        yield break;
                    }
                }
            }
        }

        yield return new WaitForSecondsRealtime(1f);
        if (ClientAchievementManager.instance != null)
        {
            ClientAchievementManager.instance.DataClear();
        }
        if (ObjectManager.instance != null)
        {
            ObjectManager.instance.SystemGuideList.Clear();
        }
        if (UIGame.instance != null)
        {
            UIGame.instance.SingleDungeonEnd();
        }
        isReConnectWait = false;
        NetworkManager.instance.Connect(NetworkManager.E_CONNECT.E_CONNECT_LOBBY, callback_ReconnectWait);

        while (isReConnectWait == false)
        {
            yield return null;
        }
        isReConnectWait = false;

        NetworkManager.instance.SendProtocol(C2G_PROTOCOL.C2L_ENTERLOBBY, false, callback_ReconnectWait, G2C_PROTOCOL.L2C_R_ENTERLOBBY);

        while (isReConnectWait == false)
        {
            yield return null;
        }

        // The routine stays tracked until the server select UI exists. This keeps a second call
        // from starting it again during the switch. The next entry sends the start packet again.
        firstConnect = true;
        currentState = E_MAINLOGIC_STATE.E_STATE_SERVERSELECT;
        while (UIServerSelect_mobile.instance == null)
        {
            yield return null;
        }
        currReconnectRoutine = null;

        yield break;
    }
}
