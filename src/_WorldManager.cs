/*
 * Drives a single test scene. On startup it spawns the game camera, loads the skill table and, if
 * a prefab path is set, spawns a local player. Each frame after that it turns keyboard or touch
 * input into movement, attack and skill calls on the player's CharAnimator. A separate playlist
 * mode disables that animator component and plays named animation states in sequence, while
 * LateUpdate applies the Animator's horizontal root motion by hand. Monster respawn areas are read
 * from and written back to XML files under the data path, and their coordinates are scaled by ten
 * between file and memory. Other code reaches the manager through a static reference set in Awake,
 * and static helpers convert XML tables to binary files.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LantaRex;
using System.Xml;
using System.Runtime.Serialization.Formatters.Binary; // BinaryFormatter
using System.IO; // FileStream
using System.Runtime.Serialization;
using System.Xml.Serialization;


public class WorldManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and never cleared. If several WorldManager components exist, the one whose
    /// Awake runs last wins.
    /// </summary>
    private static WorldManager _instance = null;

    /// <summary>
    /// Returns the same reference as instance, which is null until an Awake has run, so callers can
    /// test it.
    /// </summary>
    public static WorldManager isInstance
    {
        get { return _instance; }
    }

    public static WorldManager instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// One playlist step: the animator state name played on layer 0, and the number of seconds to
    /// hold it before the next step.
    /// </summary>
    public struct sPlayStateListData
    {
        public float time;
        public string name;
    }

    /// <summary>
    /// Handle of the running RunPlayList coroutine. A non-null value means playback is in progress
    /// and makes StartPlayList a no-op.
    /// </summary>
    protected Coroutine runPlayList = null;

    /// <summary>
    /// Steps keyed by int. RunPlayList walks them in dictionary enumeration order, not sorted by
    /// key. Changing the dictionary while a pass is running makes the enumerator throw
    /// InvalidOperationException.
    /// </summary>
    Dictionary<int, sPlayStateListData> _playlist = new Dictionary<int, sPlayStateListData>();

    /// <summary>
    /// When true, RunPlayList repeats the whole list until StopPlayList stops it.
    /// </summary>
    bool _isLoop = false;

    public Dictionary<int, sPlayStateListData> playlist
    {
        get
        {
            return _playlist;
        }
    }

    public bool isRunningPlayList
    {
        get
        {
            return (null != runPlayList);
        }
    }

    public bool isLoop
    {
        get
        {
            return _isLoop;
        }
        set
        {
            _isLoop = value;
        }
    }

    /// <summary>
    /// Start treats "none" as "no player to spawn". Any other value is used as the prefab path for
    /// the local player.
    /// </summary>
    [HideInInspector]
    public string playerPrefabPath = "none";

    /// <summary>
    /// Prefab instantiated in Start, whose child Camera is cached. If it is left null, Start logs
    /// an error and returns before any table or player is loaded.
    /// </summary>
    public GameObject mainGameCamera = null;
    public GameObject mainUI = null;

    Camera _gameCamera = null;

    /// <summary>
    /// Current player object. While it is null, Update returns immediately and RunPlayList ends at
    /// once.
    /// </summary>
    GameObject _playerObject = null;
    public GameObject playerObject{ get{ return _playerObject; } }

    public Vector3 startPos = Vector3.zero;

    // Char Animation
    CharAnimator _charAnimator = null;

    /// <summary>
    /// Skill rows from the skill table, also indexed by their index field in skillData below. Both
    /// are filled in Start.
    /// </summary>
    List<XML_Skill> _skillList = null;
    public List<XML_Skill> skillList { get { return _skillList; } set { _skillList = value; } }
    Dictionary<int, XML_Skill> _skillData = new Dictionary<int, XML_Skill>();
    public Dictionary<int, XML_Skill> skillData { get { return _skillData; } set { _skillData = value; } }




    // monster resp
    public Dictionary<int, List<respData>> monsterRespList = new Dictionary<int, List<respData>>();
    /// <summary>
    /// Created in Awake as a fresh ScriptableObject instance, not loaded from an asset.
    /// </summary>
    MonsterResp _monsterResp = null;
    public MonsterResp monsterResp { get { return _monsterResp; } set { _monsterResp = value; } }
    public int currentRespIndex = -1;
    public int currentRespMap = 1;

    public GameObject navMeshObj = null;
    public bool isShowArea = false;

    /// <summary>
    /// Publishes the singleton. Unity runs the Awake of scene objects before any Start, so other
    /// components can use instance in their Start.
    /// </summary>
    void Awake()
    {
        _instance = this;
        _monsterResp = ScriptableObject.CreateInstance<MonsterResp>();

        // Replaces the lists built by the field initializers and any values set in the Inspector,
        // so walkable data always starts empty.
        walkableVertexList = new List<Vector3>();
        dontWalkableVertexList = new List<Vector3>();
        walkableTexture = null;
        tilePosion = new List<Vector3>();
    }

    /// <summary>
    /// Order matters here: the camera must exist, then the table manager is created and loaded
    /// before GetTable, and the skill dictionary is built before the player is spawned.
    /// </summary>
    void Start ()
    {
        if (null != mainGameCamera)
        {
            GameObject goGameCamera = Instantiate(mainGameCamera);
            _gameCamera = goGameCamera.GetComponentInChildren<Camera>();
        }
        else
        {
            Debug.LogError("Find Not GameCamera");
            return;
        }

        // The skill table is read right after StartLoad, so this relies on the table being
        // available as soon as StartLoad returns.
        TableManager.CreateInstance();

        TableManager.instance.StartLoad();

        XML_Skill_Table skill_table = TableManager.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;
        // A null table result here would throw on the next line, so the skill table must be part
        // of what StartLoad provides.
        _skillList = skill_table.skill;
        
        for (int i = 0; i < _skillList.Count; i++)
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so skill index values in
            // the table must be unique.
            _skillData.Add(_skillList[i].index, _skillList[i]);
        }

        if (playerPrefabPath != "none")
        {
            // LoadGameObject has no yield before its end, so it runs to completion inside this
            // StartCoroutine call.
            StartCoroutine(LoadGameObject(playerPrefabPath));
        }

        ParticlePlay.playTimeScale = 1.0f;        
    }

    /// <summary>
    /// Binds to a player object created elsewhere. It looks up the object by the player data's OID,
    /// caches its CharAnimator, points the camera at it and stores it back on the player data. It
    /// throws if GetObject returns null for that OID.
    /// </summary>
    void RecvLoadingDonePlayer()
    {
        int oid = ObjectManager.instance.playerData.nOID;
        _playerObject = ObjectManager.instance.GetObject(oid).gameObject;
        _charAnimator = _playerObject.GetComponent<CharAnimator>();

        CameraController.instance.target = _playerObject;

        ObjectManager.instance.playerData.gameObject = _playerObject;
    }
	
	/// <summary>
	/// Fills _direction each frame from the keyboard axes, replaced by the touch result on iPhone,
	/// and passes it to CharAnimator.Move. Action keys are handled in the same pass. Does nothing
	/// until a player exists.
	/// </summary>
	void Update ()
    {
        if (null == _playerObject)
            return;
        
        // The axes go into x and y, not z. Both components are written whenever either axis is
        // non-zero: Horizontal 1 and Vertical 0 give (1, 0, z) with z unchanged.
        if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)
        {
            _direction.x = Input.GetAxis("Horizontal");
            _direction.y = Input.GetAxis("Vertical");
        }
        else
        {
            _direction = Vector3.zero;
        }

        // This else-if chain allows at most one action per frame, and Space is checked first.
        // Pressing Space and 1 together only attacks. Keys 1 to 4 send fixed skill ids to OnSkill,
        // each with a second argument of 1.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Attack();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            if (null != _charAnimator)
                _charAnimator.OnSkill(111, 1);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            if(null != _charAnimator)
                _charAnimator.OnSkill(121, 1);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            if(null != _charAnimator)
                _charAnimator.OnSkill(131, 1);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            if(null != _charAnimator)
                _charAnimator.OnSkill(141, 1);
        }

        if (Input.GetKeyUp(KeyCode.Space))
        {
        }
        
        #region iPhone Test

        // On iPhone, touch input replaces the keyboard result. Direction is the normalized offset
        // from where the first touch began to where it is now: start (100,100) and current
        // (100,160) give (0,1,0). A touch still at its start point gives the zero vector.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                // The start point is latched only once per touch, so the direction is measured
                // from where the finger went down.
                if (isTouch == false)
                {
                    touchBegin.x = Input.GetTouch(0).position.x;
                    touchBegin.y = Input.GetTouch(0).position.y;
                    touchBegin.z = 0;

                    isTouch = true;
                }

                _direction = (new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0) - touchBegin).normalized;
            }
            else
            {
                // Lifting every finger zeroes the movement and unlatches, so the next touch sets a
                // new start point.
                _direction = Vector3.zero;
                isTouch = false;
            }

        }
        
        #endregion
        
        // Move is skipped while the CharAnimator component is disabled. That is how playlist mode
        // stops input from steering the player.
        if (null != _charAnimator && _charAnimator.enabled)
        {
            _charAnimator.Move(_direction);
        }
    }

    /// <summary>
    /// Runs only during playlist playback, when the animator component is disabled and the
    /// coroutine is running. It takes the Animator's root-motion delta for this frame, drops the
    /// vertical part and moves the character by the rest. A delta of (0.1, 0.05, 0.2) moves it by
    /// (0.1, 0, 0.2).
    /// </summary>
    void LateUpdate()
    {
        if (null != _charAnimator && _charAnimator.enabled == false && null != runPlayList)
        {
            Vector3 v = _charAnimator.animator.deltaPosition;

            v = new Vector3(v.x, 0.0f, v.z);

            _charAnimator.MovePos(_charAnimator.transform.position + v);
        }
    }

    /// <summary>
    /// Space bar action. The false argument is passed to OnAttack as given.
    /// </summary>
    void Attack()
    {
        if (null != _charAnimator)
        {
            _charAnimator.OnAttack(false);
        }
    }

    /// <summary>
    /// Registers a local player record (player id 1) and an object record (OID 103, owner 1) with
    /// ObjectManager, then builds the prefab through MakeGameObject. If an object was produced, it
    /// is cached, the camera is pointed at it and it is placed at startPos.
    /// </summary>
    IEnumerator LoadGameObject(string path)
    {
        _playerObject = null;

        PlayerData data = new PlayerData();
        data.nOID = 1;
        
        ObjectData objData = new ObjectData();
        objData.nOID = 103;
        objData.nPID = 1;
        // Each coordinate is truncated to int before scaling. The z value goes into the second
        // slot scaled by 100, while x and y are scaled by 10. startPos (2.7, 0.5, 3.9) gives (20,
        // 300, 0).
        objData.orgPos.setPos((int)startPos.x * 10, (int)startPos.z * 100, (int)startPos.y * 10);
        objData.orgPos.setAngle(0);
        data.isMyPlayer = true;

        ObjectManager.instance.AddPlayer(1, data);
        // Stored under key 1, the player id, while the object's own nOID is 103.
        ObjectManager.instance.AddObject(1, objData);

        objData.MakeGameObject(playerPrefabPath);

        // If MakeGameObject produced nothing, the player stays null, so Update and RunPlayList
        // stay inert.
        if (null != objData.gameObject)
        {
            _playerObject = objData.gameObject;
            _charAnimator = _playerObject.GetComponent<CharAnimator>();

            data.gameObject = _playerObject;

            ObjectManager.instance.playerData = data;
            // The camera controller is checked here because it may not exist yet during Start.
            if (null != CameraController.instance)
            {
                CameraController.instance.target = _playerObject;
            }

            // The scene position is set straight from startPos, unscaled, after the object is
            // made.
            _playerObject.transform.localPosition = startPos;
        }


        yield break;
    }

    /// <summary>
    /// Adopts an existing object as the player. data.gameObject must be non-null and
    /// CameraController.instance must exist, because neither is checked.
    /// </summary>
    public void SetPlayerData(ObjectData data)
    {
        _playerObject = data.gameObject;
        _charAnimator = _playerObject.GetComponent<CharAnimator>();

        _playerObject.transform.localPosition = startPos;
        CameraController.instance.target = _playerObject;
    }


    /// <summary>
    /// Counts dummies spawned so far. Each dummy gets OID 100 plus this count, so the first is 100
    /// and the next 101.
    /// </summary>
    int _dummyCount = 0;
    List<GameObject> _dummyObjList = new List<GameObject>();
    public void CreateDummyObj()
    {
        ObjectData objData = new ObjectData();
        objData.nOID = 100 + _dummyCount;
        objData.nPID = 0;
        // Unlike the player, the position is passed unscaled and in x, y, z order, each part
        // truncated to int.
        objData.orgPos.setPos((int)(startPos.x), (int)(startPos.y), (int)(startPos.z));
        objData.orgPos.setAngle(0);

        ObjectManager.instance.AddObject(objData.nOID, objData);

        string path = "Assets/Design/Char/Prefabs/Monster/Dummy";

        // The next line uses gameObject without a check, so this path must produce an object.
        objData.MakeGameObject(path);
        objData.gameObject.transform.localPosition = startPos;

        _dummyCount++;
    }

    private void OnApplicationQuit()
    {
    }

    #region Play Base List

    /// <summary>
    /// Starts playback only if none is running. The coroutine is started by name so StopPlayList
    /// can stop it with the same string.
    /// </summary>
    public void StartPlayList()
    {
        if (null == runPlayList)
        {
            runPlayList = StartCoroutine("RunPlayList");
        }
    }

    /// <summary>
    /// Stops the coroutine by name, clears the handle, re-enables the animator component and
    /// returns the character to idle. When nothing is running it does nothing.
    /// </summary>
    public void StopPlayList()
    {
        if (null != runPlayList)
        {
            StopCoroutine("RunPlayList");
            runPlayList = null;

            _charAnimator.enabled = true;
            _charAnimator.OnIdle();
        }
    }

    /// <summary>
    /// Disables the CharAnimator component, then plays each step's state on layer 0 from normalized
    /// time 0 and waits for that step's time. One pass runs when isLoop is false; otherwise passes
    /// repeat. After a normal finish it restores the component, idles the character and clears the
    /// handle.
    /// </summary>
    IEnumerator RunPlayList()
    {
        if (null == _playerObject)
            yield break;

        _charAnimator.enabled = false;

        do
        {
            // An empty list waits one frame per pass, so looping over an empty list does not stall
            // inside a single frame.
            if (_playlist.Count == 0)
                yield return null;

            foreach (KeyValuePair<int, sPlayStateListData> kv in _playlist)
            {
                _charAnimator.animator.Play(kv.Value.name, 0, 0.0f);
                // WaitForSeconds uses scaled time, so Time.timeScale stretches or shrinks each
                // step.
                yield return new WaitForSeconds(kv.Value.time);
            }
        } while (_isLoop);

        _charAnimator.enabled = true;
        _charAnimator.OnIdle();

        runPlayList = null;
    }

    #endregion



    #region Load & Save Resp Single Data

    /// <summary>
    /// Replaces monsterRespList with the contents of Table_Single_Dungeon.xml. Each respawn element
    /// gives a map id, and its resp children become that map's respData entries.
    /// </summary>
    public void LoadRespSingle()
    {
        string path = Application.dataPath + "/Table_Single_Dungeon.xml";

        if (string.IsNullOrEmpty(path))
            return;

        // The list is cleared before parsing, so a parse error leaves it partly filled.
        monsterRespList.Clear();

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(path);

        XmlNode root = doc.SelectSingleNode("root");
        XmlNodeList nodes = root.SelectNodes("respawn");

        int mapIndex = 0;

        foreach (XmlNode node in nodes)
        {
            // Map ids must be unique, because monsterRespList.Add below throws on a repeated map.
            mapIndex = int.Parse(node.Attributes["map"].Value);

            List<respData> list = new List<respData>();

            XmlNodeList respNodes = node.SelectNodes("resp");

            foreach (XmlNode resp in respNodes)
            {
                respData data = new respData();

                if (null != resp.Attributes.GetNamedItem("area_num"))
                {
                    // A missing area_num becomes 0, and a missing resp_type becomes
                    // respt_rectangle.
                    data.area_num = int.Parse(resp.Attributes["area_num"].Value);
                }
                else
                {
                    data.area_num = 0;
                }

                if (null != resp.Attributes.GetNamedItem("resp_type"))
                {
                    data.resp_type = (resp.Attributes["resp_type"].Value);
                }
                else
                {
                    data.resp_type = "respt_rectangle";
                }

                if (null != resp.Attributes.GetNamedItem("top"))
                {
                    // File values are divided by ten with integer truncation, so 125 becomes 12.
                    // Saving multiplies back, so that entry is written as 120. Coordinates absent
                    // from the file keep respData's default values.
                    data.top = int.Parse(resp.Attributes["top"].Value) / 10;
                }

                if (null != resp.Attributes.GetNamedItem("right"))
                {
                    data.right = int.Parse(resp.Attributes["right"].Value) / 10;
                }

                if (null != resp.Attributes.GetNamedItem("bottom"))
                {
                    data.bottom = int.Parse(resp.Attributes["bottom"].Value) / 10;
                }

                if (null != resp.Attributes.GetNamedItem("left"))
                {
                    data.left = int.Parse(resp.Attributes["left"].Value) / 10;
                }

                if (null != resp.Attributes.GetNamedItem("circle_pos_x"))
                {
                    data.circle_pos_x = int.Parse(resp.Attributes["circle_pos_x"].Value) / 10;
                }

                if (null != resp.Attributes.GetNamedItem("circle_pos_y"))
                {
                    data.circle_pos_y = int.Parse(resp.Attributes["circle_pos_y"].Value) / 10;
                }

                if (null != resp.Attributes.GetNamedItem("circle_radius"))
                {
                    data.circle_radius = int.Parse(resp.Attributes["circle_radius"].Value) / 10;
                }

                // These attributes are required. For a missing one the indexer returns null and
                // the .Value access throws.
                data.dir = int.Parse(resp.Attributes["dir"].Value);
                data.moveRange = int.Parse(resp.Attributes["moverange"].Value);
                data.cycle = int.Parse(resp.Attributes["cycle"].Value);
                data.isarea = int.Parse(resp.Attributes["isarea"].Value);
                data.max = int.Parse(resp.Attributes["max"].Value);
                data.min = int.Parse(resp.Attributes["min"].Value);
                data.npc = resp.Attributes["npc"].Value;

                // Optional fields keep their defaults when absent, but saving writes every one of
                // them back.
                if (null != resp.Attributes.GetNamedItem("floor"))
                {
                    data.floor = int.Parse(resp.Attributes["floor"].Value);
                }

                if (null != resp.Attributes.GetNamedItem("wave"))
                {
                    data.wave = int.Parse(resp.Attributes["wave"].Value);
                }

                if (null != resp.Attributes.GetNamedItem("difficulty"))
                {
                    data.difficulty = int.Parse(resp.Attributes["difficulty"].Value);
                }

                if (null != resp.Attributes.GetNamedItem("dayofweek"))
                {
                    data.dayofweek = int.Parse(resp.Attributes["dayofweek"].Value);
                }

                if (null != resp.Attributes.GetNamedItem("classtype"))
                {
                    data.classtype = int.Parse(resp.Attributes["classtype"].Value);
                }

                if (null != resp.Attributes.GetNamedItem("desc"))
                {
                    data.desc = resp.Attributes["desc"].Value;
                }

                list.Add(data);
            }

            monsterRespList.Add(mapIndex, list);
        }
    }


    /// <summary>
    /// Rebuilds Table_Single_Dungeon.xml from monsterRespList and overwrites the file. Unlike
    /// SaveResp, it writes rectangle bounds as they stand, without reordering them.
    /// </summary>
    public void SaveRespSingle()
    {
        string path = Application.dataPath + "/Table_Single_Dungeon.xml";

        if (string.IsNullOrEmpty(path))
            return;

        XmlDocument doc = new XmlDocument();
        XmlElement root = doc.CreateElement("root");

        foreach (KeyValuePair<int, List<respData>> kv in monsterRespList)
        {
            XmlElement mapNode = doc.CreateElement("respawn");

            mapNode.SetAttribute("map", kv.Key.ToString());

            for (int i = 0; i < kv.Value.Count; ++i)
            {
                XmlElement respNode = doc.CreateElement("resp");

                respNode.SetAttribute("area_num", kv.Value[i].area_num.ToString());
                respNode.SetAttribute("resp_type", kv.Value[i].resp_type);

                // Only the exact string respt_rectangle writes rectangle bounds. Any other type
                // writes the circle fields instead, and the other set is dropped.
                if (kv.Value[i].resp_type == "respt_rectangle")
                {
                    respNode.SetAttribute("top", (kv.Value[i].top * 10).ToString());
                    respNode.SetAttribute("right", (kv.Value[i].right * 10).ToString());
                    respNode.SetAttribute("bottom", (kv.Value[i].bottom * 10).ToString());
                    respNode.SetAttribute("left", (kv.Value[i].left * 10).ToString());
                }
                else
                {
                    respNode.SetAttribute("circle_pos_x", (kv.Value[i].circle_pos_x * 10).ToString());
                    respNode.SetAttribute("circle_pos_y", (kv.Value[i].circle_pos_y * 10).ToString());
                    // The int cast applies before the multiply, so any fractional part of the
                    // radius is lost before scaling by ten.
                    respNode.SetAttribute("circle_radius", ((int)kv.Value[i].circle_radius * 10).ToString());
                }
                
                respNode.SetAttribute("dir", kv.Value[i].dir.ToString());
                respNode.SetAttribute("moverange", kv.Value[i].moveRange.ToString());
                respNode.SetAttribute("cycle", kv.Value[i].cycle.ToString());
                respNode.SetAttribute("isarea", kv.Value[i].isarea.ToString());
                respNode.SetAttribute("max", kv.Value[i].max.ToString());
                respNode.SetAttribute("min", kv.Value[i].min.ToString());
                respNode.SetAttribute("npc", kv.Value[i].npc);
                
                // Written unconditionally, so fields that were absent when loading come back as
                // explicit default values.
                respNode.SetAttribute("floor", kv.Value[i].floor.ToString());
                respNode.SetAttribute("wave", kv.Value[i].wave.ToString());
                
                respNode.SetAttribute("difficulty", kv.Value[i].difficulty.ToString());
                respNode.SetAttribute("dayofweek", kv.Value[i].dayofweek.ToString());
                respNode.SetAttribute("classtype", kv.Value[i].classtype.ToString());

                // An empty or null description writes no desc attribute at all.
                if (!string.IsNullOrEmpty(kv.Value[i].desc))
                {
                    respNode.SetAttribute("desc", kv.Value[i].desc.ToString());                    
                }

                mapNode.AppendChild(respNode);
            }

            root.AppendChild(mapNode);
        }

        doc.AppendChild(root);
        doc.Save(path);
    }

    #endregion ;



    #region Load & Save Resp Data

    /// <summary>
    /// Parses the same way as LoadRespSingle but reads Table_Respawn.xml. Both fill the same
    /// monsterRespList, so loading one discards data loaded from the other.
    /// </summary>
    public void LoadResp()
    {
        string path = Application.dataPath + "/Table_Respawn.xml";

        if (string.IsNullOrEmpty(path))
            return;

        monsterRespList.Clear();

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(path);

        XmlNode root = doc.SelectSingleNode("root");
        XmlNodeList nodes = root.SelectNodes("respawn");

        int mapIndex = 0;

        foreach (XmlNode node in nodes)
        {
            mapIndex = int.Parse(node.Attributes["map"].Value);

            List<respData> list = new List<respData>();

            XmlNodeList respNodes = node.SelectNodes("resp");

            foreach (XmlNode resp in respNodes)
            {
                respData data = new respData();

                if (null != resp.Attributes.GetNamedItem("area_num"))
                {
                    data.area_num = int.Parse(resp.Attributes["area_num"].Value);
                }
                else
                {
                    data.area_num = 0;
                }

                if (null != resp.Attributes.GetNamedItem("resp_type"))
                {
                    data.resp_type = (resp.Attributes["resp_type"].Value);
                }
                else
                {
                    data.resp_type = "respt_rectangle";
                }

                if (null != resp.Attributes.GetNamedItem("top"))
                {
                    data.top = int.Parse(resp.Attributes["top"].Value) / 10;
                }

                if (null != resp.Attributes.GetNamedItem("right"))
                {
                    data.right = int.Parse(resp.Attributes["right"].Value) / 10;
                }

                if (null != resp.Attributes.GetNamedItem("bottom"))
                {
                    data.bottom = int.Parse(resp.Attributes["bottom"].Value) / 10;
                }

                if (null != resp.Attributes.GetNamedItem("left"))
                {
                    data.left = int.Parse(resp.Attributes["left"].Value) / 10;
                }

                if (null != resp.Attributes.GetNamedItem("circle_pos_x"))
                {
                    data.circle_pos_x = int.Parse(resp.Attributes["circle_pos_x"].Value) / 10;
                }

                if (null != resp.Attributes.GetNamedItem("circle_pos_y"))
                {
                    data.circle_pos_y = int.Parse(resp.Attributes["circle_pos_y"].Value) / 10;
                }

                if (null != resp.Attributes.GetNamedItem("circle_radius"))
                {
                    data.circle_radius = int.Parse(resp.Attributes["circle_radius"].Value) / 10;
                }

                data.dir = int.Parse(resp.Attributes["dir"].Value);
                data.moveRange = int.Parse(resp.Attributes["moverange"].Value);
                data.cycle = int.Parse(resp.Attributes["cycle"].Value);
                data.isarea = int.Parse(resp.Attributes["isarea"].Value);
                data.max = int.Parse(resp.Attributes["max"].Value);
                data.min = int.Parse(resp.Attributes["min"].Value);
                data.npc = resp.Attributes["npc"].Value;

                if (null != resp.Attributes.GetNamedItem("floor"))
                {
                    data.floor = int.Parse(resp.Attributes["floor"].Value);
                }

                if (null != resp.Attributes.GetNamedItem("wave"))
                {
                    data.wave = int.Parse(resp.Attributes["wave"].Value);
                }

                if (null != resp.Attributes.GetNamedItem("difficulty"))
                {
                    data.difficulty = int.Parse(resp.Attributes["difficulty"].Value);
                }

                if (null != resp.Attributes.GetNamedItem("dayofweek"))
                {
                    data.dayofweek = int.Parse(resp.Attributes["dayofweek"].Value);
                }

                if (null != resp.Attributes.GetNamedItem("classtype"))
                {
                    data.classtype = int.Parse(resp.Attributes["classtype"].Value);
                }

                if (null != resp.Attributes.GetNamedItem("desc"))
                {
                    data.desc = resp.Attributes["desc"].Value;
                }

                list.Add(data);
            }

            monsterRespList.Add(mapIndex, list);
        }
    }


    /// <summary>
    /// Writes monsterRespList to Table_Respawn.xml, overwriting it, after putting each rectangle's
    /// bounds in order.
    /// </summary>
    public void SaveResp()
    {
        string path = Application.dataPath + "/Table_Respawn.xml";

        if (string.IsNullOrEmpty(path))
            return;

        XmlDocument doc = new XmlDocument();
        XmlElement root = doc.CreateElement("root");

        foreach (KeyValuePair<int, List<respData>> kv in monsterRespList)
        {
            XmlElement mapNode = doc.CreateElement("respawn");

            mapNode.SetAttribute("map", kv.Key.ToString());

            for (int i = 0; i < kv.Value.Count; ++i)
            {
                XmlElement respNode = doc.CreateElement("resp");

                respNode.SetAttribute("area_num", kv.Value[i].area_num.ToString());
                respNode.SetAttribute("resp_type", kv.Value[i].resp_type);

                if (kv.Value[i].resp_type == "respt_rectangle")
                {
                    // Swaps values so that left <= right and bottom <= top. The swap assigns
                    // through the list indexer, so the stored entries change too, not only the
                    // file. Left 30 and right 10 become left 10 and right 30, written as 100 and
                    // 300.
                    if (kv.Value[i].right < kv.Value[i].left)
                    {
                        int left                = kv.Value[i].left;
                        kv.Value[i].left        = kv.Value[i].right;
                        kv.Value[i].right       = left;
                    }

                    if (kv.Value[i].top < kv.Value[i].bottom)
                    {
                        int bottom              = kv.Value[i].bottom;
                        kv.Value[i].bottom      = kv.Value[i].top;
                        kv.Value[i].top         = bottom;
                    }

                    respNode.SetAttribute("top", (kv.Value[i].top * 10).ToString());
                    respNode.SetAttribute("right", (kv.Value[i].right * 10).ToString());
                    respNode.SetAttribute("bottom", (kv.Value[i].bottom * 10).ToString());
                    respNode.SetAttribute("left", (kv.Value[i].left * 10).ToString());
                }
                else
                {
                    respNode.SetAttribute("circle_pos_x", (kv.Value[i].circle_pos_x * 10).ToString());
                    respNode.SetAttribute("circle_pos_y", (kv.Value[i].circle_pos_y * 10).ToString());
                    respNode.SetAttribute("circle_radius", ((int)kv.Value[i].circle_radius * 10).ToString());
                }

                respNode.SetAttribute("dir", kv.Value[i].dir.ToString());
                respNode.SetAttribute("moverange", kv.Value[i].moveRange.ToString());
                respNode.SetAttribute("cycle", kv.Value[i].cycle.ToString());
                respNode.SetAttribute("isarea", kv.Value[i].isarea.ToString());
                respNode.SetAttribute("max", kv.Value[i].max.ToString());
                respNode.SetAttribute("min", kv.Value[i].min.ToString());
                respNode.SetAttribute("npc", kv.Value[i].npc);

                respNode.SetAttribute("floor", kv.Value[i].floor.ToString());
                respNode.SetAttribute("wave", kv.Value[i].wave.ToString());

                respNode.SetAttribute("difficulty", kv.Value[i].difficulty.ToString());
                respNode.SetAttribute("dayofweek", kv.Value[i].dayofweek.ToString());
                respNode.SetAttribute("classtype", kv.Value[i].classtype.ToString());

                if (!string.IsNullOrEmpty(kv.Value[i].desc))
                {
                    respNode.SetAttribute("desc", kv.Value[i].desc.ToString());
                }

                mapNode.AppendChild(respNode);
            }

            root.AppendChild(mapNode);
        }

        doc.AppendChild(root);
        doc.Save(path);
    }

    #endregion
    
    #region Table Data

    /// <summary>
    /// Filled by TestXML. Because it is static, it belongs to no scene object.
    /// </summary>
    public static XML_StringToIndex_Table stringTable = null;

    /// <summary>
    /// First converts the string-to-index table, loads it into stringTable and calls Complete on
    /// it. Then it converts each remaining listed table through XML_Convert.XmlToByte.
    /// </summary>
    public static void TestXML()
    {
        stringTable = null;
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_StringToIndex_Table>("Table_StringToIndex");
        stringTable = new XML_StringToIndex_Table();
        string strFileName = "/Table/XML/Table_StringToIndex.xml";
        stringTable.DeSerialize(Application.dataPath + strFileName, null);
        stringTable.Complete();

        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Char_Table>("Table_Char");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Skill_Table>("Table_Skill");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Map_Table>("Table_Map");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Npc_Table>("Table_Npc");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Item_Table>("Table_Item");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_ClassDataTable>("Table_ClassData");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Sound_Table>("Table_Sound");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_GameData_Table>("Table_GameData");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_MapPoint_Table>("Table_mapoint");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_String_Table>("Table_StringQuest");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Respawn_Table>("Table_Respawn");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Store_Table>("Table_ItemStore");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Buff_Table>("Table_Buff");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Plane_Dungeon_Table>("Table_Plane_Dungeon");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Plane2_Dungeon_Table>("Table_Plane2_Dungeon");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_GameTalk_Table>("Table_talk");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Craft_Table>("Table_Craft");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Guardian_Table>("Table_Guardian");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Shadow_Dungeon_Table>("Table_Shadow_Dungeon");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Single_Dungeon_Table>("Table_Single_Dungeon");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_DummyPlayer_Table>("Table_PvpDummy");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Quest2_Table>("Table_quest");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Portal_Table>("Table_Portal");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_SystemString_Table>("Table_StringSystem");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_RandomBox_Table>("Table_RandomBox");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Achievement_Table>("Table_Achievement");
        LantaRex.XML_Convert.XmlToByte<LantaRex.XML_Trigger_Table>("Table_Trigger");
    }

    /// <summary>
    /// Reads the XML file named fileName under Table/XML as an XML_Char_Table, whatever that name
    /// is. It writes the table with BinaryFormatter to Table/Byte as fileName.bytes, truncating any
    /// existing file, then reads it back through DeSerializeBinary.
    /// </summary>
    private void XmlToByte(string fileName)
    {
        string strFileName = "/Table/XML/" + fileName + ".xml";
        LantaRex.XML_Char_Table xml_char_table = new LantaRex.XML_Char_Table();
        xml_char_table.DeSerialize(Application.dataPath + strFileName, null);

        // BinaryFormatter의 Serialize 메소드를 사용하여 파일로 저장 
        string strByteName = "/Table/Byte/" + fileName + ".bytes";
        BinaryFormatter formatter = new BinaryFormatter();
        using (FileStream fs = new FileStream(Application.dataPath + strByteName, FileMode.Create))
        {
            formatter.Serialize(fs, xml_char_table);
        }

        // BinaryFormatter의 Deserialize 메소드를 사용하여 파일로부터 불러오기 
        LantaRex.XML_Char_Table data = (LantaRex.XML_Char_Table)LantaRex.XML_Base.DeSerializeBinary(Application.dataPath + strByteName);
    }

    /// <summary>
    /// Does the same XML-to-binary round trip, using the skill table type.
    /// </summary>
    private void XmlToByteSkill(string fileName)
    {
        string strFileName = "/Table/XML/" + fileName + ".xml";
        LantaRex.XML_Skill_Table xml_char_table = new LantaRex.XML_Skill_Table();
        xml_char_table.DeSerialize(Application.dataPath + strFileName, null);

        // BinaryFormatter의 Serialize 메소드를 사용하여 파일로 저장 
        string strByteName = "/Table/Byte/" + fileName + ".bytes";
        BinaryFormatter formatter = new BinaryFormatter();
        using (FileStream fs = new FileStream(Application.dataPath + strByteName, FileMode.Create))
        {
            formatter.Serialize(fs, xml_char_table);
        }

        // BinaryFormatter의 Deserialize 메소드를 사용하여 파일로부터 불러오기 
        LantaRex.XML_Skill_Table data = (LantaRex.XML_Skill_Table)LantaRex.XML_Base.DeSerializeBinary(Application.dataPath + strByteName);
    }

    /// <summary>
    /// Public walkable-area data. Awake resets the texture to null and every list to empty.
    /// </summary>
    public Texture2D walkableTexture = null;
    public List<Vector3> walkableVertexList = new List<Vector3>();
    public List<Vector3> dontWalkableVertexList = new List<Vector3>();
    public List<Vector3> tilePosion = new List<Vector3>();
    /// <summary>
    /// Movement vector shared by Update's keyboard and touch branches and passed to Move.
    /// </summary>
    Vector3 _direction = Vector3.zero;
    /// <summary>
    /// Where the current touch began, together with the flag that marks it as latched.
    /// </summary>
    Vector3 touchBegin = Vector3.zero;
    bool isTouch = false;

    #endregion
}
