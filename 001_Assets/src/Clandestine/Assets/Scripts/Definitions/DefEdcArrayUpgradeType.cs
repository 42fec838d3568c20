/*
 * Data-only definition pairing an upgrade type id with its name.
 */
using UnityEngine;

[System.Serializable]
public class DefEdcArrayUpgradeType : DefBase 
{
	public int defId { get; private set; }
	public string name { get; private set; }
}
