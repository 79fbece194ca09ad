/*
 * Drives the menu, tutorial, daily reward, back key, settings and dev buttons through the host's
 * typed commands, then checks the text screen, the console log and the saved prefs. Several tests
 * write prefs and then call Restart. Restart goes through Player.Quit, which saves the prefs to
 * the test's own file before the host starts again on it, so the new start reads them as a later
 * session would.
 */
using System;

using UnityEngine;
using Xunit;

public class MenuTests : GameTest {

    [Fact]
    public void FirstStartShowsTheMenuAndStartsTheDailyClock() {
        string screen = Show();
        Assert.Contains("[MainMenu]", screen);
        Assert.Contains("button GimmeDaMoney", screen);
        Assert.DoesNotContain("button Leaderboards", screen);
        // A first start has no saved daily clock, so the notifications show and sysString gets
        // written.
        Assert.True(Ui.m_notifications.activeSelf);
        Assert.True(PlayerPrefs.HasKey("sysString"));
        Assert.Contains("cached interstitial at Main Menu", Log);

        Run("press Interface.ShowMenuButtons");
        screen = Show();
        Assert.Contains("button Leaderboards", screen);
        Assert.Contains("button RemoveAds", screen);
        Assert.Contains("button Sound [sound on]", screen);
        Assert.DoesNotContain("DailyRewardBadge", screen);
        Assert.Contains("interstitial at Main Menu shown", Log);
    }

    [Fact]
    public void LaterStartsFollowTheSavedState() {
        PlayerPrefs.SetInt("m_AdsRemoved", 1);
        // The clock is stored as DateTime.ToBinary text. Twenty-five hours back is past one day,
        // so the reward badge shows and the notifications stay off.
        PlayerPrefs.SetString("sysString", DateTime.Now.AddHours(-25).ToBinary().ToString());
        Restart();
        Assert.False(Ui.m_notifications.activeSelf);

        Run("press Interface.ShowMenuButtons");
        string screen = Show();
        Assert.DoesNotContain("RemoveAds", screen);
        Assert.Contains("DailyRewardBadge", screen);
        Assert.DoesNotContain("interstitial at Main Menu shown", Log);
    }

    [Fact]
    public void InterstitialsNeedApiLevel16() {
        // This version string reports API level 15, one below the required 16, so the cached
        // interstitial must not be shown.
        SystemInfo.operatingSystem = "Android OS 4.0.4 / API-15 (IMM76D)";
        Run("press Interface.ShowMenuButtons");
        Assert.DoesNotContain("interstitial at Main Menu shown", Log);
    }

    [Fact]
    public void PlayStartsTheRunWithTheTutorialTheFirstTime() {
        Run("press Interface.Play");
        string screen = Show();
        Assert.DoesNotContain("[MainMenu]", screen);
        Assert.Contains("Floors: 0", screen);
        Assert.Contains("Coins: 0", screen);
        Assert.Contains("slider Life 100.0/100", screen);

        Run("wait 0.6");
        Assert.Contains("Help: TAP TO PUNCH", Show());
        float health = Hero.m_Health;
        // While the tutorial screen is up the hero's health holds. After DoneTutorial it falls and
        // DidTutorial is saved as 1.
        Run("wait 1");
        Assert.Equal(health, Hero.m_Health);

        Run("press Interface.DoneTutorial", "wait 1");
        Assert.True(Hero.m_Health < health);
        Assert.Equal(1, PlayerPrefs.GetInt("DidTutorial"));
        Assert.DoesNotContain("Help:", Show());
    }

    [Fact]
    public void TheTutorialScreenShowsOnlyUntilItIsDone() {
        PlayerPrefs.SetInt("DidTutorial", 1);
        Restart();
        Run("press Interface.Play", "wait 1");
        Assert.DoesNotContain("Help:", Show());
    }

    [Fact]
    public void PlayAfterGameOverReloadsStraightIntoTheRun() {
        GameOver(0);
        Assert.DoesNotContain("interstitial at Game Over shown", Log);
        Assert.Contains("AdMob: load banner", Log);
        Interface before = Ui;
        // Player.Frame carries out a requested level only at the end of a frame. The two frames
        // let the reloaded level's new Interface appear, which NotSame checks.
        Run("press Interface.Play", "frames 2");
        Assert.NotSame(before, Ui);
        Assert.False(Loader.manualStart);
        string screen = Show();
        Assert.DoesNotContain("[MainMenu]", screen);
        Assert.Contains("[InGame]", screen);
        Run("wait 1");
        Assert.True(Hero.m_Health < 100);
    }

    [Fact]
    public void DailyRewardGivesTheDaysCoinsThenPlays() {
        PlayerPrefs.SetString("sysString", DateTime.Now.AddDays(-2).ToBinary().ToString());
        Restart();
        Run("press Interface.Play");
        Assert.Contains("[DailyReward]", Show());
        Run("wait 1.1");
        // With no DRDayIndex saved, the first day pays 25 coins, and closing the screen moves the
        // index to 1.
        Assert.Equal(25, PlayerPrefs.GetInt("Coins"));
        string screen = Show();
        Assert.Contains("Coins: 25", screen);
        Assert.Contains("effect Day1Effect", screen);

        Run("press SMMGift.PlayBtnClicked");
        Assert.Equal(1, PlayerPrefs.GetInt("DRDayIndex"));
        screen = Show();
        Assert.DoesNotContain("[DailyReward]", screen);
        Assert.Contains("[InGame]", screen);
    }

    [Fact]
    public void DailyRewardDaysCycleThroughFive() {
        PlayerPrefs.SetInt("DRDayIndex", 4);
        PlayerPrefs.SetInt("Coins", 10);
        // Index 4 is the fifth day. Coins go from 10 to 210, so that day pays 200 and the index
        // wraps back to 0. One second past a day is enough.
        PlayerPrefs.SetString("sysString", DateTime.Now.AddDays(-1).AddSeconds(-1).ToBinary().ToString());
        Restart();
        Run("press Interface.Play", "wait 1.1", "press SMMGift.PlayBtnClicked");
        Assert.Equal(210, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(0, PlayerPrefs.GetInt("DRDayIndex"));
    }

    [Fact]
    public void BackKeyAsksBeforeQuitting() {
        // The first Escape only closes the shop. The next one opens the exit dialog, and a third
        // one while the dialog is open adds no second dialog.
        Run("press Interface.OpenShop", "key Escape");
        Assert.DoesNotContain("[Shop]", Show());

        Run("key Escape");
        Assert.Contains("\"EXIT\": Are you sure?", Log);
        Run("key Escape");
        Assert.Equal(1, Count("Are you sure?"));
        // Run gives the host's result for the last command: true after answering no, false once
        // yes is given.
        Assert.True(Run("answer no"));
        Assert.False(Run("key Escape", "answer yes"));
    }

    [Fact]
    public void BackKeyEndsTheTutorialAndPausesTheRun() {
        Run("press Interface.Play", "wait 0.6", "key Escape");
        Assert.Equal(1, PlayerPrefs.GetInt("DidTutorial"));
        Run("key Escape", "frames 1");
        // A timeScale of 0 makes Player.Frame give a deltaTime of 0, so the run stands still until
        // a further Escape sets it back to 1.
        Assert.Equal(0, Time.timeScale);
        Run("key Escape", "frames 1");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SettingsPanelAndSound() {
        Run("press Interface.SettingsButtonPressed");
        Assert.True(Ui.m_MainSettingsAnimator.GetBool("Open"));
        Run("press Interface.SettingsButtonPressed");
        Assert.False(Ui.m_MainSettingsAnimator.GetBool("Open"));

        // Sound off sets the listener volume to 0, and the setting outlives a restart.
        Run("press Interface.SoundBtnClicked");
        Assert.Equal(0, AudioListener.volume);
        Assert.Contains("button Sound [sound off]", Show());
        Restart();
        Run("press Interface.ShowMenuButtons");
        Assert.Contains("button Sound [sound off]", Show());
        Assert.Equal(0, AudioListener.volume);

        Run("press Interface.MoreGamesBtnCliked");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/developer", Log);
    }

    [Fact]
    public void DevButtons() {
        Run("press Interface.GimmeDaMoney");
        Assert.Equal(1000, PlayerPrefs.GetInt("Coins"));

        // After DeleteData clears the prefs, the notifications show as on a first start, and
        // outside a debug build GimmeDaMoney is hidden.
        Debug.isDebugBuild = false;
        Run("press Interface.DeleteData", "frames 2");
        Assert.False(PlayerPrefs.HasKey("Coins"));
        Assert.True(Ui.m_notifications.activeSelf);
        Assert.DoesNotContain("GimmeDaMoney", Show());

        Run("press Interface.Play", "press Interface.GoToGameOver", "wait 1.1");
        Assert.True(Hero.m_Dead);
        Assert.Contains("[GameOver]", Show());
    }
}
