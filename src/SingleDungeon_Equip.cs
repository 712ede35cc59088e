/*
 * Runs the equipment dungeon as a wave dungeon. Start takes the difficulty from StarGateManager,
 * loads the time limit from the equip table row for difficulty + 1 and hands over to the
 * WaveDungeon start. getMonsterList supplies each wave from respawn rows of map 110, and the
 * finish and death handlers set the clear type and send the equip exit packet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SingleDungeon_Equip : WaveDungeon
{
    public byte difficulty;

    protected void Start()
    {
        // Zero-based: level 0 selects the table row with difficulty 1 and respawn entries with
        // difficulty 0.
        difficulty = (byte)StarGateManager.instance.currentDundeonLevel;

        dungeonType = DUNGEONTYPE.EQUIP;

        isReverseCount = true;

        // 테이블에 따른 설정
        LantaRex.XML_GameData_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_GameData_Table>() as LantaRex.XML_GameData_Table;
        LantaRex.XML_GameData_equip_dungeonData equip_dungeonData = table.tabledata[0].equip_dungeon_info[0].equip_dungeon.Find((s) => s.difficulty == difficulty + 1);
        // limitTime and playTime start at the same table value and are set before base.Start()
        // runs.
        limitTime = equip_dungeonData.limit_play_time;
        playTime = equip_dungeonData.limit_play_time;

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

        // Only a finish without timeout counts as a clear. It records the equip and all-dungeon
        // achievements and sends result 1; a timeout sends 0 instead.
        if (!isTimeout)
        {
            clearType = DUNGEONCLEARTYPE.CLEAR;
            
            MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.DUNGEON_EQUIP_CLEAR, difficulty + 1);
            MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.DUNGEON_ALL_CLEAR, difficulty + 1);
            MiroZa.Network_Send.Instance.C2G_Exit_Equip_Packet(difficulty, 1, (int)realPlayerTime);
        }
        else
        {
            clearType = DUNGEONCLEARTYPE.FAIL;
          
            MiroZa.Network_Send.Instance.C2G_Exit_Equip_Packet(difficulty, 0, (int)realPlayerTime);
        }
    }

    public override void OnRecvPlayerDead()
    {
        base.OnRecvPlayerDead();
        // Death is always a failure and reports result 0 with the real play time.
        clearType = DUNGEONCLEARTYPE.FAIL;
       
        MiroZa.Network_Send.Instance.C2G_Exit_Equip_Packet(difficulty, 0, (int)realPlayerTime);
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
            // 장비 던전
            if (singleDungeonInfo.respawn[i].map == 110)
            {
                for (int j = 0; j < singleDungeonInfo.respawn[i].resp.Count; j++)
                {
                    // Matches on the current wave and the zero-based difficulty only; an empty
                    // list is returned if none match.
                    if (singleDungeonInfo.respawn[i].resp[j].wave == _curWave && singleDungeonInfo.respawn[i].resp[j].difficulty == difficulty)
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
        // Ends immediately in either branch, so this override shows nothing between waves.
        if (UIGame.instance == null)
        {
            yield break;
        }

        yield break;
    }
    
}
