public static class GameStatTypeWrapper
{
	public static int LastValue = 43;

	public static string FormatValueForDisplay(GameStatType statType, int value)
	{
		string result;
		switch (statType)
		{
		case GameStatType.APP_TIME:
		case GameStatType.MATCH_PLAYTIME:
			result = Helpers.FormatTimeHoursMinutesAndSeconds(value);
			break;
		default:
			result = value.ToString();
			break;
		}
		return result;
	}
}
