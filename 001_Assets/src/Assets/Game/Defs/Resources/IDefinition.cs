public interface IDefinition
{
	void SetProperty(string name, object value);
}
