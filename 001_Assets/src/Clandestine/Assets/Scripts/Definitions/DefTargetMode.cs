[System.Serializable]
public class DefTargetMode : DefBase 
{
	public int defId { get; private set; }
	public string name { get; private set; }
}
