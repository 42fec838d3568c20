public enum WaveTriggerType
{
	None, Time, Condition
}
