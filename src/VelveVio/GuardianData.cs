/*
 * Holds one guardian's table values plus level, experience and ownership, and derives its stat
 * values and battle point from them. setTableData, also reached through SetGuardianIndex, resets
 * the guardian to level 1 and copies a table row, and SetLevel rescales the four stat values from
 * the row's base values using the level-up table. Each of these recomputes the cached battle
 * point, which the battlePoint property also computes on demand while it is 0.
 */
using UnityEngine;
using LantaRex;

namespace VelveVio
{
    public class GuardianData
    {
        public int index;
        public int level;
        public int exp;
        public string name;
        public int name_index;
        public int grade;
        public int gradeup_guardian_index;

        public string main_01;
        public int value_01;
        public string main_02;
        public int value_02;
        public string main_03;
        public int value_03;
        public string main_04;
        public int value_04;

        public int skill_index;
        public int ui_skillicon_type;

        public int transform;
        public string path;
        public float scale;
        public int distance;
        public int distance_min;
        public int attack_distance;
        public float skill_scale;

        public bool ishave;
        public bool isSlotEquip;

        public string guardianicon;
        private int _battlePoint = 0;
        public int battlePoint
        {
            get
            {
                // A cached 0 counts as not computed, so a guardian whose battle point really is 0
                // recomputes it on every read.
                if (_battlePoint == 0)
                {
                    _battlePoint = CommonUtil.GetGuardianDataBattlePoint(this);
                }
                return _battlePoint;
            }
        }

        public bool setTableData(XML_Guardian tabledata)
        {
            if (tabledata == null)
            {
                return false;
            }

            // Filling from a row always resets progress: level 1, no experience and not owned.
            this.level = 1;
            this.exp = 0;
            this.ishave = false;
            this.index = tabledata.index;
            this.name = tabledata.name;
            this.name_index = tabledata.name_index;
            this.grade = tabledata.grade;
            this.gradeup_guardian_index = tabledata.gradeup_guardian_index;

            this.main_01 = tabledata.main_01;
            this.value_01 = tabledata.value_01;
            this.main_02 = tabledata.main_02;
            this.value_02 = tabledata.value_02;
            this.main_03 = tabledata.main_03;
            this.value_03 = tabledata.value_03;
            this.main_04 = tabledata.main_04;
            this.value_04 = tabledata.value_04;

            this.skill_index = tabledata.skill_index;
            this.ui_skillicon_type = tabledata.ui_skillicon_type;

            this.transform = tabledata.transform;
            this.path = tabledata.path;
            // Table scale values are in hundredths: 150 becomes 1.5; skill_scale is converted the
            // same way.
            this.scale = tabledata.scale * 0.01f;
            this.distance = tabledata.distance;
            this.distance_min = tabledata.distance_min;
            this.attack_distance = tabledata.attack_distance;
            this.skill_scale = tabledata.skill_scale * 0.01f;

            this.guardianicon = tabledata.guardianicon;
            this._battlePoint = CommonUtil.GetGuardianDataBattlePoint(this);

            return true;
        }

        public bool SetGuardianIndex(int index)
        {
            XML_Guardian_Table table = (XML_Guardian_Table)TableManager.instance.GetTable<XML_Guardian_Table>();
            // With no row matching the index, the guardian is left unchanged.
            XML_Guardian data = table.guardian.Find(s => s.index == index);

            if (data != null)
            {
                this.setTableData(data);
            }

            return false;
        }

        public void SetLevel(int inputLevel)
        {
            // An unchanged level returns early, without recomputing the battle point.
            if(this.level == inputLevel)
            {
                return;
            }
            this.level = inputLevel;

            XML_GameData_Table gameDataTable = (XML_GameData_Table)TableManager.instance.GetTable<XML_GameData_Table>();
            XML_Guardian_Table table = (XML_Guardian_Table)TableManager.instance.GetTable<XML_Guardian_Table>();
            // Stats are rebuilt from the table row's base values, not from the current fields, so
            // repeated level changes do not compound.
            XML_Guardian data = table.guardian.Find(s => s.index == index);

            for (int i = 0; i < gameDataTable.tabledata[0].guardian_levelup_info[0].guardian_levelup_info.Count; ++i)
            {
                // Only rows whose grade and level both match the guardian apply; with no match,
                // the new level is stored but the stat values stay as they were.
                if (gameDataTable.tabledata[0].guardian_levelup_info[0].guardian_levelup_info[i].grade == this.grade &&
                    gameDataTable.tabledata[0].guardian_levelup_info[0].guardian_levelup_info[i].level == this.level)
                {
                    // main_attr_up_per is in ten-thousandths: base 200 with 1500 adds 200 × 0.15 =
                    // 30, giving 230; the int cast drops any fraction.
                    float addmution = data.value_01 * (gameDataTable.tabledata[0].guardian_levelup_info[0].guardian_levelup_info[i].main_attr_up_per / 10000f);
                    this.value_01 = data.value_01 + (int)addmution;

                    addmution = data.value_02 * (gameDataTable.tabledata[0].guardian_levelup_info[0].guardian_levelup_info[i].main_attr_up_per / 10000f);
                    this.value_02 = data.value_02 + (int)addmution;

                    addmution = data.value_03 * (gameDataTable.tabledata[0].guardian_levelup_info[0].guardian_levelup_info[i].main_attr_up_per / 10000f);
                    this.value_03 = data.value_03 + (int)addmution;

                    addmution = data.value_04 * (gameDataTable.tabledata[0].guardian_levelup_info[0].guardian_levelup_info[i].main_attr_up_per / 10000f);
                    this.value_04 = data.value_04 + (int)addmution;
                }
            }
            this._battlePoint = CommonUtil.GetGuardianDataBattlePoint(this);
        }
    }
}
