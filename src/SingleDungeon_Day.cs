/*
 * Runs the day-of-week dungeon, a wave dungeon whose respawn rows are chosen by wave, difficulty
 * and server day. Start reads the difficulty and serverDay, loads the time limit from the day
 * table row and calls the WaveDungeon start. Each wave's getMonsterList also switches the scene
 * triggers, and the finish and death handlers send the day dungeon result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SingleDungeon_Day : WaveDungeon
{
    public byte difficulty;
    /// <summary>
    /// Server day from StarGateManager, compared with each respawn entry's dayofweek.
    /// </summary>
    int todayIndex;

    /// <summary>
    /// One scene object per wave index; only the one for the current wave is kept active.
    /// </summary>
    public GameObject[] arrTrigger;

    protected void Start()
    {
        
        todayIndex = StarGateManager.instance.serverDay;
        difficulty = (byte)StarGateManager.instance.currentDundeonLevel;

        dungeonType = DUNGEONTYPE.DAY;

        isReverseCount = true;



        // 테이블에 따른 설정
        LantaRex.XML_GameData_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_GameData_Table>() as LantaRex.XML_GameData_Table;
        // The table row uses difficulty + 1, while respawn entries use the zero-based value.
        LantaRex.XML_GameData_day_dungeonData dayDungeonData = table.tabledata[0].day_dungeon_info[0].day_dungeon.Find((s) => s.difficulty == difficulty + 1);
        limitTime = dayDungeonData.limit_play_time;
        playTime = dayDungeonData.limit_play_time;

        // 초기 처리는 베이스 루틴을 공용으로 이용
        base.Start();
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
        base.DungeonFinishEnd();

        if (!isTimeout)
        {
            clearType = DUNGEONCLEARTYPE.CLEAR;

          

            // The achievement key is difficulty + 1, wrapped to 0 above 6. Difficulty 2 gives 3;
            // difficulty 6 gives 7 and then 0.
            int DayIndex = difficulty + 1;
            if (DayIndex > 6)
                DayIndex = 0;

            MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.DUNGEON_DAY_CLEAR, DayIndex);
            MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.DUNGEON_ALL_CLEAR, DayIndex);
            // The day sent is the system time's DayOfWeek cast to a byte, Sunday 0 through
            // Saturday 6, which comes from a different source than the todayIndex used for
            // spawning. Result is 1 here and 0 on timeout.
            MiroZa.Network_Send.Instance.C2G_Result_DayDungeon_Packet((DAY_DUNGEON_DIFFICULY)difficulty, (byte)(int)StarGateManager.instance.systemTime.DayOfWeek, 1, (int)realPlayerTime);
        }
        else
        {
            clearType = DUNGEONCLEARTYPE.FAIL;
        
            MiroZa.Network_Send.Instance.C2G_Result_DayDungeon_Packet((DAY_DUNGEON_DIFFICULY)difficulty, (byte)(int)StarGateManager.instance.systemTime.DayOfWeek, 0, (int)realPlayerTime);
        }
    }

    public override void OnRecvPlayerDead()
    {
        base.OnRecvPlayerDead();
        clearType = DUNGEONCLEARTYPE.FAIL;
       
        // Death always reports result 0 with the measured play time.
        MiroZa.Network_Send.Instance.C2G_Result_DayDungeon_Packet((DAY_DUNGEON_DIFFICULY)difficulty, (byte)(int)StarGateManager.instance.systemTime.DayOfWeek, 0, (int)realPlayerTime);
    }

    public override void OnRecvMonsterDead(int OID)
    {
       
    }

    protected override List<LantaRex.XML_Respawn_Data> getMonsterList()
    {
        

        // Runs on every wave request. With three triggers and _curWave 1, only arrTrigger[1] stays
        // active; a wave past the array's end deactivates all of them.
        for (int i = 0; i < arrTrigger.Length; i++)
        {
            if (_curWave == i)
                arrTrigger[i].SetActive(true);
            else
                arrTrigger[i].SetActive(false);
        }

        
        List<LantaRex.XML_Respawn_Data> respawnInfo = new List<LantaRex.XML_Respawn_Data>();

        LantaRex.XML_Single_Dungeon_Table singleDungeonInfo = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Single_Dungeon_Table>() as LantaRex.XML_Single_Dungeon_Table;
        for (int i = 0; i < singleDungeonInfo.respawn.Count; i++)
        {
            // 요일 던전
            if (singleDungeonInfo.respawn[i].map == 103)
            {
                for (int j = 0; j < singleDungeonInfo.respawn[i].resp.Count; j++)
                {
                    // An entry must match the current wave, the zero-based difficulty and the
                    // server day; if none match, the list is empty.
                    if (singleDungeonInfo.respawn[i].resp[j].wave == _curWave && singleDungeonInfo.respawn[i].resp[j].difficulty == difficulty && singleDungeonInfo.respawn[i].resp[j].dayofweek == todayIndex)
                    {
                        respawnInfo.Add(singleDungeonInfo.respawn[i].resp[j]);
                    }
                }
            }
        }

        return respawnInfo;
    }

    protected override IEnumerator RunningNextWaveDirection()
    {
        if (UIGame.instance == null)
        {
            yield break;
        }

        yield break;
    }
}
