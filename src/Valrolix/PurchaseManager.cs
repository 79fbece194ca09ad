/*
 * Connects the Unibiller billing library to the game. It starts billing in Start, listens to
 * purchase events while enabled, and applies owned products. Two product ids are handled: one
 * removes ads through Interface, the other unlocks the leprechaun through CatalogManager and
 * PreviewManager. Every purchase outcome hides the preloader that PreviewManager.BuyInAppPurchase
 * shows. Once billing is ready, GetInAppContent applies products already bought, and the static
 * flags record which ones it found.
 */
using System;

using UnityEngine;

namespace Valrolix {
    namespace InAppPurchase {
        public class PurchaseManager : MonoBehaviour {

            public bool debug = true;
            public const string REMOVE_ADS_ID = "001";
            public const string UNLOCK_LEPRECHAUN = "002";

            private static PurchaseManager Singleton;

            /// <summary>
            /// Found lazily with FindObjectOfType on first access and cached; it stays null when no
            /// PurchaseManager exists in the loaded scenes.
            /// </summary>
            public static PurchaseManager Instance {
                get {
                    if (Singleton == null) {
                        Singleton = FindObjectOfType<PurchaseManager>();
                    }
                    return Singleton;
                }
            }

            /// <summary>
            /// Set only by GetInAppContent when an owned product is found; nothing here clears
            /// them.
            /// </summary>
            public static bool unlockedItem01 = false;
            public static bool unlockedItem02 = false;

            #region Unity lifecycle

            private void Awake() {
                // Keeps this object across scene loads, so the subscriptions made in OnEnable
                // persist through scene changes.
                DontDestroyOnLoad(this);
            }

            private void Log(object message) {
                if (debug) {
                    Debug.Log(message);
                }
            }

            private void Start() {
                // Start runs after OnEnable, so the handlers are already attached when billing
                // reports ready.
                Unibiller.Initialise(null);
            }

            private void OnEnable() {
                // Every handler added here is removed in OnDisable, so the static Unibiller events
                // never call a disabled manager.
                Unibiller.onBillerReady += HandleOnBillerReady;
                Unibiller.onTransactionsRestored += HandleOnTransactionsRestored;
                Unibiller.onPurchaseComplete += HandleOnPurchaseComplete;
                Unibiller.onPurchaseFailed += HandleOnPurchaseFailed;
                Unibiller.onPurchaseCancelled += HandleOnPurchaseCancelled;
                Unibiller.onPurchaseDeferred += HandleOnPurchaseDeferred;
            }

            private void OnDisable() {
                Unibiller.onBillerReady -= HandleOnBillerReady;
                Unibiller.onTransactionsRestored -= HandleOnTransactionsRestored;
                Unibiller.onPurchaseComplete -= HandleOnPurchaseComplete;
                Unibiller.onPurchaseFailed -= HandleOnPurchaseFailed;
                Unibiller.onPurchaseCancelled -= HandleOnPurchaseCancelled;
                Unibiller.onPurchaseDeferred -= HandleOnPurchaseDeferred;
            }


            #endregion

            #region Unibiller callbacks

            private void HandleOnBillerReady(UnibillState state) {
                Log("onBillerReady:" + state);
                // Applies products bought earlier as soon as the store is usable.
                GetInAppContent();
            }

            private void HandleOnTransactionsRestored(bool obj) {
                Log("Transaction restored=" + obj);

                Interface.s_Instance.HidePreloader();
                // Purchase counts are read again only when the restore succeeded.
                if (obj) {
                    GetInAppContent();
                }
            }

            private void HandleOnPurchaseCancelled(PurchasableItem obj) {
                Log("Purchase canceled=" + obj.name);

                Interface.s_Instance.HidePreloader();
                Interface.s_Instance.ShowMessage("INFO", "The purchase has been cancelled");
                // The remove-ads button is enabled again whichever item was cancelled; the failure
                // handler below does the same.
                Interface.s_Instance.EnableRemoveAdsBtn();
            }

            private void HandleOnPurchaseFailed(PurchasableItem obj) {
                Log("Purchase failed=" + obj.name);

                Interface.s_Instance.HidePreloader();
                Interface.s_Instance.ShowMessage("INFO", "The purchase has failed");
                Interface.s_Instance.EnableRemoveAdsBtn();
            }

            private void HandleOnPurchaseComplete(PurchasableItem obj) {
                Log("Purchase complete=" + obj.name);

                Interface.s_Instance.HidePreloader();
                // Dispatches by product id; any other id only hides the preloader.
                if (obj.Id.Equals(REMOVE_ADS_ID)) {
                    Interface.s_Instance.RemoveAds();
                } else if (obj.Id.Equals(UNLOCK_LEPRECHAUN)) {
                    // Without a PreviewManager in the scene this branch unlocks nothing; only
                    // GetInAppContent writes the unlock to CatalogManager directly.
                    if (PreviewManager.instance) {
                        PreviewManager.instance.UnlockedCharacter();
                    }
                }
            }

            private void HandleOnPurchaseDeferred(PurchasableItem obj) {
                Log("Purchase deferred=" + obj.name);

                // A deferred purchase grants nothing yet; only the preloader is dismissed.
                Interface.s_Instance.HidePreloader();
            }

            #endregion



            public void GetInAppContent() {

                // Walks every product the biller knows and applies each one with a purchase count
                // above zero; running it again repeats the same steps, e.g. RemoveAds is called
                // again for an owned ad removal.
                PurchasableItem[] items = Unibiller.AllPurchasableItems;
                for (int i = 0; i < items.Length; i++) {

                    if (items[i].Id.Equals(REMOVE_ADS_ID)) {
                        if (Unibiller.GetPurchaseCount(items[i]) > 0) {
                            Log(string.Format("Removing ads {0} - {1} - {2}", items[i].localizedTitle, items[i].Id, items[i].localizedPriceString));
                            unlockedItem01 = true;
                            if (Interface.s_Instance) {
                                Interface.s_Instance.RemoveAds();
                            } else {
                                Debug.LogError("Could not find interface instance while getting in-app content");
                            }
                        }
                    } else if (items[i].Id.Equals(UNLOCK_LEPRECHAUN)) {
                        if (Unibiller.GetPurchaseCount(items[i]) > 0) {
                            Log(string.Format("Removing Leprecoin {0} - {1} - {2}", items[i].localizedTitle, items[i].Id, items[i].localizedPriceString));
                            // Unlocks and saves the leprechaun by id first, then also runs
                            // UnlockedCharacter, which unlocks whatever item PreviewManager last
                            // showed.
                            CatalogManager.instance.Unlock("leprechaun");
                            CatalogManager.instance.SaveUnlocked();
                            unlockedItem02 = true;
                            if (PreviewManager.instance) {
                                PreviewManager.instance.UnlockedCharacter();
                            } else {
                                Debug.LogError("Could not find interface instance while getting in-app content");
                            }
                        }
                    }
                }
            }


            public void BuyItem(string itemId) {
                Log("Begin buying item=" + itemId);
                // Only starts the purchase; the outcome arrives through the purchase handlers
                // above.
                Unibiller.initiatePurchase(itemId, string.Empty);
            }


            public void RestoreTransation() {
                // The result is reported to HandleOnTransactionsRestored.
                Unibiller.restoreTransactions();
            }
        }
    }
}
