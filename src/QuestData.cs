/*
 * Tracks the player's quests and moves them forward as gameplay events arrive. QuestManager is a
 * singleton that persists across scene loads. It keeps running quests in runningQuestInfo, keyed
 * by quest number, and applies quest state pushed in through UpdateQuest. It also fans kill, item,
 * map, level and tutorial events out to every running quest. Each QuestData builds an ordered task
 * list from the quest table, with a placeholder at index 0, and forwards each event only to the
 * task at its current step. Progress is reported over the network, and CheckTask either advances
 * the step or sends completion. Task subclasses hold the matching rules and the coroutines that
 * walk the player to targets and play cutscene scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LantaRex;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Holds the set of running quests and the shared UI objects the tasks use. Its event methods are
/// the entry points the rest of the game calls. The task and quest classes below are nested here,
/// so their coroutines can call Object statics such as FindObjectOfType and Instantiate without
/// qualification.
/// </summary>
public class QuestManager : MonoSingleton<QuestManager>
{
    /// <summary>
    /// Marker object for the destroy task. QuestTaskDestroy moves it to the task position and shows
    /// it once the player reaches the target map, and hides it when the result window opens. Any
    /// code that touches it checks it for null first.
    /// </summary>
    public GameObject questArea;
    /// <summary>
    /// Guide marker for the collect task. QuestTaskCollect.RunTask places it on the target item. It
    /// is hidden again on every ItemCollect call and when that task finishes.
    /// </summary>
    public GameObject questLineObj;

    /// <summary>
    /// Backing field shared by currentQuest, selectQuest and startQuest. UpdateQuest and
    /// QuestData.RunComplete also write it directly to drop a finished quest, which skips the
    /// animator call in the startQuest setter.
    /// </summary>
    private QuestData _currentQuest = null;
    /// <summary>
    /// Plain accessor with no side effects. Use startQuest instead when the player animator must
    /// also begin running the quest.
    /// </summary>
    public QuestData currentQuest
    {
        get
        {
            return _currentQuest;
        }
        set
        {
            _currentQuest = value;
        }
    }
    /// <summary>
    /// A quest parked for a later CheckSaveQuestData call. RemoveAll also clears it.
    /// </summary>
    public QuestData SaveQuestData = null;

    /// <summary>
    /// Consumes SaveQuestData. It returns false only when nothing is saved. Otherwise it tries to
    /// chain to the next quest, drops the saved quest when NextQuestCheck returns false, and clears
    /// the slot. A second call in a row therefore returns false.
    /// </summary>
    public bool CheckSaveQuestData()
    {
        if (SaveQuestData == null)
            return false;
        // On a false result the finished quest is taken out of the running set. If it was the
        // current quest, that is cleared too, and the quest list UI is told to refresh.
        if (!NextQuestCheck(SaveQuestData))
        {
            if (currentQuest == SaveQuestData)
                currentQuest = null;
            runningQuestInfo.Remove(SaveQuestData.questNum);
            CommonUtil.SendMSG("SetQuestList");
        }
        SaveQuestData = null;
        return true;
    }

    /// <summary>
    /// DontDestroyOnLoad keeps this manager, and with it runningQuestInfo, alive when scenes
    /// change. State is only dropped through RemoveAll.
    /// </summary>
    public override void Init()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Running quests keyed by quest number. UpdateQuest keeps at most one entry per quest_type:
    /// adding a new quest evicts any entry of the same type. Every event method iterates over the
    /// values, so none of them may add or remove entries while they loop.
    /// </summary>
    public Dictionary<int, QuestData> runningQuestInfo = new Dictionary<int, QuestData>();

    /// <summary>
    /// The quest waiting for a talk to finish. RunAccept and RunComplete set it before starting a
    /// talk, and OnRecvCompleteTalk hands the finished talk index back to it and clears it.
    /// </summary>
    public QuestData _reqTalkQuest = null;
    /// <summary>
    /// Read-only alias for the same backing field as currentQuest.
    /// </summary>
    public QuestData selectQuest
    {
        get
        {
            return _currentQuest;
        }
    }
    /// <summary>
    /// Write-only setter that stores the quest and, when it is not null, asks the player animator
    /// to run it. Setting null, as RemoveAll does, only clears the field.
    /// </summary>
    public QuestData startQuest
    {
        set
        {
            _currentQuest = value;

            if (_currentQuest != null)
                ObjectManager.instance.playerObject.animator.RunningQuest(_currentQuest);
        }
    }
    /// <summary>
    /// Routes a finished talk to the waiting quest exactly once, because the slot is cleared right
    /// away. The waiting coroutine compares the index it gets with its own talk_start. When no
    /// quest is waiting, the call does nothing.
    /// </summary>
    public void OnRecvCompleteTalk(int talkIndex)
    {
        if (_reqTalkQuest != null)
        {
            _reqTalkQuest.TalkEnd(talkIndex);
            _reqTalkQuest = null;
        }
    }
    /// <summary>
    /// Each frame, calls OnUpdate on the current-step task of each accepted quest. Of the task
    /// types here, QuestTaskMovePos is the one that overrides OnUpdate; it uses the call to detect
    /// arrival.
    /// </summary>
    void Update()
    {
        foreach (QuestData qd in runningQuestInfo.Values)
        {

            if (qd.isAccept )
            {
                QuestTaskBase task = qd.getTask();
                if(task != null)
                    task.OnUpdate();
            }
        }
    }

    /// <summary>
    /// Applies quest state received for questNum. It creates the QuestData if needed, copies the
    /// flags, and sets step and value through SetValue, which may advance or complete the quest. It
    /// then handles reward chaining, re-checks level and map tasks against the player's current
    /// state, and refreshes the quest list.
    /// </summary>
    public void UpdateQuest(int questNum, bool accept, bool complete, bool reward, int step, int val)
    {
        // Marking a quest as loaded makes initQuest skip its default accept request.
        currQuestIndex = questNum;
        isLoadQuest = true;
        QuestData quest; 
        bool newcheck = false;
        // For a new quest, the questNum setter loads the table row and builds the task list before
        // the quest_type comparison below reads questInfo.
        if(!runningQuestInfo.TryGetValue(questNum, out quest))
        {
            newcheck = true;
            quest = new QuestData();
            quest.questNum = questNum;
            // Keys are gathered first and removed afterwards, because removing from a Dictionary
            // while enumerating it throws an InvalidOperationException. Example: if quests 5 and 9
            // share this quest's type, both are evicted before the new quest is added.
            List<int> resetlist = new List<int>();
            foreach (var q in runningQuestInfo)
            {
                if(q.Value.questInfo.quest_type == quest.questInfo.quest_type)
                {
                    resetlist.Add(q.Key);
                }
            }
            for (int i = 0; i < resetlist.Count; i++)
                runningQuestInfo.Remove(resetlist[i]);
            runningQuestInfo.Add(questNum, quest);
        }

        quest.isAccept = accept;
        quest.isComplete = complete;
        quest.isReward = reward;
        // The "sent" flags mirror the incoming state. A quest that is already complete or rewarded
        // will not send its complete or reward packet again, and one that is not will send it when
        // it reaches that point.
        if (!quest.isReward)
        {
            quest.isSendReward = false;
        }
        else
        {
            quest.isSendReward = true;
        }
        if (!quest.isComplete)
        {
            quest.isSendComplete = false;
        }
        else
        {
            quest.isSendComplete = true;
        }

        // SetValue moves the step, which fires OnFinish and OnStart on the tasks, then sets the
        // value and runs CheckTask.
        quest.SetValue(step, val);
        // Step 0 is the placeholder task, meaning the quest is offered but not started, so the
        // animator is told to run the accept flow.
        if(step == 0)
        {
            ObjectManager.instance.playerObject.animator.RunningQuestAccept((QuestData)quest);
        }

        if (quest.isReward)
        {
            // The quest is chained and dropped straight away when it has no reward items, or when
            // it was first seen in this call as already rewarded. Otherwise the reward window
            // opens and decides what happens next.
            if(quest.questInfo.reward.Count == 0 || newcheck)
            {
                if (!NextQuestCheck(quest))
                {
                    if (_currentQuest == quest)
                        _currentQuest = null;
                    runningQuestInfo.Remove(quest.questNum);
                    if (UIGame.instance != null)
                        UIGame.instance.gameObject.SetActive(true);
                }
            }
            else 
            {
                if (UIGameMenu.instance != null)
                    UIGameMenu.instance.OpenQuestReward((QuestData)quest);
            }
            
        }
        // Feeds the current level and map to every quest, so a new step with a level or map-move
        // task completes at once if the player already meets it.
        levelUP(ObjectManager.instance.playerObject.status.level);
        moveMap(ObjectManager.instance.playerData.nMapID);
        CommonUtil.SendMSG("SetQuestList");
    }

    /// <summary>
    /// Each event method below forwards to every running quest. QuestData hands the event to its
    /// current-step task, sends a value update when that task reports progress, and then runs
    /// CheckTask.
    /// </summary>
    public void killMonster(int id)
    {
        foreach (QuestData qd in runningQuestInfo.Values)
        {
            qd.NpcKill(id);
        }        
    }

    public void killPlayer()
    {
        foreach (QuestData qd in runningQuestInfo.Values)
        {
            qd.killPlayer();
        }
    }

    public void itemGain(int id)
    {
        foreach (QuestData qd in runningQuestInfo.Values)
        {
            qd.NpcItem(id);
        }
    }

    public void itemDelivery(int id)
    {
        foreach (QuestData qd in runningQuestInfo.Values)
        {
            qd.ItemDelivery(id);
        }
    }
    public void itemCollect(int id)
    {
        foreach (QuestData qd in runningQuestInfo.Values)
        {
            qd.ItemCollect(id);
        }
    }
    /// <summary>
    /// Notifies every quest that a collect action finished. QuestNpcItemGain completes on this
    /// call, and QuestTaskDelivery uses it to release its waiting RunTask.
    /// </summary>
    public void collectFinish()
    {
        foreach (var q in runningQuestInfo)
        {
            q.Value.CollectFinish();
        }
    }

    public void itemUse(int id)
    {
        foreach (QuestData qd in runningQuestInfo.Values)
        {
            qd.ItemUse(id);
        }
    }
    public void dungeonClear(int id)
    {
        foreach (QuestData qd in runningQuestInfo.Values)
        {
            qd.DungeonClear(id);
        }
    }
    
    public void levelUP(int level)
    {
        foreach (QuestData qd in runningQuestInfo.Values)
        {
            qd.LevelUP(level);
        }
    }

    public void moveMap(int id)
    {
        foreach (QuestData qd in runningQuestInfo.Values)
        {
            qd.MoveMap(id);
        }
    }

    public void itemEquip(int id)
    {
        foreach (QuestData qd in runningQuestInfo.Values)
        {
            qd.itemEquip(id);
        }
    }

    /// <summary>
    /// Passes the tutorial type's name as a string. QuestData.tutorialComplate turns that string
    /// into the index the tutorial task compares.
    /// </summary>
    public void tutorialComplate(System.Type type)
    {
        string ttype = type.ToString();
        foreach (QuestData qd in runningQuestInfo.Values)
        {
            qd.tutorialComplate(ttype);
        }
    }

    /// <summary>
    /// Coroutine that waits 10 seconds and then sends an accept request for quest 1. isMainStart is
    /// true for the duration of the wait.
    /// </summary>
    IEnumerator initMainStart()
    {
        isMainStart = true;
        yield return new WaitForSeconds(10);
        MiroZa.Network_Send.Instance.C2G_Quest_Accept_Packet(1, 1, 0); isMainStart = false;

        yield break;
    }

    /// <summary>
    /// Resets the manager to an empty state. Running quests, the saved quest, the current quest,
    /// the active player task and the loaded flag are all cleared, so a later initQuest sends the
    /// default accept request again.
    /// </summary>
    public void RemoveAll()
    {
        runningQuestInfo.Clear();

        // StopCoroutine with a string only stops coroutines started with the same string name.
        // StopAllCoroutines at the end also stops those started any other way on this behaviour.
        StopCoroutine("RunTaskCoroutine");
        StopCoroutine("RunQuestCoroutine");
        StopCoroutine("RunQuestAcceptCoroutine");
        StopCoroutine("RunQuestCompleteCoroutine");
        runningPlayerTask = null;
        SaveQuestData = null;
        currentQuest = null;
        startQuest = null;
        isLoadQuest = false;
        StopAllCoroutines();
    }

    /// <summary>
    /// Requests quest 1 only when no quest state has arrived through UpdateQuest since start-up or
    /// the last RemoveAll.
    /// </summary>
    public void initQuest()
    {
        if(isLoadQuest == false)
            MiroZa.Network_Send.Instance.C2G_Quest_Accept_Packet(1, 1, 0);
    }

    /// <summary>
    /// Number of the quest most recently passed to UpdateQuest.
    /// </summary>
    public int currQuestIndex = 0;
    private bool isMainStart = false;
    private bool isLoadQuest = false;
    /// <summary>
    /// The task whose RunTask is currently moving the player. Tasks set it before waiting for
    /// arrival and clear it afterwards, and resetQuest uses it to resume that movement.
    /// </summary>
    public QuestTaskBase runningPlayerTask = null;

    /// <summary>
    /// Restores quest navigation. In single mode it only clears the path target. Otherwise it
    /// resumes an unfinished player task, through its quest when it has one, and if there is none
    /// it calls OnStart on each accepted quest's current task to point the path finder again.
    /// </summary>
    public void resetQuest()
    {
        if (MiroZa.Network_Send.Instance.singleMode)
        {
            PathFinder.instance.Clear();
        }
        else
        {
            if (runningPlayerTask != null && runningPlayerTask.complete == false)
            {
                if (runningPlayerTask.quest != null)
                {
                    ObjectManager.instance.playerObject.animator.RunningQuest(runningPlayerTask.quest);
                }
                else
                {
                    ObjectManager.instance.playerObject.animator.RunningQuestTask(runningPlayerTask);
                }
            }
            else
            {
                foreach (QuestData qd in runningQuestInfo.Values)
                {
                    if (qd.isAccept)
                    {
                        // OnStart here recomputes the path finder target: a teleport point, an
                        // NPC, a monster position or an item, depending on the task type.
                        qd.getTask().OnStart();
                    }
                }
            }
        }
    }


    /// <summary>
    /// Starts the follow-up quest named by next_quest when the table has a matching row. In single
    /// mode it is applied locally as accepted at step 0, and otherwise an accept packet is sent.
    /// Callers remove the finished quest from the running set when this returns false.
    /// </summary>
    public bool NextQuestCheck(QuestData quest)
    {
        bool ret = false;
        if(quest.questInfo.next_quest != 0)
        {
            XML_Quest2_Table xml = MonoSingleton<TableManager>.instance.GetTable<XML_Quest2_Table>() as XML_Quest2_Table;
            XML_Quest2 find = xml.quest.Find(s => s.index == quest.questInfo.next_quest);
            
            if(find != null)
            {
                if (MiroZa.Network_Send.Instance.singleMode)
                {
                    // In single mode UpdateQuest runs for the next quest. Because it is a new
                    // number of the same quest_type, UpdateQuest evicts the finished quest as
                    // well.
                    QuestManager.instance.UpdateQuest(quest.questInfo.next_quest, true, false, false, 0, 0); 
                }
                else
                {
                    MiroZa.Network_Send.Instance.C2G_Quest_Accept_Packet((byte)quest.questInfo.quest_type, quest.questInfo.next_quest, 0);
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Starts a task outside any quest's own flow. The animator's current quest is stopped first,
    /// OnStart then sets the path target, and the task is handed to the animator to run.
    /// </summary>
    public void AddTask(QuestTaskBase task)
    {
        ObjectManager.instance.playerObject.animator.StopQuest();
        task.OnStart(); ObjectManager.instance.playerObject.animator.RunningQuestTask(task);
    }

    /// <summary>
    /// Base task and factory. A plain instance also serves as the step-0 placeholder of every
    /// QuestData, with MaxValue 1 and no taskInfo. Subclasses override only the event handlers that
    /// match their type, and each handler returns true when the value changed and should be
    /// reported.
    /// </summary>
    public class QuestTaskBase
    {
        public QuestData quest = null;

        public string taskName = string.Empty;
        /// <summary>
        /// Target identifier compared by the handlers. CreateTask fills it with an NPC id, monster
        /// id, item id or map id depending on the task type.
        /// </summary>
        protected int _type;
        protected int _MaxValue = 0;
        protected int _CurValue = 0;
        protected int _areaNum;

        protected string _item_main;
        protected string _item_sub;

        /// <summary>
        /// Setting the value clamps it to MaxValue and recomputes complete. Example: with MaxValue
        /// 5, setting 6 stores 5 and completes the task, while setting 4 stores 4 and leaves it
        /// incomplete. With MaxValue 0, any value of 0 or more completes the task.
        /// </summary>
        public int CurValue
        {
            get { return _CurValue; }
            set
            {
                _CurValue = value;
                if(_CurValue >= _MaxValue)
                {
                    _CurValue = _MaxValue;
                    complete = true;
                }
                else
                {
                    complete = false;
                }
            }
        }
        public int MaxValue
        {
            get { return _MaxValue; }
            set { _MaxValue = value; }
        }

        public LantaRex.XML_Quest2_Task_Info taskInfo = null; 
        public bool complete = false;

        /// <summary>
        /// Builds the subclass for a table task and copies the fields its handlers compare. Talk,
        /// dungeon-clear, map-move, move-to-position, NPC item and tutorial tasks need a single
        /// hit, so MaxValue is 1. Count tasks take monster_count or item_count, and level tasks
        /// take the target level. An unlisted task type yields null.
        /// </summary>
        public static QuestTaskBase CreateTask(XML_Quest2_Task_Info task)
        {
            QuestTaskBase qtask = null;
            switch (task.task_type)
            {
                case E_TASK_TYPE2.npc_talk:
                    qtask = new QuestTaskTalk();
                    qtask._type = task.npc;
                    qtask._MaxValue = 1;
                    break;
                case E_TASK_TYPE2.npc_kill:
                    qtask = new QuestTaskKill();
                    qtask._type = task.monster;
                    qtask._MaxValue = task.monster_count;
                    qtask._areaNum = task.area_num;
                    break;
                case E_TASK_TYPE2.npc_destroy:
                    qtask = new QuestTaskDestroy();
                    qtask._type = task.monster;
                    qtask._MaxValue = task.monster_count;
                    break;
                case E_TASK_TYPE2.npc_item:
                    qtask = new QuestTaskItemGain();
                    qtask._type = task.item;
                    qtask._MaxValue = task.item_count;
                    break;
                case E_TASK_TYPE2.item_collect:
                    qtask = new QuestTaskCollect();
                    qtask._type = task.item;
                    qtask._MaxValue = task.item_count;
                    break;
                case E_TASK_TYPE2.item_delivery:
                    qtask = new QuestTaskDelivery();
                    qtask._type = task.item;
                    qtask._MaxValue = task.item_count;
                    break;
                case E_TASK_TYPE2.item_equip:
                    qtask = new QuestTaskItemEquip();
                    qtask._item_main = task.item_main;
                    qtask._item_sub = task.item_sub;
                    qtask._MaxValue = task.item_count;
                    break;
                case E_TASK_TYPE2.item_use:
                    qtask = new QuestTaskItemUse();
                    qtask._type = task.item;
                    qtask._MaxValue = task.item_count;
                    break;
                case E_TASK_TYPE2.pc_DGClear:
                    qtask = new QuestTaskDungeonClear();
                    qtask._type = task.map_id;
                    qtask._MaxValue = 1;
                    break;
                case E_TASK_TYPE2.pc_movement:
                    qtask = new QuestTaskMoveMap();
                    qtask._type = task.map_id;
                    qtask._MaxValue = 1;
                    break;
                case E_TASK_TYPE2.pc_LV:
                    qtask = new QuestTaskLevelUP();
                    qtask._MaxValue = task.level;
                    break;
                case E_TASK_TYPE2.pc_movepos:
                    qtask = new QuestTaskMovePos();
                    qtask.MaxValue = 1;
                    break;
                case E_TASK_TYPE2.npc_item_gain:
                    qtask = new QuestNpcItemGain();
                    qtask.MaxValue = 1;
                    qtask._type = task.item;
                    break;
                case E_TASK_TYPE2.tutorial_complate:
                    qtask = new QuestTutorial();
                    qtask.MaxValue = 1;
                    break;
            }
            // The display name is resolved through the game's text lookup from taskstring, and the
            // table row is kept in taskInfo for the movement and scene fields the subclasses read.
            if(qtask != null)
            {
                qtask.taskName = ObjectManager.instance.getText(task.taskstring);
                qtask.taskInfo = task;
            }
            return qtask;
        }

        /// <summary>
        /// Lifecycle hooks. The QuestData step setter calls OnFinish on the task being left and
        /// OnStart on the task being entered; QuestManager.Update calls OnUpdate.
        /// </summary>
        public virtual void OnStart() { }
        public virtual void OnFinish() { }
        public virtual void OnUpdate() { }

        /// <summary>
        /// Default handlers ignore the event and report no progress, so QuestData sends no update
        /// packet for task types that do not override them.
        /// </summary>
        public virtual bool NpcTalk(int npcID) { return false; }
        public virtual bool NpcKill(int npcID) { return false; }
        public virtual bool NpcItem(int itemID) { return false; }
        public virtual bool ItemDelivery(int itemID) { return false; }
        public virtual bool ItemCollect(int itemID) { return false; }
        public virtual bool ItemUse(int itemID) { return false; }
        public virtual bool itemEquip(int itemID) { return false; }
        public virtual bool DungeonClear(int mapID) { return false; }
        public virtual bool LevelUP(int lv) { return false; }
        public virtual bool MoveMap(int mapID) { return false; }
        public virtual bool CollectFinish() { return false; }
        public virtual bool tutorialComplate(int guideIndex) { return false; }
        public virtual void killPlayer() {}
        /// <summary>
        /// Progress text such as "3/10" for counted tasks. Task types with nothing to count return
        /// an empty string.
        /// </summary>
        public virtual string toString()
        {
            return "0/0";
        }



        /// <summary>
        /// Coroutine run by the player animator to carry out the task automatically. The base
        /// version ends at once.
        /// </summary>
        public virtual IEnumerator RunTask()
        {
            yield break;
        }
        public virtual void StopTask()
        {

        }
        
        /// <summary>
        /// Plays the accept cutscene for this task when accept_scene is set. The scene is loaded
        /// additively, its director is moved to the task position, the coroutine waits for playback
        /// to start and then to stop, and the scene is unloaded. RunAccept yields on this for task
        /// 1 before the opening talk.
        /// </summary>
        public IEnumerator RunDirector()
        {
            if (taskInfo == null)
                yield break;
            if (!string.IsNullOrEmpty(taskInfo.accept_scene))
            {

                string mapSceneName = taskInfo.accept_scene;
                // The bundle file name is accept_bundle plus ".unity3d". A null result means no
                // bundle is known, and the scene is then loaded by name from the build settings
                // instead.
                AssetBundleManager.AssetInfo assetScene = MonoSingleton<AssetBundleManager>.instance.OpenAsssetBundle(taskInfo.accept_bundle + ".unity3d");
                Debug.Log(taskInfo.accept_bundle + ".unity3d");
                if (assetScene != null)
                {
                    // The bundle loads asynchronously, so the coroutine polls once per frame until
                    // it is available.
                    while (assetScene.bundle == null)
                    {
                        yield return null;
                    }

                    Debug.Log(mapSceneName);

                    // Picks the first scene path in the bundle that contains the scene name,
                    // ignoring case. If no path matches, nothing is loaded or played.
                    string[] arrBundleNames = assetScene.bundle.GetAllScenePaths();
                    for (int i = 0; i < arrBundleNames.Length; i++)
                    {
                        if (arrBundleNames[i].ToLower().Contains(mapSceneName.ToLower()))
                        {
                            Debug.Log(arrBundleNames[i]);
                            // Additive loading keeps the current map loaded under the cutscene.
                            AsyncOperation loadingProgress = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(arrBundleNames[i], LoadSceneMode.Additive);
                            while (!loadingProgress.isDone)
                            {
                                yield return null;
                            }
                            loadingProgress.allowSceneActivation = true;
                            // FindObjectOfType returns any active director among the loaded
                            // scenes. If none is found, the waits are skipped and the scene is
                            // unloaded immediately.
                            UnityEngine.Playables.PlayableDirector cinema = FindObjectOfType<UnityEngine.Playables.PlayableDirector>();

                            if (cinema != null)
                            {
                                if (cinema.transform.parent != null)
                                {
                                    cinema.transform.parent.position = new Vector3(taskInfo.pos_x, taskInfo.pos_y, taskInfo.pos_z);
                                }
                                // Both waits are needed. Without the first, a director that has
                                // not started yet would pass the second loop at once and the scene
                                // would unload before playback.
                                while (cinema.state != UnityEngine.Playables.PlayState.Playing)
                                {
                                    yield return null;
                                }
                                while (cinema.state == UnityEngine.Playables.PlayState.Playing)
                                {
                                    yield return null;
                                }

                            }
                            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(arrBundleNames[i]);
                            break;
                        }
                    }
                }
                else
                {
                    AsyncOperation loadingProgress = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(mapSceneName, LoadSceneMode.Additive);
                    while (!loadingProgress.isDone)
                    {
                        yield return null;
                    }
                    loadingProgress.allowSceneActivation = true;
                    UnityEngine.Playables.PlayableDirector cinema = FindObjectOfType<UnityEngine.Playables.PlayableDirector>();

                    if (cinema != null)
                    {
                        if (cinema.transform.parent != null)
                        {
                            cinema.transform.parent.position = new Vector3(taskInfo.pos_x, taskInfo.pos_y, taskInfo.pos_z);
                        }
                        while (cinema.state != UnityEngine.Playables.PlayState.Playing)
                        {
                            yield return null;
                        }
                        while (cinema.state == UnityEngine.Playables.PlayState.Playing)
                        {
                            yield return null;
                        }

                    }
                    UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(mapSceneName);
                }
            }
        }

    }

    /// <summary>
    /// Completes when the tutorial index passed in by QuestData matches taskInfo.tutorial, or
    /// immediately in RunTask when the system guide check for this quest returns false.
    /// </summary>
    public class QuestTutorial : QuestTaskBase
    {
        public override void OnStart()
        {
            
        }
        public override void OnFinish()
        {
        }
        public override string toString()
        {
            return string.Empty;
        }

        public override bool tutorialComplate(int guideIndex)
        {
            if (taskInfo.tutorial == guideIndex)
            {
                // Setting CurValue to MaxValue (1) marks the task complete through the setter.
                CurValue = MaxValue;
                return true;
            }
            return false;
        }

        public override IEnumerator RunTask()
        {
            if (ObjectManager.instance.CheckSystemGuideQuest(quest.questNum) == false)
            {
                CurValue = MaxValue;
            }
            yield break;
        }

        public override void StopTask()
        {

        }
    }

    /// <summary>
    /// Walks the player to an NPC and triggers a collect action. The task completes on the
    /// collect-finished event, whichever running quest raised it.
    /// </summary>
    public class QuestNpcItemGain : QuestTaskBase
    {

        /// <summary>
        /// Aims the path finder at the map's teleport point when one is found, and otherwise at the
        /// NPC on that map.
        /// </summary>
        public override void OnStart()
        {
            Vector3 pos = new Vector3();
            if (ObjectManager.instance.playerObject.animator.GetTeleportPos(taskInfo.map_id, out pos))
            {
                PathFinder.instance.target = pos;
            }
            else
            {
                if (ObjectManager.instance.playerObject.animator.GetNpcPos(taskInfo.map_id, taskInfo.npc, out pos))
                {
                    PathFinder.instance.target = pos;
                }
            }

        }
        public override void OnFinish()
        {
            PathFinder.instance.Clear();
        }
        

        public override string toString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Any collect-finished event completes this task and is reported as progress.
        /// </summary>
        public override bool CollectFinish()
        {
            CurValue = MaxValue;
            return true;
        }

        /// <summary>
        /// Moves to the NPC with auto-attack off and registers itself as the running player task
        /// while walking, so resetQuest can resume it. On arrival it starts a collect with index
        /// -1.
        /// </summary>
        public override IEnumerator RunTask()
        {
            ObjectManager.instance.playerObject.animator.SetAutoAttack(false);
            if(ObjectManager.instance.playerObject.animator.MoveNPC(taskInfo.npc, taskInfo.map_id, 0))
            {
                MonoSingleton<QuestManager>.instance.runningPlayerTask = this;
                while (!ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
                {
                    yield return null;
                }
                MonoSingleton<QuestManager>.instance.runningPlayerTask = null;
                if (ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
                {
                    ObjectManager.instance.playerObject.animator.CollectItem(-1);
                }
                
            }
            yield break;
        }

        public override void StopTask()
        {

        }
    }
    
    /// <summary>
    /// Talk task. RunTask walks to the NPC and completes on arrival, after an optional cutscene
    /// scene. NpcTalk completes it when the matching NPC id arrives.
    /// </summary>
    public class QuestTaskTalk : QuestTaskBase
    {
        public override void OnStart()
        {
            Vector3 pos = new Vector3();
            if (ObjectManager.instance.playerObject.animator.GetTeleportPos(taskInfo.map_id, out pos))
            {
                PathFinder.instance.target = pos;
            }
            else
            {
                if (ObjectManager.instance.playerObject.animator.GetNpcPos(taskInfo.map_id, taskInfo.npc, out pos,taskInfo.area_num))
                {
                    PathFinder.instance.target = pos;
                }
            }

        }
        /// <summary>
        /// Unloads the talk scene that RunTask loaded, using the same bundle path match, then
        /// clears the path target. Unlike RunTask, it reads assetScene.bundle without waiting for
        /// it to load.
        /// </summary>
        public override void OnFinish()
        {
            if(!string.IsNullOrEmpty(taskInfo.scene))
            {
                string mapSceneName = taskInfo.scene;
                AssetBundleManager.AssetInfo assetScene = MonoSingleton<AssetBundleManager>.instance.OpenAsssetBundle(taskInfo.bundle + ".unity3d");
                if (assetScene != null)
                {
                    string[] arrBundleNames = assetScene.bundle.GetAllScenePaths();
                    for (int i = 0; i < arrBundleNames.Length; i++)
                    {
                        if (arrBundleNames[i].ToLower().Contains(mapSceneName.ToLower()))
                        {
                            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(arrBundleNames[i]);
                            break;
                        }
                    }
                }
                else
                {
                    UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(mapSceneName);
                }
            }
            PathFinder.instance.Clear();
        }

        /// <summary>
        /// Sets complete directly instead of going through CurValue, so CurValue stays 0 while the
        /// task counts as done.
        /// </summary>
        public override bool NpcTalk(int npcID)
        {
            if (complete)
                return false;
            if(npcID == _type)
            {
                complete = true;
                return true;
            }
            return false;
        }

        public override string toString()
        {
            return string.Empty;
        }


        /// <summary>
        /// Walks to the NPC in the configured area. On arrival it optionally loads the talk scene
        /// additively and waits while a director is playing, then completes the task. The scene
        /// stays loaded until OnFinish.
        /// </summary>
        public override IEnumerator RunTask()
        {
            ObjectManager.instance.playerObject.animator.SetAutoAttack(false);
            if (ObjectManager.instance.playerObject.animator.MoveNPC(taskInfo.npc, taskInfo.map_id, taskInfo.area_num))
            {
                MonoSingleton<QuestManager>.instance.runningPlayerTask = this;
                while (!ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
                {
                    yield return null;
                }
                MonoSingleton<QuestManager>.instance.runningPlayerTask = null;
                if (ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
                {
                    if (!string.IsNullOrEmpty(taskInfo.scene))
                    {

                        string mapSceneName = taskInfo.scene;
                        AssetBundleManager.AssetInfo assetScene = MonoSingleton<AssetBundleManager>.instance.OpenAsssetBundle(taskInfo.bundle + ".unity3d");
                        Debug.Log(taskInfo.bundle + ".unity3d");
                        if (assetScene != null)
                        {
                            while (assetScene.bundle == null)
                            {
                                yield return null;
                            }

                            Debug.Log(mapSceneName);

                            string[] arrBundleNames = assetScene.bundle.GetAllScenePaths();
                            for (int i = 0; i < arrBundleNames.Length; i++)
                            {
                                if (arrBundleNames[i].ToLower().Contains(mapSceneName.ToLower()))
                                {
                                    Debug.Log(arrBundleNames[i]);
                                    AsyncOperation loadingProgress = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(arrBundleNames[i], LoadSceneMode.Additive);
                                    while (!loadingProgress.isDone)
                                    {
                                        yield return null;
                                    }
                                    loadingProgress.allowSceneActivation = true;

                                    break;
                                }
                            }
                        }
                        else
                        {
                            AsyncOperation loadingProgress = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(mapSceneName, LoadSceneMode.Additive);
                            while (!loadingProgress.isDone)
                            {
                                yield return null;
                            }
                            loadingProgress.allowSceneActivation = true;
                        }

                        // Only waits while a director is already playing; one that has not started
                        // yet does not hold the task back.
                        UnityEngine.Playables.PlayableDirector cinema = FindObjectOfType<UnityEngine.Playables.PlayableDirector>();
                        while (cinema != null && cinema.state == UnityEngine.Playables.PlayState.Playing)
                        {
                            yield return null;
                        }
                    }
                    // Completion is set only when the player actually arrived; a failed MoveNPC
                    // leaves the task incomplete.
                    CurValue = MaxValue;
                }
            }
            yield break;
        }

        public override void StopTask()
        {
            
        }

    }

    /// <summary>
    /// Counted kill task: each kill whose id matches the target monster adds one until
    /// monster_count is reached.
    /// </summary>
    public class QuestTaskKill : QuestTaskBase
    {
        /// <summary>
        /// Off the target map, it aims at the teleport point. On the map, it aims at the monster,
        /// limited to area_num when that is not 0.
        /// </summary>
        public override void OnStart()
        {
            Vector3 pos = new Vector3();
            if (ObjectManager.instance.playerData.nMapID != taskInfo.map_id)
            {
                if (ObjectManager.instance.playerObject.animator.GetTeleportPos(taskInfo.map_id, out pos))
                {
                    PathFinder.instance.target = pos;
                }
            }
            else if (taskInfo.area_num != 0)
            {
                if (ObjectManager.instance.playerObject.animator.GetNpcPos(taskInfo.map_id, taskInfo.monster, out pos, taskInfo.area_num))
                {
                    PathFinder.instance.target = pos;
                }
            }
            else
                if (ObjectManager.instance.playerObject.animator.GetNpcPos(taskInfo.map_id, taskInfo.monster, out pos))
                {
                    PathFinder.instance.target = pos;
                }
        }
        public override void OnFinish()
        {
            PathFinder.instance.Clear();
        }

        /// <summary>
        /// Example: with monster_count 3, three matching kills take CurValue from 0 to 3. Each kill
        /// returns true, so three update packets are sent, and the third marks the task complete.
        /// </summary>
        public override bool NpcKill(int npcID)
        {
            if (complete)
                return false;
            if (npcID == _type)
            {
                CurValue = _CurValue + 1;
                return true;
            }
            return false;
        }

        public override string toString()
        {
            return string.Format("{0:D}/{1:D}", _CurValue, _MaxValue);
        }

        /// <summary>
        /// A map_id of -1 skips the walk to the monsters. Auto-attack is turned on whenever the
        /// player is at the target, including when the player was already there.
        /// </summary>
        public override IEnumerator RunTask()
        {
            ObjectManager.instance.playerObject.animator.SetAutoAttack(false);
            if (taskInfo.map_id != -1 && ObjectManager.instance.playerObject.animator.MoveNPC(taskInfo.monster, taskInfo.map_id, taskInfo.area_num))
            {
                MonoSingleton<QuestManager>.instance.runningPlayerTask = this;
                while (!ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
                {
                    yield return null;
                }
                MonoSingleton<QuestManager>.instance.runningPlayerTask = null;
            }
            if (ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
            {
                ObjectManager.instance.playerObject.animator.SetAutoAttack(true);
            }
            yield break;
        }

        public override void StopTask()
        {
            
        }

    }

    /// <summary>
    /// Counted item-drop task. Killing the configured monster may grant the item, and each matching
    /// item adds one.
    /// </summary>
    public class QuestTaskItemGain : QuestTaskBase
    {
        public override void OnStart()
        {
            Vector3 pos = new Vector3();
            if (ObjectManager.instance.playerData.nMapID != taskInfo.map_id)
            {
                if (ObjectManager.instance.playerObject.animator.GetTeleportPos(taskInfo.map_id, out pos))
                {
                    PathFinder.instance.target = pos;
                }
            }
            else if (taskInfo.area_num != 0)
            {
                if (ObjectManager.instance.playerObject.animator.GetNpcPos(taskInfo.map_id, taskInfo.monster, out pos, taskInfo.area_num))
                {
                    PathFinder.instance.target = pos;
                }
            }
            else
                if (ObjectManager.instance.playerObject.animator.GetNpcPos(taskInfo.map_id, taskInfo.monster, out pos))
                {
                    PathFinder.instance.target = pos;
                }
        }
        public override void OnFinish()
        {
            PathFinder.instance.Clear();
        }

        /// <summary>
        /// Never reports progress itself; a granted item goes back through QuestManager.itemGain,
        /// so the count rises only via NpcItem, on this and any other running quest that wants the
        /// item.
        /// </summary>
        public override bool NpcKill(int npcID)
        {
            if (complete)
                return false;
            if(npcID == taskInfo.monster)
            {
                // Random.Range with float bounds is inclusive at both ends, so the item is granted
                // on roughly half of the matching kills.
                if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f)
                    MonoSingleton<QuestManager>.instance.itemGain(_type);
            }
            return false;
        }
        
        public override bool NpcItem(int itemID)
        {
            if (complete)
                return false;
            if (itemID == _type)
            {
                CurValue = _CurValue + 1;
                return true;
            }
            return false;
        }

        public override string toString()
        {
            return string.Format("{0:D}/{1:D}", _CurValue, _MaxValue);
        }

        public override IEnumerator RunTask()
        {
            ObjectManager.instance.playerObject.animator.SetAutoAttack(false);
            if (ObjectManager.instance.playerObject.animator.MoveNPC(taskInfo.monster, taskInfo.map_id, taskInfo.area_num))
            {
                MonoSingleton<QuestManager>.instance.runningPlayerTask = this;
                while (!ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
                {
                    yield return null;
                }
                MonoSingleton<QuestManager>.instance.runningPlayerTask = null;
            }
            if (ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
            {
                ObjectManager.instance.playerObject.animator.SetAutoAttack(true);
            }
            yield break;
        }

        public override void StopTask()
        {

        }
    }

    /// <summary>
    /// Timed destroy task. The player is teleported to move_map, then a cutscene scene is loaded or
    /// monsters are spawned, and each matching kill is counted. QuestData.CheckTask sends no
    /// complete packet for this type when it is the last step; the result window shows instead.
    /// </summary>
    public class QuestTaskDestroy : QuestTaskBase
    {
        /// <summary>
        /// isCreate records that the scene or monsters for this run were already set up, so RunTask
        /// does not spawn them twice. isFinish ends spawning early and keeps the result window from
        /// opening twice.
        /// </summary>
        protected bool isCreate = false;
        protected bool isFinish = false;
        public override void OnStart()
        {
            
            isFinish = false;
            Vector3 pos = new Vector3();
            if (ObjectManager.instance.playerObject.animator.GetTeleportPos(taskInfo.map_id, out pos))
            {
                PathFinder.instance.target = pos;
            }
            else
            {
                if (ObjectManager.instance.playerObject.animator.GetNpcPos(taskInfo.map_id, taskInfo.npc, out pos))
                {
                    PathFinder.instance.target = pos;
                }
            }
        }
        /// <summary>
        /// Runs only in single mode and only once per setup. It opens the destroy result window
        /// under the game menu root and hides questArea, and clears isCreate so a later RunTask
        /// sets up again.
        /// </summary>
        public override void OnFinish()
        {
            if (isCreate && !isFinish && MiroZa.Network_Send.Instance.singleMode)
            {
                isFinish = true;
                isCreate = false ;
                GameObject objProjectile = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIDestroyQuestResult");
                GameObject questMsgBox = Instantiate(objProjectile) as GameObject;
                questMsgBox.transform.parent = UIGameMenu.instance.goMenuRoot.transform;
                CommonUtil.InitTransform(questMsgBox.transform);
                UIDestroyQuestResult destroyResult = questMsgBox.GetComponent<UIDestroyQuestResult>();
                destroyResult.OpenResult(taskInfo, this.quest);
                if (MonoSingleton<QuestManager>.instance.questArea != null)
                    MonoSingleton<QuestManager>.instance.questArea.SetActive(false);
            }
        }

        /// <summary>
        /// Player death ends the attempt through the same path as finishing the task.
        /// </summary>
        public override void killPlayer()
        {
            OnFinish();
        }

        public override bool NpcKill(int npcID)
        {
            if (complete)
                return false;
            if (npcID == _type)
            {
                CurValue = _CurValue + 1;
                return true;
            }
            return false;
        }

        public override string toString()
        {
            return string.Format("{0:D}/{1:D}", _CurValue, _MaxValue);
        }

        /// <summary>
        /// Away from move_map, it walks to the NPC, waits for the player to confirm, asks to be
        /// teleported and waits until the map changes. It then sets up the scene or monsters once
        /// and turns auto-attack on.
        /// </summary>
        public override IEnumerator RunTask()
        {
            
            ObjectManager.instance.playerObject.animator.SetAutoAttack(false);
            if (ObjectManager.instance.playerData.nMapID != taskInfo.move_map)
            {
                isCreate = false;
                if (ObjectManager.instance.playerObject.animator.MoveNPC(taskInfo.npc, taskInfo.map_id, 0))
                {
                    MonoSingleton<QuestManager>.instance.runningPlayerTask = this;
                    while (!ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
                    {
                        yield return null;
                    }
                    MonoSingleton<QuestManager>.instance.runningPlayerTask = null;
                }

                
                GameObject cashingObj = (GameObject)MonoSingleton<ResourceManager>.instance.LoadUI("UI/Main/UIQuestMessageBox");
                GameObject messageBox = Instantiate(cashingObj) as GameObject;
                messageBox.transform.parent = UIGameMenu.instance.goMenuRoot.transform;
                CommonUtil.InitTransform(messageBox.transform);
                UIQuestMessageBox questMsgBox = messageBox.GetComponent<UIQuestMessageBox>();
                bool check = false;
                // A destroyed box compares equal to null under Unity's overloaded equality, so
                // closing it without confirming ends the loop with check still false.
                while (questMsgBox != null)
                {
                    if(questMsgBox.isClickOk)
                    {
                        check = true;
                        questMsgBox.gameObject.SetActive(false);
                        break;
                    }
                    yield return null;
                }
                // Without confirmation, the task stops here with no teleport and no spawn.
                if(!check)
                {
                    yield break;
                }

                if (ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
                {
                    // Position is sent as integers: x and z scaled by 10, y by 100, truncated
                    // toward zero. Example: x 12.34, z -5.67 and y 1.5 are sent as 123, -56 and
                    // 150. The quest number and current step go with it, and the quest countdown
                    // starts at the same time.
                    MiroZa.Network_Send.Instance.C2G_Teleport_Quest(taskInfo.move_map, 
                                                                  (int)(ObjectManager.instance.playerObject.gameObject.transform.position.x * 10),
                                                                  (int)(ObjectManager.instance.playerObject.gameObject.transform.position.z * 10),
                                                                  (int)(ObjectManager.instance.playerObject.gameObject.transform.position.y * 100),
                                                                  this.quest.questNum,
                                                                  this.quest.step);
                    UITimeCounter.instance.StartQuestCount(this);
                }
                // Holds until the player's map id becomes move_map. If the map never changes, the
                // coroutine waits indefinitely.
                while (ObjectManager.instance.playerData.nMapID != taskInfo.move_map)
                {
                    yield return null;
                }
                if (MonoSingleton<QuestManager>.instance.questArea != null)
                {
                    MonoSingleton<QuestManager>.instance.questArea.transform.position = new Vector3(taskInfo.pos_x, taskInfo.pos_y, taskInfo.pos_z);
                    MonoSingleton<QuestManager>.instance.questArea.SetActive(true);
                }
            }
            // Setup when the task has a scene: it is loaded and its director is moved to the task
            // position. On the bundle path it is not waited on; loaded by name, the coroutine
            // waits for playback to start and finish. Without a scene, monster_count monsters are
            // spawned instead.
            if (!isCreate)
            {
                isFinish = false;
                if (!string.IsNullOrEmpty(taskInfo.scene))
                {
                    string mapSceneName = taskInfo.scene;
                    AssetBundleManager.AssetInfo assetScene = MonoSingleton<AssetBundleManager>.instance.OpenAsssetBundle(taskInfo.bundle + ".unity3d");
                    Debug.Log(taskInfo.bundle + ".unity3d");
                    if (assetScene != null)
                    {
                        while (assetScene.bundle == null)
                        {
                            yield return null;
                        }

                        Debug.Log(mapSceneName);

                        string[] arrBundleNames = assetScene.bundle.GetAllScenePaths();
                        for (int i = 0; i < arrBundleNames.Length; i++)
                        {
                            if (arrBundleNames[i].ToLower().Contains(mapSceneName.ToLower()))
                            {
                                Debug.Log(arrBundleNames[i]);
                                AsyncOperation loadingProgress = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(arrBundleNames[i], LoadSceneMode.Additive);
                                while (!loadingProgress.isDone)
                                {
                                    yield return null;
                                }
                                loadingProgress.allowSceneActivation = true;
                                UnityEngine.Playables.PlayableDirector cinema = FindObjectOfType<UnityEngine.Playables.PlayableDirector>();

                                if (cinema != null)
                                {
                                    if (cinema.transform.parent != null)
                                    {
                                        cinema.transform.parent.position = new Vector3(taskInfo.pos_x, taskInfo.pos_y, taskInfo.pos_z);
                                    }

                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        AsyncOperation loadingProgress = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(mapSceneName, LoadSceneMode.Additive);
                        while (!loadingProgress.isDone)
                        {
                            yield return null;
                        }
                        loadingProgress.allowSceneActivation = true;
                        UnityEngine.Playables.PlayableDirector cinema = FindObjectOfType<UnityEngine.Playables.PlayableDirector>();

                        if (cinema != null)
                        {
                            if (cinema.transform.parent != null)
                            {
                                cinema.transform.parent.position = new Vector3(taskInfo.pos_x, taskInfo.pos_y, taskInfo.pos_z);
                            }
                            while (cinema.state != UnityEngine.Playables.PlayState.Playing)
                            {
                                yield return null;
                            }
                            while (cinema.state == UnityEngine.Playables.PlayState.Playing)
                            {
                                yield return null;
                            }

                        }
                    }
                }
                else
                {
                    ObjectData monster = null;
                    for (int i = 0; i < taskInfo.monster_count; i++)
                    {
                        monster = null;
                        // Creation is retried once per frame until a monster object is returned.
                        while (monster == null)
                        {
                            monster = ObjectManager.instance.CreateDummyMonster(ObjectManager.instance.GetUID(), taskInfo.monster, new Vector3(taskInfo.pos_x, taskInfo.pos_y, taskInfo.pos_z));
                            if (monster == null)
                            {
                                yield return null;
                            }
                        }
                        if (monster != null)
                        {
                            while (!monster.isLoadingComplete)
                            {
                                yield return null;
                            }
                            // Spawned dummy monsters get an AI component with their own id and run
                            // speed, and a sight range of 1000.
                            MonsterAI ai = monster.gameObject.AddComponent<MonsterAI>();
                            ai.objectData = monster;
                            ai.npcID = monster.charID;
                            ai.moveSpeed = monster.runSpeed;
                            ai.sightRange = 1000;
                            ai.enabled = true;
                        }
                        // isFinish is set by OnFinish, for example after player death, and stops
                        // further spawning.
                        if (isFinish == true)
                        {
                            break;
                        }
                    }
                }
                isCreate = true;
            }
            ObjectManager.instance.playerObject.animator.SetAutoAttack(true);
            yield break;

        }

        public override void StopTask()
        {
            
        }
    }


    /// <summary>
    /// Walks to the NPC, performs a collect action and waits for the collect-finished event. It
    /// then plays an optional scene once and completes.
    /// </summary>
    public class QuestTaskDelivery : QuestTaskBase
    {
        /// <summary>
        /// isCollect is set by CollectFinish and released RunTask's wait. isCreate ensures the
        /// delivery scene is loaded only on the first run.
        /// </summary>
        private bool isCollect = false;
        private bool isCreate = false;
        public override void OnStart()
        {
            Vector3 pos = new Vector3();
            if (ObjectManager.instance.playerObject.animator.GetTeleportPos(taskInfo.map_id, out pos))
            {
                PathFinder.instance.target = pos;
            }
            else
                if (ObjectManager.instance.playerObject.animator.GetNpcPos(taskInfo.map_id, taskInfo.npc, out pos))
                {
                    PathFinder.instance.target = pos;
                }
        }
        /// <summary>
        /// Unloads the delivery scene loaded in RunTask and clears the path target.
        /// </summary>
        public override void OnFinish()
        {
            if (!string.IsNullOrEmpty(taskInfo.scene))
            {
                string mapSceneName = taskInfo.scene;
                AssetBundleManager.AssetInfo assetScene = MonoSingleton<AssetBundleManager>.instance.OpenAsssetBundle(taskInfo.bundle + ".unity3d");
                if (assetScene != null)
                {
                    string[] arrBundleNames = assetScene.bundle.GetAllScenePaths();
                    for (int i = 0; i < arrBundleNames.Length; i++)
                    {
                        if (arrBundleNames[i].ToLower().Contains(mapSceneName.ToLower()))
                        {
                            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(arrBundleNames[i]);
                            break;
                        }
                    }
                }
                else
                {
                    UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(mapSceneName);
                }
            }
            PathFinder.instance.Clear();
        }

        /// <summary>
        /// Matching deliveries also count one each, and reaching item_count completes the task
        /// through the CurValue setter.
        /// </summary>
        public override bool ItemDelivery(int itemID)
        {
            if (complete)
                return false;
            if (itemID == _type)
            {
                CurValue = _CurValue + 1;
                return true;
            }
            return false;
        }

        public override string toString()
        {
            return string.Format("{0:D}/{1:D}", _CurValue, _MaxValue);
        }

        /// <summary>
        /// Returns true, so QuestData sends a value update even though the count is unchanged.
        /// </summary>
        public override bool CollectFinish()
        {
            isCollect = true;
            return true;
        }

        public override IEnumerator RunTask()
        {
            ObjectManager.instance.playerObject.animator.SetAutoAttack(false);
            if (ObjectManager.instance.playerObject.animator.MoveNPC(taskInfo.npc, taskInfo.map_id, 0))
            {
                MonoSingleton<QuestManager>.instance.runningPlayerTask = this;
                while (!ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
                {
                    yield return null;
                }
                MonoSingleton<QuestManager>.instance.runningPlayerTask = null;
                if (ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
                {
                    isCollect = false;
                    ObjectManager.instance.playerObject.animator.CollectItem(-1);
                }

                // isCollect was reset just before the collect started, so only a collect-finished
                // event after this point releases the wait.
                while (!isCollect)
                {
                    yield return null;
                }

                if (!isCreate)
                {
                    isCreate = true;
                    if (!string.IsNullOrEmpty(taskInfo.scene))
                    {
                        string mapSceneName = taskInfo.scene;
                        AssetBundleManager.AssetInfo assetScene = MonoSingleton<AssetBundleManager>.instance.OpenAsssetBundle(taskInfo.bundle + ".unity3d");
                        Debug.Log(taskInfo.bundle + ".unity3d");
                        if (assetScene != null)
                        {
                            while (assetScene.bundle == null)
                            {
                                yield return null;
                            }

                            Debug.Log(mapSceneName);

                            string[] arrBundleNames = assetScene.bundle.GetAllScenePaths();
                            for (int i = 0; i < arrBundleNames.Length; i++)
                            {
                                if (arrBundleNames[i].ToLower().Contains(mapSceneName.ToLower()))
                                {
                                    Debug.Log(arrBundleNames[i]);
                                    AsyncOperation loadingProgress = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(arrBundleNames[i], LoadSceneMode.Additive);
                                    while (!loadingProgress.isDone)
                                    {
                                        yield return null;
                                    }
                                    loadingProgress.allowSceneActivation = true;
                                    
                                    break;
                                }
                            }
                        }
                        else
                        {
                            AsyncOperation loadingProgress = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(mapSceneName, LoadSceneMode.Additive);
                            while (!loadingProgress.isDone)
                            {
                                yield return null;
                            }
                            loadingProgress.allowSceneActivation = true;
                        }
                        
                        UnityEngine.Playables.PlayableDirector cinema = FindObjectOfType<UnityEngine.Playables.PlayableDirector>();
                        while (cinema != null && cinema.state == UnityEngine.Playables.PlayState.Playing)
                        {
                            yield return null;
                        }
                    }
                }
                // Completion happens whenever MoveNPC succeeded, whether or not the scene step
                // ran.
                CurValue = MaxValue;
            }
            yield break;
        }

        public override void StopTask()
        {

        }
    }


    /// <summary>
    /// Counted item pickup task. RunTask walks to an item on the map and collects it, and each
    /// matching ItemCollect adds one.
    /// </summary>
    public class QuestTaskCollect : QuestTaskBase
    {
        /// <summary>
        /// Off the target map, it aims at the teleport point. On it, it asks the collect item
        /// manager for the item's position; an index of -1 means none was found and the target is
        /// left unchanged.
        /// </summary>
        public override void OnStart()
        {
            Vector3 pos = new Vector3();
            if(ObjectManager.instance.playerData.nMapID != taskInfo.map_id)
            {
                if (ObjectManager.instance.playerObject.animator.GetTeleportPos(taskInfo.map_id, out pos))
                {
                    PathFinder.instance.target = pos;
                }
            }
            else if(MonoSingleton<CollectItemManager>.isInstance != null)
            {
                int itemIndex;
                pos = MonoSingleton<CollectItemManager>.instance.getItemPos(out itemIndex, taskInfo.item);
                if (itemIndex != -1)
                {
                    PathFinder.instance.target = pos;
                }
            }
        }
        public override void OnFinish()
        {
            PathFinder.instance.Clear();
            if(MonoSingleton<QuestManager>.instance.questLineObj != null)
            {
                MonoSingleton<QuestManager>.instance.questLineObj.SetActive(false);
            }
        }

        /// <summary>
        /// The guide marker is hidden on every collect event, even a non-matching one and even when
        /// the task is already complete.
        /// </summary>
        public override bool ItemCollect(int itemID)
        {
            if (MonoSingleton<QuestManager>.instance.questLineObj != null)
            {
                MonoSingleton<QuestManager>.instance.questLineObj.SetActive(false);
            }
            if (complete)
                return false;
            if (itemID == _type)
            {
                CurValue = _CurValue + 1;
                return true;
            }
            return false;
        }

        public override string toString()
        {
            return string.Format("{0:D}/{1:D}", _CurValue, _MaxValue);
        }

        /// <summary>
        /// MoveItem returns the chosen item index, or -1 when there is nothing to walk to, in which
        /// case the task does nothing. When an item is chosen, the marker is placed on it, the
        /// player walks there, and the collect starts with the same index.
        /// </summary>
        public override IEnumerator RunTask()
        {
            ObjectManager.instance.playerObject.animator.SetAutoAttack(false);
            int itemIndex = ObjectManager.instance.playerObject.animator.MoveItem(taskInfo.item, taskInfo.map_id);
            if (itemIndex != -1)
            {
                if (MonoSingleton<QuestManager>.instance.questLineObj != null && MonoSingleton<CollectItemManager>.isInstance != null)
                {
                    int itemtemp;
                    Vector3 pos = MonoSingleton<CollectItemManager>.instance.getItemPos(out itemtemp, taskInfo.item);
                    if (itemtemp != -1)
                    {
                        MonoSingleton<QuestManager>.instance.questLineObj.SetActive(true);
                        MonoSingleton<QuestManager>.instance.questLineObj.transform.position = pos;
                    }
                }
                MonoSingleton<QuestManager>.instance.runningPlayerTask = this;
                while (!ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
                {
                    yield return null;
                }
                MonoSingleton<QuestManager>.instance.runningPlayerTask = null;
                if (ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
                {
                    ObjectManager.instance.playerObject.animator.CollectItem(itemIndex);
                }
            }
            yield break;
        }

        public override void StopTask()
        {

        }
    }


    /// <summary>
    /// Counts uses of the configured item until item_count.
    /// </summary>
    public class QuestTaskItemUse : QuestTaskBase
    {
        public override bool ItemUse(int itemID)
        {
            if (complete)
                return false;

            if (itemID == _type)
            {
                CurValue = _CurValue+1;
                return true;
            }
            return false;
        }

        public override string toString()
        {
            return string.Format("{0:D}/{1:D}", _CurValue, _MaxValue);
        }
    }

    /// <summary>
    /// Counts equips of items whose table types match the task's main and sub type strings.
    /// </summary>
    public class QuestTaskItemEquip : QuestTaskBase
    {
        public override bool itemEquip(int itemID)
        {
            if (complete)
                return false;
            XML_Item_Table xml = MonoSingleton<TableManager>.instance.GetTable<XML_Item_Table>() as XML_Item_Table;
            XML_Item find = xml.item.Find(s => s.index == itemID);
            if (find != null)
            {
                // A weapon task matches on the main type alone; any other main type must also
                // match the sub type. Example: with _item_main "ic_Weapon", every item whose
                // main_type is "ic_Weapon" counts, whatever its sub_type.
                if (_item_main == "ic_Weapon" && _item_main == find.main_type)
                {
                    CurValue = _CurValue + 1;
                    return true;
                }
                else
                {
                    if (_item_main == find.main_type && _item_sub == find.sub_type)
                    {
                        CurValue = _CurValue + 1;
                        return true;
                    }
                }
            }
            return false;
        }

        public override string toString()
        {
            return string.Format("{0:D}/{1:D}", _CurValue, _MaxValue);
        }

    }

    /// <summary>
    /// Completes in one step when the cleared dungeon's map id equals the target map.
    /// </summary>
    public class QuestTaskDungeonClear : QuestTaskBase
    {

        public override bool DungeonClear(int mapID)
        {
            if (complete)
                return false;
            if (mapID == _type)
            {
                CurValue = MaxValue;
                return true;
            }
            return false;
        }

        public override string toString()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// MaxValue is the required level, and the reported value is the player's level, clamped.
    /// </summary>
    public class QuestTaskLevelUP : QuestTaskBase
    {
        public override bool LevelUP(int lv)
        {
            if (complete)
                return false;

            // Example: with a required level of 12, level 8 stores 8 and returns false, while
            // level 15 stores 12, completes and returns true. QuestManager.UpdateQuest feeds the
            // current level in, so a player already at the level completes the task at once.
            CurValue = lv;
            if (complete)
            {
                return true;
            }
            return false;
        }

        public override string toString()
        {
            return string.Empty;
        }
    }


    /// <summary>
    /// Completes when the player enters the target map, which QuestManager.UpdateQuest also checks
    /// against the player's current map.
    /// </summary>
    public class QuestTaskMoveMap : QuestTaskBase
    {
        public override void OnStart()
        {
            Vector3 pos = new Vector3();
            if (ObjectManager.instance.playerObject.animator.GetTeleportPos(taskInfo.map_id,out pos))
            {
                PathFinder.instance.target = pos;
            }
        }
        public override void OnFinish()
        {
            PathFinder.instance.Clear();
        }

        /// <summary>
        /// Sets complete directly, so CurValue stays 0. It also clears runningPlayerTask when it
        /// points here, because RunTask leaves itself registered after it arrives.
        /// </summary>
        public override bool MoveMap(int mapID)
        {
            if (complete)
                return false;

            if (mapID == _type)
            {
                complete = true;
                if (MonoSingleton<QuestManager>.instance.runningPlayerTask == this)
                {
                    MonoSingleton<QuestManager>.instance.runningPlayerTask = null;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks to the teleport point for taskInfo.map_id on the current map and waits there; the
        /// map change itself arrives later through MoveMap.
        /// </summary>
        public override IEnumerator RunTask()
        {
            ObjectManager.instance.playerObject.animator.SetAutoAttack(false);
            Vector3 ret = Vector3.zero;
            if (ObjectManager.instance.playerObject.animator.GetTeleportPos(taskInfo.map_id, out ret))
            {

                ObjectManager.instance.playerObject.animator.MoveToPos(ret, ObjectManager.instance.playerData.nMapID);
                MonoSingleton<QuestManager>.instance.runningPlayerTask = this;
                while (!ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
                {
                    yield return null;
                }
            }
        }

        public override string toString()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Completes when the player is within 1 unit of the task position on the horizontal plane. A
    /// map_id of -1 means the current map.
    /// </summary>
    public class QuestTaskMovePos : QuestTaskBase
    {
        /// <summary>
        /// With no teleport point for the map, the path target is the task position itself.
        /// </summary>
        public override void OnStart()
        {
            Vector3 pos = new Vector3();
            int mapid = taskInfo.map_id;
            if (taskInfo.map_id == -1)
            {
                mapid = ObjectManager.instance.playerData.nMapID;
            }
            if (ObjectManager.instance.playerObject.animator.GetTeleportPos(mapid, out pos))
            {
                PathFinder.instance.target = pos;
            }
            else
            {
                PathFinder.instance.target = new Vector3(taskInfo.pos_x, taskInfo.pos_y, taskInfo.pos_z);
            }
        }
        public override void OnFinish()
        {
            PathFinder.instance.Clear();
        }

        /// <summary>
        /// Polled every frame by QuestManager.Update. It stops the player's movement, completes the
        /// task and calls CheckTask so the step advances immediately.
        /// </summary>
        public override void OnUpdate()
        {
            int mapid = taskInfo.map_id;
            if (taskInfo.map_id == -1)
            {
                mapid = ObjectManager.instance.playerData.nMapID;
            }
            if(mapid == ObjectManager.instance.playerData.nMapID)
            {
                // Height is dropped from the distance. Example: a target at (10, 0, 10) and the
                // player at (10.6, 5, 10.6) are about 0.85 apart, which is under 1, so the task
                // completes.
                if(Vector3.Distance(new Vector3(taskInfo.pos_x, 0, taskInfo.pos_z)
                , new Vector3(ObjectManager.instance.playerObject.gameObject.transform.position.x, 0, ObjectManager.instance.playerObject.gameObject.transform.position.z)) < 1.0f)
                {
                    ObjectManager.instance.playerObject.animator.StopMoveTarget();
                    CurValue = MaxValue;
                    if (quest != null)
                        quest.CheckTask();
                }
            }

        }
        /// <summary>
        /// Moves to the task position on the current map when map_id is -1, and on map_id
        /// otherwise. The task completes on arrival if OnUpdate has not completed it first.
        /// </summary>
        public override IEnumerator RunTask()
        {
            ObjectManager.instance.playerObject.animator.SetAutoAttack(false);
            if (taskInfo.map_id == -1)
            {
                ObjectManager.instance.playerObject.animator.MoveToPos(new Vector3(taskInfo.pos_x, taskInfo.pos_y, taskInfo.pos_z), ObjectManager.instance.playerData.nMapID);
                MonoSingleton<QuestManager>.instance.runningPlayerTask = this;
            }
            else
            {
                ObjectManager.instance.playerObject.animator.MoveToPos(new Vector3(taskInfo.pos_x, taskInfo.pos_y, taskInfo.pos_z), taskInfo.map_id);
                MonoSingleton<QuestManager>.instance.runningPlayerTask = this;
            }
            while (!ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
            {
                yield return null;
            }
            MonoSingleton<QuestManager>.instance.runningPlayerTask = null;
            if (ObjectManager.instance.playerObject.animator.IsArriveAtTarget)
            {
                CurValue = MaxValue;
            }
        }

        public override void StopTask()
        {

        }

        public override string toString()
        {
            return string.Empty;
        }
    }


    /// <summary>
    /// State of one quest: the server flags, the table row and an ordered task list where index 0
    /// is a placeholder and index n holds table task n-1. step selects the one task that receives
    /// events. The event methods forward to that task, send a value update when it reports
    /// progress, and always call CheckTask.
    /// </summary>
    public class QuestData
    {
        public bool isAccept = false;
        public bool isComplete = false;
        public bool isReward = false;
        /// <summary>
        /// Set once a complete or reward packet has gone out, or when UpdateQuest reports those
        /// states. CheckTask and RunComplete read them so each packet is sent only once.
        /// </summary>
        public bool isSendComplete = false;
        public bool isSendReward = false;

        protected int _questNum = 0;
        
        /// <summary>
        /// -1 until SetValue or the setter assigns a step. Example: a quest with 3 table tasks has
        /// steps 0 to 3.
        /// </summary>
        private int _step = -1;
        public LantaRex.XML_Quest2 questInfo;
        public List<QuestTaskBase> taskList = new List<QuestTaskBase>();

        /// <summary>
        /// Changing the step fires OnFinish on the old task, then OnStart on the new one, skipping
        /// indexes outside the list. Example: going from 1 to 2 runs taskList[1].OnFinish and then
        /// taskList[2].OnStart. Assigning the same value fires neither.
        /// </summary>
        public int step
        {
            get { return _step; }
            set
            {
                if (_step != value)
                {
                    if (_step >= 0 && _step < taskList.Count)
                    {
                        taskList[_step].OnFinish();
                    }
                    _step = value;
                    if (_step >= 0 && _step < taskList.Count)
                    {
                        taskList[_step].OnStart();
                    }
                }
            }
        }
        /// <summary>
        /// The table row is looked up on every assignment. The task list is rebuilt only when the
        /// number changes. An unknown number leaves questInfo null and the list empty.
        /// </summary>
        public int questNum
        {
            get { return _questNum; }
            set
            {
                XML_Quest2_Table xml = MonoSingleton<TableManager>.instance.GetTable<XML_Quest2_Table>() as XML_Quest2_Table;
                questInfo = xml.quest.Find(s => s.index == value);
                if (_questNum != value)
                {
                    _questNum = value;
                    taskList.Clear();
                    if (questInfo != null)
                    {
                        // The step-0 placeholder has MaxValue 1 and no table data; it is the state
                        // before the quest is accepted.
                        QuestTaskBase qtask = new QuestTaskBase();
                        qtask.MaxValue = 1;
                        taskList.Add(qtask);
                        for (int i = 0; i < questInfo.task[0].task.Count; i++)
                        {
                            // Only the first task group of the row is used, and each created task
                            // gets a back reference to this quest.
                            QuestTaskBase qtask2 = QuestTaskBase.CreateTask(questInfo.task[0].task[i]);
                            qtask2.quest = this;
                            taskList.Add(qtask2);
                        }
                    }
                }
            }
        }

        
        
        /// <summary>
        /// Returns the current-step task, or null once step is at or past the end of the list.
        /// </summary>
        public QuestTaskBase getTask()
        {
            if (step < taskList.Count)
                return taskList[step];
            return null;
        }


        public void NpcTalk(int npcID)
        {
            if (step < taskList.Count)
            {
                if (taskList[step].NpcTalk(npcID))
                {
                    MiroZa.Network_Send.Instance.C2G_Quest_Update_Value_Packet((byte)questInfo.quest_type, _questNum, step, taskList[step].CurValue);
                }
            }
            CheckTask();
        }

        public void NpcKill(int npcID)
        {
            if (step < taskList.Count)
            {
                if (taskList[step].NpcKill(npcID))
                {
                    MiroZa.Network_Send.Instance.C2G_Quest_Update_Value_Packet((byte)questInfo.quest_type, _questNum, step, taskList[step].CurValue);
                }
            }
            CheckTask();
        }

        public void NpcItem(int itemID)
        {
            if (step < taskList.Count)
            {
                if (taskList[step].NpcItem(itemID))
                {
                    MiroZa.Network_Send.Instance.C2G_Quest_Update_Value_Packet((byte)questInfo.quest_type, _questNum, step, taskList[step].CurValue);
                }
            }
            CheckTask();
        }

        public void ItemDelivery(int itemID)
        {
            if (step < taskList.Count)
            {
                if (taskList[step].ItemDelivery(itemID))
                {
                    MiroZa.Network_Send.Instance.C2G_Quest_Update_Value_Packet((byte)questInfo.quest_type, _questNum, step, taskList[step].CurValue);
                }
            }
            CheckTask();
        }
        public void ItemCollect(int itemID)
        {
            if (step < taskList.Count)
            {
                if (taskList[step].ItemCollect(itemID))
                {
                    MiroZa.Network_Send.Instance.C2G_Quest_Update_Value_Packet((byte)questInfo.quest_type, _questNum, step, taskList[step].CurValue);
                }
            }
            CheckTask();
        }
        
        public void ItemUse(int itemID)
        {
            if (step < taskList.Count)
            {
                if (taskList[step].ItemUse(itemID))
                {
                    MiroZa.Network_Send.Instance.C2G_Quest_Update_Value_Packet((byte)questInfo.quest_type, _questNum, step, taskList[step].CurValue);
                }
            }
            CheckTask();
        }
        public void itemEquip(int itemID)
        {
            if (step < taskList.Count)
            {
                if (taskList[step].itemEquip(itemID))
                {
                    MiroZa.Network_Send.Instance.C2G_Quest_Update_Value_Packet((byte)questInfo.quest_type, _questNum, step, taskList[step].CurValue);
                }
            }
            CheckTask();
        }

        public void DungeonClear(int mapID)
        {
            if (step < taskList.Count)
            {
                if (taskList[step].DungeonClear(mapID))
                {
                    MiroZa.Network_Send.Instance.C2G_Quest_Update_Value_Packet((byte)questInfo.quest_type, _questNum, step, taskList[step].CurValue);
                }
            }
            CheckTask();
        }
        public void LevelUP(int lv)
        {
            if (step < taskList.Count)
            {
                if (taskList[step].LevelUP(lv))
                {
                    MiroZa.Network_Send.Instance.C2G_Quest_Update_Value_Packet((byte)questInfo.quest_type, _questNum, step, taskList[step].CurValue);
                }
            }
            CheckTask();
        }

        public void MoveMap(int mapID)
        {
            if (step < taskList.Count)
            {
                if (taskList[step].MoveMap(mapID))
                {
                    MiroZa.Network_Send.Instance.C2G_Quest_Update_Value_Packet((byte)questInfo.quest_type, _questNum, step, taskList[step].CurValue);
                }
            }
            CheckTask();
        }

        public void CollectFinish()
        {
            if (step < taskList.Count)
            {
                if (taskList[step].CollectFinish())
                {
                    MiroZa.Network_Send.Instance.C2G_Quest_Update_Value_Packet((byte)questInfo.quest_type, _questNum, step, taskList[step].CurValue);
                }
            }
            CheckTask();
        }

        /// <summary>
        /// Only the type name "UIGuardianTutorial" maps to index 3; every other name maps to 0. The
        /// result is compared with taskInfo.tutorial in QuestTutorial.
        /// </summary>
        public void tutorialComplate(string type)
        {
            if (step < taskList.Count)
            {
                int index = 0;
                if (type == "UIGuardianTutorial")
                {
                    index = 3;
                }
                if (taskList[step].tutorialComplate(index))
                {
                    MiroZa.Network_Send.Instance.C2G_Quest_Update_Value_Packet((byte)questInfo.quest_type, _questNum, step, taskList[step].CurValue);
                }
            }
            CheckTask();
        }
        /// <summary>
        /// Player death is passed to the current task without a progress packet or a CheckTask
        /// call.
        /// </summary>
        public void killPlayer()
        {
            if (step < taskList.Count)
            {
                taskList[step].killPlayer();
            }
        }

        /// <summary>
        /// Moves on when the current task is complete. With a further task, the step is advanced
        /// and an update packet with value 0 is sent. On the last task, it calls OnFinish and sends
        /// one complete packet, except for destroy tasks. Nothing happens once the quest is flagged
        /// complete.
        /// </summary>
        public void CheckTask()
        {
            if (isComplete)
                return;
            if (taskList[step].complete)
            {
                //Next
                if (taskList.Count > step + 1)
                {
                    // The increment goes through the step setter, so the old task's OnFinish and
                    // the new task's OnStart run before the packet is sent.
                    step++;
                    MiroZa.Network_Send.Instance.C2G_Quest_Update_Packet((byte)questInfo.quest_type, _questNum, step, 0);
                }
                else
                {
                    taskList[step].OnFinish();
                    // Example: with 4 entries, a completed step 3 sends the complete packet with
                    // that task's MaxValue, and sets isSendComplete first so later calls do not
                    // repeat it.
                    if (taskList[step].taskInfo.task_type != E_TASK_TYPE2.npc_destroy)
                    {
                        if (!isSendComplete)
                        {

                            isSendComplete = true;
                            MiroZa.Network_Send.Instance.C2G_Quest_Complete_Packet((byte)questInfo.quest_type, _questNum, step, taskList[step].MaxValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A negative step is raised to 0, so -1 becomes the placeholder step. The value then goes
        /// through the clamping CurValue setter, and CheckTask may advance the quest immediately.
        /// </summary>
        public void SetValue(int s, int v)
        {
            step = Mathf.Max( 0 , s);
            taskList[step].CurValue = v;
            CheckTask();
        }

        /// <summary>
        /// Index of the last finished talk, delivered by QuestManager.OnRecvCompleteTalk. The talk
        /// waits in RunAccept and RunComplete reset it to -1 and then spin until it equals their
        /// talk_start.
        /// </summary>
        private int lastTalkIndex = -1;
        public void TalkEnd(int talkEnd)
        {
            lastTalkIndex = talkEnd;
        }
        /// <summary>
        /// Accept flow. It waits for any tutorial window to close, hides the game UI and stops
        /// auto-attack, then moves the quest to step 1. It then plays task 1's accept cutscene and
        /// the first talk with task_order 1 before showing the game UI again.
        /// </summary>
        public IEnumerator RunAccept()
        {
            while(UITutorialBase.instance != null)
            {
                yield return null;
            }
            if (UIGame.instance != null)
                UIGame.instance.gameObject.SetActive(false);

            ObjectManager.instance.playerObject.animator.SetAutoAttack(false);

            
            // Single mode applies step 1 locally through UpdateQuest; otherwise an update packet
            // for step 1 is sent and the server's answer applies it.
            if (MiroZa.Network_Send.Instance.singleMode)
            {
                QuestManager.instance.UpdateQuest(_questNum, true, false, false, 1, 0);
            }
            else
            {
                MiroZa.Network_Send.Instance.C2G_Quest_Update_Packet((byte)questInfo.quest_type, _questNum, 1, 0);
            }
            if (questInfo.task_desc.Count > 0)
            {
                if (taskList.Count > 1)
                {
                    // The director runs on the player animator's coroutine host, and this
                    // coroutine waits for it to finish.
                    yield return ObjectManager.instance.playerObject.animator.StartCoroutine(taskList[1].RunDirector());
                }
                for (int i = 0; i < questInfo.task_desc[0].task_desc.Count; i++)
                {
                    // Only the first entry with task_order 1 is played. The talk starts after any
                    // connect reward window closes, and the loop waits until the talk end for that
                    // exact talk_start comes back.
                    if (questInfo.task_desc[0].task_desc[i].task_order == 1)
                    {
                        lastTalkIndex = -1;
                        MonoSingleton<QuestManager>.instance._reqTalkQuest = this;
                        while (UIConnectReward.instance != null) yield return null;
                        MonoSingleton<GameTalkUI>.instance.GameTalkStart(questInfo.task_desc[0].task_desc[i].talk_start);
                        while (lastTalkIndex != questInfo.task_desc[0].task_desc[i].talk_start)
                        {
                            yield return null;
                        }
                        
                        break;
                    }
                }
            }
            if (UIGame.instance != null)
                UIGame.instance.gameObject.SetActive(true);
            yield break;
        }

        /// <summary>
        /// Completion flow. It turns off auto mode and waits for tutorials and open menus to close.
        /// If the reward was already sent, it reshows the reward window, or chains to the next
        /// quest when that window is gone. Otherwise it plays the closing talk and requests the
        /// reward.
        /// </summary>
        public IEnumerator RunComplete()
        {
            if (UIGame.instance != null)
                UIGame.instance.SetAutoBtn(false);
            while (UITutorialBase.instance != null)
            {
                yield return null;
            }
            // Waits until the game menu's UI list is empty, so the talk does not start over other
            // open windows.
            while (UIGameMenu.instance.uilist.Count > 0)
            {
                yield return null;
            }

            if(isSendReward)
            {
                if (UIQuestReward.instance != null)
                {
                    if(UIQuestReward.instance.gameObject.activeSelf == false)
                        UIQuestReward.instance.gameObject.SetActive(true);
                }
                else
                {
                    // With no reward window present, a rewarded quest is chained and removed from
                    // the running set, in the same way as UpdateQuest.
                    if (isReward && !QuestManager.instance.NextQuestCheck(this))
                    {
                        if (QuestManager.instance._currentQuest == this)
                            QuestManager.instance._currentQuest = null;
                        QuestManager.instance.runningQuestInfo.Remove(questNum);
                        if (UIGame.instance != null)
                            UIGame.instance.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                if (UIGame.instance != null)
                    UIGame.instance.gameObject.SetActive(false);
                if (questInfo.task_desc.Count > 0)
                {
                    for (int i = 0; i < questInfo.task_desc[0].task_desc.Count; i++)
                    {
                        // Only the first talk with task_order 2 plays, using the same wait on
                        // lastTalkIndex as RunAccept.
                        if (questInfo.task_desc[0].task_desc[i].task_order == 2)
                        {
                            lastTalkIndex = -1;
                            MonoSingleton<QuestManager>.instance._reqTalkQuest = this;
                            while (UIConnectReward.instance != null) yield return null;
                            MonoSingleton<GameTalkUI>.instance.GameTalkStart(questInfo.task_desc[0].task_desc[i].talk_start);
                            while (lastTalkIndex != questInfo.task_desc[0].task_desc[i].talk_start)
                            {
                                yield return null;
                            }
                            break;
                        }
                    }
                }
                // Single mode applies the rewarded state locally, which sends UpdateQuest down its
                // reward branch. Otherwise isSendReward is set before the reward packet is sent,
                // so running this coroutine again takes the first branch.
                if (MiroZa.Network_Send.Instance.singleMode)
                {
                    QuestManager.instance.UpdateQuest(_questNum, true, true, true, step, getTask().CurValue);
                }
                else
                {
                    isSendReward = true;
                    MiroZa.Network_Send.Instance.C2G_Quest_Reward_Packet((byte)questInfo.quest_type, _questNum, step, getTask().CurValue);
                }
            }
            yield break;
        }

        /// <summary>
        /// Picks the flow for the quest's state: completion when complete, acceptance when not
        /// accepted, otherwise the current task. In the task case it waits for the task to complete
        /// and then calls CheckTask to advance.
        /// </summary>
        public IEnumerator RunQuest()
        {
            if (isComplete)
            {
                ObjectManager.instance.playerObject.animator.RunningQuestComplete(this);
            }
            else
            {
                if (!isAccept)
                {
                    ObjectManager.instance.playerObject.animator.RunningQuestAccept(this);
                }
                else
                {
                    QuestTaskBase task = getTask();
                    if (task != null)
                    {
                        ObjectManager.instance.playerObject.animator.RunningQuestTask(task);
                        while (task.complete == false)
                        {
                            yield return null;
                        }
                        CheckTask();
                    }
                }
            }
            yield break;
        }



    }
}
