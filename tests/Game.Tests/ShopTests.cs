/*
 * Shop tests browse monsters with swipes and PreviewManager presses, then buy with coins or
 * through a store purchase and select the current monster. They check that coins, the unlock count
 * and the chosen monster persist across Restart through PlayerPrefs keys such as "Coins",
 * "Unlocked" and "Monster". The camera's first child serves as the special effect, toggled by
 * which monster is used.
 */
using UnityEngine;
using Xunit;

public class ShopTests : GameTest {

    [Fact]
    public void BuyAndPlayAMonster() {
        // GimmeDaMoney gives the 1000 coins checked below.
        Run("press Interface.GimmeDaMoney", "press Interface.OpenShop");
        string screen = Show();
        Assert.Contains("Name: BRUTE", screen);
        Assert.Contains("Coins: 1000", screen);
        Assert.Contains("Unlocked: 1/6", screen);
        Assert.Contains("button Play", screen);

        Run("swipe 600 600 100 600");
        screen = Show();
        Assert.Contains("Name: LIZARD", screen);
        Assert.Contains("Price: 100", screen);
        // The preview tint starts at 0.588 while locked and becomes 1.000 after the purchase.
        Assert.Contains("monster lizard(Clone) RGBA(0.588", screen);

        Run("press PreviewManager.Buy");
        screen = Show();
        // 1000 − 100 gives 900, and the unlock count goes from 1/6 to 2/6.
        Assert.Contains("Coins: 900", screen);
        Assert.Contains("Unlocked: 2/6", screen);
        Assert.Contains("monster lizard(Clone) RGBA(1.000", screen);
        Assert.Contains("Social: progress buyNewCharacter 100", Log);

        Run("press PreviewManager.UseCurrent");
        Assert.Equal("lizard", PlayerPrefs.GetString("Monster"));
        Assert.Equal("lizard(Clone)", Hero.GetComponentInChildren<MonsterMesh>().name);

        Run("press PreviewManager.MoveLeft", "press PreviewManager.MoveLeft");
        Assert.Contains("Name: DRAGON", screen = Show());
        // The Buy button is present but disabled for the dragon.
        Assert.Contains("button Buy (disabled)", screen);

        Restart();
        // The selected monster, the coins and the unlocks all survive a restart.
        Assert.Equal("lizard(Clone)", Hero.GetComponentInChildren<MonsterMesh>().name);
        Run("press Interface.ShowMenuButtons");
        Assert.Contains("image ShopBadge", Show());
        Run("press Interface.OpenShop");
        screen = Show();
        Assert.Contains("Name: LIZARD", screen);
        Assert.Contains("Coins: 900", screen);
        Assert.Contains("Unlocked: 2/6", screen);
    }

    [Fact]
    public void TheSpecialEffectIsOnlyForItsMonsters() {
        GameObject effect = GameCamera.instance.transform.GetChild(0).gameObject;
        Assert.False(effect.activeSelf);
        // Using the monster one MoveLeft from the start turns the effect on, and using the one two
        // steps away turns it off again.
        Run("press Interface.OpenShop", "press PreviewManager.MoveLeft", "press PreviewManager.UseCurrent");
        Assert.True(effect.activeSelf);
        Run("press PreviewManager.MoveLeft", "press PreviewManager.UseCurrent");
        Assert.False(effect.activeSelf);
    }

    [Fact]
    public void TheLeprechaunIsSoldInTheStoreOnly() {
        Run("press Interface.OpenShop", "press PreviewManager.MoveLeft", "press PreviewManager.MoveLeft", "press PreviewManager.MoveLeft");
        string screen = Show();
        Assert.Contains("Name: LEPRECHAUN", screen);
        Assert.Contains("StoreOnly: ONLY IN THE STORE", screen);
        Assert.Contains("effect CoinRain", screen);
        Assert.Contains("button BuyInStore", screen);
        // The newline keeps "BuyInStore" from matching, so the plain coin Buy button must be
        // absent.
        Assert.DoesNotContain("button Buy\n", screen);

        Run("press PreviewManager.BuyInAppPurchase");
        Assert.Contains("message \"INFO\": The purchase has failed", Log);
        Assert.DoesNotContain("[Spinner]", Show());
        Assert.DoesNotContain("leprechaun", PlayerPrefs.GetString("Unlocked"));

        // Completing store item "002" unlocks the leprechaun and refreshes the open preview.
        Unibiller.CompletePurchaseForTest("002");
        Assert.Contains("Unlocked: 2/6", screen = Show());
        Assert.Contains("button Play", screen);
        Assert.Contains("leprechaun", PlayerPrefs.GetString("Unlocked"));
    }

    [Fact]
    public void NothingLeftToBuyForCoins() {
        // Every coin-priced monster is unlocked. Only the store-only leprechaun is missing, so
        // nothing is left to buy with coins and no shop badge is shown.
        PlayerPrefs.SetString("Unlocked", "brute,lizard,robot,yeti,dragon");
        Restart();
        GameOver(0);
        string screen = Show();
        Assert.Contains("CoinsToNextMonster: 0", screen);
        Assert.DoesNotContain("ShopBadge", screen);
    }
}
