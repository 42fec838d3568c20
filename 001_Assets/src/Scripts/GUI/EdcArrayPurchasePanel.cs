/*
 * Lays out one purchase button for each equipped array definition in a row under a radial panel.
 * It reuses existing buttons, creates more from the prefab when needed and destroys any extras.
 * Buttons are reset when the selected pulsar state raises its reset event, and the panel listens
 * for that event only while it is enabled. A click first checks match supply, then either shows
 * the not-enough-supply warning or passes the click on as a purchase request.
 */
using System.Collections.Generic;
using UnityEngine;

public class EdcArrayPurchasePanel : RadialPanel
{
	public GameObject ButtonPrefab;

	[HideInInspector]
	public List<EdcArrayButton> edcArrayButtons;

	public override void OnEnable()
	{
		base.OnEnable();
		SelectedPulsarState.OnResetEdcArrayButtonStates += ResetButtons;
	}

	public override void OnDisable()
	{
		base.OnDisable();
		SelectedPulsarState.OnResetEdcArrayButtonStates -= ResetButtons;
	}

	public void ResetButtons()
	{
		foreach(EdcArrayButton button in edcArrayButtons)
		{
			button.Reset();
		}
	}

	public override void UpdateButtons(tk2dCamera cam, Vector3 worldPosition)
	{
		base.UpdateButtons(cam, worldPosition);
		
		List<DefEdcArray> allEquippedEDCs = Singleton<PlayerDataManager>.Instance.GetEquippedEdcArrayDefs();
		
		for (int i = 0; i < allEquippedEDCs.Count; i++)
		{
			GameObject button;
			if (edcArrayButtons.Count > i)
			{
				button = edcArrayButtons[i].gameObject;
			}
			else
			{
				button = GameObject.Instantiate(ButtonPrefab) as GameObject;
				button.transform.parent = transform;
				button.transform.localScale = Vector3.one; //otherwise fails
				// Only newly created buttons get the click handler, so reused buttons are never
				// subscribed twice.
				button.GetComponent<EdcArrayButton>().AddClickEvent(HandlePurchaseClicked);
			}
		
			DefEdcArray EDC = allEquippedEDCs[i];
			EdcArrayButton eab = button.GetComponent <EdcArrayButton>();
			
			float width = eab.GetWidth();
			button.transform.SetLocalPositionY(-80.0f);
			// Centres the row on the panel origin: with 3 buttons of width 40, x = i*40 - 60 + 20,
			// which gives -40, 0 and 40.
			button.transform.SetLocalPositionX(i*width - (allEquippedEDCs.Count/2f) * width + width/2);
			button.transform.SetLocalPositionZ(0);
	
			button.transform.localScale = Vector3.one;
			tk2dBaseSprite sprite = button.GetComponent <GuiButton>().sprite;
			sprite.spriteId = sprite.GetSpriteIdByName(EDC.smallIconName);
			
			eab.Index = i;
			if(!edcArrayButtons.Contains(eab))
			{
				edcArrayButtons.Add(eab);
			}
			eab.edcArrayDef = EDC;
			eab.CostLabel.text = EDC.cost.ToString();
			eab.aeCost = EDC.cost;
			eab.NameLabel.text = EDC.name;
		}
		
		// Trims buttons left over from a larger loadout by removing the last button on each pass;
		// for example, 5 buttons and 3 definitions runs the loop twice.
		for (int i = edcArrayButtons.Count, j = allEquippedEDCs.Count; i > j; --i)
		{
			EdcArrayButton toRemove = edcArrayButtons[edcArrayButtons.Count - 1];
			edcArrayButtons.Remove(toRemove);
			GameObject.Destroy(toRemove.gameObject);
		}
	}

	void HandlePurchaseClicked(tk2dUIItem obj)
	{
		if (!Singleton<Match>.Instance.EnoughSupply(Match.ARRAY_SUPPLY))
		{
			MatchHud.TriggerNotEnoughSupply();
		}
		else
		{
			SelectedPulsarState.TriggerPurchaseEdcArrayClicked(obj);
		}
	}
}
