using System;

using UnityEngine;

/// <summary>
/// Google Play sign-in, leaderboards and achievements over UnityEngine.Social.
/// </summary>
public class SocialManager : MonoBehaviour {

    internal static SocialManager s_Instance;

    void Awake() {
        s_Instance = this;
    }

    public bool IsAuthenticated {
        get { return Social.localUser.authenticated; }
    }

    /// <summary>
    /// Signs in, then calls back on success, or also on failure when callbackOnFailure is set.
    /// </summary>
    public void Authenticate(Action callback, bool callbackOnFailure) {
        Social.localUser.Authenticate(success => {
            if (callback != null && (success || callbackOnFailure)) {
                callback();
            }
        });
    }

    public void ShowLeaderboardUI() {
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievementsUI() {
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// Unlocks the achievement, or only reveals it when unlock is false.
    /// </summary>
    public void ReportProgress(string achievement, bool unlock, Action<bool> callback) {
        Social.ReportProgress(achievement, unlock ? 100.0 : 0.0, callback);
    }
}
