/*
 * Runs a one-on-one fight against another player's character, driven by MonsterAI, inside the
 * shared dungeon lifecycle. DungeonInitStart holds the start sequence and either asks the server
 * for the opponent's data or uses the data already held; OnRecvPlayerInfo_PVP then runs
 * RunningLoadingMonster, which spawns the opponent as a tracked monster, waits for loading, plays
 * the intro timeline with both characters bound in, enables the AI, applies selected buffs and
 * starts a 60-second countdown. The fight ends when the opponent is down or time runs out, and
 * DungeonFinishEnd sends the result packet; a player death sends one at once.
 */
using System.Collections.Generic;
using System.Collections;
using VelveVio;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using LantaRex;
using MiroZa;


public class DungeonBattleSolo : DungeonBase
{
    /// <summary>
    /// Intro timeline; kept hidden until loading finishes and hidden again once it stops playing.
    /// </summary>
    public PlayableDirector _cinematic = null;

    /// <summary>
    /// Hidden just before the intro timeline starts.
    /// </summary>
    public GameObject titleObject;

    public UISprite playerSpr;
    public UISprite enemySpr;

    /// <summary>
    /// _enemyPlayerOrg holds the opponent data passed to OnRecvPlayerInfo_PVP and supplies the PID
    /// and grade for every result packet; _enemyPlayer is assigned from it when loading starts and
    /// is what gets spawned and checked at the finish.
    /// </summary>
    private PlayerData _enemyPlayerOrg;
    private PlayerData _enemyPlayer;

    public PVP_OPPONENT_GRADE grade = PVP_OPPONENT_GRADE.POG__LOW;

    /// <summary>
    /// Buff indexes applied to the player at fight start; emptied in Start.
    /// </summary>
    System.Collections.Generic.List<int> buffIndexList = new System.Collections.Generic.List<int>();

    protected void Awake()
    {
        // Registers for the RecvLoadingDoneObjectData message before base Awake sets the shared
        // instance.
        CommonUtil.AddSendMSGObject("RecvLoadingDoneObjectData", this.gameObject);
        base.Awake();
    }

    protected void OnDestroy()
    {
        // Unregisters the message before the base teardown removes the tracked monsters.
        CommonUtil.RemoveSendMSGObject("RecvLoadingDoneObjectData", this.gameObject);
        base.OnDestroy();
    }

    protected void Start()
    {
        // The fight is a 60-second countdown; playTime is set to 60 again right before the counter
        // UI starts.
        isReverseCount = true;
        playTime = 60;
        _cinematic.gameObject.SetActive(false);

        // byClass values 0 to 4 each pick a versus portrait for the player; any other value leaves
        // the sprite as it is.
        if (ObjectManager.instance.playerData.charType.byClass == 0)
        {
            playerSpr.spriteName = "VS_Character_Exil";
        }
        else if (ObjectManager.instance.playerData.charType.byClass == 1)
        {
            playerSpr.spriteName = "VS_Character_lan";
        }
        else if (ObjectManager.instance.playerData.charType.byClass == 2)
        {
            playerSpr.spriteName = "VS_Character_Edge";
        }
        else if (ObjectManager.instance.playerData.charType.byClass == 3)
        {
            playerSpr.spriteName = "VS_Character_gun";
        }
        else if (ObjectManager.instance.playerData.charType.byClass == 4)
        {
            playerSpr.spriteName = "VS_Character_mys";
        }

        // Same mapping for the opponent's portrait, read from battlePlayer.
        if (ObjectManager.instance.playerData.battlePlayer.charType.byClass == 0)
        {
            enemySpr.spriteName = "VS_Character_Exil";
        }
        else if (ObjectManager.instance.playerData.battlePlayer.charType.byClass == 1)
        {
            enemySpr.spriteName = "VS_Character_lan";
        }
        else if (ObjectManager.instance.playerData.battlePlayer.charType.byClass == 2)
        {
            enemySpr.spriteName = "VS_Character_Edge";
        }
        else if (ObjectManager.instance.playerData.battlePlayer.charType.byClass == 3)
        {
            enemySpr.spriteName = "VS_Character_gun";
        }
        else if (ObjectManager.instance.playerData.battlePlayer.charType.byClass == 4)
        {
            enemySpr.spriteName = "VS_Character_mys";
        }
        buffIndexList.Clear();
        // dungeonType is set before base.Start launches the start sequence.
        base.dungeonType = DUNGEONTYPE.BATTLESOLO;
        base.Start();
    }

    protected override void CheckGameEnd()
    {
        // Besides flagging the end, clears the player's buffs, including those added at fight
        // start.
        _isGameEnd = true;

        if (ObjectManager.instance.playerData.objectData != null)
        {
            ObjectManager.instance.playerData.objectData.ClearBuff();
        }
    }

    /// <summary>
    /// Replaces the base Update: the end only needs bit 0 of GState set on every tracked monster,
    /// without the object being hidden, and the countdown has no isTimeout guard; DungeonTimeOver
    /// sets _isGameEnd, so the next frame starts the finish.
    /// </summary>
    void Update()
    {
        if (!_isGameStart)
        {
            return;
        }

        if (_isGameEnd)
        {
            _isGameStart = false;
            StartCoroutine("RunningDungeonFinish");
            return;
        }

        if (!_isGameLoading)
        {
            bool isEndCheck = true;
            for (int i = 0; i < _monsterList.Count; ++i)
            {
                if ((_monsterList[i].GState & 1L) == 0L)
                {
                    isEndCheck = false;
                    break;
                }
            }

            if (isEndCheck)
            {
                CheckGameEnd();
            }
        }

        if (_isGameStart)
        {
            if (!isReverseCount)
            {
                playTime += Time.deltaTime;
            }
            else
            {
                playTime -= Time.deltaTime;
                if (playTime < 0)
                {
                    playTime = 0;
                    DungeonTimeOver();
                }
            }
        }
    }

    protected override void DungeonInitStart()
    {
        // Holds RunningGameReady until RunningLoadingMonster sets _isGameReady back to true.
        _isGameReady = false;

        // An opponent nPID above 0 and at most 100000000 is requested from the server by name; any
        // other nPID, including 0, skips the request and passes the battlePlayer data already held
        // straight to OnRecvPlayerInfo_PVP.
        if (ObjectManager.instance.playerData.battlePlayer.nPID != 0 && ObjectManager.instance.playerData.battlePlayer.nPID <= 100000000)
        {
            Network_Send.Instance.C2G_PlayerInfo(ObjectManager.instance.playerData.battlePlayer.szName, REQUEST_PLAYER_ALL_INFO_TYPE.RPAIT_PVP);
        }
        else
        {
            base.DungeonInitStart();
            OnRecvPlayerInfo_PVP(ObjectManager.instance.playerData.battlePlayer);
            return;
        }
        base.DungeonInitStart();
    }

    protected override void DungeonInitEnd()
    {
        base.DungeonInitEnd();
    }

    public void OnRecvPlayerInfo_PVP(PlayerData p)
    {
        // Storing the opponent and starting the loader here is what eventually releases the start
        // sequence.
        _enemyPlayerOrg = p;
        StartCoroutine("RunningLoadingMonster");
    }

    protected override void DungeonFinishStart()
    {
        base.DungeonFinishStart();
    }

    protected override void DungeonFinishEnd()
    {
        base.DungeonFinishEnd();
        // A timeout sends result 0 without looking at HP.
        if(!isTimeout)
        {
            if (_enemyPlayer != null && _enemyPlayer.objectData != null)
            {
                // Compares the remaining HP fractions: enemy 300/1000 = 0.3 against player
                // 500/1000 = 0.5 sends result 1; an enemy share equal to or above the player's
                // sends 0.
                float enemyHp = (float)_enemyPlayer.objectData.status.cur_hp / (float)_enemyPlayer.objectData.status.max_hp;
                float playerHp = (float)ObjectManager.instance.playerData.objectData.status.cur_hp / (float)ObjectManager.instance.playerData.objectData.status.max_hp;

                UIGame.instance.SingleDungeonEnd();
                if (UITimeCounter.instance != null)
                {
                    UITimeCounter.instance.StopTime();
                }

                if (enemyHp >= playerHp)
                {
                    Network_Send.Instance.C2G_Exit_PVP_Packet(0, _enemyPlayerOrg.nPID, (int)playTime, _enemyPlayerOrg.grade, ObjectManager.instance.playerData.pvpBuffs);
                }
                else
                {
                    Network_Send.Instance.C2G_Exit_PVP_Packet(1, _enemyPlayerOrg.nPID, (int)playTime, _enemyPlayerOrg.grade, ObjectManager.instance.playerData.pvpBuffs);
                }
            }
        }
        else
        {
            Network_Send.Instance.C2G_Exit_PVP_Packet(0, _enemyPlayerOrg.nPID, (int)playTime, _enemyPlayerOrg.grade, ObjectManager.instance.playerData.pvpBuffs);
        }
    }

    public override void OnRecvPlayerDead()
    {
        base.OnRecvPlayerDead();
        // After the base stops the timer, a player death sends result 0 immediately.
        Network_Send.Instance.C2G_Exit_PVP_Packet(0, _enemyPlayerOrg.nPID, (int)playTime, _enemyPlayerOrg.grade, ObjectManager.instance.playerData.pvpBuffs);
    }

    void RecvLoadingDoneObjectData(int oID)
    {
        // Only the opponent, which RunningLoadingMonster registers with OID -1, gets a MonsterAI;
        // every other OID returns at once.
        if (oID != -1)
        {
            return;
        }

        ObjectData objData = ObjectManager.instance.GetObject(oID);
        if (objData != null && objData.gameObject != null && !objData.isObject)
        {
            // monster AI
            MonsterAI ai = objData.gameObject.AddComponent<MonsterAI>();
            ai.objectData = objData;
            ai.npcID = objData.charID;
            ai.moveSpeed = objData.runSpeed;
            ai.sightRange = 1000;

            // The AI starts disabled and is enabled in RunningLoadingMonster once the intro
            // timeline has finished.
            ai.enabled = false;
        }
    }

    protected virtual IEnumerator RunningNextWaveDirection()
    {
        yield break;
    }

    private IEnumerator RunningLoadingMonster()
    {
        // While loading, Update skips the end check; any earlier tracked objects are removed
        // before the opponent is added.
        _isGameLoading = true;
        for (int i = 0; i < _monsterList.Count; ++i)
        {
            ObjectManager.instance.RemoveObject(_monsterList[i].nOID);
        }
        _monsterList.Clear();
        _enemyPlayer = _enemyPlayerOrg;

        // The opponent starts at full HP with a cleared GState, so bit 0 is unset and the fight
        // cannot end at once.
        _enemyPlayer.objectData.status.cur_hp = _enemyPlayer.objectData.status.max_hp;
        _enemyPlayer.objectData.GState = 0L;

        _enemyPlayer.objectData.isMonster = true;
        _enemyPlayer.objectData.charID = -1;
        // OID -1 is the value RecvLoadingDoneObjectData reacts to.
        _enemyPlayer.objectData.nOID = -1;
        // Fixed spawn values; the object is moved to its arena spot after the intro.
        _enemyPlayer.objectData.orgPos.setPos(499, 2009, 858);
        _enemyPlayer.objectData.orgPos.setAngle(180);
        _enemyPlayer.objectData.orgPos.scale = Vector3.one;

        ObjectManager.instance.AddObject(_enemyPlayer.objectData.nOID, _enemyPlayer.objectData);

        string prefabPath = string.Empty;
        XML_Char_Table charTable = (XML_Char_Table)TableManager.instance.GetTable<XML_Char_Table>();
        // Takes the prefab path from the first character row whose class_type matches the
        // opponent's class; with no match no game object is made, though the data is still
        // tracked.
        for (int i = 0; i < charTable.character.Count; ++i)
        {
            if (charTable.character[i].class_type == _enemyPlayer.charType.byClass)
            {
                prefabPath = charTable.character[i].path;
                break;
            }
        }

        if (!string.IsNullOrEmpty(prefabPath))
        {
            _enemyPlayer.objectData.MakeGameObject(prefabPath, null);
        }
        _monsterList.Add(_enemyPlayer.objectData);

        // Yields at least one frame and keeps yielding until every tracked object reports
        // isLoadingComplete.
        bool wait = true;
        while (wait)
        {
            wait = false;
            for (int i = 0; i < _monsterList.Count; ++i)
            {
                if (!_monsterList[i].isLoadingComplete)
                {
                    wait = true;
                    break;
                }
            }
            yield return null;
        }

        TimelineAsset asset = _cinematic.playableAsset as TimelineAsset;
        IEnumerator<PlayableBinding> iter = asset.outputs.GetEnumerator();

        // Class values outside 0 to 4 fall back to the gunner tracks.
        string player_class = "gunner";
        string enermy_class = "gunner";

        if(_enemyPlayer.charType.byClass == 0)
        {
            enermy_class = "exiless";
        }
        else if (_enemyPlayer.charType.byClass == 1)
        {
            enermy_class = "lancer";
        }
        else if (_enemyPlayer.charType.byClass == 2)
        {
            enermy_class = "edgewalker";
        }
        else if (_enemyPlayer.charType.byClass == 3)
        {
            enermy_class = "gunner";
        }
        else if (_enemyPlayer.charType.byClass == 4)
        {
            enermy_class = "mystic";
        }

        if (ObjectManager.instance.playerData.charType.byClass == 0)
        {
            player_class = "exiless";
        }
        else if (ObjectManager.instance.playerData.charType.byClass == 1)
        {
            player_class = "lancer";
        }
        else if (ObjectManager.instance.playerData.charType.byClass == 2)
        {
            player_class = "edgewalker";
        }
        else if (ObjectManager.instance.playerData.charType.byClass == 3)
        {
            player_class = "gunner";
        }
        else if (ObjectManager.instance.playerData.charType.byClass == 4)
        {
            player_class = "mystic";
        }
        // Only timeline tracks whose names contain "_class_" are handled; the tracks for the two
        // chosen classes get the real models, and every other class track has its placeholder
        // hidden.
        while (iter.MoveNext())
        {
            if (iter.Current.streamName.Contains("_class_"))
            {
                // For example, player byClass 1 matches the track "Player_class_lancer"; the
                // player's model is moved under the placeholder's parent, its local transform
                // reset, rebound to the track, and the placeholder hidden.
                if (iter.Current.streamName == "Player_class_" + player_class)
                {
                    GameObject classEnable = _cinematic.GetGenericBinding(iter.Current.sourceObject) as GameObject;
                    ObjectManager.instance.playerObject.animator.animator.transform.parent = classEnable.transform.parent;
                    CommonUtil.InitTransform(ObjectManager.instance.playerObject.animator.animator.gameObject.transform);

                    _cinematic.SetGenericBinding(iter.Current.sourceObject, ObjectManager.instance.playerObject.animator.animator.gameObject);
                    classEnable.SetActive(false);
                }
                else if (iter.Current.streamName == "Enermy_class_" + enermy_class)
                {
                    GameObject classEnable = _cinematic.GetGenericBinding(iter.Current.sourceObject) as GameObject;
                    _enemyPlayer.objectData.animator.animator.gameObject.transform.parent = classEnable.transform.parent;
                    CommonUtil.InitTransform(_enemyPlayer.objectData.animator.animator.gameObject.transform);

                    _cinematic.SetGenericBinding(iter.Current.sourceObject, _enemyPlayer.objectData.animator.animator.gameObject);
                    classEnable.SetActive(false);
                }
                else
                {
                    // A track with no bound GameObject is left alone.
                    GameObject classDisable = _cinematic.GetGenericBinding(iter.Current.sourceObject) as GameObject;
                    if (classDisable != null)
                    {
                        classDisable.SetActive(false);
                    }
                }
            }
        }

        // Two seconds pass before the title is hidden and the timeline plays from the start.
        yield return new WaitForSeconds(2.0f);
        titleObject.SetActive(false);
        _cinematic.gameObject.SetActive(true);
        _cinematic.time = 0.0;
        _cinematic.Play();

        // Polls each frame until the timeline is no longer playing.
        while (_cinematic.state == PlayState.Playing)
        {
            yield return null;
        }
        _cinematic.gameObject.SetActive(false);

        // Each model goes back under its own animator's object with a reset local transform before
        // the characters are placed at fixed arena positions.
        ObjectManager.instance.playerObject.animator.animator.gameObject.transform.parent = ObjectManager.instance.playerObject.animator.gameObject.transform;
        CommonUtil.InitTransform(ObjectManager.instance.playerObject.animator.animator.gameObject.transform);

        _enemyPlayer.objectData.animator.animator.gameObject.transform.parent = _enemyPlayer.objectData.animator.transform;
        CommonUtil.InitTransform(_enemyPlayer.objectData.animator.animator.gameObject.transform);

        ObjectManager.instance.playerObject.gameObject.transform.position = new Vector3(49.953f, 20.094f, 45.11f);
        _enemyPlayer.objectData.gameObject.transform.position = new Vector3(49.953f, 20.094f, 85.88f);

        for (int i = 0; i < _monsterList.Count; ++i)
        {
            // Relies on RecvLoadingDoneObjectData having added a MonsterAI to each tracked object.
            _monsterList[i].gameObject.GetComponent<MonsterAI>().enabled = true;
        }

        // Setting these flags releases RunningGameReady, so DungeonInitEnd runs and Update starts
        // checking the end and ticking the timer.
        _isGameReady = true;
        _isGameLoading = false;
        _isGameStart = true;

        //버프 걸기.
        if (ObjectManager.instance != null && ObjectManager.instance.playerData != null)
        {
            XML_GameData_Table gameData = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
            // Buff indexes come from the general constant row named "gct_pvp_dungeon_buff";
            // without that row no buff is applied.
            XML_GameData_general_const_value result = gameData.tabledata[0].general_const_value[0].const_value.Find(s => s.const_type == "gct_pvp_dungeon_buff");
            XML_Buff_Table buffTable = TableManager.instance.GetTable<XML_Buff_Table>() as XML_Buff_Table;
            XML_Skill_Table skillTable = TableManager.instance.GetTable<XML_Skill_Table>() as XML_Skill_Table;

            if (result != null)
            {
                string find = "value_";

                // Each pvpBuffs slot set to 1 reads the field value_(2i+1) by reflection: slot 0
                // reads value_1, slot 1 reads value_3, slot 2 reads value_5.
                for(int i = 0; i < ObjectManager.instance.playerData.pvpBuffs.Length; ++i)
                {
                    if(ObjectManager.instance.playerData.pvpBuffs[i] == 1)
                    {
                        int buffIndex = (int)result.GetType().GetField(find + (((2 * i) + 1))).GetValue(result);
                        XML_Buff buffData = buffTable.buff.Find(s => s.index == buffIndex);
                        if(buffData != null)
                        {
                            XML_Skill skill = skillTable.skill.Find(s => s.index == buffData.buff_by_index);
                        if(skill != null)
                        { 
                            // Duration and level come from the skill's first level entry and the
                            // first buff of its first effect; the buff is recorded only when both
                            // the buff row and its skill are found.
                            ObjectManager.instance.playerData.objectData.AddBuff(buffIndex, skill.level_info[0].level[0].sk_effect[0].se_buff[0].buff_time, (byte)skill.level_info[0].level[0].level, 0, skill.level_info[0].level[0].sk_effect[0].se_buff[0], null);
                            buffIndexList.Add(buffIndex);
                        }
                        }
                    }
                }
            }
        }

        // The countdown restarts at 60 here.
        playTime = 60;
        UITimeCounter.instance.StartDungeonCount();
        yield break;
    }
}
