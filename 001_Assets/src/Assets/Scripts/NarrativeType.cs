public enum NarrativeType
{
	TextMessage, PhoneCall
}
