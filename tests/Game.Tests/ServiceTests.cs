/*
 * Tests for purchases, restore, rewarded video, sharing, rating and leaderboards, each driven from
 * the menu or game-over screen through pressed interface handlers. The tests use purchase ids as
 * seen: completing "001" removes ads and completing "002" unlocks the leprechaun.
 * Unibiller.CompletePurchaseForTest and Advertisement.resultForTest let a test decide how the
 * store or the ad ends.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ServiceTests : GameTest {

    [Fact]
    public void RemoveAdsFailsUnpaidUntilAPurchaseCompletes() {
        Run("press Interface.ShowMenuButtons", "press Interface.RemoveAdsBtnClicked");
        Assert.Contains("message \"INFO\": The purchase has failed", Log);
        // A failed purchase must leave no spinner and must not block input, so the button can be
        // pressed again, which the count of 2 confirms.
        Assert.DoesNotContain("[Spinner]", Show());
        Assert.True(Ui.m_Level0.blocksRaycasts);
        Run("press Interface.RemoveAdsBtnClicked");
        Assert.Equal(2, Count("Begin buying item=001"));

        GameOver(1);
        // The purchase completes after game over. Ads are then removed at once: the flag is
        // stored, the button disappears and the banner is destroyed.
        Unibiller.CompletePurchaseForTest("001");
        Assert.Equal(1, PlayerPrefs.GetInt("m_AdsRemoved"));
        Assert.DoesNotContain("RemoveAds", Show());
        Assert.Contains("AdMob: destroy banner", Log);
    }

    [Fact]
    public void RestoreReappliesOnlyWhatIsOwned() {
        Run("press Interface.RestorePurchaseBtnClicked");
        Assert.Contains("Transaction restored=True", Log);
        // A restore that succeeds with nothing owned must not set any entitlement.
        Assert.False(PlayerPrefs.HasKey("m_AdsRemoved"));
        Assert.DoesNotContain("leprechaun", PlayerPrefs.GetString("Unlocked"));

        Unibiller.CompletePurchaseForTest("002");
        Run("press Interface.RestorePurchaseBtnClicked");
        Assert.Contains("leprechaun", PlayerPrefs.GetString("Unlocked"));
        // Restore updates both the stored unlock list and the in-memory catalogue.
        Assert.Contains("leprechaun", CatalogManager.instance.unlocked);
    }

    [Fact]
    public void VideoRewardDoublesTheRunsCoinsOnce() {
        GameOver(3);
        Run("press Interface.ViewVideoRewards");
        // The 3 coins from the run are doubled to 6.
        Assert.Equal(6, PlayerPrefs.GetInt("Coins"));
        string screen = Show();
        Assert.Contains("Coins: 6", screen);
        Assert.Contains("effect VideoRewardEffect", screen);
        // The newline stops "VideoRewardEffect" from matching, so this checks only that the
        // VideoReward button line is gone.
        Assert.DoesNotContain("VideoReward\n", screen);

        Run("press Interface.ViewVideoRewards");
        // A second video is refused and the coins stay at 6.
        Assert.Contains("No video is available", Log);
        Assert.Equal(6, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void AVideoNotWatchedToTheEndGivesNothing() {
        GameOver(3);
        Advertisement.resultForTest = ShowResult.Skipped;
        Run("press Interface.ViewVideoRewards");
        Advertisement.resultForTest = ShowResult.Failed;
        Run("press Interface.ViewVideoRewards");
        Assert.Contains("You skipped the video", Log);
        Assert.Contains("\"Video reward\": FAILED", Log);
        // Neither a skipped nor a failed video changes the 3 coins from the run.
        Assert.Equal(3, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void ShareSendsTheScreenshotAndFloors() {
        GameOver(4);
        // A frame is run so that the screenshot can be captured before the compose entry is
        // logged.
        Run("press Interface.ShareScreenResult", "frames 1");
        Assert.Contains("Native: Twitter compose \"I punched my way up 4 floors! Can you beat me? http://m.onelink.me/YOUR_LINK_ID\" image 720x1280", Log);
    }

    [Fact]
    public void RateTheApp() {
        Run("press Interface.RateMyApp");
        Assert.Contains("Analytics: RateMyApp from=MainMenu", Log);
        Assert.Contains("rate-us \"Rate the game\": Enjoying the climb?", Log);
        Run("answer rated");
        Assert.Contains("GA: event BTN_CLICK/RateMyApp/RATED/0", Log);
    }

    [Fact]
    public void GooglePlaySignsInThenShows() {
        Run("press Interface.ShowMenuButtons");
        Assert.Contains("button GooglePlay", Show());
        Run("press Interface.OpenLeaderboards");
        Assert.Contains("Social: signed in", Log);
        Assert.Contains("Social: leaderboard UI", Log);
        Run("wait 1.1");
        // 1.1 seconds after opening the leaderboard, the menu buttons, including the one checked
        // here, are no longer on screen.
        Assert.DoesNotContain("GooglePlay", Show());
        Run("press Interface.AchievementsBtnClicked");
        Assert.Contains("Social: achievements UI", Log);

        GameOver(1);
        Assert.Contains("button GooglePlay", Show());
    }
}
