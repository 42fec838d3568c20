public enum ViewModeType
{
	Map, AR
}
