/*
 * Loads every game table the way the Patcher does, without a running Player, and checks one known
 * value in each table type. StandIn stands in for the engine: Configure sets where the assets are
 * read and written, and Frame steps the frame loop. StartLoad advances only while Frame is called,
 * so the test drives it frame by frame. Each assertion reads a value from the table's data, so a
 * table that loads empty or wrong fails its own line.
 */
using System.IO;
using LantaRex;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TableTests
    {
        /// <summary>
        /// The tables load as the Patcher loads them: the Player turns Assets/Table/XML into bytes,
        /// TableManager.StartLoad runs on the frame loop until isComplete, and each table gives back
        /// a row through GetTable as the code reads it.
        /// </summary>
        [Fact]
        public void StartLoadPutsEveryTableInPlace()
        {
            StandIn.Configure(Path.Combine(PlayerRun.Root, "Assets"), Directory.CreateTempSubdirectory("tables").FullName, 1 / 30f);
            Player.ConvertTables();
            TableManager tables = TableManager.instance;
            tables.StartLoad();
            // At most 30 frames; if loading needs more, the next assert fails instead of the test
            // hanging.
            for (int i = 0; i < 30 && !tables.isComplete; i++)
                StandIn.Frame();
            Assert.True(tables.isComplete);

            // Find on these lists gives null when no row matches, so a missing row shows as a
            // NullReferenceException, not a failed Equal.
            Assert.Equal("Character/PC/Lancer", tables.GetTable<XML_Char_Table>().character.Find(s => s.class_type == 1).path);
            Assert.True(tables.GetTable<XML_Skill_Table>().skill.Find(s => s.index == 4).getLevelInfo(1).sk_effect[0].se_damage[0].damage > 0);
            Assert.Equal(101, tables.GetTable<XML_Map_Table>().smap.Find(s => s.filename == "golddungeon").index);
            // The mapNpc, mapItem, mapStr and mapAchievement indexers are keyed by index, so a
            // missing key throws instead of giving a default.
            Assert.Equal(2, tables.GetTable<XML_Npc_Table>().mapNpc[2003].boss);
            // userclass is stored as a number and is cast to the enum for the comparison.
            Assert.Equal(MiroZa.PC_CLASS.PC_EXILESS, (MiroZa.PC_CLASS)tables.GetTable<XML_Item_Table>().mapItem[1006].userclass);
            Assert.Equal(5f, tables.GetTable<XML_ClassDataTable>().getMoveSpeed_Base(3));
            Assert.Equal("Sound/Ambient/wind", tables.GetTable<XML_Sound_Table>().lagacy_sound.Find(s => s.index == 0).path1);
            Assert.Equal(3, tables.GetTable<XML_GameData_Table>().tabledata[0].general_const_value[0].const_value.Find(s => s.const_type == "gct_general_1").value_9);
            Assert.Equal(2, tables.GetTable<XML_MapPoint_Table>().tel.Find(s => s.index == 1).map);
            Assert.Equal("Quest 1", tables.GetTable<XML_String_Table>().str.Find(s => s.index == 300010).path);
            Assert.Equal("respt_circle", tables.GetTable<XML_Respawn_Table>().respawn.Find(s => s.map == 2).resp.Find(s => s.npc == 2002).resp_type);
            Assert.Equal("payt_cash", tables.GetTable<XML_Store_Table>().store[0].goods_list[0].goods.Find(s => s.main_category == 1).payment_type);
            Assert.Equal(E_BUFF_TYPE.bbt_item, tables.GetTable<XML_Buff_Table>().buff.Find(s => s.index == 9101).buff_by_type);
            Assert.Equal(101, tables.GetTable<XML_Plane_Dungeon_Table>().respawn[0].map);
            Assert.Equal(102, tables.GetTable<XML_Plane2_Dungeon_Table>().respawn[0].map);
            Assert.Equal(E_TALK_TYPE.main, tables.GetTable<XML_GameTalk_Table>().talk.Find(s => s.index == 100101).talk_type);
            Assert.Equal(1002, tables.GetTable<XML_Craft_Table>().craft.Find(s => s.index == 1).craft_item_index);
            Assert.Equal(1064, tables.GetTable<XML_Guardian_Table>().guardian.Find(s => s.index == 85).skill_index_by_transform);
            Assert.Equal(3008, tables.GetTable<XML_Shadow_Dungeon_Table>().respawn[0].resp[0].npc);
            Assert.Equal(20, tables.GetTable<XML_Single_Dungeon_Table>().respawn.Find(s => s.map == 105).resp.Count);
            Assert.Equal(1212, tables.GetTable<XML_DummyPlayer_Table>().pvpdummy.Find(s => s.pid == 2).weapon);
            // indexList maps a string key to its numeric index.
            Assert.Equal(10001, tables.GetTable<XML_StringToIndex_Table>().indexList["Key_Instant_HpPotion_01"]);
            Assert.Equal(E_TASK_TYPE2.npc_kill, tables.GetTable<XML_Quest2_Table>().quest.Find(s => s.index == 2).task[0].task[0].task_type);
            Assert.Equal(2, tables.GetTable<XML_Portal_Table>().portal.Find(s => s.map == 1).portal_info[0].portal_data[0].map);
            Assert.Equal("Available from level {0}.", tables.GetTable<XML_SystemString_Table>().mapStr[10001].path);
            Assert.Equal(2, tables.GetTable<XML_RandomBox_Table>().random_box.Find(s => s.index == 1).fix_count);
            Assert.Equal(3, tables.GetTable<XML_Achievement_Table>().mapAchievement[1].achievement_step_info[0].step.Count);
            Assert.Equal(3010, tables.GetTable<XML_Trigger_Table>().trigger.Find(s => s.index == 1).boss);
            // BWFManager is checked here too, after the tables are loaded.
            Assert.False(BWFManager.instance.IsUseWord("admin77"));
        }
    }
}
