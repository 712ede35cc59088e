/// <summary>
/// Constant Play Games leaderboard and achievement id strings, grouped by kind.
/// </summary>
public static class GPGSIds
{
	// Leaderboards
	public const string leaderboard_10 = "LEADERBOARD_ID_PLACEHOLDER";

	// Achievements
	public const string achievement_10 = "ACHIEVEMENT_ID_PLACEHOLDER";
}
