/*
 * One row of the arena ranking list: SetAthleticsInfo fills the labels, as many hero icons as the
 * sprite array holds and a VIP effect from a RankingItemData, then starts a once-per-second timer.
 * On each tick the timer reads the parent ArenaUI's countdown state and shows either the remaining
 * time or a plain state text. OnDestroy cancels the timer.
 */
using UnityEngine;
using System;

public class ArenaAthleticsCell : MonoBehaviour
{
	public GameObject obj_Challenge;
	public GameObject obj_Countdown;
	public UIButton button_Challenge;
	public UILabel lable_Name;
	public UILabel lable_Level;
	public UILabel label_Ranking;
	public UILabel lable_RewardState;
	public UILabel label_SilvercoinReWard;
	public UILabel label_Reputation;
	public UILabel lable_legion;
	public UILabel lable_ChallengeCountdown;
	public PlayFrameAnimation vipEffect;
	public UILabel label_LuckRank;
	
	public UISprite[]	sprite_BattleTeam	= new UISprite[3];
	public UISprite[]	sprite_HeadBack		= new UISprite[3];
	
	private	ArenaUI	arenaUI;
	private	ArenaModule	arenaModule;
	
	private	RankingItemData	curRankingData;
	
	private	long countdownTime;
	private	bool isRewardIssue;

	void Awake()
	{
		arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();
	}
	
	void StartCountdown()
	{
		// Repeats SetCountdown every second with no initial delay until OnDestroy cancels it.
		InvokeRepeating("SetCountdown", 0f, 1f);
	}
	
	void SetCountdown()
	{
		if(arenaUI.CountdownState == EnumRankingCountdownState.InCountDown)
		{
			// Remaining time is the parent's CountdownTime plus CumulativeTime, clamped at zero so
			// a negative sum shows as 0.
			countdownTime = arenaUI.CountdownTime + arenaUI.CumulativeTime;
			
			if(countdownTime <= 0)
			{
				countdownTime = 0;
			}
			
			lable_ChallengeCountdown.gameObject.SetActive(true);
			lable_RewardState.text = LanguageManager.Instance.GetText(100077);
			
			lable_ChallengeCountdown.text = GameTimeManager.Instance.getTimeClockText(countdownTime);
		}
		else
		{
			lable_RewardState.text = LanguageManager.Instance.GetText(100078);
			
			lable_ChallengeCountdown.gameObject.SetActive(false);
		}
	}
	
	void OnDestroy()
	{
		CancelInvoke();
	}
	
	public void SetAthleticsInfo(ArenaUI parentUI, HeroItemData heroSelfItemData, RankingItemData rankingData, bool isLuckRank)
	{
		arenaUI = parentUI;
		
		curRankingData = rankingData;
		
		lable_Name.text = curRankingData.Name;
		lable_Level.text = "" + curRankingData.Level;
		label_Ranking.text = "" + curRankingData.Ranking;
		label_SilvercoinReWard.text = "" + rankingData.SilverReward;
		label_Reputation.text = "" + rankingData.Reputation; 
		lable_legion.text = "" + rankingData.Legion;
		
		Utilities.SetObjIsActive(label_LuckRank.gameObject, isLuckRank);
		
		// Every slot is hidden first so slots left over from an earlier, longer hero list do not
		// stay visible; sprite_HeadBack is indexed by the same i, so it must be at least as long
		// as sprite_BattleTeam.
		for(int i = 0;i < sprite_BattleTeam.Length;++i)
		{
			sprite_BattleTeam[i].gameObject.SetActive(false);
			sprite_HeadBack[i].gameObject.SetActive(false);
		}
		
		BasePrototype mHeroPrototype = null;
		for(int i = 0;i < curRankingData.HeroList.Count;++i)
		{	        
			mHeroPrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(curRankingData.HeroList[i]);
			// Heroes past the last slot or without a prototype are skipped, leaving their slot
			// hidden.
			if(i < sprite_BattleTeam.Length && mHeroPrototype != null)
			{
				sprite_BattleTeam[i].gameObject.SetActive(true);
				sprite_HeadBack[i].gameObject.SetActive(true);
				
				AtlasManager.SetSpriteName(sprite_BattleTeam[i], mHeroPrototype.Icon);
				AtlasManager.SetSpriteName(sprite_HeadBack[i], mHeroPrototype.BackIcon1);
			}
		}

        if (rankingData.VipLevel >= 5)
            vipEffect.gameObject.SetActive(true);
        else
            vipEffect.gameObject.SetActive(false);
		
        // When this row's ranking equals the module's own ranking, the countdown object is shown
        // instead of the challenge object.
        bool canChallenge = curRankingData.Ranking == arenaModule.ranking;
		
        obj_Challenge.gameObject.SetActive(!canChallenge);
        obj_Countdown.gameObject.SetActive(canChallenge);
        StartCountdown();
	}
}

/// <summary>
/// Serializable so Unity can show and store these label references in the inspector.
/// </summary>
[Serializable]
public class RankingCellInfo
{
	public UILabel lable_Ranking;
	public UILabel lable_Name;
	public UILabel lable_Reward;
}
