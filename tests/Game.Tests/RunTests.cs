/*
 * Play-mode tests drive a run through scripted input commands ("wait", "tap", "swipe", "press",
 * "frames", "focus") and then check the hero, the HUD, the camera and the logged output. Each test
 * starts from the menu, reaches a run with StartRun or GameOver, and reads the rendered screen
 * through Show and the log through Log or Count. Assertions are often made between steps because
 * later input depends on the state left by earlier steps, such as a pause that is still in effect.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : GameTest {

    [Fact]
    public void TapsPunchAndClimb() {
        StartRun();
        // One second of drain first, so that health is lower and the increase from punching can be
        // seen.
        Run("wait 1");
        float health = Hero.m_Health;
        Punch(2);
        string screen = Show();
        Assert.Contains("Floors: 2", screen);
        Assert.Contains("Coins: 2", screen);
        // Punching restores life, so health after two punches must be above the value read before
        // them.
        Assert.True(Hero.m_Health > health);
        Assert.Equal(2, Count("Sound: Monster"));
        Assert.True(GameCamera.instance.GetComponent<ShakeBehaviour>().shake > 0);

        // A tap at this point must leave the hero on floor 2.
        Run("tap 660 1220");
        Assert.Equal(2, Hero.currentFloor);
    }

    [Fact]
    public void PunchesClimbWithoutSoundWhenNothingIsHit() {
        StartRun();
        // Disabling the object that carries the first SphereCollider found leaves the punch with
        // nothing to hit, so the hero still climbs but no monster sound plays.
        UnityEngine.Object.FindObjectOfType<SphereCollider>().gameObject.SetActive(false);
        Punch(1);
        Assert.Equal(1, Hero.currentFloor);
        Assert.Equal(0, Count("Sound: Monster"));
    }

    [Fact]
    public void TapsDoNothingOnTheMenuOrWhenPaused() {
        // This punch happens on the menu, before any run has started, and must not count.
        Punch(1);
        StartRun();
        Run("press Interface.Pause");
        Punch(1);
        Assert.Equal(0, Hero.currentFloor);
    }

    [Fact]
    public void SwipesChangeSide() {
        StartRun();
        Run("swipe 100 600 600 600");
        Assert.Equal(1.5f, Hero.transform.position.x);
        Run("swipe 600 600 100 600");
        Assert.Equal(-1.5f, Hero.transform.position.x);
        // Vertical swipes in either direction leave the hero on its side.
        Run("swipe 300 300 300 900", "swipe 300 900 300 300");
        Assert.Equal(-1.5f, Hero.transform.position.x);
        // Diagonals with equal components act as horizontal swipes: here dx is +400, so the hero
        // moves right, and on the next line dx is -400, so it moves left.
        Run("swipe 100 100 500 500");
        Assert.Equal(1.5f, Hero.transform.position.x);
        Run("swipe 500 100 100 500");
        Assert.Equal(-1.5f, Hero.transform.position.x);

        // While paused, a rightward swipe is ignored and x stays at -1.5.
        Run("press Interface.Pause", "swipe 100 600 600 600");
        Assert.Equal(-1.5f, Hero.transform.position.x);
    }

    [Fact]
    public void LifeRunsDownWarnsAndKills() {
        StartRun();
        Run("wait 3");
        // After 3 seconds the slider may lag, but it must lie between the current health and 99.
        Assert.InRange(Ui.m_HudLifeSlider.value, Hero.m_Health, 99);
        Run("wait 4.5");
        Assert.True(Hero.m_Health < 30);
        Sprite heart = Ui.m_HudHealthIcon.sprite;
        Run("wait 0.5");
        // Below 30 health the icon alternates between sprites, so it must differ half a second
        // later.
        Assert.NotEqual(heart, Ui.m_HudHealthIcon.sprite);
        // The background follows the blink: if the icon had been the heart, it now shows the other
        // sprite and the background uses the warning colour, otherwise the normal colour.
        Assert.Equal(heart == Ui.m_HudHeartIconSprite ? Ui.m_HudBackgroundColorWarning : Ui.m_HudBackgroundColor, Ui.m_HudBackground.color);
        Punch(6);
        // Six punches lift health back into 40–50, which is out of the warning range, so the heart
        // and the normal background return.
        Assert.InRange(Hero.m_Health, 40, 50);
        Assert.Equal(Ui.m_HudHeartIconSprite, Ui.m_HudHealthIcon.sprite);
        Assert.Equal(Ui.m_HudBackgroundColor, Ui.m_HudBackground.color);
        Run("wait 5");
        Assert.True(Hero.m_Dead);
        Assert.Equal(Ui.m_HudHeartIconSprite, Ui.m_HudHealthIcon.sprite);
    }

    [Fact]
    public void GameOverShowsTheRunAfterTheDelay() {
        PlayerPrefs.SetInt("NGames", 3);
        PlayerPrefs.SetInt("Coins", 95);
        StartRun();
        Punch(6);
        // The loop steps one frame at a time so that the checks below begin on the frame of death.
        while (!Hero.m_Dead) {
            Run("frames 1");
        }
        Assert.DoesNotContain("HudBackground", Show());
        Assert.DoesNotContain("[GameOver]", Show());

        // The results appear between 0.9 and 1.1 seconds after death: absent after 0.9 seconds,
        // present after a further 0.2.
        Run("wait 0.9");
        Assert.DoesNotContain("[GameOver]", Show());
        Run("wait 0.2");
        string screen = Show();
        Assert.Contains("Floors: 6\n", screen);
        Assert.Contains("BestFloors: 6", screen);
        Assert.Contains("Coins: 6", screen);
        // 95 stored coins plus 6 from the run gives 101, enough for the next monster, so the count
        // to it is 0.
        Assert.Contains("CoinsToNextMonster: 0", screen);
        Assert.Contains("effect Confetti", screen);
        Assert.Contains("image ShopBadge", screen);
        Assert.Contains("button RemoveAds", screen);
        Assert.Contains("button Sound", screen);
        Run("press Interface.GoToGameOver");
        Assert.Equal(101, PlayerPrefs.GetInt("Coins"));
        Assert.Contains("interstitial at Game Over shown", Log);
        Assert.Contains("AdMob: load banner", Log);
    }

    [Fact]
    public void GameOverWithoutANewBestOrAds() {
        PlayerPrefs.SetInt("MaxScore", 10);
        PlayerPrefs.SetInt("m_AdsRemoved", 1);
        // With 3 coins earned, 100 − 3 = 97 remain to the next monster, which matches the lizard's
        // Price: 100 in the shop tests.
        GameOver(3);
        string screen = Show();
        Assert.Contains("BestFloors: 10", screen);
        Assert.Contains("CoinsToNextMonster: 97", screen);
        Assert.DoesNotContain("Confetti", screen);
        Assert.DoesNotContain("ShopBadge", screen);
        Assert.DoesNotContain("RemoveAds", screen);
        Assert.DoesNotContain("Game Over", Log);
        Assert.DoesNotContain("AdMob", Log);
    }

    [Fact]
    public void PauseStopsTimeAndSound() {
        StartRun();
        Run("press Interface.Pause", "frames 1");
        Assert.Contains("PauseMenu", Show());
        Assert.Equal(0, Time.timeScale);
        // Pausing also mutes audio, and the health check below shows that no drain happens while
        // time is stopped.
        Assert.Equal(0, AudioListener.volume);
        float health = Hero.m_Health;
        Run("wait 1");
        Assert.Equal(health, Hero.m_Health);

        Run("press Interface.Pause", "frames 2");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, AudioListener.volume);

        // The sound is muted in-game and then focus is lost, which pauses the game by itself.
        Run("press Interface.IngameSoundBtnClicked", "focus false", "frames 1");
        Assert.Equal(0, Time.timeScale);
        Run("press Interface.Pause", "frames 2");
        Assert.Equal(1, Time.timeScale);
        // Unpausing restores time but not volume, because the in-game mute is still on.
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void TutorialHintsFollowTheFloors() {
        StartRun();
        Image[] swipes = Ui.m_TutorialSwipes;
        // No swipe hint is shown up to floor 11. The hints that follow are checked at floors 12,
        // 15, 21, 27, 30, 40 and 41 because each punch climbs one floor.
        Punch(11);
        Assert.False(swipes[0].enabled || swipes[1].enabled);
        Punch(1);
        Assert.True(swipes[1].enabled);
        Assert.Equal("SwipeRightHint 1", swipes[1].sprite.name);
        Run("wait 0.5");
        // The hint sprite moves to its second frame after half a second.
        Assert.Equal("SwipeRightHint 2", swipes[1].sprite.name);
        Punch(3);
        Assert.True(swipes[0].enabled);
        Assert.False(swipes[1].enabled);
        Assert.Equal("SwipeLeftHint 1", swipes[0].sprite.name);
        Punch(6);
        Assert.True(swipes[1].enabled);
        Punch(6);
        Assert.False(swipes[0].enabled || swipes[1].enabled);
        Punch(3);
        Assert.True(Ui.m_TutorialTap.enabled && Ui.m_TutorialTapText.enabled);
        Punch(10);
        Assert.False(Ui.m_TutorialTap.enabled);
        // At floor 40 the tap hint is hidden but the tutorial is still running, and it ends one
        // floor and one frame later.
        Assert.True(Ui.performingTutorial);
        Punch(1);
        Run("frames 1");
        Assert.False(Ui.performingTutorial);
    }

    [Fact]
    public void SkyCameraAndRotator() {
        StartRun();
        Color start = GameCamera.instance.m_Camera.backgroundColor;
        Vector3 rest = GameCamera.instance.transform.localPosition;
        Punch(1);
        Assert.NotEqual(rest, GameCamera.instance.transform.localPosition);
        Run("wait 0.5");
        // The punch kick on the camera settles back to its exact rest position within half a
        // second.
        Assert.Equal(rest, GameCamera.instance.transform.localPosition);
        Punch(30);
        Run("wait 1");
        Color later = GameCamera.instance.m_Camera.backgroundColor;
        Assert.True(later.b < start.b);
        // After more than 30 floors the sky turns less blue, and the fog colour is kept equal to
        // the background.
        Assert.Equal(later, RenderSettings.fogColor);

        Transform sign = UnityEngine.Object.FindObjectOfType<Rotator>().transform;
        Quaternion before = sign.rotation;
        Run("wait 1");
        // 2·acos(|w|) of the relative quaternion gives the rotation angle in radians, converted
        // here to degrees. Math.Min guards acos against |w| rounding above 1. An angle of 44–46
        // after one second means about 45 degrees per second.
        double turned = 2 * Math.Acos(Math.Min(1, Math.Abs((Quaternion.Inverse(before) * sign.rotation).w))) * 180 / Math.PI;
        Assert.InRange(turned, 44, 46);
    }
}
