/*
 * Buff type definition: an ID and a name, both with private setters.
 */
using System;

[Serializable]
public class DefBuffType : DefBase
{
	public int defId
	{
		get;
		private set;
	}

	public string name
	{
		get;
		private set;
	}
}
