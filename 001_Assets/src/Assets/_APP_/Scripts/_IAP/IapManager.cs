/*
 * Wraps Unibill in-app billing for a single non-consumable full-game unlock. Awake subscribes
 * handlers to Unibiller events and then initialises it with the product list. The ready handler
 * sets mAvailable, which gates purchases and ownership checks. PurchaseItem stores one pending
 * callback, and the complete or failed handler invokes it once and clears it. Number keys in
 * Update drive test actions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class IapManager : PersistentSingleton<IapManager>
{
    public const string FULL_GAME_UNLOCK_ITEM_ID = "com.telnebex.clandestine.unlockfullgame";

    private bool mAvailable;
    private Action<bool> mOnRestorePurchases;
    private Action<string, bool> mOnPurchaseItem;

    public override void Awake()
    {
        base.Awake();

        // Subscribing before Initialise means a ready event raised from inside that call still
        // reaches UnibillReady.
        Unibiller.onBillerReady += UnibillReady;
        Unibiller.onPurchaseComplete += UnibillPurchaseComplete;
        Unibiller.onPurchaseFailed += UnibillPurchaseFailed;
        Unibiller.onTransactionsRestored += UnibillTransactionsRestored;
        
        // Only the unlock product is registered, and it is registered as NonConsumable.
        List<Unibill.ProductDefinition> itemList = new List<Unibill.ProductDefinition>
        {
            new Unibill.ProductDefinition(FULL_GAME_UNLOCK_ITEM_ID, PurchaseType.NonConsumable)
        };

        Unibiller.Initialise(itemList);
    }

    private void UnibillReady(UnibillState state)
    {
        switch (state)
        {
            case UnibillState.SUCCESS:
                Session.Log(string.Format("Unibill initialized for platform: {0}", Unibiller.BillingPlatform));
                // Any other state leaves mAvailable false, so PurchaseItem fails at once and
                // ItemOwned reports false.
                mAvailable = true;
                break;
            default:
                Session.Log(string.Format("Unibill failed to initialize for platform: {0}", Unibiller.BillingPlatform));
                break;
        }
    }

    // This function is called when the 'buy' button is clicked and a purchase is successful.
    private void UnibillPurchaseComplete(PurchasableItem item)
    {
        Session.Log(string.Format("Successfully purchased item: {0} ({1}), price: {2}", item.Id, item.name, item.localizedPriceString));

        // The callback is cleared after one call, so a later event with no new PurchaseItem call
        // reaches no caller.
        if (mOnPurchaseItem != null)
        {
            mOnPurchaseItem(item.Id, true);
            mOnPurchaseItem = null;
        }
    }

    private void UnibillPurchaseFailed(Unibill.PurchaseFailedEvent obj)
    {
        PurchasableItem item = obj.PurchasedItem;
        Session.Log(string.Format("Failed to purchase item: {0} ({1}), price: {2}", item.Id, item.name, item.localizedPrice));
        
        // This follows the same one-shot rule as the success path, so each stored callback hears
        // exactly one outcome.
        if(mOnPurchaseItem != null)
        {
            mOnPurchaseItem(item.Id, false);
            mOnPurchaseItem = null;
        }
    }

    private void UnibillTransactionsRestored(bool success)
    {
        if(success)
        {
            Session.Log("Successfully restored purchases");
        }
        else
        {
            Session.Log("Restore purchases failed");
        }

        if(mOnRestorePurchases != null)
        {
            // The restore callback follows the same one-shot pattern as purchase callbacks.
            mOnRestorePurchases(success);
            mOnRestorePurchases = null;
        }
    }


    //-------------------------------------------------------------------------
    // Public API to use IAP
    //-------------------------------------------------------------------------

    public bool purchasesAvailable
    {
        get { 
            return mAvailable;
        }
    }

    public void PurchaseItem(string itemId, Action<string, bool> onPurchaseItem)
    {
        // Without a ready biller, the caller gets an immediate failure for the same item ID, and
        // no pending callback is stored.
        if (!mAvailable)
        {
            onPurchaseItem(itemId, false);
            return;
        }

        Session.Log(string.Format("IAP purchase attempted: {0}", itemId));

        // Owned items are rejected before the pending callback is replaced, so any earlier pending
        // callback stays in place.
        if(ItemOwned(itemId))
        {
            Session.Log(string.Format("Item already owned: {0}", itemId));
            onPurchaseItem(itemId, false);
            return;
        }

        // Only one pending callback is held, so a second PurchaseItem call before the first
        // completes overwrites it and the first caller is not notified.
        mOnPurchaseItem = onPurchaseItem;

        Unibiller.initiatePurchase(itemId, string.Empty);
    }

    public bool ItemOwned(string itemId)
    {
        if (!mAvailable) {
            return false;
        }

        if (!ItemExists(itemId))
        {
            Debug.LogError("IapManager.ItemOwned for invalid item ID: {0}", itemId);
        }

        // Ownership means a purchase count above zero, so a count of 1 gives true and a count of 0
        // gives false.
        return Unibiller.GetPurchaseCount(itemId) > 0;
    }

    public bool ItemExists(string itemId)
    {
        return Unibiller.GetPurchasableItemById(itemId) != null; 
    }

    public void RestorePurchases(Action<bool> onRestorePurchases)
    {
        Debug.LogError("RestorePurchases only available on iOS");
    }


    //-------------------------------------------------------------------------
    // Keyboard ShortCuts for testing functionality
    //-------------------------------------------------------------------------

    private void Update()
    {
        // Key 8 clears Unibill's recorded transactions.
        if(Input.GetKeyDown(KeyCode.Alpha8))
        {
            Unibiller.clearTransactions();
        }
        else if(Input.GetKeyDown(KeyCode.Alpha9))
        {
        }
        else if(Input.GetKeyDown(KeyCode.Alpha0))
        {
            // Key 0 shows a waiting dialog and, after 3 seconds, attempts a test purchase whose
            // callback closes that dialog whatever the result.
            DialogDataWaitingForSomething waitingData = new DialogDataWaitingForSomething(Localization.Get("Waiting for something"));
            Singleton<ModalDialogManager>.Instance.ShowDialog<DialogWaitingForSomething>("Waiting for IAP response", waitingData, true, 0.7f);
            this.CallActionDelayed(TestPurchase, 3.0f);
        }
    }

    private void TestPurchase()
    {
        PurchaseItem(InAppPurchaseType.UnlockSpitfire, PurchaseItemCompletedCB);
    }

    private void RestorePurchasesCompletedCB(bool success)
    {
    }

    private void PurchaseItemCompletedCB(string itemId, bool success)
    {
        Singleton<ModalDialogManager>.Instance.CloseDialog();
    }
}
