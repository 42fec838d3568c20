public enum MatchMusicType
{
	NotSet, Normal, PortalDiscover, PortalLowHp, MatchWin, MatchLose
}
