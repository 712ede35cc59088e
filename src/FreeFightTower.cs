/*
 * Runs one floor of the honor tower as a wave dungeon whose opponent is another player's character
 * taken from the honor list. Start reads the player's current floor and takes that floor's time
 * limit from the game data table. DungeonInitStart either asks the server for the opponent's full
 * info or uses the local entry, and both paths meet in OnRecvPlayerInfo_HONNOR, which continues
 * the base start. Waves are pulled from the respawn table by floor and wave number, and the clear,
 * timeout and death endings handled here each report the floor and result to the server.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LantaRex;
using MiroZa;

public class FreeFightTower : WaveDungeon
{

    /// <summary>
    /// Current floor number, 1-based: it indexes playerListByHonor as _curFloor - 1, so floor 1
    /// reads slot 0.
    /// </summary>
    private int _curFloor;                                 
    
    protected void Start()
    {
        Debug.Log("FreeFightTower:Start");
        base.Start();
        _curFloor = ObjectManager.instance.playerObject.status.infinity_honor_floor;
        isReverseCount = true;
        //현재 층 정보(XML_GameData_infinity_honor_dungeon) 찾기
        XML_GameData_Table xgt = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        XML_GameData_infinity_honor_dungeonData list = xgt.tabledata[0].infinity_honor_dungeon_info[0].infinity_honor_dungeon.Find(s => s.index == _curFloor);
        
        // The floor row is matched by index against _curFloor, and both limitTime and playTime
        // start at its limit_play_time, alongside isReverseCount for the base class.
        limitTime = list.limit_play_time;
        playTime = list.limit_play_time;
        dungeonType = DUNGEONTYPE.HONORTOWER;
    }

    protected override void DungeonInitStart()
    {
        //현재 층 정보 가져오기
        _curFloor = ObjectManager.instance.playerObject.status.infinity_honor_floor;

        // An opponent entry with a nonzero nPID of at most 100000000 is fetched from the server
        // first: readiness is cleared and the method returns, leaving OnRecvPlayerInfo_HONNOR to
        // resume once the reply arrives. Entries with nPID 0 or above that bound go straight to it
        // with the local data.
        if(ObjectManager.instance.playerData.playerListByHonor[_curFloor - 1].nPID != 0)
        {
            if(ObjectManager.instance.playerData.playerListByHonor[_curFloor - 1].nPID <= 100000000)
            {
                _isGameReady = false;
                Network_Send.Instance.C2G_PlayerInfo(ObjectManager.instance.playerData.playerListByHonor[_curFloor - 1].szName, REQUEST_PLAYER_ALL_INFO_TYPE.RPAIT_INFINITY_HONNOR);
                return;
            }           
        }

        OnRecvPlayerInfo_HONNOR(ObjectManager.instance.playerData.playerListByHonor[_curFloor - 1]);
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
        // playTime is cast to int for the packet, dropping the fraction; the second argument is 1
        // on a clear and 0 on a timeout, and only a clear reaches the achievement check.
        if (!isTimeout)
        {
            clearType = DUNGEONCLEARTYPE.CLEAR;
            MonoSingleton<ClientAchievementManager>.instance.CheckAchieveMentList(ACHIEVEMENT_TYPE.HONORTOWER_CLEAR, _curFloor, 1);
            Network_Send.Instance.C2G_Exit_InfinityHonor_Packet(_curFloor, 1, (int)playTime);
        }
        else
        {
            clearType = DUNGEONCLEARTYPE.FAIL;
            Network_Send.Instance.C2G_Exit_InfinityHonor_Packet(_curFloor, 0, (int)playTime);
        }
    }

    public override void OnRecvPlayerDead()
    {
        base.OnRecvPlayerDead();
        // Death is reported as a failure here, sending the same exit packet with result 0 without
        // going through DungeonFinishEnd.
        clearType = DUNGEONCLEARTYPE.FAIL;
        Network_Send.Instance.C2G_Exit_InfinityHonor_Packet(_curFloor, 0, (int)playTime);
    }

    protected override List<XML_Respawn_Data> getMonsterList()
    {
        //몬스터 리스트 가져오기
        List<XML_Respawn_Data> list = new List<XML_Respawn_Data>();
        XML_Single_Dungeon_Table xst = TableManager.instance.GetTable<XML_Single_Dungeon_Table>() as XML_Single_Dungeon_Table;
        for (int i = 0; i < xst.respawn.Count; i++)
        {
            // Only respawn groups for map 106 are read, and within them only rows whose floor and
            // wave both match; on floor 3 in wave 0 just rows with floor 3 and wave 0 are
            // returned, and an empty result makes WaveCheck end the dungeon.
            if (xst.respawn[i].map == 106)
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
        // Without a game UI the banner is skipped and the wave loads at once; otherwise it shows
        // "Next Wave", then 3, 2 and 1, one second each, four seconds in all, before hiding.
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

    protected override string otherPlayerLoad(ref ObjectData player)
    {
        // Called by RunningLoadingMonster when a respawn row's npc is not in the NPC table. The
        // opponent's ObjectData replaces the fresh object passed in, so the ID, position and angle
        // that RunningLoadingMonster sets afterwards are written onto the object held in the honor
        // list. HP is refilled to max before the fight.
        PlayerData randomData = ObjectManager.instance.playerData.playerListByHonor[_curFloor - 1];
        randomData.objectData.status.cur_hp = randomData.objectData.status.max_hp;
        randomData.objectData.GState = 0;
        randomData.objectData.isMonster = true;

        player = randomData.objectData;

        //리소스 폴더 경로 가져오기.
        string prefabPath = string.Empty;
        
        // The prefab path comes from the first character row whose class_type equals the
        // opponent's class; if none matches, the empty path makes RunningLoadingMonster skip
        // creating a game object.
        XML_Char_Table xct = (XML_Char_Table)TableManager.instance.GetTable<XML_Char_Table>();
        for(int i = 0; i < xct.character.Count; i++)
        {
            if(xct.character[i].class_type == randomData.charType.byClass)
            {
                prefabPath = xct.character[i].path;
                break;
            }
        }

        player.orgPos.scale = Vector3.one;


        return prefabPath;
    }

    #region PACKET PROCESS
    /// <summary>
    /// Stores the received or local entry in the floor's slot and marks the game ready, then calls
    /// WaveDungeon's DungeonInitStart directly, skipping this class's override so the server check
    /// is not repeated while the opening countdown starts.
    /// </summary>
    public void OnRecvPlayerInfo_HONNOR(PlayerData player)
    {
        ObjectManager.instance.playerData.playerListByHonor[_curFloor - 1] = player;
        _isGameReady = true;
        base.DungeonInitStart();
    }
    #endregion
}
