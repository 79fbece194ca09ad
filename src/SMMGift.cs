/*
 * Daily reward screen. On enable it shows the saved coin balance and loads the saved day index,
 * and about one second later Update lights that day's effect, shows the play button and adds that
 * day's reward to the saved coins. PlayBtnClicked hides the effect, advances the day and leaves
 * the screen.
 */
using UnityEngine;
using UnityEngine.UI;


public class SMMGift : MonoBehaviour
{
	public Text lblCoins;
	public Button btnPlay;
	public int currentCoins;
	public int rewardAmount;
	public int currentDayIndex;
	public ParticleSystem[] dailyRewardEffect;
	public int[] dayRewards;

	private float tElapsed = 0.0f;
	private bool launched = false;
	private GameObject notificationManager;

	void OnEnable()
	{		
		RefreshScreenData();

		if(PlayerPrefs.HasKey("DRDayIndex"))
		{
			currentDayIndex = PlayerPrefs.GetInt("DRDayIndex");
		}
		else
		{			
			currentDayIndex = 0;
		}
	}

	void Update()
	{
		tElapsed += Time.deltaTime;

		// launched makes the reward fire once; only PlayBtnClicked resets it, together with
		// tElapsed.
		if(tElapsed>1 && dailyRewardEffect[currentDayIndex]!=null && !launched)
		{
			launched = true;
			dailyRewardEffect[currentDayIndex].gameObject.SetActive(true);
			btnPlay.gameObject.SetActive(true);
			RecolectReward(dayRewards[currentDayIndex]);
		}		 
	}

	public void RefreshScreenData()
	{
		currentCoins = PlayerPrefs.GetInt("Coins", 0);
		lblCoins.text = currentCoins.ToString();
	}

	public void RecolectReward(int amount)
	{
        Interface.s_Instance.m_notifications.SetActive(true);	
		currentCoins += amount;
		PlayerPrefs.SetInt("Coins", currentCoins); 
		PlayerPrefs.Save(); 
		RefreshScreenData();		
	}

	public void PlayBtnClicked()
	{		
		dailyRewardEffect[currentDayIndex].gameObject.SetActive(false);

		// Days cycle 0 to 4, e.g. day 4 goes back to 0, so both arrays need at least five entries.
		currentDayIndex = (currentDayIndex+1)%5;
		launched = false;
		tElapsed = 0.0f;
		PlayerPrefs.SetInt("DRDayIndex", currentDayIndex);
		PlayerPrefs.Save();

		 Interface.s_Instance.ExitDailyReward();
	}

}
