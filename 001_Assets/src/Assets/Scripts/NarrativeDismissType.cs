public enum NarrativeDismissType
{
	Timed, Trigger, Click
}
