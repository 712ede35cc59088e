/*
 * Experience dungeon panel. Init picks mapID from the map row "expdungeon" before base.Init groups
 * its monsters, then shows the remaining entries and clears the experience label. Each difficulty
 * change refreshes the monster list, both battle-power labels and the entry level from the
 * exp_dungeon row whose difficulty is currLevel + 1. Entry passes death, level and count checks
 * before StarGateManager starts the dungeon.
 */
using UnityEngine;
using MiroZa;
using LantaRex;
using VelveVio;
public class UIExpDungeon : UIDungeonBase
{
    public UILabel expLabel;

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
        //경험치 던전 횟수 체크
        int currCount = sgManager.gameData.exp_dungeon_defalut_count - stat.exp_dungeon_entrance_times;
        // For example, 5 allowed with 5 used leaves 0 and shows warning 5502.
        if (currCount <= 0)
        {
            CommonUtil.OpenWarningMsg(5502, false);
            return;
        }

        base.EnterDungeon();

        StarGateManager.instance.StartExpdeon();
		UIGameMenu.instance.Close_Window();
    }
    public override void Init()
    {
        XML_Map_Table table = TableManager.instance.GetTable<XML_Map_Table>() as XML_Map_Table;
        // Must run before base.Init, which filters respawn rows by mapID.
        XML_Map smMapData = table.smap.Find(s => s.filename == "expdungeon");
        if (smMapData != null)
        {
            mapID = smMapData.index;
        }

        base.Init();

        CharacterStatus stat = ObjectManager.instance.playerData.objectData.status;
        DungeonCountLabel.text = "던전 입장 ( " + (StarGateManager.instance.gameData.exp_dungeon_defalut_count - stat.exp_dungeon_entrance_times) + " / " + StarGateManager.instance.gameData.exp_dungeon_defalut_count + " )";

        expLabel.text = string.Empty;
    }
    protected override void SetDungeonInfo()
    {
        base.SetDungeonInfo();

        XML_GameData_Table gTable = TableManager.instance.GetTable<XML_GameData_Table>() as XML_GameData_Table;
        XML_GameData_exp_dungeonData expTable = null;
        // Rows start at difficulty 1. Find returns null when no row matches, so every level tab
        // needs a row.
        expTable = gTable.tabledata[0].exp_dungeon_info[0].exp_dungeon.Find(s => s.difficulty == currLevel+1);

        if (dungeonBattlePower != null)
            dungeonBattlePower.text = CommonUtil.ConvertValueStringFormat(expTable.power, VelveVio.STRINGFORMATTYPE.NUMBERING);

        //플레이어 전투력
        ulong point = CommonUtil.GetPlayerBattlePoint();
        string pointColor = null;
        // Red when the dungeon's power exceeds the player's, green otherwise.
        if (expTable.power.CompareTo((int)point) == 1)
            pointColor = "[FF0000FF]";
        else
            pointColor = "[00FF00FF]";

        currBattlePower.text = pointColor + string.Format("{0:n0}", point) + "[-]";

        // Assigning limitLevel also refreshes the entry-level label.
        limitLevel = expTable.Level;
    }
}
