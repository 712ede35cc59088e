/// <summary>
/// Achievement packet sub-codes. Client and server must use identical numbers.
/// </summary>
public enum ACHIEVEMENT_PROTOCOL //: int
{
	AP_LOAD					 = 0,
	AP_LOAD_COMPLETE		 = 1,
	AP_INSERT				 = 2,
	AP_UPDATE_STEP			 = 3,
	AP_UPDATE_VALUE			 = 4,
	AP_COMPLETE				 = 5,
	AP_REWARD				 = 6,
	AP_RESET				 = 7,
	AP_REWARD_DAILY_ALL_COMPLETE = 8,
	AP_REWARD_WEEKLY_ALL_COMPLETE = 9,
	AP_REWARD_MONTHLY_ALL_COMPLETE = 10,
	AP_UPDATE_REWARD_DAILY_ALL_RECEIVE = 11,
	AP_UPDATE_REWARD_WEEKLY_ALL_RECEIVE = 12,
	AP_UPDATE_REWARD_MONTHLY_ALL_RECEIVE = 13,
}
