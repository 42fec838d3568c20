/*
 * Attack priority definition: an ID and a name, both with private setters.
 */
using System;

[Serializable]
public class DefAttackPriority : DefBase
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
