/// <summary>
/// Data for a dialog that shows a single waiting message.
/// </summary>
public class DialogDataWaitingForSomething : DialogDataBase
{
	public string message;
	
	
	public DialogDataWaitingForSomething(string message)
	{
		this.prefabName = "DialogWaitingForSomething";
		this.message = message;
	}
}
