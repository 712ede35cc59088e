/*
 * Runs the shadow dungeon, a wave dungeon whose monsters depend on a chosen class and the current
 * difficulty. Start reads both from StarGateManager, loads the time limit from the shadow table
 * row and hands over to the WaveDungeon start. getMonsterList supplies each wave, and the finish
 * and death handlers record the outcome and send the exit packet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShadowDungeon : WaveDungeon
{
    /// <summary>
    /// Class filter for respawn rows, set in Start and returned by getOtherPlayerClass.
    /// </summary>
    private int _class;


    int difficulty;

    public override int getOtherPlayerClass()
    {
        return _class;
    }

    public override void setOtherPlayerClass(int _class)
    {
        this._class = _class;
    }



    protected void Start()
    {
        setOtherPlayerClass(StarGateManager.instance.shadowClassType);

        // difficulty is zero-based. Respawn rows compare against it directly, while the table row
        // and achievements use difficulty + 1, so level 0 reads the row with difficulty 1.
        difficulty = (byte)StarGateManager.instance.currentDundeonLevel;
        isReverseCount = true;

        // 테이블에 따른 설정
        LantaRex.XML_GameData_Table table = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_GameData_Table>() as LantaRex.XML_GameData_Table;
        LantaRex.XML_GameData_shadow_dungeonData shadowDungeonData = table.tabledata[0].shadow_dungeon_info[0].shadow_dungeon.Find((s) => s.difficulty == difficulty + 1);
        limitTime = shadowDungeonData.limit_play_time;
        // Both time fields start at the same table value and are set before base.Start() runs.
        playTime = shadowDungeonData.limit_play_time;

        // 초기 처리는 베이스 루틴을 공용으로 이용
        base.Start();


        // dungeonType is assigned only after base.Start() has returned.
        dungeonType = DungeonBase.DUNGEONTYPE.SHADOW;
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

        // Only a finish without timeout counts as a clear. Result flag 1 goes with clear and 0
        // with timeout, and the play time is truncated to int.
        if (!isTimeout)
        {
            clearType = DUNGEONCLEARTYPE.CLEAR;


            MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.DUNGEON_SHADOW_CLEAR, difficulty + 1);
            MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.DUNGEON_ALL_CLEAR, difficulty + 1);

            MiroZa.Network_Send.Instance.C2G_Exit_Shadow_Packet((byte)difficulty, 1, (int)realPlayerTime);
        }
        else
        {
            clearType = DUNGEONCLEARTYPE.FAIL;
        
            MiroZa.Network_Send.Instance.C2G_Exit_Shadow_Packet((byte)difficulty, 0, (int)realPlayerTime);
        }
    }

    public override void OnRecvPlayerDead()
    {
        base.OnRecvPlayerDead();
        clearType = DUNGEONCLEARTYPE.FAIL;
       
        // Death is always reported as a failure, with playTime truncated to int as the time value.
        MiroZa.Network_Send.Instance.C2G_Exit_Shadow_Packet((byte)difficulty, 0, (int)playTime);
    }

  

    protected override List<LantaRex.XML_Respawn_Data> getMonsterList()
    {
        List<LantaRex.XML_Respawn_Data> respawnInfo = new List<LantaRex.XML_Respawn_Data>();

        LantaRex.XML_Single_Dungeon_Table singleDungeonInfo = MonoSingleton<TableManager>.instance.GetTable<LantaRex.XML_Single_Dungeon_Table>() as LantaRex.XML_Single_Dungeon_Table;
        for (int i = 0; i < singleDungeonInfo.respawn.Count; i++)
        {
            // Only rows of map 109 are read. An entry must match the current wave, the shadow
            // class and the zero-based difficulty, and an empty list results when nothing matches.
            if (singleDungeonInfo.respawn[i].map == 109)
            {
                for (int j = 0; j < singleDungeonInfo.respawn[i].resp.Count; j++)
                {
                    if (singleDungeonInfo.respawn[i].resp[j].wave == _curWave && singleDungeonInfo.respawn[i].resp[j].classtype == _class && singleDungeonInfo.respawn[i].resp[j].difficulty == difficulty)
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
        // Both branches end at once, so this override shows nothing between waves.
        if (UIGame.instance == null)
        {
            yield break;
        }

        yield break;
    }
   
    
}
