public enum Operator
{
	LessThan, GreaterThan, Equal
}
