/*
 * Shared base for the dungeon entry panels. Awake calls the virtual Init, which selects the stored
 * difficulty tab, groups the map's respawn rows into per-difficulty NPC lists, sorts them and
 * calls SetDungeonInfo to fill the monster label. Subclasses override Init to set mapID first and
 * SetDungeonInfo to add rewards and power, and they reuse isCheckDead, isCheckLevel and
 * EnterDungeon as entry gates. ChangeDungeonLevel writes the chosen tab back to StarGateManager,
 * so the difficulty carries over between panels.
 */
using UnityEngine;
using MiroZa;
using LantaRex;
using System.Text;
using System.Collections.Generic;
using VelveVio;

public class UIDungeonBase : MonoBehaviour
{

    /// <summary>
    /// One group of distinct NPC ids for a single difficulty.
    /// </summary>
    protected class MonsterList
    {
        public int difficulty;
        public List<int> npcList = new List<int>();
    }

    /// <summary>
    /// Only ever appended to, so Init adds to whatever groups already exist.
    /// </summary>
    protected List<MonsterList> monsterList = new List<MonsterList>();

    public UITabBase[] LevelBtns;
    public UILabel DungeonCountLabel;
    public int currLevel;
    public UILabel currBattlePower;
    public UILabel dungeonBattlePower;
    public UILabel levelLabel;// 입장레벨
    int _limitLevel;
    public int limitLevel
    {
        get { return _limitLevel; }
        // Label color: white when the limit equals the player's level, red when it is higher,
        // green when lower; for example, limit 30 at level 25 shows a red "Lv.30".
        set
        {
            _limitLevel = value;
            if (levelLabel != null)
            {
                string color = null;
                if(_limitLevel.CompareTo(ObjectManager.instance.playerData.objectData.status.level)==0)
                    color = "[FFFFFFFF]";
                else if (_limitLevel.CompareTo(ObjectManager.instance.playerData.objectData.status.level)==1)
                    color = "[FF0000FF]";
                else
                    color = "[00FF00FF]";

                levelLabel.text ="입장 "+ color +"Lv." + _limitLevel+"[-]";
            }
        }
    }
    
    public GameObject ItemIconList;

    public int mapID;

    public UILabel monsterListLabel;

    public int BossNpcID;


    public UILabel[] itemNameArr;

    /// <summary>
    /// Unity calls Awake once when the object first becomes active, so the panel is filled before
    /// its first use.
    /// </summary>
    public void Awake()
    {
        Init();
    }
    public virtual void Init()
    {
        gameObject.SetActive(true);
        Debug.Log(StarGateManager.instance.currentDundeonLevel.ToString());
        for (int i = 0; i < LevelBtns.Length; i++)
            LevelBtns[i].AlphaActive(false);

        currLevel = StarGateManager.instance.currentDundeonLevel;
        // LevelBtns is indexed by the zero-based difficulty, so currentDundeonLevel must be within
        // its length.
        LevelBtns[currLevel].AlphaActive(true);

        XML_Single_Dungeon_Table table = TableManager.instance.GetTable<XML_Single_Dungeon_Table>() as XML_Single_Dungeon_Table;
        List<XML_Respawn_Data> repawnData = null;
        // Groups rows by difficulty and drops duplicate NPC ids; for example, rows (0, npc 5), (0,
        // npc 5), (1, npc 7) give [5] for difficulty 0 and [7] for difficulty 1.
        XML_Respawn_mapData smMapData = table.respawn.Find(s => s.map == mapID);
        if (smMapData != null)
        {
            repawnData = smMapData.resp;
            for(int i=0;i<repawnData.Count;i++)
            {
                MonsterList diffList = null;
                diffList = monsterList.Find(s => s.difficulty == repawnData[i].difficulty);
                if(diffList != null)
                {
                    //레벨리스트가 있을경우 해당레벨의 리스트를 더해준다 
                    bool npcCheck = false;
                    for (int npcCount = 0; npcCount < diffList.npcList.Count; npcCount++)
                    {
                        if (diffList.npcList[npcCount] == repawnData[i].npc)
                        {
                            npcCheck = true;
                            break;
                        }
                    }
                    if(!npcCheck)
                        diffList.npcList.Add(repawnData[i].npc);
                }
                else
                {
                    diffList = new MonsterList();
                    diffList.difficulty = repawnData[i].difficulty;
                    diffList.npcList.Add(repawnData[i].npc);
                    monsterList.Add(diffList);
                }
            }
        }
        // Sorting comes before SetDungeonInfo so the label lists NPCs in display order.
        MonsterListSorting();
        SetDungeonInfo();
    }

    public virtual void InfoSeting(int level)
    {

    }
    /// <summary>
    /// Fails only when the limit exceeds the player's level, so equal levels pass. On failure it
    /// shows system string 10001 with "#n" turned into line breaks and "{0}" replaced by the limit.
    /// </summary>
    public bool isCheckLevel()
    {
        //제한레벨이 현재 레벨보다 높으면 리턴
        if (limitLevel > ObjectManager.instance.playerData.objectData.status.level)
        {
            XML_SystemString_Table sTable = TableManager.instance.GetTable<XML_SystemString_Table>() as XML_SystemString_Table;
            XML_SystemString xmlSys = sTable.str.Find(s => s.index == 10001);
            string xmlpath = xmlSys.path;
            xmlpath = xmlpath.Replace("#n", "\n");
            xmlpath = xmlpath.Replace("{0}", limitLevel.ToString());
            UIMessageBox_NonBtn.Open(xmlpath, 1.5f);
            return false;
        }
        return true;
    }
    /// <summary>
    /// A missing manager or player object counts as alive; otherwise the DEAD bits of serverState
    /// decide.
    /// </summary>
    public bool isCheckDead()
    {
        if (ObjectManager.instance != null)
            if (ObjectManager.instance.playerObject != null)
                if ((ObjectManager.instance.playerObject.serverState & EntityStateType.DEAD)
                    > EntityStateType.ALIVE)
                    return true;

        return false;
    }
    /// <summary>
    /// Leaves the party when more than one member is listed, then closes the menu window;
    /// subclasses call this only after their own checks pass.
    /// </summary>
    public virtual void EnterDungeon()
    {
        //파티중일 경우 파티 탈퇴
        if (ObjectManager.instance.playerData.List_PartyMembers.Count > 1)
        {
            Network_Send.Instance.C2G_Party_Leave();
        }

        UIGameMenu.instance.Close_Window();
    }
    /// <summary>
    /// Tab names must parse to the difficulty index. A null object or the current tab does nothing.
    /// Both the old and new tabs are toggled, which relies on exactly one being lit.
    /// </summary>
    public void ChangeDungeonLevel(GameObject obj = null)
    {
        if (obj != null)
        {
            int tabLevel = int.Parse(obj.name);
            if (tabLevel != currLevel)
            {
                LevelBtns[currLevel].AlphaToggle();
                LevelBtns[tabLevel].AlphaToggle();
                currLevel = tabLevel;

                // Stored on StarGateManager so later Init calls and entry requests use this
                // difficulty.
                StarGateManager.instance.currentDundeonLevel = currLevel;
                SetDungeonInfo();
            }
        }
    }
    protected virtual void SetDungeonInfo()
    {
        if (monsterListLabel == null)
            return;

        XML_Npc_Table table = TableManager.instance.GetTable<XML_Npc_Table>() as XML_Npc_Table;
        MonsterList monList = monsterList.Find(s => s.difficulty == currLevel);

        if (monList == null)
        {
            return; 
        }


        List<int> monTempList = monList.npcList;

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < monTempList.Count; i++)
        {
            XML_Npc npcData = null;
            if (table.mapNpc.TryGetValue(monTempList[i], out npcData))
            {
                // An NPC with boss value 2 is recorded as BossNpcID. If several match, the last
                // one in sorted order wins; if none does, the field keeps its old value.
                if (npcData.boss == 2)
                {
                    BossNpcID = npcData.index;
                }
                sb.Append("Lv." + npcData.level + " " + npcData.name_index + "\n");
            }
        }
        monsterListLabel.text = sb.ToString();
    }
    protected void ClearList()
    {
        // The count is read once and index 0 is destroyed each pass, because DestroyImmediate
        // removes the child at once and shifts the rest down; the loop runs exactly once per
        // original child.
        int rewardItemCount = ItemIconList.transform.childCount;
        for (int i = 0; i < rewardItemCount; i++)
        {
            DestroyImmediate(ItemIconList.transform.GetChild(0).gameObject);
        }
    }
    /// <summary>
    /// Orders each group by boss value from highest, then by higher level, then by the first
    /// character of name_index only. Every id must exist in the NPC table, since a missing one
    /// leaves its data null. For example, (boss 2, Lv 10) sorts before (boss 0, Lv 30).
    /// </summary>
    protected void MonsterListSorting()
    {
        XML_Npc_Table npcTable = TableManager.instance.GetTable<XML_Npc_Table>() as XML_Npc_Table;

        for (int i = 0; i < monsterList.Count; i++)
        {
            monsterList[i].npcList.Sort((a, b) =>
            {
                XML_Npc a_AccNpcData = null;
                XML_Npc b_AccNpcData = null;

                npcTable.mapNpc.TryGetValue(a, out a_AccNpcData);
                npcTable.mapNpc.TryGetValue(b, out b_AccNpcData);

                //보스몬스터 우선, 레벨 내림차순, 이름순
                if (b_AccNpcData.boss.CompareTo(a_AccNpcData.boss) != 0)
                    return b_AccNpcData.boss.CompareTo(a_AccNpcData.boss);

                if (b_AccNpcData.level.CompareTo(a_AccNpcData.level) != 0)
                    return b_AccNpcData.level.CompareTo(a_AccNpcData.level);
                else
                    return a_AccNpcData.name_index[0].CompareTo(b_AccNpcData.name_index[0]);
            });
        }
    }
    
}
