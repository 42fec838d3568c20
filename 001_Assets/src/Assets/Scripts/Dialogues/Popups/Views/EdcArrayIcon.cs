/*
 * Shows an array definition's small icon: setting the definition immediately looks up that sprite
 * by name and applies its id.
 */
using UnityEngine;

public class EdcArrayIcon : MonoBehaviour
{
	public DefEdcArray edcArrayDef{get; private set;}

	public tk2dBaseSprite iconSprite;

	public void SetEdcArrayDef(DefEdcArray edcArrayDef)
	{
		this.edcArrayDef = edcArrayDef;

		UpdateUI();
	}

	void UpdateUI()
	{
		this.iconSprite.spriteId = this.iconSprite.GetSpriteIdByName(this.edcArrayDef.smallIconName);
	}
}
