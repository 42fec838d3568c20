public enum NarrativeTriggerType
{
	Intro, OnStart, OnUnlock, OnPreComplete, OnComplete
}
