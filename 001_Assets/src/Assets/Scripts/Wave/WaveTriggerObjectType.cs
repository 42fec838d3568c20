public enum WaveTriggerObjectType
{
	Portal
}
