using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

[Serializable]
public class CatalogItem {
    public string id;
    public int price;
}

[Serializable]
public class Catalog {
    public List<CatalogItem> items;
}

/// <summary>
/// The monsters on sale, loaded from Resources/Catalog, and the ones the player owns. The first
/// monster is owned from the start; the leprechaun is sold only through the store.
/// </summary>
public class CatalogManager : Singleton<CatalogManager> {

    private const string STORE_ONLY = "leprechaun";

    internal Catalog catalog;
    internal Dictionary<string, CatalogItem> hash;
    internal List<string> unlocked;

    void Awake() {
        catalog = JsonUtility.FromJson<Catalog>(Resources.Load<TextAsset>("Catalog").text);
        hash = catalog.items.ToDictionary(item => item.id);
        unlocked = PlayerPrefs.GetString("Unlocked", catalog.items[0].id).Split(',').ToList();
    }

    public void Unlock(string id) {
        if (!unlocked.Contains(id)) {
            unlocked.Add(id);
        }
    }

    public void SaveUnlocked() {
        PlayerPrefs.SetString("Unlocked", string.Join(",", unlocked));
        PlayerPrefs.Save();
    }

    private IEnumerable<CatalogItem> LockedForCoins() {
        return catalog.items.Where(item => item.id != STORE_ONLY && !unlocked.Contains(item.id));
    }

    /// <summary>
    /// How many locked monsters the saved coins can buy now.
    /// </summary>
    public int Unlockable() {
        int coins = PlayerPrefs.GetInt("Coins", 0);
        return LockedForCoins().Count(item => item.price <= coins);
    }

    /// <summary>
    /// The coins still needed for the cheapest locked monster; 0 when it can be bought now or
    /// nothing is left to buy.
    /// </summary>
    public string CoinsToTextAsString() {
        int coins = PlayerPrefs.GetInt("Coins", 0);
        int cheapest = LockedForCoins().Select(item => item.price).DefaultIfEmpty(coins).Min();
        return Math.Max(0, cheapest - coins).ToString();
    }
}
