using UnityEngine;

#region Helper Classes/Functions
public class RefInt
{
	public int i;
	public RefInt(int value)
	{
		i = value;
	}
}

#endregion
