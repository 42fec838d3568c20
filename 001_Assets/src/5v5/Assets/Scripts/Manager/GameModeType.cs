public enum GameModeType
{
	Operations, Match
}
