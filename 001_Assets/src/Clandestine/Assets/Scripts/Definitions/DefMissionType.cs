/// <summary>
/// Data-only definition pairing a mission type id with its name.
/// </summary>
[System.Serializable]
public class DefMissionType : DefBase 
{
	public int defId { get; private set; }
	public string name { get; private set; }
}
