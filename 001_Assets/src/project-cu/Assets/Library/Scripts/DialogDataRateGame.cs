/*
 * Data for the rate-game dialog; it only selects the prefab name.
 */
using UnityEngine;

public class DialogDataRateGame : DialogDataBase
{
    
	public DialogDataRateGame()
	{
		this.prefabName = "DialogRateGame";
	}

}
