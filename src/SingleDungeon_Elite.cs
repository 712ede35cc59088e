/*
 * Runs the elite dungeon as a wave dungeon. Start reads the difficulty, takes the time limit from
 * the elite table row whose difficulty is one higher, and calls the WaveDungeon start. Waves come
 * from respawn rows of map 108 at that difficulty, and the finish and death handlers send the
 * elite exit packet with a result flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SingleDungeon_Elite : WaveDungeon
{
    public byte difficulty;

    protected void Start()
    {
        difficulty = (byte)StarGateManager.instance.currentDundeonLevel;

        dungeonType = DUNGEONTYPE.ELITE;

        isReverseCount = true;


        // 테이블에 따른 설정
        LantaRex.XML_GameData_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_GameData_Table>() as LantaRex.XML_GameData_Table;
        LantaRex.XML_GameData_elite_dungeonData eliteDungeonData = table.tabledata[0].elite_dungeon_info[0].elite_dungeon.Find((s) => s.difficulty == difficulty + 1);
        limitTime = eliteDungeonData.limit_play_time;
        // Both time fields start from the same table value and are set before base.Start() runs.
        playTime = eliteDungeonData.limit_play_time;

        // 초기 처리는 베이스 루틴을 공용으로 이용
        base.Start();
    }

    protected override void DungeonInitStart()
    {
        // Unlike the other handlers here, this one does not call the base method; it only marks
        // the game as ready and not loading.
        _isGameReady = true;
        _isGameLoading = false;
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

        // A clear records the elite and all-dungeon achievements with difficulty + 1 and sends
        // result 1. A timeout sends result 0 and records no achievement.
        if (!isTimeout)
        {
            clearType = DUNGEONCLEARTYPE.CLEAR;

            MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.DUNGEON_ELITE_CLEAR, difficulty + 1);
            MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.DUNGEON_ALL_CLEAR, difficulty + 1);
            MiroZa.Network_Send.Instance.C2G_Exit_Elite_Packet(difficulty, 1, (int)realPlayerTime);
        }
        else
        {
            clearType = DUNGEONCLEARTYPE.FAIL;
            MiroZa.Network_Send.Instance.C2G_Exit_Elite_Packet(difficulty, 0, (int)realPlayerTime);
        }
    }

    public override void OnRecvPlayerDead()
    {
        base.OnRecvPlayerDead();
        // Death always sends result 0 with the real play time.
        clearType = DUNGEONCLEARTYPE.FAIL;
        MiroZa.Network_Send.Instance.C2G_Exit_Elite_Packet(difficulty, 0, (int)realPlayerTime);
    }

    public override void OnRecvMonsterDead()
    {
       
    }

    protected override List<LantaRex.XML_Respawn_Data> getMonsterList()
    {
        List<LantaRex.XML_Respawn_Data> respawnInfo = new List<LantaRex.XML_Respawn_Data>();
        LantaRex.XML_Single_Dungeon_Table singleDungeonInfo = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Single_Dungeon_Table>() as LantaRex.XML_Single_Dungeon_Table;
        for (int i = 0; i < singleDungeonInfo.respawn.Count; i++)
        {
            if (singleDungeonInfo.respawn[i].map == 108)
            {
                for (int j = 0; j < singleDungeonInfo.respawn[i].resp.Count; j++)
                {
                    // An entry must match the current wave and the zero-based difficulty. No class
                    // or day filter applies, and no match gives an empty list.
                    if (singleDungeonInfo.respawn[i].resp[j].wave == _curWave && singleDungeonInfo.respawn[i].resp[j].difficulty == difficulty )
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
        // Both branches return at once, so this override shows nothing between waves.
        if (UIGame.instance == null)
        {
            yield break;
        }

        yield break;
    }
   
}
