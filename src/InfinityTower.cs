/*
 * Runs one floor of the infinity tower as a wave dungeon. Start takes the current floor from the
 * player's status and its time limit from the game data table, DungeonInitStart refreshes the
 * floor before the base start, and getMonsterList feeds each wave from the respawn rows for that
 * floor. Rows not found in the NPC table use WaveDungeon's default otherPlayerLoad. Clears,
 * timeouts and deaths each send the floor, a 1 or 0 result and the elapsed play time to the
 * server.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LantaRex;
using MiroZa;

public class InfinityTower : WaveDungeon
{
    private int _curFloor;                                 //현재 층수

    protected void Start()
    {
        Debug.Log("InfinityTower:Start");
        base.Start();
        _curFloor = ObjectManager.instance.playerObject.status.infinity_tower_floor;
        isReverseCount = true;
        //무한의 탑 현재 층 정보(XML_GameData_infinityTower_dungeon) 찾기
        XML_GameData_Table xgt = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        XML_GameData_infinityTower_dungeonData list = xgt.tabledata[0].infinitytower_dungeon_info[0].infinitytower_dungeon.Find(s => s.index == _curFloor);

        // playTime starts at the floor's limit, the same as limitTime, alongside isReverseCount
        // for the base class.
        limitTime = list.limit_play_time;
        playTime = list.limit_play_time;


        dungeonType = DUNGEONTYPE.INFINITYTOWER;
    }

    protected override void DungeonInitStart()
    {
        // The floor is re-read only when the player object exists; otherwise the value read in
        // Start is kept.
        if (ObjectManager.instance.playerObject != null)
        {
            //현재 층 정보 가져오기
            _curFloor = ObjectManager.instance.playerObject.status.infinity_tower_floor;
        }
        base.DungeonInitStart();
    }

    protected override void DungeonInitEnd()
    {
        base.DungeonInitEnd();
    }

    protected override void DungeonFinishStart()
    {
        base.DungeonFinishStart();
        Debug.Log(_curFloor + "층 종료");
    }

    protected override void DungeonFinishEnd()
    {
        base.DungeonFinishEnd();
        // CLEAR is set before the branch and overwritten with FAIL only on timeout; only a clear
        // reaches the achievement check and sends result 1.
        clearType = DUNGEONCLEARTYPE.CLEAR;
        if (!isTimeout)
        {
            MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.INFINITYTOWER_CLEAR, _curFloor, 1);
            Network_Send.Instance.C2G_Exit_InfinityTower_Packet(_curFloor, 1, (int)playTime);
        }
        else
        {
            clearType = DUNGEONCLEARTYPE.FAIL;
            Network_Send.Instance.C2G_Exit_InfinityTower_Packet(_curFloor, 0, (int)playTime);
        }
    }

    public override void OnRecvPlayerDead()
    {
        base.OnRecvPlayerDead();
        // Death is reported as a failure here, sending the exit packet with result 0 without going
        // through DungeonFinishEnd.
        clearType = DUNGEONCLEARTYPE.FAIL;
        Network_Send.Instance.C2G_Exit_InfinityTower_Packet(_curFloor, 0, (int)playTime);
    }

    protected override List<XML_Respawn_Data> getMonsterList()
    {
        //몬스터 리스트 가져오기
        List<XML_Respawn_Data> list = new List<XML_Respawn_Data>();
        XML_Single_Dungeon_Table xst = TableManager.instance.GetTable<XML_Single_Dungeon_Table>() as XML_Single_Dungeon_Table;
        for (int i = 0; i < xst.respawn.Count; i++)
        {
            // Same filter as the honor tower but for map 105: rows must match both the current
            // floor and _curWave, and no matching rows ends the dungeon.
            if (xst.respawn[i].map == 105)
            {
                for (int k = 0; k < xst.respawn[i].resp.Count; k++)
                {
                    //현재 층수랑 몬스터 리스트 웨이브 숫자가 같으면 리스트에 추가.
                    if (xst.respawn[i].resp[k].floor == _curFloor && xst.respawn[i].resp[k].wave == _curWave)
                    {
                        list.Add(xst.respawn[i].resp[k]);
                    }
                }
            }
        }
        return list;
    }

    protected override IEnumerator RunningNextWaveDirection()
    {
        // Four-second banner of "Next Wave", then 3, 2 and 1, each shown for one second; with no
        // game UI nothing is shown and the wave loads at once.
        if (UIGame.instance == null)
        {
            yield break;
        }
        UIGame.instance.dungeonInfoUI.SetActive(true);

        UIGame.instance.dungeonInfoText.text = "Next Wave";
        yield return new WaitForSeconds(1.0f);
        UIGame.instance.dungeonInfoText.text = "3";
        yield return new WaitForSeconds(1.0f);
        UIGame.instance.dungeonInfoText.text = "2";
        yield return new WaitForSeconds(1.0f);
        UIGame.instance.dungeonInfoText.text = "1";
        yield return new WaitForSeconds(1.0f);
        UIGame.instance.dungeonInfoUI.SetActive(false);
        yield break;
    }

    public override int getfloor()
    {
        return _curFloor;
    }
}
