/*
 * Tracks achievement progress on the client and reports it to the server. TableLoad groups
 * achievement table rows by type once, and CheckAchieveMentList walks one type's rows to create or
 * update AchievementData entries, capping tempValue at MaxValue before sending a value update.
 * Counter types add sendValue for each event, while the types that CheckExceedType accepts compare
 * against a current total or threshold. StartUpdateCheck runs the first checks and starts
 * RoutineCheck, which polls level, achievement level and battle power each second. TableLoad must
 * run before any check, because an empty TableDataList makes checks do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LantaRex;
using VelveVio;

public class ClientAchievementManager : MonoSingleton<ClientAchievementManager>
{
    /// <summary>
    /// Snapshots that RoutineCheck compares against. StartUpdateCheck sets them, so a check runs
    /// only after a later change.
    /// </summary>
    private int currLevel;
    private int currAchieveLevel;
    private ulong currPower;

    /// <summary>
    /// Keyed by achievement index. Dictionary.Add throws on a repeated key, so an entry is created
    /// only when azTypeList has none for that index.
    /// </summary>
    public Dictionary<int, AchievementData> AchievementList = new Dictionary<int, AchievementData>();
    /// <summary>
    /// Holds the same objects grouped by type. Each list is created the first time its type is
    /// checked.
    /// </summary>
    public Dictionary<ACHIEVEMENT_TYPE, List<AchievementData>> typeAchievementList = new Dictionary<ACHIEVEMENT_TYPE, List<AchievementData>>();
    /// <summary>
    /// Filled once by TableLoad. DataClear does not clear it, so the grouping is kept across data
    /// resets.
    /// </summary>
    public Dictionary<ACHIEVEMENT_TYPE, List<XML_Achievement>> TableDataList = new Dictionary<ACHIEVEMENT_TYPE, List<XML_Achievement>>();

    public Coroutine checkRoutine;

    /// <summary>
    /// Set by StartUpdateCheck and cleared by DataClear. It is not read in this class.
    /// </summary>
    public bool loadComplete;
    
    public override void Init()
    {
        GameObject.DontDestroyOnLoad(gameObject);
    }



    /// <summary>
    /// Stopping by name matches the string-named StartCoroutine call. The checkRoutine field keeps
    /// its old value.
    /// </summary>
    public void DataClear()
    {
        loadComplete = false;

        AchievementList.Clear();
        typeAchievementList.Clear();

        StopCoroutine("RoutineCheck");
    }

    public void TableLoad()
    {
        // The early return makes TableLoad run only once. A second call would add every row to the
        // lists again.
        if (TableDataList.Count > 0)
            return;

        var achieveTable = MonoSingleton<TableManager>.instance.GetTable<XML_Achievement_Table>() as XML_Achievement_Table;

        for (int i = 0; i < achieveTable.achievement.Count; i++)
        {
            List<XML_Achievement> achieveDatas = null;
            if (TableDataList.TryGetValue((ACHIEVEMENT_TYPE)achieveTable.achievement[i].achievement_type, out achieveDatas))
            {
                achieveDatas.Add(achieveTable.achievement[i]);
            }
            else
            {
                achieveDatas = new List<XML_Achievement>();
                achieveDatas.Add(achieveTable.achievement[i]);
                TableDataList.Add((ACHIEVEMENT_TYPE)achieveTable.achievement[i].achievement_type, achieveDatas);
            }
        }
    }

    /// <summary>
    /// Returns true for types whose progress is compared against a current total or threshold
    /// rather than counted per event. GUARDIAN qualifies only for the NUM and TRANSENDENCE
    /// need_index values, so any other guardian value takes the counter path.
    /// </summary>
    public bool CheckExceedType(ACHIEVEMENT_TYPE type, int need_index = 0)
    {
        switch (type)
        {
            case ACHIEVEMENT_TYPE.CH_LEVEL:
                // 레벨
                return true;
            case ACHIEVEMENT_TYPE.CH_BATTLEPOWER:
                // 전투력
                return true;
            case ACHIEVEMENT_TYPE.ACHIEVEMENT_GRADEUP:
                // 명예
                return true;
            case ACHIEVEMENT_TYPE.CH_SKILL_LEVELUP:
                // 스킬
                return true;
            case ACHIEVEMENT_TYPE.INFINITYTOWER_CLEAR:
                // 천공의 층
                return true;
            case ACHIEVEMENT_TYPE.HONORTOWER_CLEAR:
                // 지하세계
                return true;
            case ACHIEVEMENT_TYPE.GUARDIAN:
                if (need_index == (int)GUARDIAN_STATE.NUM || need_index == (int)GUARDIAN_STATE.TRANSENDENCE)
                    return true;
                break;
        }

        return false;
    }

    /// <summary>
    /// Re-runs the check for one type using the player's current stat. Tower types pass the floor
    /// minus one, so infinity_tower_floor 12 gives need_index 11. Skill and guardian types are
    /// checked once for each of their two sub-kinds.
    /// </summary>
    public void RefreshExccedTypeData(ACHIEVEMENT_TYPE type)
    {
        if(ObjectManager.instance.playerData == null)
        {
            return;
        }
        else
        {
            switch(type)
            {
                case ACHIEVEMENT_TYPE.CH_LEVEL:
                    
                        CheckAchieveMentList(ACHIEVEMENT_TYPE.CH_LEVEL, ObjectManager.instance.playerData.objectData.status.level, 1);
                    break;
                case ACHIEVEMENT_TYPE.CH_BATTLEPOWER:
                    
                        CheckAchieveMentList(ACHIEVEMENT_TYPE.CH_BATTLEPOWER, (int)CommonUtil.GetBattlePoint(ObjectManager.instance.playerData), 1);
                    break;
                case ACHIEVEMENT_TYPE.ACHIEVEMENT_GRADEUP:
                    
                        CheckAchieveMentList(ACHIEVEMENT_TYPE.ACHIEVEMENT_GRADEUP, ObjectManager.instance.playerData.achievement_level, 1);
                    break;
                case ACHIEVEMENT_TYPE.CH_SKILL_LEVELUP:
                    
                        CheckAchieveMentList(ACHIEVEMENT_TYPE.CH_SKILL_LEVELUP, (int)PLAYERSKILLTYPE.ACTIVE, 1);
                        CheckAchieveMentList(ACHIEVEMENT_TYPE.CH_SKILL_LEVELUP, (int)PLAYERSKILLTYPE.PASSIVE, 1);
                    break;
                case ACHIEVEMENT_TYPE.GUARDIAN:
                    
                        CheckAchieveMentList(ACHIEVEMENT_TYPE.GUARDIAN, (int)GUARDIAN_STATE.NUM, 1);
                        CheckAchieveMentList(ACHIEVEMENT_TYPE.GUARDIAN, (int)GUARDIAN_STATE.TRANSENDENCE, 1);
                    break;
                case ACHIEVEMENT_TYPE.INFINITYTOWER_CLEAR:
                    
                        CheckAchieveMentList(ACHIEVEMENT_TYPE.INFINITYTOWER_CLEAR, ObjectManager.instance.playerObject.status.infinity_tower_floor - 1, 1);
                    break;
                case ACHIEVEMENT_TYPE.HONORTOWER_CLEAR:
                    
                        CheckAchieveMentList(ACHIEVEMENT_TYPE.HONORTOWER_CLEAR, ObjectManager.instance.playerObject.status.infinity_honor_floor - 1, 1);
                    break;
            }
        }
    }

    public void CheckAchieveMentList(ACHIEVEMENT_TYPE achieveType, int need_index = 0, int sendValue = 1)
    {
        List<AchievementData> azTypeList = null;
        AchievementData achieveData = null;

        if (!typeAchievementList.TryGetValue(achieveType, out azTypeList))
        {
            azTypeList = new List<AchievementData>();
            typeAchievementList.Add(achieveType, azTypeList);
        }

        List<XML_Achievement> achieveList = null;

        if (TableDataList.TryGetValue(achieveType, out achieveList))
        {
            for (int i = 0; i < achieveList.Count; i++)
            {
                // Looks for an entry already tracked for this table row. Because Find runs at
                // once, the captured loop variable i is still the current row.
                achieveData = azTypeList.Find(s => s.index == achieveList[i].index);

                if (achieveData != null)
                {
                    if (achieveData.isComplete)
                        continue;
                }

                if (CheckExceedType(achieveType, need_index) == false)
                {
                    if (achieveData != null)
                    {
                        // On the counter path, an entry accepts an event when its need_index
                        // equals the argument or is 0. For example, tempValue 4, sendValue 1 and
                        // MaxValue 5 give 5, which is sent. The next event gives 6, which is
                        // capped to 5 and sent only when moneyType is 1.
                        if (achieveData.need_index == need_index || achieveData.need_index == 0)
                        {
                            achieveData.tempValue += sendValue;

                            if (achieveData.tempValue > achieveData.MaxValue)
                            {
                                achieveData.tempValue = achieveData.MaxValue;

                                if (achieveData.moneyType == 1)
                                    MiroZa.Network_Send.Instance.C2G_Achievement_Update_Value(achieveData);
                            }
                            else
                            {
                                MiroZa.Network_Send.Instance.C2G_Achievement_Update_Value(achieveData);
                            }
                        }
                    }
                    else
                    {
                        // A row whose first step has need_index 0 accepts any argument. The entry
                        // starts at sendValue, and index is set last because its setter reads
                        // step, Value and the flags and fills in MaxValue, which the cap below
                        // uses.
                        if (achieveList[i].achievement_step_info[0].step[0].need_index == 0)
                        {
                            achieveData = new AchievementData();
                            achieveData.achievement_type = achieveType;
                            achieveData.step = 1;
                            achieveData.Value = 0;
                            achieveData.tempValue = sendValue;
                            achieveData.isComplete = false;
                            achieveData.isReward = false;
                            achieveData.isSendComplete = false;
                            achieveData.index = achieveList[i].index;

                            if (achieveData.tempValue > achieveData.MaxValue)
                                achieveData.tempValue = achieveData.MaxValue;

                            azTypeList.Add(achieveData);
                            AchievementList.Add(achieveData.index, achieveData);

                            // Value is 0 here, so any positive sendValue is sent.
                            if (achieveData.tempValue > achieveData.Value)
                                MiroZa.Network_Send.Instance.C2G_Achievement_Update_Value(achieveData);
                        }
                        else
                        {
                            // A row with a nonzero need_index creates an entry only when that
                            // value matches the argument exactly.
                            if (achieveList[i].achievement_step_info[0].step[0].need_index == need_index)
                            {
                                achieveData = new AchievementData();
                                achieveData.achievement_type = achieveType;
                                achieveData.step = 1;
                                achieveData.Value = 0;
                                achieveData.tempValue = sendValue;
                                achieveData.isComplete = false;
                                achieveData.isReward = false;
                                achieveData.isSendComplete = false;
                                achieveData.index = achieveList[i].index;

                                if (achieveData.tempValue > achieveData.MaxValue)
                                    achieveData.tempValue = achieveData.MaxValue;

                                azTypeList.Add(achieveData);
                                AchievementList.Add(achieveData.index, achieveData);

                                if (achieveData.tempValue > achieveData.Value)
                                    MiroZa.Network_Send.Instance.C2G_Achievement_Update_Value(achieveData);
                            }
                        }
                    }
                }
                else
                {
                    if (achieveData != null)
                    {
                        if (achieveType == ACHIEVEMENT_TYPE.CH_SKILL_LEVELUP)
                        {
                            if (achieveData.need_index == need_index)
                            {
                                // For skills, tempValue is replaced by the player's total skill
                                // level for that kind instead of being added to. For example, with
                                // Value 10 and MaxValue 15, a total of 12 sends 12, and a total of
                                // 20 is capped at 15.
                                achieveData.tempValue = ObjectManager.instance.GetPlayerTotalSkillLevel(need_index);

                                if (achieveData.tempValue > achieveData.MaxValue)
                                    achieveData.tempValue = achieveData.MaxValue;

                                if (achieveData.tempValue <= 0 || achieveData.tempValue <= achieveData.Value)
                                    continue;

                                MiroZa.Network_Send.Instance.C2G_Achievement_Update_Value(achieveData);
                            }
                        }
                        else if (achieveType == ACHIEVEMENT_TYPE.GUARDIAN)
                        {
                            if (achieveData.need_index == need_index)
                            {
                                achieveData.tempValue = GetGuardianExceedTypeDataValue(need_index);

                                if (achieveData.tempValue > achieveData.MaxValue)
                                    achieveData.tempValue = achieveData.MaxValue;

                                if (achieveData.tempValue <= 0 || achieveData.tempValue <= achieveData.Value)
                                    continue;

                                MiroZa.Network_Send.Instance.C2G_Achievement_Update_Value(achieveData);
                            }
                        }
                        else if (achieveData.need_index <= need_index || achieveData.need_index == 0)
                        {
                            achieveData.tempValue += sendValue;

                            if (achieveData.tempValue > achieveData.MaxValue)
                                achieveData.tempValue = achieveData.MaxValue;

                            if (achieveData.tempValue <= 0 || achieveData.tempValue <= achieveData.Value)
                                continue;

                            MiroZa.Network_Send.Instance.C2G_Achievement_Update_Value(achieveData);
                        }
                    }
                    else
                    {
                        // A new entry on the exceed path. index is set before need_index is read
                        // below, so the skill and guardian totals use the need_index that the
                        // setter loaded from the table.
                        achieveData = new AchievementData();
                        achieveData.achievement_type = achieveType;
                        achieveData.step = 1;
                        achieveData.Value = 0;
                        achieveData.tempValue = sendValue;
                        achieveData.isComplete = false;
                        achieveData.isReward = false;
                        achieveData.isSendComplete = false;
                        achieveData.index = achieveList[i].index;

                        if (achieveType == ACHIEVEMENT_TYPE.CH_SKILL_LEVELUP)
                        {
                            achieveData.tempValue = ObjectManager.instance.GetPlayerTotalSkillLevel(achieveData.need_index);

                            if (achieveData.tempValue > achieveData.MaxValue)
                                achieveData.tempValue = achieveData.MaxValue;
                        }
                        else if (achieveType == ACHIEVEMENT_TYPE.GUARDIAN)
                        {
                            achieveData.tempValue = GetGuardianExceedTypeDataValue(achieveData.need_index);

                            if (achieveData.tempValue > achieveData.MaxValue)
                                achieveData.tempValue = achieveData.MaxValue;
                        }
                        else
                        {
                            // For other exceed types, the entry starts at sendValue only when the
                            // first step's need_index is 0 or at most the argument. Otherwise it
                            // starts at 0 and nothing is sent, but it is still stored so later
                            // calls update it.
                            if (achieveList[i].achievement_step_info[0].step[0].need_index == 0)
                            {
                                if (achieveData.tempValue > achieveData.MaxValue)
                                    achieveData.tempValue = achieveData.MaxValue;
                            }
                            else if (achieveList[i].achievement_step_info[0].step[0].need_index <= need_index)
                            {
                                if (achieveData.tempValue > achieveData.MaxValue)
                                    achieveData.tempValue = achieveData.MaxValue;
                            }
                            else
                            {
                                achieveData.tempValue = 0;
                            }
                        }

                        azTypeList.Add(achieveData);
                        AchievementList.Add(achieveData.index, achieveData);

                        // Nothing is sent when there is no gain over the stored Value or the value
                        // is zero.
                        if (achieveData.tempValue <= achieveData.Value || achieveData.tempValue == 0)
                            continue;

                        MiroZa.Network_Send.Instance.C2G_Achievement_Update_Value(achieveData);
                    }
                }
            }
        }
    }

    public void StartUpdateCheck()
    {
        loadComplete = true;

        // Requires playerData and playerObject to exist, because they are read here without a null
        // check.
        currLevel = ObjectManager.instance.playerData.objectData.status.level;
        currAchieveLevel = ObjectManager.instance.playerData.achievement_level;
        currPower = CommonUtil.GetPlayerBattlePoint();

        // Skill, guardian and tower types are checked at once. Level, achievement level and battle
        // power are only recorded and are checked on their next change.
        CheckAchieveMentList(ACHIEVEMENT_TYPE.CH_SKILL_LEVELUP, (int)PLAYERSKILLTYPE.ACTIVE, 1);
        CheckAchieveMentList(ACHIEVEMENT_TYPE.CH_SKILL_LEVELUP, (int)PLAYERSKILLTYPE.PASSIVE, 1);
        CheckAchieveMentList(ACHIEVEMENT_TYPE.GUARDIAN, (int)GUARDIAN_STATE.NUM, 1);
        CheckAchieveMentList(ACHIEVEMENT_TYPE.GUARDIAN, (int)GUARDIAN_STATE.TRANSENDENCE, 1);
        CheckAchieveMentList(ACHIEVEMENT_TYPE.HONORTOWER_CLEAR, ObjectManager.instance.playerObject.status.infinity_honor_floor - 1, 1);
        CheckAchieveMentList(ACHIEVEMENT_TYPE.INFINITYTOWER_CLEAR, ObjectManager.instance.playerObject.status.infinity_tower_floor - 1, 1);

        // Stopping any earlier loop first keeps a single poll loop running.
        if (checkRoutine != null)
            StopCoroutine("RoutineCheck");

        checkRoutine = StartCoroutine("RoutineCheck");
    }

    /// <summary>
    /// Polls with scaled-time waits, so checks pause while the time scale is zero. Battle power is
    /// cast to int before it is passed as need_index.
    /// </summary>
    IEnumerator RoutineCheck()
    {
        while (true)
        {
            if(ObjectManager.instance.playerData != null && ObjectManager.instance.playerData.objectData != null)
            {
                if (currLevel != ObjectManager.instance.playerData.objectData.status.level)
                {
                    currLevel = ObjectManager.instance.playerData.objectData.status.level;
                    CheckAchieveMentList(ACHIEVEMENT_TYPE.CH_LEVEL, ObjectManager.instance.playerData.objectData.status.level, 1);
                }

                if (currAchieveLevel != ObjectManager.instance.playerData.achievement_level)
                {
                    currAchieveLevel = ObjectManager.instance.playerData.achievement_level;
                    CheckAchieveMentList(ACHIEVEMENT_TYPE.ACHIEVEMENT_GRADEUP, ObjectManager.instance.playerData.achievement_level, 1);
                }

                if (currPower != CommonUtil.GetPlayerBattlePoint())
                {
                    currPower = CommonUtil.GetPlayerBattlePoint();
                    CheckAchieveMentList(ACHIEVEMENT_TYPE.CH_BATTLEPOWER, (int)CommonUtil.GetPlayerBattlePoint(), 1);
                }
            }

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// NUM gives the number of guardians owned. TRANSENDENCE sums each guardian's level minus one,
    /// so levels 1, 3 and 4 give 0 + 2 + 3 = 5. Any other value gives 0.
    /// </summary>
    public int GetGuardianExceedTypeDataValue(int need_index)
    {
        int value = 0;

        switch(need_index)
        {
            case (int)GUARDIAN_STATE.NUM:
                value = ObjectManager.instance.playerData.GuardianList.Count;
                break;
            case (int)GUARDIAN_STATE.TRANSENDENCE:
                foreach (var item in ObjectManager.instance.playerData.GuardianList)
                    value += (item.Value.level - 1);
                break;
        }

        return value;
    }
}
