/*
 * Drives a scripted tutorial as a coroutine state machine. RunScene polls _currentScene every
 * frame, and when it differs from the scene last entered it runs that scene's entry steps, then
 * the current scene's waits and checks. Scenes advance either inside RunScene or when handlers
 * such as OnRecvCompleteTalk, OnRecvCombineGudian and OnRecvFinishTutorial overwrite
 * _currentScene, so that field is the hand-off between them. Timeline cutscenes are tracked
 * through _currentCutScene, which Update also reads to switch the game UI, actor root and skip
 * button, and which the skip paths shorten by jumping to the end. Without a StarGateManager, Start
 * loads the tables, builds a local test player and begins play; the tutorial ends by unregistering
 * the player and calling StarGateManager's SendGameEnter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Cinemachine;


public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Scene order of the tutorial. SCENE_INIT is 0 and SCENE_1 is 1, so (int)SCENE_1 - 1 gives
    /// index 0 into cutSceneList and arrSceneDataList. Reaching SCENE_END ends the RunScene loop.
    /// </summary>
    private enum TUTORIAL_SCENE
    {
        SCENE_INIT,
        SCENE_1,
        SCENE_2,
        SCENE_3,
        SCENE_4,
        SCENE_5,
        SCENE_6,
        SCENE_7,
        SCENE_8,
        SCENE_9,
        SCENE_10,
        SCENE_11,
        SCENE_END
    }

    /// <summary>
    /// Talk ids handed to GameTalkUI as ints and matched back in OnRecvCompleteTalk. TALK_SCENE_5
    /// and TALK_SCENE_5_2 share one value, so they name the same talk, and a switch can hold only
    /// one case for it.
    /// </summary>
    private enum TUTORIAL_TALK_INDEX
    {
        TALK_SCENE_2_MINI = 100101,
        TALK_SCENE_2 = 100201,
        TALK_SCENE_4 = 100301,
        TALK_SCENE_5_MINI = 100401,
        TALK_SCENE_5 = 100501,
        TALK_SCENE_5_2 = 100501,
        TALK_SCENE_6_MINI = 100601,
        TALK_SCENE_8 = 100701,
        TALK_SCENE_9_MINI = 100801,
        TALK_SCENE_10_1 = 101401,
        TALK_SCENE_10_2 = 100901
    }

    /// <summary>
    /// Read at fixed indices: 0 for scene 1, 1 for scene 3, 2 for scene 5, 3 for scene 9, 4 for the
    /// last movie and 5 for the second scene 5 cutscene. It therefore needs at least six directors,
    /// each with a TimelineAsset as its playable asset.
    /// </summary>
    public PlayableDirector[] cutSceneList = null;
    /// <summary>
    /// Objects shown alongside each cutscene, at the same indices as cutSceneList; most steps hide
    /// all of them before showing one.
    /// </summary>
    public GameObject[] arrSceneDataList = null;
    /// <summary>
    /// Parent the player is moved under when RunScene starts; Update hides it while a cutscene
    /// plays and shows it otherwise.
    /// </summary>
    public GameObject actorRoot = null;
    public GameObject skipBtn = null;
    /// <summary>
    /// Shown by ShowTitle and ShowCaption, and hidden by RunScene after each cutscene so text does
    /// not carry into play.
    /// </summary>
    public UILabel titleLabel = null;
    public UILabel captionLabel = null;
    /// <summary>
    /// Monsters already placed in the scene. SCENE_7's entry turns each one into a registered
    /// monster with a MonsterAI and adds it to _runningMonster.
    /// </summary>
    public GameObject[] arrBugbear;
    public GameObject[] arrNox;
    public GameObject[] arrFiend;
    /// <summary>
    /// Guide panels shown while time is stopped: guardianGuide1 when scene 6 starts, and
    /// guardianGuide2 after the scene 9 monster's HP reaches zero. Each needs a UITutorialBase
    /// component.
    /// </summary>
    public GameObject guardianGuide1 = null;
    public GameObject guardianGuide2 = null;

    /// <summary>
    /// Cutscene being waited on. Null means none, which Update reads to show the game UI and hide
    /// the skip button.
    /// </summary>
    private PlayableDirector _currentCutScene = null;
    /// <summary>
    /// Target scene. Handlers write it, and RunScene compares it with the scene it last entered to
    /// detect a change.
    /// </summary>
    private TUTORIAL_SCENE _currentScene = TUTORIAL_SCENE.SCENE_INIT;
    private bool _isSkip = false;
    private GameObject _player = null;
    private GameObject _playerAni = null;
    /// <summary>
    /// Monsters the current stage waits on. OnRecvDeadObject removes entries by object id, stage
    /// loops wait until the list is empty, and each CinemaToMonster result replaces the list
    /// wholesale.
    /// </summary>
    private List<ObjectData> _runningMonster = new List<ObjectData>();
    /// <summary>
    /// Class name used to pick timeline tracks and default-2 skills. RunScene sets it from the
    /// class number, and it keeps its previous value for numbers outside 0 to 4.
    /// </summary>
    private string player_class = "exiless";

    /// <summary>
    /// Set in Awake, so the most recently awoken instance wins; the public setter lets other code
    /// replace or clear it.
    /// </summary>
    private static TutorialManager _instance = null;
    public static TutorialManager instance { get { return _instance; } 
                                             set { _instance = value; } }
    private void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // The tutorial starts itself only when there is no StarGateManager. Otherwise Start does
        // nothing and the tutorial begins only when Play is called.
        if (StarGateManager.isInstance == null)
        {
            StartCoroutine("RunLoadTable");
        }
    }
    /// <summary>
    /// 테스터로 처리함..
    /// </summary>
    /// <returns></returns>
    IEnumerator CreateTester()
    {
        // Builds a local player with fixed stats so the tutorial can run without a
        // StarGateManager. It runs after the tables finish loading, since every lookup here reads
        // them.
        LantaRex.XML_String_Table _strtable = (LantaRex.XML_String_Table)MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_String_Table>();
        ObjectManager.instance.SetStringData(_strtable.str);
        
        // Single mode is turned back off in OnRecvFinishTutorial.
        MiroZa.Network_Send.Instance.singleMode = true;

        PlayerData _playerData = new PlayerData();
        _playerData.szName = "테스터";
        _playerData.charType.byRealm = 0;
        _playerData.charType.byRace = 0;
        _playerData.charType.byGander = 0;
        // The tester is class 3, which RunScene maps to "gunner".
        _playerData.charType.byClass = 3;
        _playerData.charType.byShape = 0;
        ObjectData _player = new ObjectData();
        _player.playerData = _playerData;
        _playerData.objectData = _player;
        _player.status = new CharacterStatus();
        _player.status.level = 1;
        _player.status.physical_dmg = 1000;
        _player.status.physical_ac = 10;
        _player.status.magic_ac = 10;
        _player.status.move_speed = 10000;
        _player.status.attack_speed = 10000;
        _player.status.max_hp = 10000;
        _player.status.cur_hp = 10000;
        _player.status.accuracy = 100000;
        _player.status.accuracy_per = 10000;
        _player.runSpeed = 5;
        // Walk speed equals run speed, so the tester moves at 5 either way.
        _player.walkSpeed = _player.runSpeed;

        string _prefabPath = string.Empty;

        LantaRex.XML_Char_Table _chartable = (LantaRex.XML_Char_Table)MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Char_Table>();
        // The first character row whose class_type matches picks the prefab; with no match,
        // _prefabPath stays empty.
        for (int i = 0; i < _chartable.character.Count; ++i)
        {
            if (_chartable.character[i].class_type == _playerData.charType.byClass)
            {
                _prefabPath = _chartable.character[i].path;
                break;
            }
        }

        LantaRex.XML_Skill_Table skillTable = (LantaRex.XML_Skill_Table)MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Skill_Table>();
        // Every skill of the class flagged _default 1 becomes a normal attack, in table order.
        for (int i = 0; i < skillTable.skill.Count; ++i)
        {
            if (skillTable.skill[i].class_type == _playerData.charType.byClass && skillTable.skill[i]._default == 1)
            {
                _playerData.normalAttackList.Add(skillTable.skill[i].index);
            }
        }

        // The player and its data both use id 1, so the player is object 1 in ObjectManager;
        // OnRecvFinishTutorial later removes it by that nOID.
        ObjectManager.instance.playerUID = 1;
        ObjectManager.instance.playerData = _playerData;
        ObjectManager.instance.AddPlayer(1, _playerData);
        _player.nPID = 1;
        _player.nOID = 1;
        _playerData.nOID = 1;
        _playerData.nPID = 1;
        _playerData.isMyPlayer = true;
        ObjectManager.instance.AddObject(1, _player);


        _player.MakeGameObject(_prefabPath, null);
        // If loading is not yet complete, this yields one frame before the animator is used below.
        if (_player.isLoadingComplete  == false)
        {
            yield return null;
        }
        
        // Points the free-look camera at the player's animator object, starting at X axis 0 and Y
        // axis 0.4. It looks at a child named TopSocket under the first child, falling back to
        // Camera_Look.
        if (FreeLockGameCamera.instance != null)
        {
            FreeLockGameCamera _camInstance = FreeLockGameCamera.instance;
            _camInstance.cinemaFreeLook.Follow = ObjectManager.instance.playerData.objectData.animator.gameObject.transform;

            _camInstance.cinemaFreeLook.m_XAxis.Value = 0;
            _camInstance.cinemaFreeLook.m_YAxis.Value = 0.4f;
            Transform _lookAt = CommonUtil.FindChild(ObjectManager.instance.playerData.objectData.animator.gameObject.transform.GetChild(0), "TopSocket");
            if (_lookAt != null)
            {
                _camInstance.cinemaFreeLook.LookAt = _lookAt;
            }
            else
            {
				_lookAt = CommonUtil.FindChild(ObjectManager.instance.playerData.objectData.animator.gameObject.transform.GetChild(0), "Camera_Look");
				_camInstance.cinemaFreeLook.LookAt = _lookAt;
			}
        }
        // Loads the main game UI prefab from Resources and instantiates it.
        GameObject _ui = Resources.Load("UI/Main/00_UIGame_Main3") as GameObject;
        _ui = Instantiate(_ui);

    }

    /// <summary>
    /// Creates and loads the table manager, yields each frame until isComplete, builds the tester
    /// when StarGateManager.instance is null, and then calls Play.
    /// </summary>
    IEnumerator RunLoadTable()
    {
        TableManager.CreateInstance();

        MonoSingleton<TableManager>.instance.StartLoad();

        while (MonoSingleton<TableManager>.instance.isComplete == false)
        {
            yield return null;
        }

        if (StarGateManager.instance == null)
        {
            // Yielding on the nested coroutine makes Play wait until CreateTester has finished,
            // camera and UI included.
            yield return StartCoroutine("CreateTester");
        }

        Play();
    }

    /// <summary>
    /// Tells UIGame the tutorial has started, launches RunScene and sets the camera binding mode.
    /// Each call starts another RunScene that shares the same fields.
    /// </summary>
    public void Play()
    {
        if (UIGame.instance != null)
        {
            UIGame.instance.TutorialStart();
        }
        StartCoroutine("RunScene");

        if (FreeLockGameCamera.instance != null)
        {
            FreeLockGameCamera _camInstance = FreeLockGameCamera.instance;
            _camInstance.cinemaFreeLook.m_BindingMode = CinemachineTransposer.BindingMode.SimpleFollowWithWorldUp;
        }
    }

    /// <summary>
    /// 튜토리얼 씬을 시작한다.
    /// </summary>
    /// <returns></returns>
    IEnumerator RunScene()
    {
        // Runs for the whole tutorial. Each pass handles a scene change first (entry steps), then
        // the current scene's per-frame steps, then yields a frame unless a case continued.
        byte _classType=0;
        bool isCheckPoint = false;
        // Takes the player object, its animator object and its class from ObjectManager. The steps
        // below use _player, so a player must be registered before Play.
        if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
        {
            _player = ObjectManager.instance.playerData.objectData.gameObject;
            _playerAni = ObjectManager.instance.playerData.objectData.animator.animator.gameObject;
            _classType = ObjectManager.instance.playerData.charType.byClass;
            for (int i = 0; i < ObjectManager.instance.playerData.activeItemList.Count; ++i)
            {
                // Every active item is put in slot 1.
                ObjectManager.instance.playerData.activeItemList[i].slotNum = 1;
            }
        }
            

        _player.transform.parent = actorRoot.transform;
        // Maps the class number to the string used in skill rows and timeline track names. For
        // example, 3 gives "gunner", which PlayerToCinema matches as "Player_class_gunner".
        if (_classType == 0)
        {
            player_class = "exiless";
        }
        else if (_classType == 1)
        {
            player_class = "lancer";
        }
        else if (_classType == 2)
        {
            player_class = "edgewalker";
        }
        else if (_classType == 3)
        {
            player_class = "gunner";
        }
        else if (_classType == 4)
        {
            player_class = "mystic";
        }

        //찌르기 스킬 추가 
        LantaRex.XML_Skill_Table skillTable = (LantaRex.XML_Skill_Table)MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Skill_Table>();
        // Adds each skill of this class marked _default 2. Rows are matched here by class name,
        // whereas CreateTester matched normal attacks by class number.
        for (int i = 0; i < skillTable.skill.Count; ++i)
        {
            if (skillTable.skill[i]._class == player_class && skillTable.skill[i]._default == 2)
            {
                ObjectManager.instance.playerData.AddToMySkillList(skillTable.skill[i].index, 1, 0, true);
            }
        }


        // _sceneNum is the scene last entered. It starts equal to _currentScene (SCENE_INIT), so
        // the first pass skips the entry block and the INIT case moves on to SCENE_1.
        TUTORIAL_SCENE _sceneNum = _currentScene;
        while (_sceneNum != TUTORIAL_SCENE.SCENE_END)
        {
            // The entry block runs once per change. It sends the close message for the old scene
            // before updating _sceneNum and sending the open message for the new one.
            if (_sceneNum != _currentScene)
            {
                CommonUtil.SendMSG("OnRecvSceneClose", (int)_sceneNum);

                _sceneNum = _currentScene;
                CommonUtil.SendMSG("OnRecvSceneOpen", (int)_sceneNum);
                switch (_sceneNum)
                {
                    case TUTORIAL_SCENE.SCENE_INIT:
                        break;
                    case TUTORIAL_SCENE.SCENE_1:
                        // Hides every scene object, then shows and plays the first cutscene (index
                        // SCENE_1 - 1 = 0) and swaps the player's animator into its class track.
                        for (int i = 0; i < arrSceneDataList.Length; ++i)
                        {
                            arrSceneDataList[i].SetActive(false);
                        }

                        _isSkip = false;
                        arrSceneDataList[(int)TUTORIAL_SCENE.SCENE_1 - 1].SetActive(true);
                        cutSceneList[(int)TUTORIAL_SCENE.SCENE_1 - 1].Play();
                        _currentCutScene = cutSceneList[(int)TUTORIAL_SCENE.SCENE_1 - 1];
                        PlayerToCinema(cutSceneList[(int)TUTORIAL_SCENE.SCENE_1 - 1], player_class);
                        break;
                    case TUTORIAL_SCENE.SCENE_2:
                        // Takes the animator back from the cutscene onto the player root, moves
                        // the player to the scene 2 start point, and then sets the path target to
                        // the point the per-frame checkpoint tests.
                        if (_playerAni != null)
                            CinemaToPlayer(_playerAni.transform, _player.transform);

                        _player.transform.position = new Vector3(354.67f, 0, 46.47f);
                        yield return null;
                        
                        PathFinder.instance.target = new Vector3(343.16f, 0f, 39.86f);
                        // Resetting isCheckPoint lets the distance check fire once for this scene.
                        isCheckPoint = false;
                        MonoSingleton<GameTalkUI>.instance.helperStart((int)TUTORIAL_TALK_INDEX.TALK_SCENE_2_MINI);
                        break;
                    case TUTORIAL_SCENE.SCENE_3:
                        // Scenes 3 to 6 and 9 to 11 only set a new path target after one frame,
                        // and some reset the checkpoint flag. Their cutscenes and other start
                        // steps come from OnRecvSceneStart.
                        yield return null;
                        PathFinder.instance.target = new Vector3(304.72f, 2.32f, 41.94f);
                        break;
                    case TUTORIAL_SCENE.SCENE_4:
                        yield return null;
                        PathFinder.instance.target = new Vector3(300.58f, 2.51f, 32.28f);
                        isCheckPoint = false;
                        break;
                    case TUTORIAL_SCENE.SCENE_5:

                        yield return null;
                        PathFinder.instance.target = new Vector3(276.16f, 2.3f, 39.48f);
                        isCheckPoint = false;
                        break;
                    case TUTORIAL_SCENE.SCENE_6:
                        yield return null;
                        PathFinder.instance.target = new Vector3(205.48f, 2.32f, 78.04f);
                        isCheckPoint = false;
                        break;
                    case TUTORIAL_SCENE.SCENE_7:

                        // Turns each placed monster in the three arrays into a tracked monster:
                        // adds MonsterAI, builds ObjectData with a fixed charID and a fresh UID,
                        // copies that id to any CharEvents child, registers it and activates it.
                        // All three loops append to _runningMonster, which scene 7 waits to empty.
                        for (int i = 0; i < arrBugbear.Length; ++i)
                        {
                            MonsterAI _createMonster = arrBugbear[i].AddComponent<MonsterAI>();
                            ObjectData _newObjData = new ObjectData();
                            _newObjData.charID = 806;
                            _newObjData.gameObject = arrBugbear[i];
                            _newObjData.animator = arrBugbear[i].GetComponent<CharAnimator>();
                            _createMonster.objectData = _newObjData;
                            _newObjData.status = new CharacterStatus();
                            _newObjData.nOID = (int)ObjectManager.instance.GetUID();

                            CharEvents evt = arrBugbear[i].GetComponentInChildren<CharEvents>();
                            if (evt != null)
                            {
                                evt.nOID = _newObjData.nOID;
                            }

                            _createMonster.moveSpeed = 3;
                            _createMonster.sightRange = 10;
                            _newObjData.status.move_speed = 10000;
                            _newObjData.status.attack_speed = 10000;

                            ObjectManager.instance.AddObject((int)_newObjData.nOID, _newObjData);
                            arrBugbear[i].SetActive(true);
                            _runningMonster.Add(_newObjData);
                        }
                        // Same steps as the loop above, with a different charID.
                        for (int i = 0; i < arrNox.Length; ++i)
                        {
                            MonsterAI _createMonster = arrNox[i].AddComponent<MonsterAI>();
                            ObjectData _newObjData = new ObjectData();
                            _newObjData.charID = 803;

                            _newObjData.gameObject = arrNox[i];
                            _newObjData.animator = arrNox[i].GetComponent<CharAnimator>();
                            _createMonster.objectData = _newObjData;
                            _newObjData.status = new CharacterStatus();
                            _newObjData.nOID = (int)ObjectManager.instance.GetUID();

                            CharEvents evt = arrNox[i].GetComponentInChildren<CharEvents>();
                            if (evt != null)
                            {
                                evt.nOID = _newObjData.nOID;
                            }

                            _createMonster.moveSpeed = 3;
                            _createMonster.sightRange = 10;
                            _newObjData.status.move_speed = 10000;
                            _newObjData.status.attack_speed = 10000;

                            ObjectManager.instance.AddObject((int)_newObjData.nOID, _newObjData);
                            arrNox[i].SetActive(true);
                            _runningMonster.Add(_newObjData);
                        }
                        // Same steps again for the third array, with a different charID.
                        for (int i = 0; i < arrFiend.Length; ++i)
                        {
                            MonsterAI _createMonster = arrFiend[i].AddComponent<MonsterAI>();
                            ObjectData _newObjData = new ObjectData();
                            _newObjData.charID = 805;
                            _newObjData.gameObject = arrFiend[i];
                            _newObjData.animator = arrFiend[i].GetComponent<CharAnimator>();
                            _createMonster.objectData = _newObjData;
                            _newObjData.status = new CharacterStatus();
                            _newObjData.nOID = (int)ObjectManager.instance.GetUID();

                            CharEvents evt = arrFiend[i].GetComponentInChildren<CharEvents>();
                            if (evt != null)
                            {
                                evt.nOID = _newObjData.nOID;
                            }

                            _createMonster.moveSpeed = 3;
                            _createMonster.sightRange = 10;
                            _newObjData.status.move_speed = 10000;
                            _newObjData.status.attack_speed = 10000;

                            ObjectManager.instance.AddObject((int)_newObjData.nOID, _newObjData);
                            arrFiend[i].SetActive(true);
                            _runningMonster.Add(_newObjData);
                        }
                        break;
                    case TUTORIAL_SCENE.SCENE_8:
                        // Scene 8 moves to SCENE_9 once OnRecvCompleteTalk receives this talk's
                        // completion.
                        MonoSingleton<GameTalkUI>.instance.GameTalkStart((int)TUTORIAL_TALK_INDEX.TALK_SCENE_8);
                        break;
                    case TUTORIAL_SCENE.SCENE_9:
                        yield return null;
                        PathFinder.instance.target = new Vector3(180.57f, 0f, 129.44f);
                        break;
                    case TUTORIAL_SCENE.SCENE_10:
                        yield return null;
                        // Starts a talk and targets the same point as scene 9; the checkpoint
                        // there starts the second scene 10 talk.
                        MonoSingleton<GameTalkUI>.instance.GameTalkStart((int)TUTORIAL_TALK_INDEX.TALK_SCENE_10_1);
                        PathFinder.instance.target = new Vector3(180.57f, 0f, 129.44f);
                        isCheckPoint = false;
                        break;
                    case TUTORIAL_SCENE.SCENE_11:
                        yield return null;
                        PathFinder.instance.target = new Vector3(176.85f, 0f, 137.62f);
                        break;
                }
            }
            // Per-frame block. Cases ending in continue set the next scene and skip the yield at
            // the bottom, so its entry block runs in the same frame. Cases ending in break yield
            // one frame and run again next frame.
            switch (_sceneNum)
            {
                case TUTORIAL_SCENE.SCENE_INIT:
                    _currentScene = TUTORIAL_SCENE.SCENE_1;
                    continue;
                case TUTORIAL_SCENE.SCENE_1:
                    // Waits for the cutscene to report Playing, then until its time reaches 95% of
                    // its duration; for example, a 20-second timeline moves on at 19 seconds. A
                    // skip sets time to the duration, which passes this test at once.
                    while (_currentCutScene.state != PlayState.Playing)
                    {
                        yield return null;
                    }

                    while (_currentCutScene.time < _currentCutScene.duration * 0.95)
                    {
                        yield return null;
                    }
                    // Hides any title and caption left by the cutscene, clears the cutscene so
                    // Update restores the UI, and hides all scene objects.
                    captionLabel.gameObject.SetActive(false);
                    titleLabel.gameObject.SetActive(false);
                    _currentCutScene = null;
                    for (int i = 0; i < arrSceneDataList.Length; ++i)
                    {
                        arrSceneDataList[i].SetActive(false);
                    }
                    _currentScene = TUTORIAL_SCENE.SCENE_2;
                    continue;
                case TUTORIAL_SCENE.SCENE_2:
                   
                    // Fires once when the player comes within 2 units of the target set on entry:
                    // it clears the path and starts the scene 2 talk, whose completion moves to
                    // SCENE_3.
                    if(isCheckPoint == false && Vector3.Distance(_player.transform.position,new Vector3(343.16f, 0f, 39.86f)) < 2)
                    {
                        isCheckPoint = true;
                        PathFinder.instance.Clear();
                        MonoSingleton<GameTalkUI>.instance.GameTalkStart((int)TUTORIAL_TALK_INDEX.TALK_SCENE_2);
                    }
                   
                    break;
                case TUTORIAL_SCENE.SCENE_3:

                    // Entering SCENE_3 only sets a path target, so this waits until
                    // OnRecvSceneStart has set the scene 3 cutscene.
                    while (_currentCutScene == null)
                    {
                        yield return null;
                    }
                    while (_currentCutScene.state != PlayState.Playing)
                    {
                        yield return null;
                    }

                    while (_currentCutScene.time < _currentCutScene.duration * 0.95)
                    {
                        yield return null;
                    }
                    yield return null;
                    captionLabel.gameObject.SetActive(false);
                    titleLabel.gameObject.SetActive(false);
                    // Replaces the monster list with monsters built from the cutscene's
                    // Monster_Gray tracks and turns on their AI. It then returns the player's
                    // animator to the player root before waiting for all of them to die.
                    _runningMonster = CinemaToMonster(_currentCutScene, "Monster_Gray", 802);
                    for (int i = 0; i < _runningMonster.Count; ++i)
                    {
                        if (_runningMonster[i].gameObject != null)
                        {
                            _runningMonster[i].gameObject.GetComponent<MonsterAI>().enabled = true;
                        }
                    }
                    _currentCutScene = null;
                    for (int i = 0; i < arrSceneDataList.Length; ++i)
                    {
                        arrSceneDataList[i].SetActive(false);
                    }

                    if (_playerAni != null)
                        CinemaToPlayer(_playerAni.transform, _player.transform);

                    // This wait ends only when OnRecvDeadObject has removed every monster.
                    while (_runningMonster.Count > 0)
                    {
                        yield return null;
                    }
                    _currentScene = TUTORIAL_SCENE.SCENE_4;
                    continue;
                case TUTORIAL_SCENE.SCENE_4:
                    // Same once-only checkpoint as scene 2, at the scene 4 target; the talk's
                    // completion moves to SCENE_5.
                    if(isCheckPoint == false && Vector3.Distance(_player.transform.position,new Vector3(300.58f, 2.51f, 32.28f)) < 2)
                    {
                        isCheckPoint = true;
                        PathFinder.instance.Clear();
                        MonoSingleton<GameTalkUI>.instance.GameTalkStart((int)TUTORIAL_TALK_INDEX.TALK_SCENE_4);
                    }
                    
                    break;
                case TUTORIAL_SCENE.SCENE_5:

                    // Scene 5 runs as one long pass: intro cutscene, a Monster_Mara fight, a
                    // second cutscene, then the closing talk.
                    while (_currentCutScene == null)
                    {
                        yield return null;
                    }
                    while (_currentCutScene.state != PlayState.Playing)
                    {
                        yield return null;
                    }

                    while (_currentCutScene.time < _currentCutScene.duration * 0.95)
                    {
                        yield return null;
                    }
                    yield return null;
                    captionLabel.gameObject.SetActive(false);
                    titleLabel.gameObject.SetActive(false);
                    _runningMonster = CinemaToMonster(_currentCutScene, "Monster_Mara", 804);
                    for (int i = 0; i < _runningMonster.Count; ++i)
                    {
                        if (_runningMonster[i].gameObject != null)
                        {
                            _runningMonster[i].gameObject.GetComponent<MonsterAI>().enabled = true;
                        }
                    }
                    _currentCutScene = null;
                    for (int i = 0; i < arrSceneDataList.Length; ++i)
                    {
                        arrSceneDataList[i].SetActive(false);
                    }

                    // At least one Monster_Mara track is required, since index 0 is read here and
                    // in the loop below.
                    int origin_magic_ac = _runningMonster[0].status.magic_ac;
                    int origin_physical_ac = _runningMonster[0].status.physical_ac;

                    // Keeps the first monster's armour at 10000 each frame while the player's HP
                    // ratio is at least 0.8. For example, 8000 of 10000 is 0.8 and keeps waiting,
                    // while 7999 leaves the loop.
                    while ((float)ObjectManager.instance.playerObject.status.cur_hp / (float)ObjectManager.instance.playerObject.status.max_hp >= 0.8f)
                    {
                        _runningMonster[0].status.magic_ac = 10000;
                        _runningMonster[0].status.physical_ac = 10000;
                        yield return null;
                    }

                    // After the HP drop a helper talk runs, and this waits until GameTalkUI
                    // reports it finished before playing the cutscene at index 5.
                    MonoSingleton<GameTalkUI>.instance.helperStart((int)TUTORIAL_TALK_INDEX.TALK_SCENE_5_MINI);
                    while (MonoSingleton<GameTalkUI>.instance.IsRunningHelp)
                    {
                        yield return null;
                    }

                    for (int i = 0; i < arrSceneDataList.Length; ++i)
                    {
                        arrSceneDataList[5].SetActive(false);
                    }

                    _isSkip = false;
                    arrSceneDataList[5].SetActive(true);
                    cutSceneList[5].Play();
                    _currentCutScene = cutSceneList[5];
                    

                    while (_currentCutScene == null)
                    {
                        yield return null;
                    }
                    while (_currentCutScene.state != PlayState.Playing)
                    {
                        yield return null;
                    }

                    while (_currentCutScene.time < _currentCutScene.duration * 0.95)
                    {
                        yield return null;
                    }
                    yield return null;
                    captionLabel.gameObject.SetActive(false);
                    titleLabel.gameObject.SetActive(false);

                    _currentCutScene = null;
                    for (int i = 0; i < arrSceneDataList.Length; ++i)
                    {
                        arrSceneDataList[i].SetActive(false);
                    }

                    // Gives the player guardian index 5 at level 1 once that cutscene ends, before
                    // waiting for the monsters to die.
                    if (ObjectManager.instance.playerData != null)
                    {
                        ObjectManager.instance.playerData.guardian_Index = 5;
						ObjectManager.instance.playerData.guardian_level = 1;
                    }

                    while (_runningMonster.Count > 0)
                    {
                        yield return null;
                    }

                    // Starts the closing talk and waits. Its completion handler sets the guardian
                    // values and moves to SCENE_6, which ends this wait.
                    MonoSingleton<GameTalkUI>.instance.GameTalkStart((int)TUTORIAL_TALK_INDEX.TALK_SCENE_5_2);
                    while (_currentScene == TUTORIAL_SCENE.SCENE_5)
                    {
                        yield return null;
                    }
                    break;
                case TUTORIAL_SCENE.SCENE_6:
                    // Waits, with the guide shown and time stopped, until
                    // OnRecvCombineGudian(true) moves to SCENE_7.
                    while (_currentScene == TUTORIAL_SCENE.SCENE_6)
                    {
                        yield return null;
                    }
                    break;
                case TUTORIAL_SCENE.SCENE_7:
                    // Waits for every monster placed by SCENE_7's entry to die, then goes straight
                    // to SCENE_8.
                    while (_runningMonster.Count > 0)
                    {
                        yield return null;
                    }
                    _currentScene = TUTORIAL_SCENE.SCENE_8;
                    continue;
                case TUTORIAL_SCENE.SCENE_8:
                    // Scene 8 only waits; the talk started on entry advances it when completed.
                    break;
                case TUTORIAL_SCENE.SCENE_9:
                    // Waits for the scene 9 cutscene that OnRecvSceneStart plays, then builds
                    // monsters from its Monster_Bellow tracks.
                    while (_currentCutScene == null)
                    {
                        yield return null;
                    }
                    while (_currentCutScene.state != PlayState.Playing)
                    {
                        yield return null;
                    }

                    while (_currentCutScene.time < _currentCutScene.duration * 0.95)
                    {
                        yield return null;
                    }
                    yield return null;
                    captionLabel.gameObject.SetActive(false);
                    titleLabel.gameObject.SetActive(false);
                    _runningMonster = CinemaToMonster(_currentCutScene, "Monster_Bellow", 808);
                    _currentCutScene = null;
                    for (int i = 0; i < arrSceneDataList.Length; ++i)
                    {
                        arrSceneDataList[i].SetActive(false);
                    }

                    // Waits 3 seconds of scaled time and a helper talk before giving the guardian
                    // index 5.
                    yield return new WaitForSeconds(3f);
                    MonoSingleton<GameTalkUI>.instance.helperStart((int)TUTORIAL_TALK_INDEX.TALK_SCENE_9_MINI);
                    while (MonoSingleton<GameTalkUI>.instance.IsRunningHelp)
                    {
                        yield return null;
                    }
                    if (ObjectManager.instance.playerData != null)
                    {
                        ObjectManager.instance.playerData.guardian_Index = 5;
                        ObjectManager.instance.playerData.guardian_level = 1;
                    }
                    // At least one Monster_Bellow track is required. Once the first monster's HP
                    // is 0 or below, time is stopped and the second guide runs.
                    while (_runningMonster[0].status.cur_hp >0)
                    {
                        yield return null;
                    }
                    UnityEngine.Time.timeScale = 0;
                    
                    guardianGuide2.SetActive(true);
                    guardianGuide2.GetComponent<UITutorialBase>().StartTutorial();

                    // _currentCutScene is null here, so this waits for OnRecvPlayLastMovie, which
                    // restores the time scale and plays cutscene 4. Yielding null still resumes
                    // each frame while timeScale is 0.
                    while (_currentCutScene == null)
                    {
                        yield return null;
                    }
                    while (_currentCutScene.state != PlayState.Playing)
                    {
                        yield return null;
                    }
                    // Once the last movie is playing, the monster is removed from ObjectManager,
                    // the list is cleared and the guardian index is reset to 0.
                    ObjectManager.instance.RemoveObject(_runningMonster[0].nOID);
                    
                    _runningMonster.Clear();
                    if (ObjectManager.instance.playerData != null)
                    {
                        ObjectManager.instance.playerData.guardian_Index = 0;
                    }
                    while (_currentCutScene.time < _currentCutScene.duration * 0.95)
                    {
                        yield return null;
                    }
                    yield return null;
                    captionLabel.gameObject.SetActive(false);
                    titleLabel.gameObject.SetActive(false);
                    _currentCutScene = null;
                    for (int i = 0; i < arrSceneDataList.Length; ++i)
                    {
                        arrSceneDataList[i].SetActive(false);
                    }


                    // The list was cleared above, so this passes at once unless a monster was
                    // added in between.
                    while (_runningMonster.Count > 0)
                    {
                        yield return null;
                    }

                    // Shows the actor root, then moves to SCENE_10 in the same frame.
                    actorRoot.gameObject.SetActive(true);

                    _currentScene = TUTORIAL_SCENE.SCENE_10;
                    continue;
                case TUTORIAL_SCENE.SCENE_10:
                    // Once-only checkpoint at the scene 10 target; the talk's completion moves to
                    // SCENE_11.
                    if(isCheckPoint == false && Vector3.Distance(_player.transform.position,new Vector3(180.57f, 0f, 129.44f)) < 2)
                    {
                        isCheckPoint = true;
                        PathFinder.instance.Clear();
                        MonoSingleton<GameTalkUI>.instance.GameTalkStart((int)TUTORIAL_TALK_INDEX.TALK_SCENE_10_2);
                    }
                    break;
                case TUTORIAL_SCENE.SCENE_11:
                    // Scene 11 has no per-frame work; the loop ends when OnRecvFinishTutorial sets
                    // SCENE_END.
                    break;
            }

            // One frame per pass for the cases that break.
            yield return null;
        } 
    }
    
	/// <summary>
	/// Only a true value does anything: it starts the scene 6 helper talk, resumes the time stopped
	/// when scene 6 started, and moves to SCENE_7. A false value, as sent when scene 7 starts,
	/// changes nothing here.
	/// </summary>
	public void OnRecvCombineGudian(bool isActive)
	{
		if(isActive == true)
		{
			MonoSingleton<GameTalkUI>.instance.helperStart((int)TUTORIAL_TALK_INDEX.TALK_SCENE_6_MINI);
			UnityEngine.Time.timeScale = 1;
            _currentScene = TUTORIAL_SCENE.SCENE_7;
		}
	}

    /// <summary>
    /// Removes the first tracked monster with this object id and stops; ids not in the list are
    /// ignored. The stage loops that wait for _runningMonster to empty rely on this.
    /// </summary>
    public void OnRecvDeadObject(int OID)
    {
        if(_runningMonster != null)
        {
            for(int i = 0; i < _runningMonster.Count; ++i)
            {
                if(_runningMonster[i].nOID == OID)
                {
                    _runningMonster.Remove(_runningMonster[i]);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Maps a finished talk id to the next scene. Ids not listed, such as the helper talks, change
    /// nothing.
    /// </summary>
    void OnRecvCompleteTalk(int index)
    {
        switch (index)
        {
            case (int)TUTORIAL_TALK_INDEX.TALK_SCENE_2:
                _currentScene = TUTORIAL_SCENE.SCENE_3;
                break;
            case (int)TUTORIAL_TALK_INDEX.TALK_SCENE_4:
                _currentScene = TUTORIAL_SCENE.SCENE_5;
                break;
            case (int)TUTORIAL_TALK_INDEX.TALK_SCENE_5_2:
                // The guardian ends at index 85, level 1, before the move to SCENE_6.
                if (ObjectManager.instance.playerData != null)
                {
                    ObjectManager.instance.playerData.guardian_Index = 0;
                    ObjectManager.instance.playerData.guardian_level = 1;
                }
                ObjectManager.instance.playerData.guardian_Index = 85;
                ObjectManager.instance.playerData.guardian_level = 1;
                _currentScene = TUTORIAL_SCENE.SCENE_6;
                break;
            case (int)TUTORIAL_TALK_INDEX.TALK_SCENE_8:
                _currentScene = TUTORIAL_SCENE.SCENE_9;
                break;
            case (int)TUTORIAL_TALK_INDEX.TALK_SCENE_10_2:
                _currentScene = TUTORIAL_SCENE.SCENE_11;
                break;
        }
    }

    /// <summary>
    /// Runs start steps for a scene number. Scenes 3, 5 and 9 clear the path and play cutscenes 1,
    /// 2 and 3, which the per-frame steps wait on. Scene 6 stops time and shows the first guide,
    /// scene 7 rebuilds the player model and guardian, and scene 11 finishes the tutorial. Other
    /// numbers are ignored.
    /// </summary>
    void OnRecvSceneStart(int sceneNum)
    {
        switch ((TUTORIAL_SCENE)sceneNum)
        {
            case TUTORIAL_SCENE.SCENE_3:
                PathFinder.instance.Clear();
                for (int i = 0; i < arrSceneDataList.Length; ++i)
                {
                    arrSceneDataList[i].SetActive(false);
                }

                _isSkip = false;
                arrSceneDataList[1].SetActive(true);
                cutSceneList[1].Play();
                _currentCutScene = cutSceneList[1];
                // Only scene 3's cutscene also takes the player's animator into its class track.
                PlayerToCinema(cutSceneList[1], player_class);
                break;
            case TUTORIAL_SCENE.SCENE_5:
                PathFinder.instance.Clear();
                CommonUtil.SendMSG("OnRecvCloseIndoor", 5);

                for (int i = 0; i < arrSceneDataList.Length; ++i)
                {
                    arrSceneDataList[i].SetActive(false);
                }

                _isSkip = false;
                arrSceneDataList[2].SetActive(true);
                cutSceneList[2].Play();
                _currentCutScene = cutSceneList[2];
                break;
            case TUTORIAL_SCENE.SCENE_6:
                // Time stays stopped until OnRecvCombineGudian(true) sets it back to 1.
                UnityEngine.Time.timeScale = 0;
                guardianGuide1.SetActive(true);
                guardianGuide1.GetComponent<UITutorialBase>().StartTutorial();
                break;
            case TUTORIAL_SCENE.SCENE_7:
                PathFinder.instance.Clear();
                // Sends false with OnRecvCombineGudian, then remakes the player model from its
                // body path and makes its guardian.
                CommonUtil.SendMSG("OnRecvCombineGudian", false);
                ObjectManager.instance.playerObject.MakeModel(ObjectManager.instance.playerObject.bodyFilePath,true);
                ObjectManager.instance.playerData.MakeGuardian();
                break;
            case TUTORIAL_SCENE.SCENE_9:
                PathFinder.instance.Clear();
                for (int i = 0; i < arrSceneDataList.Length; ++i)
                {
                    arrSceneDataList[3].SetActive(false);
                }

                _isSkip = false;
                arrSceneDataList[3].SetActive(true);
                cutSceneList[3].Play();
                _currentCutScene = cutSceneList[3];
                break;
            case TUTORIAL_SCENE.SCENE_11:
                PathFinder.instance.Clear();
                // Finishing sets SCENE_END, which ends RunScene's loop after one more pass.
                OnRecvFinishTutorial();
                break;
        }
    }

    /// <summary>
    /// Resumes time and plays cutscene index 4, which scene 9's step waits on after the second
    /// guide.
    /// </summary>
    public void OnRecvPlayLastMovie()
    {
        UnityEngine.Time.timeScale = 1;
        for (int i = 0; i < arrSceneDataList.Length; ++i)
        {
            arrSceneDataList[4].SetActive(false);
        }

        _isSkip = false;
        arrSceneDataList[4].SetActive(true);
        cutSceneList[4].Play();
        _currentCutScene = cutSceneList[4];
    }

    /// <summary>
    /// Ends the tutorial. It tells UIGame, clears the player's active skills, and zeroes each
    /// used-skill slot, saving it to PlayerPrefs under "USE_SKILL_" + name + slot; for example,
    /// name "A" and slot 2 give "USE_SKILL_A2". It then stops the player, removes quests,
    /// unregisters the player object, leaves single mode, sets SCENE_END and calls SendGameEnter.
    /// </summary>
    public void OnRecvFinishTutorial()
    {
        
        if (UIGame.instance != null)
        {
            UIGame.instance.TurorialEnd();
        }

        ObjectManager.instance.playerData.ActiveSkillList.Clear();
        string key = string.Empty;
        for (int i = 0; i < ObjectManager.instance.playerData.UseSkillList.Length; ++i)
        {
            ObjectManager.instance.playerData.UseSkillList[i] = 0;
            key = "USE_SKILL_" + ObjectManager.instance.playerData.szName + i.ToString();
            PlayerPrefs.SetInt(key, ObjectManager.instance.playerData.UseSkillList[i]);
        }

        ObjectManager.instance.playerObject.animator.StopMoveTarget(); //강제 멈추게 해야한다.

        MonoSingleton<QuestManager>.instance.RemoveAll();


        // Order matters: nOID is read for RemoveObject before it is zeroed, and the object link is
        // dropped last.
        ObjectManager.instance.playerData.objectData.nPID = 0;
        ObjectManager.instance.RemoveObject(ObjectManager.instance.playerData.nOID);
        ObjectManager.instance.playerData.nOID = 0;
        ObjectManager.instance.playerData.objectData = null;

        MiroZa.Network_Send.Instance.singleMode = false;
        _currentScene = TUTORIAL_SCENE.SCENE_END;

        if (UIGame.instance != null)
        {
            UIGame.instance.gameObject.SetActive(true);
        }
        StarGateManager.instance.SendGameEnter();
    }

    // Update is called once per frame
    void Update()
    {
        // Space ends the current cutscene by jumping its time to the duration, the same as
        // OnRecvSkip. Tab sets guardian index 85 at level 1.
        if (Input.GetKeyUp(KeyCode.Space) && _currentCutScene != null)
        {
            _currentCutScene.time = _currentCutScene.duration;
        }
		if (Input.GetKeyUp(KeyCode.Tab))
		{
			ObjectManager.instance.playerData.guardian_Index = 85;
			ObjectManager.instance.playerData.guardian_level = 1;
		}
        // Runs every frame. With no cutscene, the game UI is shown unless a talk is running, the
        // actor root is shown and the skip button hidden. During a cutscene, the game UI and actor
        // root are hidden and the skip button shown.
        if (_currentCutScene == null)
        {
            if(MonoSingleton<GameTalkUI>.instance.IsRunningTalk == false)
            {
                if (UIGame.instance != null)
                {
                    UIGame.instance.gameObject.SetActive(true);
                }
            }
            else
            {
                if (UIGame.instance != null)
                {
                    UIGame.instance.gameObject.SetActive(false);
                }
            }
            actorRoot.gameObject.SetActive(true);
            skipBtn.SetActive(false);
        }
        else
        {
            if (UIGame.instance != null)
            {
                UIGame.instance.gameObject.SetActive(false);
            }
                
            actorRoot.gameObject.SetActive(false);
            skipBtn.SetActive(true);
        }
    }

    /// <summary>
    /// Setting time to the duration makes RunScene's 95% test pass on its next check.
    /// </summary>
    public void OnRecvSkip()
    {
        if (_currentCutScene != null)
        {
            _currentCutScene.time = _currentCutScene.duration;
        }
        
    }

    /// <summary>
    /// Swaps the player's animator object into the timeline track named "Player_class_" + class and
    /// hides the bound object of every other track containing "_class_". On the matching track the
    /// placeholder is hidden and the player's animator takes its parent and a reset transform; with
    /// no player animator the placeholder is shown instead.
    /// </summary>
    void PlayerToCinema(PlayableDirector director , string classType)
    {
        TimelineAsset timeline = director.playableAsset as TimelineAsset;

        foreach (PlayableBinding bind in timeline.outputs)
        {
            if (bind.streamName.Contains("_class_"))
            {
                if (bind.streamName == "Player_class_" + classType)
                {
                    GameObject ani = director.GetGenericBinding(bind.sourceObject) as GameObject;
                    if (_playerAni != null)
                    {
                        _playerAni.transform.parent = ani.transform.parent;
                        CommonUtil.InitTransform(_playerAni.transform);
                        director.SetGenericBinding(bind.sourceObject, _playerAni);
                        ani.SetActive(false);
                    }
                    else
                    {
                        ani.SetActive(true);
                    }
                        
                }
                else
                {
                    GameObject ani = director.GetGenericBinding(bind.sourceObject) as GameObject;
                    ani.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Returns the animator object from a cutscene to the player. The root takes src's world
    /// position and rotation at unit scale, then src becomes root's child with a reset local
    /// transform, so the player continues where the cutscene left it. A null root detaches src, and
    /// a null src does nothing.
    /// </summary>
    void CinemaToPlayer(Transform src, Transform root)
    {
        if (src != null)
        {
            if (root != null)
            {
                root.position = src.position;
                root.rotation = src.rotation;
                root.localScale = Vector3.one;
                src.parent = root;
                CommonUtil.InitTransform(src);
            }
            else
            {
                src.parent = null;
            }
        }
    }

    /// <summary>
    /// Builds live monsters from a cutscene. For each output whose stream name contains
    /// monsterName, the bound animated object is detached and wrapped in a new object named
    /// monsterName at its pose. That object gets MonsterAI, a CharAnimator driving its Animator, a
    /// new UID, registration, and 1000 HP and MP. Sight range is 10000 against the 10 used for
    /// placed monsters. Returns the list in track order, empty if none match.
    /// </summary>
    List<ObjectData> CinemaToMonster(PlayableDirector director , string monsterName, int charID)
    {
        List<ObjectData> _run = new List<ObjectData>();

        TimelineAsset timeline = director.playableAsset as TimelineAsset;

        foreach (PlayableBinding bind in timeline.outputs)
        {
            if (bind.streamName.Contains(monsterName))
            {
                GameObject aniObj = director.GetGenericBinding(bind.sourceObject) as GameObject;
                aniObj.transform.parent = null;

                GameObject model = new GameObject(monsterName);

                MonsterAI _createMonster = model.AddComponent<MonsterAI>();
                ObjectData _newObjData = new ObjectData();
                _run.Add(_newObjData);

                _newObjData.charID = charID;
                _newObjData.gameObject = model;
                _newObjData.animator = model.AddComponent<CharAnimator>();
                _newObjData.animator.animator = aniObj.GetComponent<Animator>();
                _newObjData.animator.SetHash();
                _createMonster.objectData = _newObjData;
                _newObjData.status = new CharacterStatus();
                _newObjData.nOID = (int)ObjectManager.instance.GetUID();
                _newObjData.szName = string.Empty;

                _newObjData.gameObject.transform.position = aniObj.transform.position;
                _newObjData.gameObject.transform.rotation = aniObj.transform.rotation;
                _newObjData.gameObject.transform.localScale = aniObj.transform.localScale;
                // The animated object becomes the new object's child with a reset local transform,
                // so it keeps its world pose through the parent.
                aniObj.transform.parent = _newObjData.gameObject.transform;
                CommonUtil.InitTransform(aniObj.transform);

                ObjectManager.instance.AddObject((int)_newObjData.nOID, _newObjData);
                // CharEvents is searched only after reparenting, since it sits under the animated
                // child.
                CharEvents evt = model.GetComponentInChildren<CharEvents>();
                if (evt != null)
                {
                    evt.nOID = _newObjData.nOID;
                }
                _createMonster.moveSpeed = 3;
                _createMonster.sightRange = 10000;
                _newObjData.status.move_speed = 10000;
                _newObjData.status.attack_speed = 10000;
                
                _newObjData.status.cur_hp = 1000;
                _newObjData.status.cur_mp = 1000;
            }
        }
        return _run;
    }

    #region Text
    /// <summary>
    /// Title and caption show table text by number through ObjectManager.getText; RunScene hides
    /// both after each cutscene.
    /// </summary>
    public void ShowTitle(int num)
    {
        titleLabel.gameObject.SetActive(true);
        titleLabel.text = ObjectManager.instance.getText(num);
    }
    public void HideTitle()
    {
        titleLabel.gameObject.SetActive(false);
    }

    public void ShowCaption(int num)
    {
        captionLabel.gameObject.SetActive(true);
        captionLabel.text = ObjectManager.instance.getText(num);
    }

    public void HideCaption()
    {
        captionLabel.gameObject.SetActive(false);
    }

    #endregion
}
