using UnityEngine;

/// <summary>
/// The player's sound setting, saved as "SoundMuted". The listener is silent while muted or
/// paused.
/// </summary>
public class GameAudio : Singleton<GameAudio> {

    internal bool soundMuted;

    void Awake() {
        soundMuted = PlayerPrefs.GetInt("SoundMuted", 0) == 1;
        CheckSound();
    }

    public void MuteUnMuteSound() {
        soundMuted = !soundMuted;
        PlayerPrefs.SetInt("SoundMuted", soundMuted ? 1 : 0);
        PlayerPrefs.Save();
        CheckSound();
    }

    public void CheckSound() {
        bool paused = Settings.s_Instance && Settings.s_Instance.m_Paused;
        AudioListener.volume = (soundMuted || paused) ? 0.0f : 1.0f;
    }
}
