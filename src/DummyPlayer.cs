/*
 * Creates a fixed local player for testing: it starts the table load and hands the string table to
 * ObjectManager. It then registers a class 2 player with PID 1 as the owned player and sends
 * OnRecvPlayerSkillInfo.
 */
using UnityEngine;
using LantaRex;

public class DummyPlayer : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        TableManager.CreateInstance();
        TableManager.instance.StartLoad();
        // Reads the string table right after StartLoad without waiting, so this relies on the
        // table being available at that point.
        XML_String_Table stringTable = (XML_String_Table)TableManager.instance.GetTable<XML_String_Table>();
        ObjectManager.instance.SetStringData(stringTable.str);

        PlayerData ownerPlayerData = new PlayerData();
        ownerPlayerData.szName = "테스트캐릭터";
        ownerPlayerData.nPID = 1;

        // Uses the same ID, 1, as the player's nPID set above.
        ObjectManager.instance.playerUID = 1;

        ownerPlayerData.nAdmin = 0;

        ownerPlayerData.charType.byRealm = 0;
        ownerPlayerData.charType.byRace = 0;
        ownerPlayerData.charType.byGander = 0;
        ownerPlayerData.charType.byClass = 2;
        ownerPlayerData.charType.byShape = 0;
    
        ownerPlayerData.exp = 0;
        ownerPlayerData.curHP = 100;
        ownerPlayerData.maxHP = 100;
        ownerPlayerData.curMP = 100;
        ownerPlayerData.maxMP = 100;
        ownerPlayerData.nMapID = 0;
        ownerPlayerData.nLoginTime = 1000;
        ownerPlayerData.isMyPlayer = true;
    
        ObjectManager.instance.AddPlayer(ownerPlayerData.nPID, ownerPlayerData);
        ObjectManager.instance.playerData = ownerPlayerData;

        CommonUtil.SendMSG("OnRecvPlayerSkillInfo");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
