/*
 * Gold dungeon panel. Init fixes mapID from the "golddungeon" map row before base.Init, then shows
 * the remaining entries and the starting gold for the stored difficulty. Each difficulty change
 * updates the gold label from gold_dungeon_reward, and the power and entry level from the
 * gold_dungeon row for currLevel + 1. Entry checks death, level and count; base.EnterDungeon then
 * closes the window before the dungeon starts.
 */
using UnityEngine;
using MiroZa;
using LantaRex;
using VelveVio;
public class UIGoldDungeon : UIDungeonBase
{
    public UILabel goldLabel;
    public override void EnterDungeon()
    {
        if (isCheckDead())
        {
            CommonUtil.OpenWarningMsg(20084, false);
            return;
        }
        if (!isCheckLevel())
        {
            return;
        }
        StarGateManager sgManager = StarGateManager.instance;
        CharacterStatus stat = ObjectManager.instance.playerData.objectData.status;
        int currCount = sgManager.gameData.gold_dungeon_defalut_count - stat.gold_dungeon_entrance_times;
        if (currCount <= 0)
        {
            CommonUtil.OpenWarningMsg(5502, false);
            return;
        }

        base.EnterDungeon();
        StarGateManager.instance.StartGolddeon();
    }
    public override void Init()
    {
        XML_Map_Table table = TableManager.instance.GetTable<XML_Map_Table>() as XML_Map_Table;
        XML_Map smMapData = table.smap.Find(s => s.filename == "golddungeon");
        if (smMapData != null)
        {
            mapID = smMapData.index;
        }
        base.Init();

        CharacterStatus stat = ObjectManager.instance.playerData.objectData.status;
        DungeonCountLabel.text = "던전 입장 ( " + (StarGateManager.instance.gameData.gold_dungeon_defalut_count - stat.gold_dungeon_entrance_times) + " / " + StarGateManager.instance.gameData.gold_dungeon_defalut_count + " )";

        // base.Init sets currLevel from currentDundeonLevel, so this repeats the value
        // SetDungeonInfo already wrote; gold_dungeon_reward is indexed from 0.
        int gold = StarGateManager.instance.gameData.gold_dungeon_reward[StarGateManager.instance.currentDundeonLevel].startValue;
        // "{0:n0}" adds digit-group separators, for example 12345 as "12,345" under an English
        // culture.
        goldLabel.text = string.Format("골드\n{0:n0}",gold);
    }
    protected override void SetDungeonInfo()
    {
        base.SetDungeonInfo();

        int gold = StarGateManager.instance.gameData.gold_dungeon_reward[currLevel].startValue;
        goldLabel.text = string.Format("골드\n{0:n0}", gold);

        XML_GameData_Table gTable = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        XML_GameData_gold_dungeonData goldTable = null;
        // Rows are keyed from difficulty 1, while the tab index starts at 0.
        goldTable = gTable.tabledata[0].gold_dungeon_info[0].gold_dungeon.Find(s => s.difficulty == currLevel+1);

        if (dungeonBattlePower != null)
            dungeonBattlePower.text = CommonUtil.ConvertValueStringFormat(goldTable.power, VelveVio.STRINGFORMATTYPE.NUMBERING);

        ulong point = CommonUtil.GetPlayerBattlePoint();
        string pointColor = null;
        // Red when the dungeon's power exceeds the player's, green otherwise.
        if (goldTable.power.CompareTo((int)point) == 1)
            pointColor = "[FF0000FF]";
        else
            pointColor = "[00FF00FF]";

        currBattlePower.text = pointColor + string.Format("{0:n0}", point) + "[-]";

        // Assigning limitLevel also recolors the entry-level label.
        limitLevel = goldTable.Level;
    }
}
