/*
 * Drives a dungeon as a sequence of waves on top of DungeonBase. DungeonInitStart starts the
 * opening countdown, DungeonInitEnd loads wave 0, and each CheckGameEnd advances _curWave and
 * loads the next; subclasses supply a wave's rows through getMonsterList, and a null or empty list
 * ends the game. RunningLoadingMonster removes the previous monsters, spawns new ones from the NPC
 * table or as player-like opponents, waits for them to load, then enables their AI. The AI is
 * attached by RecvLoadingDoneObjectData, received through the registration made in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LantaRex;
using MiroZa;
using UnityEngine.SceneManagement;
using UnityEngine.Playables;
using UnityEngine.AI;

public class WaveDungeon : DungeonBase
{
    /// <summary>
    /// Zero-based wave number; subclasses match it against the wave column of respawn rows, and
    /// values above zero trigger the between-waves banner.
    /// </summary>
    protected int _curWave;
    private List<XML_Respawn_Data> waveMonster = new List<XML_Respawn_Data>();

    public virtual int getOtherPlayerClass()
    {
        return 0;
    }
    public virtual void setOtherPlayerClass(int _class)
    {
    }

    protected void Awake()
    {
        // Registers this object for RecvLoadingDoneObjectData messages; OnDestroy removes the same
        // registration.
        CommonUtil.AddSendMSGObject("RecvLoadingDoneObjectData", this.gameObject);
        base.Awake();
    }

    protected void Start()
    {
        base.Start();
    }

    protected void OnDestroy()
    {
        CommonUtil.RemoveSendMSGObject("RecvLoadingDoneObjectData", this.gameObject);
        base.OnDestroy();
        if (UIGame.instance != null)
        {
            UIGame.instance.SingleDungeonEnd();
        }
    }

    protected override void CheckGameEnd()
    {
        // Advances to the next wave and loads it; the dungeon only ends through WaveCheck finding
        // no rows for the new wave.
        _curWave++;
        WaveCheck();
    }

    protected override void DungeonInitStart()
    {
        // StartCoroutine runs RunningDirection synchronously up to its first yield, so readiness
        // is cleared, loading is set and pad input is blocked before the base start runs.
        StartCoroutine("RunningDirection");
        base.DungeonInitStart();
    }

    protected override void DungeonInitEnd()
    {
        // Loads wave 0 and marks the game started; RunningLoadingMonster sets _isGameStart again
        // once the monsters are ready.
        WaveCheck();
        _isGameStart = true;
        base.DungeonInitEnd();
    }

    protected override void DungeonFinishStart()
    {
        base.DungeonFinishStart();
    }

    protected override void DungeonFinishEnd()
    {
        base.DungeonFinishEnd();
    }

    protected virtual List<XML_Respawn_Data> getMonsterList()
    {
        // The base returns null, so a WaveDungeon without an override ends at its first wave
        // check.
        return null;
    }

    private void WaveCheck()
    {
        waveMonster = getMonsterList();

        // Null or empty marks the game ended; otherwise the spawn coroutine is started by name.
        if (waveMonster == null || waveMonster.Count == 0)
        {
            _isGameEnd = true;
            return;
        }
        else
        {
            StartCoroutine("RunningLoadingMonster");
        }
    }

    //  소환한 object가 load 완료 메시지
    private void RecvLoadingDoneObjectData(int oID)
    {
        // Only object IDs of zero or below go on; positive IDs return at once.
        if (oID > 0)
        {
            return;
        }

        ObjectData objData = ObjectManager.instance.GetObject(oID);
        // Non-object entities get a MonsterAI that starts disabled with a 1000 sight range;
        // RunningLoadingMonster enables it once every monster of the wave has loaded.
        if (objData != null && objData.gameObject != null && !objData.isObject)
        {
            // controller component 설정
            MonsterAI monsterAI = objData.gameObject.AddComponent<MonsterAI>();
            monsterAI.objectData = objData;
            monsterAI.npcID = objData.charID;
            monsterAI.moveSpeed = objData.runSpeed;
            monsterAI.sightRange = 1000.0f;
            monsterAI.enabled = false;

        }
    }

    protected virtual IEnumerator RunningNextWaveDirection()
    {
        yield break;
    }

    //몬스터 생성, Wave 다음 스테이지 불러오기.  
    private IEnumerator RunningLoadingMonster()
    {
        _isGameLoading = true;

        // Wave 0 follows the opening countdown, so the between-waves banner only plays from wave 1
        // on.
        if (_curWave > 0)
        {
            yield return StartCoroutine("RunningNextWaveDirection");
        }
        //기존 몬스터 삭제
        for (int i = 0; i < _monsterList.Count; i++)
        {
            // Monsters of the previous wave are removed from ObjectManager before the list is
            // cleared.
            ObjectManager.instance.RemoveObject(_monsterList[i].nOID);
        }
        _monsterList.Clear();
        // 새로운 몬스터 리스트 생성
        for (int j = 0; j < waveMonster.Count; j++)
        {
            // Integer Random.Range excludes the upper bound: min 2 and max 5 spawn 2, 3 or 4
            // copies, and equal bounds spawn exactly min.
            int count = Random.Range(waveMonster[j].min, waveMonster[j].max);
            for (int i = 0; i < count; i++)
            {
                ObjectData objdata = null;
                string prefabPath = string.Empty;

                XML_Npc_Table npcTable = (XML_Npc_Table)TableManager.instance.GetTable<XML_Npc_Table>();
                // Rows whose npc matches an NPC table entry become monsters built from it; the
                // rest fall through to otherPlayerLoad as player-like opponents.
                XML_Npc npcData = npcTable.npc.Find(s => s.index == waveMonster[j].npc);
                if (npcData != null)
                {
                    objdata = new ObjectData();
                    objdata.status = new CharacterStatus();
                    
                    prefabPath = npcData.path;

                    // Table speeds are scaled by 0.1 and scale by 0.01: a run speed of 50 becomes
                    // 5.0, and a scale of 120 becomes 1.2 on every axis.
                    objdata.walkSpeed = npcData.move_speed_base_walk * 0.1f;
                    objdata.runSpeed = npcData.move_speed_base_run * 0.1f;
                    objdata.objHeight = npcData.dmguiheight;
                    objdata.szName = npcData.name_index;

                    objdata.status.level = (short)npcData.level;
                    objdata.status.physical_dmg = 1000;
                    objdata.status.attack_speed = 10000;
                    objdata.status.move_speed = 10000;
                    float size = npcData.scale * 0.01f;
                    objdata.orgPos.scale = new Vector3(size, size, size);
                    objdata.isMonster = true;
                    // For boss value 2 with a direction scene, a cinematic plays before this copy
                    // is placed; it sits inside the per-copy loop, so a row spawning several
                    // copies plays it for each.
                    if (npcData.boss == 2 && !string.IsNullOrEmpty(npcData.directionScene))
                    {
                        string mapSceneName = npcData.directionScene;
                        // When bundle info is returned, the coroutine waits for the bundle and
                        // loads the first scene path containing the scene name, compared
                        // case-insensitively; otherwise the scene is loaded by name.
                        AssetBundleManager.AssetInfo assetScene = MonoSingleton<AssetBundleManager>.instance.OpenAsssetBundle(npcData.directionBundle + ".unity3d");
                        PlayableDirector cinema = null;
                        if (assetScene != null)
                        {
                            while (assetScene.bundle == null)
                            {
                                yield return null;
                            }

                            string[] arrBundleNames = assetScene.bundle.GetAllScenePaths();
                            for (int k = 0; k < arrBundleNames.Length; k++)
                            {
                                if (arrBundleNames[k].ToLower().Contains(mapSceneName.ToLower()))
                                {
                                    AsyncOperation loadingProgress = SceneManager.LoadSceneAsync(arrBundleNames[k], LoadSceneMode.Additive);
                                    while (!loadingProgress.isDone)
                                    {
                                        yield return null;
                                    }
                                    loadingProgress.allowSceneActivation = true;
                                    cinema = FindObjectOfType<PlayableDirector>();
                                    break;
                                }
                            }
                        }
                        else
                        {
                            AsyncOperation loadingProgress = SceneManager.LoadSceneAsync(mapSceneName, LoadSceneMode.Additive);
                            while (!loadingProgress.isDone)
                            {
                                yield return null;
                            }
                            loadingProgress.allowSceneActivation = true;
                            cinema = FindObjectOfType<PlayableDirector>();
                            if (cinema != null && cinema.transform.parent != null)
                            {
                                cinema.transform.parent.position = objdata.orgPos.pos;
                            }
                        }

                        // While the PlayableDirector plays, the game UI is hidden and its
                        // CinemaMonster component is disabled; the coroutine resumes once the
                        // state leaves Playing.
                        if (cinema != null)
                        {
                            if (UIGame.instance != null)
                            {
                                UIGame.instance.gameObject.SetActive(false);
                            }
                            if (cinema.gameObject.GetComponent<CinemaMonster>() != null)
                            {
                                cinema.gameObject.GetComponent<CinemaMonster>().enabled = false;
                            }
                            while (cinema.state == PlayState.Playing)
                            {
                                yield return null;
                            }
                            if (UIGame.instance != null)
                            {
                                UIGame.instance.gameObject.SetActive(true);
                            }
                        }

                        // The cinematic scene is unloaded by the same path or name it was loaded
                        // with.
                        if (assetScene != null)
                        {
                            string[] arrBundleNames = assetScene.bundle.GetAllScenePaths();
                            for (int k = 0; k < arrBundleNames.Length; k++)
                            {
                                if (arrBundleNames[k].ToLower().Contains(mapSceneName.ToLower()))
                                {
                                    SceneManager.UnloadSceneAsync(arrBundleNames[k]);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            SceneManager.UnloadSceneAsync(mapSceneName);
                        }
                        
                        // Exact type comparison, so only SingleDungeon_Elite itself, not a
                        // subclass, gets the start count with pad input blocked after the
                        // cinematic.
                        if (this.GetType() == typeof(SingleDungeon_Elite))
                        {
                            ObjectManager.instance.playerData.objectData.animator.isUsePad = false;
                            UIGameMenu.instance.OpenDungeonCounting();
                            if (UIDungeonCount.instance != null)
                            {
                                UIDungeonCount.instance.PlayStart();

                                while (!UIDungeonCount.instance.isComplete)
                                {
                                    yield return null;
                                }
                                UIDungeonCount.instance.Close();
                            }
                            ObjectManager.instance.playerData.objectData.animator.isUsePad = true;
                        }
                    }
                }
                else
                {
                    objdata = new ObjectData();
                    objdata.status = new CharacterStatus();
                    prefabPath = otherPlayerLoad(ref objdata);
                }

                // Each spawned copy gets a fresh UID, while charID keeps the row's npc value even
                // for player-like opponents.
                objdata.nOID = ObjectManager.instance.GetUID();
                objdata.charID = waveMonster[j].npc;

                // isarea 0 puts every copy on one fixed point, the rectangle's left-bottom corner
                // or the circle's center; otherwise each copy gets a uniform random point, e.g.
                // left 100 and right 300 give an x between 100 and 300.
                if (waveMonster[j].isarea == 0)
                {
                    if (waveMonster[j].resp_type == "respt_rectangle")
                    {
                        objdata.orgPos.setPos((int)waveMonster[j].left, 0, (int)waveMonster[j].bottom);
                    }
                    else
                    {
                        objdata.orgPos.setPos((int)waveMonster[j].circle_pos_x, 0, (int)waveMonster[j].circle_pos_y);
                    }
                }
                else
                {
                    if (waveMonster[j].resp_type == "respt_rectangle")
                    {
                        float width = waveMonster[j].right - waveMonster[j].left;
                        float x = waveMonster[j].left + width * Random.Range(0f, 1f);
                        float height = waveMonster[j].top - waveMonster[j].bottom;
                        float z = waveMonster[j].bottom + height * Random.Range(0f, 1f);
                        objdata.orgPos.setPos((int)x, 0, (int)z);
                    }
                    else
                    {
                        // insideUnitCircle scaled by circle_radius spreads copies anywhere inside
                        // the circle around its center.
                        Vector2 rand = Random.insideUnitCircle;
                        objdata.orgPos.setPos((int)(waveMonster[j].circle_pos_x + waveMonster[j].circle_radius * rand.x),
                            0, (int)(waveMonster[j].circle_pos_y + waveMonster[j].circle_radius * rand.y));
                    }
                }
                Vector3 newPos = objdata.orgPos.pos;
                NavMeshHit hit;
                // Snaps the spawn to the nearest NavMesh point within 100 units on any area; the
                // hit is stored scaled by 10 on x and z and by 100 on y, so a hit at (12.34, 0.5,
                // 7.8) becomes (123, 50, 78). Without a hit the table position is kept.
                if (NavMesh.SamplePosition(newPos, out hit, 100.0f, -1))
                {
                    objdata.orgPos.setPos((int)(hit.position.x * 10.0f), (int)(hit.position.y * 100.0f), (int)(hit.position.z * 10.0f));
                }
                objdata.orgPos.setAngle(waveMonster[j].dir, null);
                // Overwrites the name taken from the NPC table or set by otherPlayerLoad.
                objdata.szName = "던전몬스터";
                // The object is added to _monsterList and ObjectManager before MakeGameObject
                // runs, and RecvLoadingDoneObjectData looks objects up in ObjectManager by ID;
                // with an empty prefab path no game object is made.
                _monsterList.Add(objdata);
                ObjectManager.instance.AddObject(objdata.nOID, objdata);
                if (!string.IsNullOrEmpty(prefabPath))
                {
                    objdata.MakeGameObject(prefabPath, null);
                }
            }
        }

        /// 모든 몬스터가 로딩이 완료될 때 까지 기다립니다.
        bool wait = true;
        // Polls once per frame until every monster of the wave reports isLoadingComplete.
        while (wait)
        {
            wait = false;
            for (int i = 0; i < _monsterList.Count; i++)
            {
                if (!_monsterList[i].isLoadingComplete)
                {
                    wait = true;
                    break;
                }
            }
            yield return null;
        }
        for (int i = 0; i < _monsterList.Count; i++)
        {
            // Turns on the MonsterAI added by RecvLoadingDoneObjectData, so each monster's AI is
            // enabled only after the whole wave has loaded.
            _monsterList[i].gameObject.GetComponent<MonsterAI>().enabled = true;
        }
        _isGameLoading = false;
        _isGameStart = true;
        yield break;
    }

    /// <summary>
    /// Uses the first character row matching getOtherPlayerClass, 0 unless overridden, and gives
    /// the opponent fixed speeds of 7 and unit scale. With no match the empty path is returned and
    /// the object keeps its defaults.
    /// </summary>
    protected virtual string otherPlayerLoad(ref ObjectData player)
    {
        //리소스 폴더 경로 및 넓이감지 가져오기.
        string prefabPath = string.Empty;

        XML_Char_Table xct = (XML_Char_Table)TableManager.instance.GetTable<XML_Char_Table>();
        for (int i = 0; i < xct.character.Count; i++)
        {
            if (xct.character[i].class_type == getOtherPlayerClass())
            {
                prefabPath = xct.character[i].path;
                player.objHeight = xct.character[i].dmguiheight;
                player.walkSpeed = 7.0f;
                player.runSpeed = 7.0f;
                player.szName = "무기명";
                player.status.move_speed = 10000;
                player.status.attack_speed = 10000;
                player.orgPos.scale = Vector3.one;
                break;
            }
        }
        return prefabPath;
    }

    private IEnumerator RunningDirection()
    {
        _isGameReady = false;
        _isGameLoading = true;

        // Pad input is blocked while the start count plays and restored afterwards; if no count UI
        // exists the flags flip back at once.
        ObjectManager.instance.playerData.objectData.animator.isUsePad = false;

        UIGameMenu.instance.OpenDungeonCounting();
        if (UIDungeonCount.instance != null)
        {
            UIDungeonCount.instance.PlayCounting();

            while (!UIDungeonCount.instance.isComplete)
            {
                yield return null;
            }
            UIDungeonCount.instance.Close();
        }
        ObjectManager.instance.playerData.objectData.animator.isUsePad = true;

        _isGameReady = true;
        _isGameLoading = false;
        yield break;
    }
}
