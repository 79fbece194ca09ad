/*
 * Drives settings screen buttons: the sign-in button appears at the end screen or whenever
 * SocialManager reports no sign-in, the achievement button can be switched on, and the sound
 * button swaps between sound-on and sound-off sprites.
 */
using UnityEngine;
using UnityEngine.UI;


public class SettingsUI : MonoBehaviour
{
	[SerializeField]
	internal Button m_GooglePayBtn;

	[SerializeField]
	internal Button m_GoogleAchievementBtn;

	[SerializeField]
	internal Button m_soundBtn;
	internal Image m_soundImg;
	[SerializeField]
	internal Sprite m_soundNormalSprite;
	[SerializeField]
	internal Sprite m_soundPressedSprite;
	[SerializeField]
	internal Sprite m_noSoundNormalSprite;
	[SerializeField]
	internal Sprite m_noSoundPressedSprite;



	//----------------------
	public void CheckGooglePlayButton(Interface.State gameState=Interface.State.Main)
	{
		// At the end screen the button is always shown; in other states with no SocialManager it
		// is left unchanged.
		if(gameState==Interface.State.End) {
			SetGooglePlayButtonActive(true, Interface.State.End);
		}else
		if (SocialManager.s_Instance)
		{
			SetGooglePlayButtonActive(!SocialManager.s_Instance.IsAuthenticated);
		}

	}

    public void ActiveAchievementButton() {
        m_GoogleAchievementBtn.gameObject.SetActive(true);
    }

	public void SetGooglePlayButtonActive(bool active, Interface.State gameState=Interface.State.Main)
	{
		if (gameState == Interface.State.End) {
			m_GooglePayBtn.gameObject.SetActive (true);
		} else {
			m_GooglePayBtn.gameObject.SetActive (active);
		}
	}


	public void ChangeSoundSpriteButton(bool soundActive)
	{
		if (m_soundImg == null) {
			// The Image is looked up on first use and cached.
			m_soundImg = m_soundBtn.gameObject.GetComponent<Image> ();
		}

		// SpriteState is a struct, so the edited copy must be assigned back for the pressed sprite
		// to change.
		SpriteState state = m_soundBtn.spriteState; 

		if (soundActive) {
			m_soundImg.sprite = m_soundNormalSprite;
			state.pressedSprite = m_soundPressedSprite;
		} else {
			m_soundImg.sprite = m_noSoundNormalSprite;
			state.pressedSprite = m_noSoundPressedSprite;
		}
		m_soundBtn.spriteState = state;
	}


}
