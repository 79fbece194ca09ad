/*
 * Runs the monster selection carousel. Awake loads one Preview prefab per catalog item in catalog
 * order, and the selected index plus two neighbours on each side (prev, prevPlus, next, nextPlus)
 * are drawn on five anchors, wrapping at both ends. MoveLeft and MoveRight clear the old five
 * models, step the index and recompute neighbours before drawing again. Each Preview.View calls
 * back SetLocked or SetUnlocked, which store lastItem and toggle the play, coin buy and in-app buy
 * buttons. Buy and UnlockedCharacter then unlock lastItem, save it and refresh the coin and
 * unlocked counters.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreviewManager : MonoBehaviour {

    public static PreviewManager instance;

    public int selected;

    private int prev;
    private int next;
    private int prevPlus;
    private int nextPlus;
    private Preview[] previews;
    public UnityEngine.UI.Text text;
    public UnityEngine.UI.Text coins;
    public UnityEngine.UI.Text monsters;
    public UnityEngine.UI.Text extraInfo;
    public UnityEngine.UI.Button play;
    public UnityEngine.UI.Button buy;
    public UnityEngine.UI.Button buyInApp;
    public UnityEngine.UI.Text buyText;
    public int currentCoins;
    public GameObject leftObject;
    public GameObject leftPlusObject;
    public GameObject rightObject;
    public GameObject rightPlusObject;
    public ParticleSystem unlockEffect;
    public ParticleSystem coinRainEffect;

    /// <summary>
    /// The last item added or picked up in the preview.
    /// </summary>
    private CatalogItem lastItem;

    //--------------------------------
    void Awake() {

        // Other scripts reach this screen through this static field; it points to the most
        // recently awoken manager.
        instance = this;

        var items = CatalogManager.instance.catalog.items;
        previews = new Preview[items.Count];
        for (int i = 0; i < items.Count; i++) {
            var prefab = Resources.Load<GameObject>("Monsters/Previews/" + items[i].id);
            // A missing prefab leaves a null slot at that index; the array still has one entry per
            // catalog item.
            if (prefab) {
                previews[i] = prefab.GetComponent<Preview>();
            } else {
                Debug.LogError("Something went really wrong for " + items[i].id);
            }
        }
    }

    /// <summary>
    /// Buy the InAppPurchase
    /// </summary>
    public void BuyInAppPurchase() {
        // Guarded by the button state, so a disabled button starts no purchase; PurchaseManager's
        // result handlers hide the preloader again.
        if (buyInApp.interactable) {
            Interface.s_Instance.ShowPreloader();
            Interface.s_Instance.TrackInAppPurchase("UnlockLeprechaun");
            Valrolix.InAppPurchase.PurchaseManager.Instance.BuyItem("002");
        }
    }

    public void Buy() {

        // Buy the character.
        currentCoins -= lastItem.price;
        // Coins are saved before UpdateScreen, which reloads currentCoins from PlayerPrefs;
        // calling UpdateScreen first would bring back the old balance.
        PlayerPrefs.SetInt("Coins", currentCoins);

        // Unlock the character.
        CatalogManager.instance.Unlock(lastItem.id);
        Interface.s_Instance.TraceUnlockCharacters(lastItem.id);
        CatalogManager.instance.SaveUnlocked();

        // SetUnlocked replaces the buy buttons with play for the item just bought.
        SetUnlocked(lastItem);
        UpdateScreen();

        // Give achievement.
        if (SocialManager.s_Instance) {
            SocialManager.s_Instance.ReportProgress("buyNewCharacter", true, null);
        }

        // execute unlock effect.
        if (unlockEffect) {
            unlockEffect.Play();
            previews[selected].SetUnlockedMonsterMaterial();
        }
    }

    /// <summary>
    /// Used only in In-app purchase - Leprechaun
    /// </summary>
    public void UnlockedCharacter() {

        // Unlock the character.
        CatalogManager.instance.Unlock(lastItem.id);
        // Same unlock flow as Buy without spending coins; the id comes from lastItem, so it
        // unlocks whatever item the last View set.
        Interface.s_Instance.TraceUnlockCharacters(lastItem.id);
        Interface.s_Instance.TrackInAppPurchaseCompleted("UnlockLeprechaun");
        CatalogManager.instance.SaveUnlocked();

        SetUnlocked(lastItem);
        UpdateScreen();

        // Give achievement.
        if (SocialManager.s_Instance) {
            SocialManager.s_Instance.ReportProgress("buyNewCharacter", true, null);
        }

        // execute unlock effect.
        if (unlockEffect) {
            unlockEffect.Play();
            previews[selected].SetUnlockedMonsterMaterial();
        }
    }


    public void SetUnlocked(CatalogItem item) {
        lastItem = item;
        buy.gameObject.SetActive(false);
        buyInApp.gameObject.SetActive(false);
        play.gameObject.SetActive(true);
    }

    public void SetLocked(CatalogItem item) {
        lastItem = item;
        play.gameObject.SetActive(false);

        // Matched on the selected preview's prefab name, not on item: the leprechaun is offered
        // only by in-app purchase, every other item for coins.
        if (previews[selected].name == "leprechaun") {
            buy.gameObject.SetActive(false);
            buyInApp.interactable = true;
            buyInApp.gameObject.SetActive(true);
        } else {
            // Affordability uses the cached currentCoins, e.g. 150 coins against a price of 200
            // leaves Buy visible but not clickable.
            buy.interactable = currentCoins >= item.price;
            buyText.text = item.price.ToString();
            buy.gameObject.SetActive(true);
            buyInApp.gameObject.SetActive(false);
        }
    }

    public void UpdateScreen() {
        // Always rereads the saved balance, so the display and currentCoins follow PlayerPrefs.
        currentCoins = PlayerPrefs.GetInt("Coins", 0);
        coins.text = currentCoins.ToString();
        monsters.text = CatalogManager.instance.unlocked.Count + "/" + CatalogManager.instance.catalog.items.Count;
    }

    void OnEnable() {
        // Restores the last chosen monster by prefab name; with no match, selected stays 0.
        string name = PlayerPrefs.GetString("Monster");
        selected = 0;
        if (name != null) {
            for (int i = 0; i < previews.Length; i++) {
                if (previews[i].name == name) {
                    selected = i;
                }
            }
        }

        Debug.Log("SELECTED ID : " + selected);

        UpdateScreen();
        // MoveRight runs once per preview, a full lap that rebuilds all five slots and lands on
        // the same index, e.g. 6 previews and selected 2 give (2 + 6) % 6 = 2.
        for (int i = 0; i < previews.Length; i++) {
            MoveRight();
        }
    }

    public void MoveLeft() {
        // Deletes the models at the old indices before they change, since DeleteView reads the
        // current neighbour fields.
        DeleteView();
        if (selected == 0)
            selected = previews.Length - 1;
        else
            selected -= 1;
        UpdateNext(selected);
        UpdatePrev(selected);
        UpdateView();
    }

    public void MoveRight() {
        DeleteView();
        // Wraps from the last index back to 0.
        selected = (selected + 1) % previews.Length;
        UpdateNext(selected);
        UpdatePrev(selected);
        UpdateView();
    }

    /// <summary>
    /// Update the next
    /// </summary>
    /// <param name="currentSelection"></param>
    private void UpdateNext(int currentSelection) {
        // With 5 previews, selection 4 gives next 0 and nextPlus 1; selection 3 gives next 4 and
        // nextPlus (4 + 1) % 5 = 0.
        if (currentSelection == previews.Length - 1) {
            next = 0;
            nextPlus = next + 1;
        } else {
            next = currentSelection + 1;
            nextPlus = (next + 1) % previews.Length;
        }
    }

    /// <summary>
    /// Update the Prev.
    /// </summary>
    /// <param name="currentSelection"></param>
    private void UpdatePrev(int currentSelection) {
        // With 5 previews, selection 0 gives prev 4 and prevPlus 3; selection 1 gives prev 0 and
        // prevPlus 4; selection 3 gives prev 2 and prevPlus 1.
        if (currentSelection == 0) {
            prev = previews.Length - 1;
            prevPlus = prev - 1;
        } else {
            prev = currentSelection - 1;
            if (prev == 0) {
                prevPlus = previews.Length - 1;
            } else {
                prevPlus = prev - 1;
            }
        }
    }

    /// <summary>
    /// Deletes the views.
    /// </summary>
    private void DeleteView() {
        // Clears the model of each carousel slot; Preview.DeleteView does nothing for a slot
        // without a model.
        previews[prevPlus].DeleteView();
        previews[nextPlus].DeleteView();
        previews[prev].DeleteView();
        previews[next].DeleteView();
        previews[selected].DeleteView();
    }

    private void UpdateView() {
        Debug.Log("UPDATE VIEW - SELECTED : " + selected);
        previews[prev].View(leftObject.transform);
        previews[prevPlus].View(leftPlusObject.transform);
        previews[next].View(rightObject.transform);
        previews[nextPlus].View(rightPlusObject.transform);
        // The centre preview is viewed last, so its LoadData callback is the one that leaves
        // lastItem and the buy or play buttons set.
        previews[selected].View(transform);
        text.text = previews[selected].monsterName.ToUpperInvariant();


        // Leprechaun coins based in-app purchase
        if (previews[selected].name == "leprechaun") {
            extraInfo.enabled = true;
            if (coinRainEffect) {
                coinRainEffect.gameObject.SetActive(true);
                coinRainEffect.Play();
            }
        } else {
            extraInfo.enabled = false;
            if (coinRainEffect) {
                coinRainEffect.Stop();
                coinRainEffect.gameObject.SetActive(false);
            }
        }
    }

    public void DisableRainOfCoins() {
        if (coinRainEffect) {
            coinRainEffect.Stop();
            coinRainEffect.gameObject.SetActive(false);
        }
    }

    public void UseCurrent() {
        // Saves the choice under the key OnEnable reads back, then swaps the player's mesh by the
        // same prefab name.
        PlayerPrefs.SetString("Monster", previews[selected].name);
        PlayerPrefs.Save();
        Monster.instance.UseMonsterMesh(previews[selected].name);

        GameObject camera = GameCamera.instance.m_Camera.gameObject;
        camera.GetComponent<ActiveFX>().CheckIfWeNeedToActivateSpecialShader();
    }
}
