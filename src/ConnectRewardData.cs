/*
 * Tracks three attendance reward tracks as lists of RewardInfo flags, held in a singleton that
 * survives scene loads: a six-step connection-time track, a seven-entry weekly track and a
 * 28-entry monthly track. Awake builds all three lists. SetPlayerRewardInfo rebuilds one list from
 * server-supplied values, marks earlier entries as claimed and schedules Invoke callbacks that
 * make the next entry available when its time comes. FixedUpdate polls the lists and shows
 * UIGame's new-reward marker while any entry is available but unclaimed, hiding it once none
 * remain. A once-a-day show flag is also kept in PlayerPrefs as a month*100+day number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConnectRewardData : MonoBehaviour
{
    /// <summary>
    /// Base flags for one reward entry: isRewardDone means the reward has become available,
    /// isClickDone means the player has claimed it, and the pair (true, false) is what lights the
    /// new-reward marker.
    /// </summary>
    public class RewardInfo
    {
        public bool                 isRewardDone;
        public bool                 isClickDone;
        public DateTime             rewardDoneTime;


        public RewardInfo()
        {
            isRewardDone = false;
            isClickDone = false;
        }
    }

    /// <summary>
    /// One connection-time step: rewardTime is this step's own length in seconds, totalSeconds the
    /// cumulative connected time at which it unlocks, and rewardStartTime a DateTime tick count
    /// taken when the list is built.
    /// </summary>
    public class DayRewardInfo : RewardInfo
    {
        public double                rewardTime;
        public long                  rewardStartTime;
        public double                totalSeconds;

        public DayRewardInfo()
        {
            rewardTime = 0;
            rewardStartTime = 0;
            totalSeconds = 0;
        }
    }

    public class WeekRewardInfo : RewardInfo
    {
        private int                  rewardResetHour;
        public DateTime              rewardStartTime;
        public DateTime              rewardResetTime;

        /// <summary>
        /// The reset time is 04:00 today when the entry is created before 04:00, otherwise 04:00
        /// tomorrow; for example, 02:30 gives 04:00 the same day and 15:00 gives 04:00 the next
        /// day.
        /// </summary>
        public WeekRewardInfo()
        {
            rewardResetHour = 4;
            rewardStartTime = DateTime.Now;

            DateTime calTime;

            if (rewardStartTime.Hour >= 0 && rewardStartTime.Hour < 4)
            {
                calTime = rewardStartTime;
            }
            else
            {
                calTime = rewardStartTime.AddDays(1);
            }

            rewardResetTime = new DateTime(calTime.Year, calTime.Month, calTime.Day, 4, 0, 0);
        }
    }

    public class MonthRewardInfo : RewardInfo
    {
        private int                  rewardResetHour;
        public DateTime              rewardStartTime;
        public DateTime              rewardResetTime;

        /// <summary>
        /// Uses the same 04:00 reset rule as WeekRewardInfo.
        /// </summary>
        public MonthRewardInfo()
        {
            rewardResetHour = 4;
            rewardStartTime = DateTime.Now;

            DateTime calTime;

            if (rewardStartTime.Hour >= 0 && rewardStartTime.Hour < 4)
            {
                calTime = rewardStartTime;
            }
            else
            {
                calTime = rewardStartTime.AddDays(1);
            }
           
            rewardResetTime = new DateTime(calTime.Year, calTime.Month, calTime.Day, 4, 0, 0);
        }
    }

    static ConnectRewardData              _instance = null;
    public static ConnectRewardData instance { get { return _instance; } set { _instance = value; } }

    /// <summary>
    /// clientTimeCount is the connected seconds estimated on the client; serverTimeCount is the
    /// value the server last reported, and CheckDayRewardTime adds locally elapsed time to it.
    /// </summary>
    [HideInInspector]
    public double                           clientTimeCount;
    private double                          serverTimeCount;
    [HideInInspector]
    public int                              dayRewardCount;
    [HideInInspector]
    public int                              weekRewardCount;
    [HideInInspector]
    public int                              monthRewardCount;
    /// <summary>
    /// Month*100+day of the date on which SetOneDayShow(true) was last called, or 0; Unity's
    /// PlayerPrefs.GetInt returns 0 when the key has never been saved.
    /// </summary>
    public int                              oneDayShowTime;

    [HideInInspector]
    public List<RewardInfo>                 dayRewardInfoList = new List<RewardInfo>();
    [HideInInspector]
    public List<RewardInfo>                 weekRewardInfoList = new List<RewardInfo>();
    [HideInInspector]
    public List<RewardInfo>                 monthRewardInfoList = new List<RewardInfo>();

    void Awake()
    {
        // Only the first instance becomes the singleton and is kept across scene loads; later
        // instances are removed.
        if (_instance == null)
            _instance = this;
        else if (_instance != this)
        {
            // Disabling the duplicate keeps it from running FixedUpdate before the deferred
            // Destroy takes effect, and the return skips building lists for it.
            this.enabled = false;
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        // The lists must exist before FixedUpdate polls them and before SetPlayerRewardInfo
        // indexes into them.
        CreateTimeRewardInfo();
        CreateWeekRewardInfo();
        CreateMonthRewardInfo();

        oneDayShowTime = PlayerPrefs.GetInt("oneDayShowTime");
    }

    void FixedUpdate()
    {
        CheckNewRewardData();
    }

    /// <summary>
    /// Builds six steps lasting 900, 900, 1800, 1800, 1800 and 3600 seconds, so totalSeconds runs
    /// 900, 1800, 3600, 5400, 7200, 10800.
    /// </summary>
    void CreateTimeRewardInfo()
    {
        dayRewardInfoList.Clear();

        for (int i = 0; i < 6; i++)
        {
            DayRewardInfo data = new DayRewardInfo();
            // Every step gets about the same build time; CheckDayRewardTime measures elapsed time
            // from it.
            data.rewardStartTime = DateTime.Now.Ticks;

            switch (i)
            {
                case 0:
                    data.rewardTime = data.totalSeconds = 900;
                    break;

                case 1:
                    data.rewardTime = 900;
                    // The previous step is already in the list, and the cast is needed because the
                    // list holds the base type.
                    data.totalSeconds = data.rewardTime + ((DayRewardInfo)dayRewardInfoList[i - 1]).totalSeconds;
                    break;

                case 5:
                    data.rewardTime = 3600;
                    data.totalSeconds = data.rewardTime + ((DayRewardInfo)dayRewardInfoList[i - 1]).totalSeconds;
                    break;

                default:
                    data.rewardTime = 1800;
                    data.totalSeconds = data.rewardTime + ((DayRewardInfo)dayRewardInfoList[i - 1]).totalSeconds;
                    break;
            }

            dayRewardInfoList.Add(data);
        }
    }

    void CreateWeekRewardInfo()
    {
        weekRewardInfoList.Clear();

        for (int i = 0; i < 7; i++)
        {
            WeekRewardInfo data = new WeekRewardInfo();
            weekRewardInfoList.Add(data);
        }
    }

    void CreateMonthRewardInfo()
    {
        monthRewardInfoList.Clear();

        for (int i = 0; i < 28; i++)
        {
            MonthRewardInfo data = new MonthRewardInfo();
            monthRewardInfoList.Add(data);
        }
    }

    /// <summary>
    /// The arguments mean different things per type. For KEEP_CONNECT, index is the connected
    /// seconds already counted and reward is the number of steps already done. For WEEK and MONTH,
    /// index is the current day's entry and reward is 0 when it is unclaimed or 1 when it is
    /// claimed.
    /// </summary>
    public void SetPlayerRewardInfo(int index, int reward, ATTENDANCE_TYPE type)
    {
        switch (type)
        {
            case ATTENDANCE_TYPE.ATTENDANCE_TYPE_KEEP_CONNECT:
                // Each call rebuilds the list, clearing all flags, before server state is applied.
                if (dayRewardInfoList.Count > 0)
                    CreateTimeRewardInfo();

                if (reward != 0)
                {
                    // reward counts the steps already done, so the six entries limit it to at most
                    // 6.
                    for (int i = 0; i < reward; i++)
                    {
                        dayRewardInfoList[i].isClickDone = true;
                        dayRewardInfoList[i].isRewardDone = true;
                    }
                }

                dayRewardCount = reward;

                // Cancelling first keeps repeated calls from stacking timers.
                CancelInvoke("CheckDayRewardTime");

                // The delay is the time left to the next threshold; for example, reward 2 and
                // index 2000 give step 2's 3600 minus 2000, so the timer fires after 1600 s.
                if (dayRewardCount < 6)
                    Invoke("CheckDayRewardTime", (float)((DayRewardInfo)dayRewardInfoList[dayRewardCount]).totalSeconds - index);

                // Both counters restart from the server value, which CheckDayRewardTime builds on.
                clientTimeCount = serverTimeCount = index;

                break;

            case ATTENDANCE_TYPE.ATTENDANCE_TYPE_WEEK:
                if (weekRewardInfoList.Count > 0)
                    CreateWeekRewardInfo();

                // Visits entries 0 through index; earlier ones are marked claimed, and at index
                // the reward value decides.
                for (int i = 0; i < index + 1; i++)
                {
                    // When today's entry is unclaimed, it is made available at once through
                    // CheckWeekRewardTime, which lights the marker; the return ends the loop.
                    if (i == index && reward == 0)
                    {
                        weekRewardInfoList[i].isRewardDone = false;
                        weekRewardInfoList[i].isClickDone = false;
                        ((WeekRewardInfo)weekRewardInfoList[i]).rewardStartTime = DateTime.Now;

                        weekRewardCount = index;

                        CheckWeekRewardTime();
                        return;
                    }
                    else if (i == index && reward == 1)
                    {
                        weekRewardInfoList[i].isRewardDone = true;
                        weekRewardInfoList[i].isClickDone = true;

                        weekRewardCount = index;

                        // When today's entry is claimed, the count moves on to the next entry,
                        // wrapping from 6 back to 0. Its check is scheduled for that entry's 04:00
                        // reset; for example, an entry built at 15:00 waits about 46800 s.
                        if (weekRewardCount < 6)
                        {
                            weekRewardCount++;
                        }
                        else if (weekRewardCount >= 6)
                        {
                            weekRewardCount = 0;
                        }

                        Invoke("CheckWeekRewardTime", CalculateStandbyTime(((WeekRewardInfo)weekRewardInfoList[weekRewardCount]).rewardStartTime, ((WeekRewardInfo)weekRewardInfoList[weekRewardCount]).rewardResetTime));
                    }
                    else if (i < index)
                    {
                        weekRewardInfoList[i].isRewardDone = true;
                        weekRewardInfoList[i].isClickDone = true;
                    }
                }
                break;

            case ATTENDANCE_TYPE.ATTENDANCE_TYPE_MONTH:
                if (monthRewardInfoList.Count > 0)
                    CreateMonthRewardInfo();

                // Same scheme as the weekly track, with 28 entries wrapping from 27 to 0.
                for (int i = 0; i < index + 1; i++)
                {
                    if (i == index && reward == 0)
                    {
                        monthRewardInfoList[i].isRewardDone = false;
                        monthRewardInfoList[i].isClickDone = false;
                        ((MonthRewardInfo)monthRewardInfoList[i]).rewardStartTime = DateTime.Now;

                        monthRewardCount = index;

                        CheckMonthRewardTime();
                        return;
                    }
                    else if (i == index && reward == 1)
                    {
                        monthRewardInfoList[i].isRewardDone = true;
                        monthRewardInfoList[i].isClickDone = true;

                        monthRewardCount = index;

                        if (monthRewardCount < 27)
                        {
                            monthRewardCount++;
                        }
                        else if (monthRewardCount >= 27)
                        {
                            monthRewardCount = 0;
                        }

                        Invoke("CheckMonthRewardTime", CalculateStandbyTime(((MonthRewardInfo)monthRewardInfoList[monthRewardCount]).rewardStartTime, ((MonthRewardInfo)monthRewardInfoList[monthRewardCount]).rewardResetTime));
                    }
                    else if (i < index)
                    {
                        monthRewardInfoList[i].isRewardDone = true;
                        monthRewardInfoList[i].isClickDone = true;
                    }
                }
                break;

            default :
                break;
        }
    }

    /// <summary>
    /// When the timer fires, the current step is marked available and clientTimeCount becomes the
    /// server count plus time elapsed since the list was built. The next step is then scheduled for
    /// the remaining gap; for example, server 2000 plus 1600 elapsed gives 3600, so step 3 at 5400
    /// is due in 1800 s.
    /// </summary>
    void CheckDayRewardTime()
    {
        if (!dayRewardInfoList[dayRewardCount].isRewardDone)
        {
            TimeSpan timeSpan = new TimeSpan(DateTime.Now.Ticks - ((DayRewardInfo)dayRewardInfoList[dayRewardCount]).rewardStartTime);

            clientTimeCount = serverTimeCount + timeSpan.TotalSeconds;

            dayRewardInfoList[dayRewardCount].isRewardDone = true;
            dayRewardCount++;
        }

        if (dayRewardCount > 5)
            return;

        Invoke("CheckDayRewardTime", (float)(((DayRewardInfo)dayRewardInfoList[dayRewardCount]).totalSeconds - clientTimeCount));
    }

    void CheckWeekRewardTime()
    {
        // Once the last weekly entry is both available and claimed, the list is rebuilt so a new
        // cycle starts with cleared flags.
        if (weekRewardInfoList[weekRewardInfoList.Count - 1].isRewardDone && weekRewardInfoList[weekRewardInfoList.Count - 1].isClickDone)
        {
            CreateWeekRewardInfo();
        }

        if (!weekRewardInfoList[weekRewardCount].isRewardDone)
        {
            weekRewardInfoList[weekRewardCount].isRewardDone = true;
        }
    }

    void CheckMonthRewardTime()
    {
        if (monthRewardInfoList[monthRewardInfoList.Count - 1].isRewardDone && monthRewardInfoList[monthRewardInfoList.Count - 1].isClickDone)
        {
            CreateMonthRewardInfo();
        }

        if (!monthRewardInfoList[monthRewardCount].isRewardDone)
        {
            monthRewardInfoList[monthRewardCount].isRewardDone = true;
        }
    }

    /// <summary>
    /// Does nothing until UIGame.instance exists. While the marker is hidden, it is shown on the
    /// first available-but-unclaimed entry found in any list. While it is shown, it is hidden only
    /// when no such entry remains in any of the three lists.
    /// </summary>
    void CheckNewRewardData()
    {
        if (UIGame.instance != null)
        {
            // 보상 체크 전
            if (!UIGame.instance.newConnectRewardObj.activeSelf)
            {
                for (int i = 0; i < dayRewardInfoList.Count; i++)
                {
                    if (dayRewardInfoList[i].isRewardDone && !dayRewardInfoList[i].isClickDone)
                    {
                        UIGame.instance.newConnectRewardObj.SetActive(true);
                        return;    
                    }
                }

                for (int i = 0; i < weekRewardInfoList.Count; i++)
                {
                    if (weekRewardInfoList[i].isRewardDone && !weekRewardInfoList[i].isClickDone)
                    {
                        UIGame.instance.newConnectRewardObj.SetActive(true);
                        return;
                    }
                }

                for (int i = 0; i < monthRewardInfoList.Count; i++)
                {
                    if (monthRewardInfoList[i].isRewardDone && !monthRewardInfoList[i].isClickDone)
                    {
                        UIGame.instance.newConnectRewardObj.SetActive(true);
                        return;
                    }
                }
            }
            // 보상 체크 후
            else
            {
                bool            isCheckDone = false;

                for (int i = 0; i < dayRewardInfoList.Count; i++)
                {
                    if (dayRewardInfoList[i].isRewardDone && !dayRewardInfoList[i].isClickDone)
                    {
                        isCheckDone = true;
                        // The break only leaves this list's loop; the other lists are still
                        // scanned, but the result is already decided.
                        break;
                    }
                }

                for (int i = 0; i < weekRewardInfoList.Count; i++)
                {
                    if (weekRewardInfoList[i].isRewardDone && !weekRewardInfoList[i].isClickDone)
                    {
                        isCheckDone = true;
                        break;
                    }
                }

                for (int i = 0; i < monthRewardInfoList.Count; i++)
                {
                    if (monthRewardInfoList[i].isRewardDone && !monthRewardInfoList[i].isClickDone)
                    {
                        isCheckDone = true;
                        break;
                    }
                }

                if (!isCheckDone)
                {
                    UIGame.instance.newConnectRewardObj.SetActive(false);
                }
            }
        }
    }
    
    /// <summary>
    /// Returns the seconds from start to reset, clamped at 0 so a reset time already passed fires
    /// immediately.
    /// </summary>
    float CalculateStandbyTime(DateTime startTime, DateTime resetTime)
    {
        TimeSpan timeSpan = resetTime - startTime;
        Debug.Log("StandBy Time : " + timeSpan.TotalSeconds);

        if((float)timeSpan.TotalSeconds < 0)
            return 0;

        return (float)timeSpan.TotalSeconds;
    }

    public void SetOneDayShow(bool value)
    {
        if(value)
        {
            // The date is encoded as month*100+day, so 7 March becomes 307.
            oneDayShowTime = (DateTime.Now.Month * 100) + (DateTime.Now.Day);
            PlayerPrefs.SetInt("oneDayShowTime", (DateTime.Now.Month * 100) + (DateTime.Now.Day));
        }
        else
        {
            oneDayShowTime = 0;
            PlayerPrefs.SetInt("oneDayShowTime", 0);
        }
    }

    public bool GetOneDayShow()
    {
        // The stored 0 never matches, because day numbers start at 1.
        if (oneDayShowTime == (DateTime.Now.Month * 100) + (DateTime.Now.Day))
        {
            return true;
        }

        return false;
    }

}
