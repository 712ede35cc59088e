/*
 * Runs the gold dungeon, a timed wave dungeon in which each killed monster drops a coin for the
 * player. Start reads the time limit for the current difficulty from the game data table before
 * the base start-up runs. When the dungeon finishes or the player dies, it reports the result to
 * the server with gold amounts taken from the per-difficulty reward data. Monster waves come from
 * the single-dungeon respawn table, filtered by map, wave and difficulty.
 */
using LantaRex;
using MiroZa;

public class SingleDungeon_Gold : WaveDungeon
{
    public byte difficulty;

    public SingleDungeon_Gold()
    {

    }

    protected void Start()
    {
        // difficulty is zero-based here: the data table row is matched with difficulty + 1, while
        // reward data and respawn entries use it directly.
        difficulty = (byte)StarGateManager.instance.currentDundeonLevel;
        isReverseCount = true;
        XML_GameData_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        XML_GameData_gold_dungeonData _gold_DungeonData = table.tabledata[0].gold_dungeon_info[0].gold_dungeon.Find(s => s.difficulty == difficulty + 1);
        // limitTime and playTime must be set before base.Start so the countdown starts from the
        // table's limit.
        limitTime = (float)_gold_DungeonData.limit_play_time;
        playTime = (float)_gold_DungeonData.limit_play_time;
        base.Start();
        // Set after base.Start, so the base start-up does not overwrite it.
        dungeonType = DUNGEONTYPE.GOLD;
    }

    protected override void DungeonInitStart()
    {
        base.DungeonInitStart();
    }

    protected override void DungeonInitEnd()
    {
        base.DungeonInitEnd();
    }


    protected override void DungeonFinishStart()
    {
        base.DungeonFinishStart();
    }

    protected override void DungeonFinishEnd()
    {
        int val = 0;
        base.DungeonFinishEnd();

        // A cleared run earns the bonus only when realPlayerTime does not exceed
        // gold_dungeon_clear_Time; a slower clear gets a bonus of 0 and plain CLEAR.
        if (isTimeout == false)
        {
            clearType = DUNGEONCLEARTYPE.BONUSCLEAR;

            val = StarGateManager.instance.gameData.gold_dungeon_clear_bonus;

            if (realPlayerTime > StarGateManager.instance.gameData.gold_dungeon_clear_Time)
            {
                val = 0;
                clearType = DUNGEONCLEARTYPE.CLEAR;
            }

            ACHIEVEMENT_TYPE _type = ACHIEVEMENT_TYPE.DUNGEON_GOLD_CLEAR;
            // Both achievement checks get the one-based difficulty, matching the data table lookup
            // in Start.
            MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(_type, difficulty + 1, 1);

            _type = ACHIEVEMENT_TYPE.DUNGEON_ALL_CLEAR;
            MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(_type, difficulty + 1, 1);

            // The reported total is startValue + endValue + bonus; for example 100 + 50 + 20 sends
            // 170, or 150 when the clear was too slow.
            Network_Send.Instance.C2G_Result_GoldDungeon_Packet((GOLD_DUNGEON_DIFFICULY)difficulty, 1, realPlayerTime
                                                                        , StarGateManager.instance.gameData.gold_dungeon_reward[(int)difficulty].startValue
                                                                        , StarGateManager.instance.gameData.gold_dungeon_reward[(int)difficulty].endValue
                                                                        , val
                                                                        , StarGateManager.instance.gameData.gold_dungeon_reward[(int)difficulty].startValue
                                                                          + StarGateManager.instance.gameData.gold_dungeon_reward[(int)difficulty].endValue
                                                                          + val);
            
        }
        else
        {
            // On timeout only startValue is reported, as both the base amount and the total, with
            // end and bonus amounts of 0.
            clearType = DUNGEONCLEARTYPE.FAIL;
            Network_Send.Instance.C2G_Result_GoldDungeon_Packet((GOLD_DUNGEON_DIFFICULY)difficulty, 0, realPlayerTime
                                                                , StarGateManager.instance.gameData.gold_dungeon_reward[(int)difficulty].startValue, 0, 0, StarGateManager.instance.gameData.gold_dungeon_reward[(int)difficulty].startValue);
        }
        
    }

    public override void OnRecvPlayerDead()
    {
        base.OnRecvPlayerDead();
        
        clearType = DUNGEONCLEARTYPE.FAIL;

        // Because playTime starts at limitTime, a limit of 60 and playTime of 45.7 give (int)14.3
        // = 14.
        int nTime = (int)((limitTime) - playTime);

        Network_Send.Instance.C2G_Result_GoldDungeon_Packet((GOLD_DUNGEON_DIFFICULY)difficulty, 0, nTime
                                                            , StarGateManager.instance.gameData.gold_dungeon_reward[(int)difficulty].startValue, 0, 0, StarGateManager.instance.gameData.gold_dungeon_reward[(int)difficulty].startValue);
    }

    /// <summary>
    /// Does not call the base handler; it only drops one coin at the dead monster's position for
    /// the local player's object.
    /// </summary>
    public override void OnRecvMonsterDead(int OID)
    {
        ObjectData _object = ObjectManager.instance.GetObject(OID);

        if (_object != null && _object.gameObject != null)
        {
            ObjectManager.instance.CreateItemCoin(ObjectManager.instance.playerData.nOID, _object.gameObject.transform.position);
            
        }

        
    }


    /// <summary>
    /// Returns the respawn entries on map 101 whose wave equals the current wave and whose
    /// difficulty equals the zero-based difficulty; the list is empty when none match.
    /// </summary>
    protected override System.Collections.Generic.List<XML_Respawn_Data> getMonsterList()
    {
        System.Collections.Generic.List<XML_Respawn_Data> retList = new System.Collections.Generic.List<XML_Respawn_Data>();

        XML_Single_Dungeon_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Single_Dungeon_Table>() as XML_Single_Dungeon_Table;

        for (int i = 0; i < table.respawn.Count; i++)
        {
            if (table.respawn[i].map == 101)
            {
                for (int j = 0; j < table.respawn[i].resp.Count; j++)
                {
                    if (table.respawn[i].resp[j].wave == _curWave && table.respawn[i].resp[j].difficulty == difficulty)
                    {
                        retList.Add(table.respawn[i].resp[j]);
                    }
                }
            }
        }

        return retList;
    }


    /// <summary>
    /// Ends at once whether or not the game UI exists, so no transition plays between waves.
    /// </summary>
    protected override System.Collections.IEnumerator RunningNextWaveDirection()
    {
        if (UIGame.instance == null)
            yield break;
    }
}
