// Stand-in for Unibill (the in-app billing service): there is no store here, so it answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UnibillState { SUCCESS }

public enum PurchaseType { NonConsumable }

public enum BillingPlatform { None }

public class PurchasableItem
{
	public readonly string Id, name, localizedPriceString = "";
	public readonly decimal localizedPrice;
	public PurchasableItem(string id) { Id = name = id; }
}

namespace Unibill
{
	public class ProductDefinition
	{
		public readonly string Id;
		public ProductDefinition(string id, PurchaseType type) { Id = id; }
	}

	public class PurchaseFailedEvent
	{
		public readonly PurchasableItem PurchasedItem;
		public PurchaseFailedEvent(PurchasableItem item) { PurchasedItem = item; }
	}
}

public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<Unibill.PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<bool> onTransactionsRestored;
	static readonly Dictionary<string, PurchasableItem> sItems = new Dictionary<string, PurchasableItem>();
	static readonly Dictionary<string, int> sOwned = new Dictionary<string, int>();
	static readonly List<KeyValuePair<float, PurchasableItem>> sAnswers = new List<KeyValuePair<float, PurchasableItem>>();

	static Unibiller()
	{
		PlayerLoop.OnEarlyUpdate += Answer;
		PlayerLoop.OnReset += () =>
		{
			sItems.Clear();
			sOwned.Clear();
			sAnswers.Clear();
			onBillerReady = null;
			onPurchaseComplete = null;
			onPurchaseFailed = null;
			onTransactionsRestored = null;
		};
	}

	public static BillingPlatform BillingPlatform { get { return BillingPlatform.None; } }

	// Registers the items, and those of the game's store inventory (Resources "unibillInventory", one product id a line), then reports the store ready.
	public static void Initialise(List<Unibill.ProductDefinition> products)
	{
		foreach (Unibill.ProductDefinition p in products) sItems[p.Id] = new PurchasableItem(p.Id);
		TextAsset inventory = Resources.Load("unibillInventory") as TextAsset;
		if (inventory != null)
			foreach (string line in inventory.text.Split('\n'))
				if (line.Trim().Length > 0) sItems[line.Trim()] = new PurchasableItem(line.Trim());
		if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		PurchasableItem item;
		sItems.TryGetValue(id, out item);
		return item;
	}

	public static int GetPurchaseCount(string id)
	{
		int n;
		sOwned.TryGetValue(id, out n);
		return n;
	}

	// Nothing can be bought: a known item's purchase fails, answered a second later as the store's own dialog would.
	public static void initiatePurchase(string id, string developerPayload)
	{
		PurchasableItem item = GetPurchasableItemById(id);
		if (item == null) UnityEngine.Debug.LogError("Unibill: unknown purchasable " + id);
		else sAnswers.Add(new KeyValuePair<float, PurchasableItem>(Time.realtimeSinceStartup + 1f, item));
	}

	static void Answer()
	{
		foreach (var answer in sAnswers.ToArray())
			if (Time.realtimeSinceStartup >= answer.Key && sAnswers.Remove(answer) && onPurchaseFailed != null) onPurchaseFailed(new Unibill.PurchaseFailedEvent(answer.Value));
	}

	public static void clearTransactions() { sOwned.Clear(); }

	// For tests only: marks an item owned, as a store would after a real purchase. The game never calls it.
	public static void TestSetOwned(string id, int count) { sOwned[id] = count; }
}
