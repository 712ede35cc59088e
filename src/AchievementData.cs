/*
 * Holds one player achievement's progress. Assigning index pulls that achievement's type, step
 * count, money type, target count and need_index from the achievement table. If the stored Value
 * already reaches the target, it then asks the server to complete the achievement or to move it to
 * its next step.
 */
using UnityEngine;
using LantaRex;
using VelveVio;

public class AchievementData
{
    private int _index;
    public int index
    {
        get
        {
            return _index;
        }
        // Callers must set step, Value, isComplete and isReward before index, because this setter
        // reads them. An index missing from the table leaves every other field unchanged.
        set
        {
            _index = value;

            var achievementTable = MonoSingleton<TableManager>.instance.GetTable<XML_Achievement_Table>() as XML_Achievement_Table;
            XML_Achievement data = null;

            if(achievementTable.mapAchievement.TryGetValue(index, out data))
            {
                achievement_type = (ACHIEVEMENT_TYPE)data.achievement_type;
                mainType = data.maintype;
                MaxStep = data.max_step;
                moneyType = data.money_type;

                if (step <= 0)
                    step = 1;

                // Only the first step-info group is searched, and a step of zero or below counts
                // as step 1. If no entry has this step, MaxValue and need_index keep their earlier
                // values.
                var nextStepData = data.achievement_step_info[0].step.Find(s => s.step == step);
                
                if(nextStepData != null)
                {
                    MaxValue = nextStepData.complete_count;
                    need_index = nextStepData.need_index;
                }

                if(Value >= MaxValue)
                {
                    if(!isComplete)
                        MiroZa.Network_Send.Instance.C2G_Achievement_Complete(this);

                    // An entry that is completed and rewarded with steps left, such as step 2 of
                    // MaxStep 3, asks the server for the next step.
                    if (isComplete && isReward && step < MaxStep)
                        MiroZa.Network_Send.Instance.C2G_Achievement_Update_Step(this);
                }
            }

        }
    }

    public byte mainType;
    public ACHIEVEMENT_TYPE achievement_type;
    public int step;
    public int MaxStep;
    public byte moneyType;
    public int tempValue;
    public int Value;
    public int MaxValue;
    public int need_index;
    public bool isComplete;
    public byte bComplete { get { return isComplete ? (byte)1 : (byte)0 ; } }
    public bool isSendComplete;
    public byte bSendComplete { get { return isSendComplete ? (byte)1 : (byte)0 ; } }
    public bool isReward;
    public byte bReward { get { return isReward ? (byte)1 : (byte)0; } }
}
