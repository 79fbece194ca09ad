// Stand-in for the Unibill in-app purchase plug-in. The store always answers unpaid: a purchase
// fails and nothing becomes owned. Only a test's own call to CompletePurchaseForTest completes one.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public class PurchasableItem
{
    public string Id { get; }
    public string name { get; }
    public string localizedTitle { get; }
    public string localizedPriceString { get; }

    public PurchasableItem(string id, string name, string title, string price)
    {
        Id = id; this.name = name; localizedTitle = title; localizedPriceString = price;
    }
}

public static class Unibiller
{
    public static event Action<UnibillState> onBillerReady;
    public static event Action<bool> onTransactionsRestored;
    public static event Action<PurchasableItem> onPurchaseComplete;
    public static event Action<PurchasableItem> onPurchaseFailed;
#pragma warning disable CS0067 // the unpaid store never cancels or defers
    public static event Action<PurchasableItem> onPurchaseCancelled;
    public static event Action<PurchasableItem> onPurchaseDeferred;
#pragma warning restore CS0067

    public static PurchasableItem[] AllPurchasableItems { get; } =
    {
        new PurchasableItem("001", "Remove ads", "Remove ads", "$0.99"),
        new PurchasableItem("002", "Leprechaun", "Leprechaun", "$0.99"),
    };

    internal static readonly Dictionary<string, int> owned = new Dictionary<string, int>();

    public static void Initialise(object config)
    {
        Debug.Log("Unibill: ready");
        // The config argument is ignored, and readiness is reported as SUCCESS before Initialise
        // returns; the real biller reports readiness later, once the store has answered.
        onBillerReady?.Invoke(UnibillState.SUCCESS);
    }

    public static int GetPurchaseCount(PurchasableItem item)
    {
        return owned.TryGetValue(item.Id, out int count) ? count : 0;
    }

    public static void initiatePurchase(string id, string payload)
    {
        PurchasableItem item = Find(id);
        Debug.Log("Unibill: purchase " + id + " answered UNPAID");
        if (item != null) onPurchaseFailed?.Invoke(item);
    }

    public static void restoreTransactions()
    {
        Debug.Log("Unibill: transactions restored");
        // Reports success though nothing is restored, so no purchase counts change.
        onTransactionsRestored?.Invoke(true);
    }

    /// Test-only hook: completes a purchase of the item, marking it owned.
    public static void CompletePurchaseForTest(string id)
    {
        PurchasableItem item = Find(id);
        if (item == null) throw new ArgumentException("Unknown item " + id);
        owned[id] = GetPurchaseCount(item) + 1;
        Debug.Log("Unibill: purchase " + id + " completed by a test");
        onPurchaseComplete?.Invoke(item);
    }

    private static PurchasableItem Find(string id)
    {
        return Array.Find(AllPurchasableItems, i => i.Id == id);
    }
}
