/*
 * Result panel for a lost fight that came from either the treasure snatch screen or the arena; the
 * origin is read from the first UI parameter into backType. OnLoadData reads the opponent name and
 * the silver and experience rewards from SnatchModule or ArenaModule to match that origin. The
 * buttons send the player to growth screens, a team setup for a rematch, a replay scene, or back
 * to the origin. When ChangeSceneId is 3 they open a UI in place; otherwise they change to the
 * main city scene with that UI as the target. A lose particle effect starts in OnLoad and is
 * deleted by its id in OnDoDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnatchLoseUI : BaseUI
{
	public UILabel lable_SelfName;
	public UILabel lable_SnatchOpposite;
	
	public UIButton button_HeroStrengthen;
	public UIButton button_AdjustmentTeam;
	public UIButton button_EquipStrengthen;
	public UIButton button_HeroCultivate;
	public UIButton button_UpgradeBattleSoul;
	public UIButton button_Confirm;
	public UIButton button_OtherTeam;
	public UIButton button_PlayBack;
	public UILabel lable_SilverCoin;
	public UILabel lable_Exp;

	/// <summary>
	/// Only theTreasureSnatchUI and theArenaUI are handled. For any other value OnLoadData fills
	/// only the player name, Confirm and PlayBack just close the panel, and OtherTeam passes an
	/// empty id and name with level 0.
	/// </summary>
	private EnumUIType backType;
	private SnatchModule snatchModule;
	private ArenaModule arenaModule;
	private EnemyTeamModule enemyModule;
	private PlayerModule playerModule;
	private TournamentModule tournamentModule;
	/// <summary>
	/// Handle returned by the particle manager. It is kept so OnDoDestroy can delete the same
	/// effect.
	/// </summary>
	private int effectId;
	
	public override EnumUIType GetUIType()
	{
		return EnumUIType.thePlunderInfoLoseUI;
	}

	protected override void OnLoad ()
	{
		arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();
		snatchModule = ModuleManager.Instance.GetModule<SnatchModule>();
		enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
		playerModule = ModuleManager.Instance.GetModule<PlayerModule>();
		tournamentModule = ModuleManager.Instance.GetModule<TournamentModule>();//锦标赛
		UIManager.SetButtonEventHandler (button_HeroStrengthen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeroStrengthen,true);
		UIManager.SetButtonEventHandler (button_AdjustmentTeam.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_AdjustmentTeam,true);
		UIManager.SetButtonEventHandler (button_EquipStrengthen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_EquipStrengthen,true);
		UIManager.SetButtonEventHandler (button_HeroCultivate.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeroCultivate,true);
		UIManager.SetButtonEventHandler (button_UpgradeBattleSoul.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_UpgradeBattleSoul,true);
		UIManager.SetButtonEventHandler (button_OtherTeam.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_OtherTeam,true);
		UIManager.SetButtonEventHandler (button_PlayBack.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_PlayBack,true);
		UIManager.SetButtonEventHandler (button_Confirm.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confirm,true);
		effectId = UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_PvpFightLose);
		base.OnLoad ();
	}
	protected override void OnRelease ()
	{
		base.OnRelease ();
	}
	
	protected override void OnDoDestroy ()
	{
		UIParticleEffectManager.Instance.DelectEffect(effectId);
		base.OnDoDestroy ();
	}
	
	protected override void OnLoadData ()
	{
		lable_SelfName.text = "" + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
		if (backType == EnumUIType.theTreasureSnatchUI) {
			PlunderInfo cjpl = snatchModule.GetPlundInfo ();
			if (cjpl != null) {
				lable_SnatchOpposite.text = "" + cjpl.Name;
			}
			List<GoodsBean> temp = snatchModule.GetPlunderInfoRewardList ();
			for (int i = 0; i < temp.Count; i++) {
				// Rewards are matched by Pid against property enum values. Silver is shown as is,
				// and snatch experience is multiplied by playerStatusExpTimes, so 30 exp with a
				// factor of 2 shows 60. If the list has no entry for an id, that label keeps its
				// old text.
				if (temp [i].Pid == (int)EnumBaseProperties.Silver) {
					lable_SilverCoin.text = "" + temp [i].Num;
				} else if (temp [i].Pid == (int)EnumBaseProperties.MajorExp) {
					lable_Exp.text = "" + temp [i].Num*playerModule.playerStatusExpTimes;
				}
			}
		} else if (backType == EnumUIType.theArenaUI) {
			string cjpb = string.Empty;
			// The method reports success through its return value. On false the opponent label is
			// not changed.
			if (arenaModule.GetChallengerName(out cjpb)) {
				lable_SnatchOpposite.text = "" + cjpb;
			}
			//奖励
			List<GoodsBean> temp = arenaModule.GetArenaBattleRewardList ();
			for (int i = 0; i < temp.Count; i++) {
				if (temp [i].Pid == (int)EnumBaseProperties.Silver) {
					lable_SilverCoin.text = "" + temp [i].Num;
				} else if (temp [i].Pid == (int)EnumBaseProperties.MajorExp) {
					// Arena experience is shown without the multiplier that the snatch branch
					// applies.
					lable_Exp.text = "" + temp [i].Num;
				}
			}
		}
		
		base.OnLoadData ();
	}
	
	protected override void SetUI (params object[] uiParams)
	{
		if (uiParams == null || uiParams.Length == 0)
		{
			return;
		}
		// The first parameter is unboxed as int before the enum cast, so a boxed value of an
		// incompatible type, such as a string, throws InvalidCastException.
		if (uiParams.Length> 0) backType = (EnumUIType)((int)uiParams[0]);
		base.SetUI (uiParams);
	}
	
	/// 升级按钮事件
	void ButtonOnClick_Confirm (ButtonScript obj, object args, object param1, object param2)
	{
		// The panel closes first. If the main hero levelled up, the upgrade panel opens with the
		// origin screen (plus the shard id for snatch) so it can return there. Otherwise snatch
		// reopens in place, and arena is reached through a main city scene change.
		UIManager.Instance.CloseMutexUI (GetUIType());
		HeroModule heroModule=ModuleManager.Instance.GetModule<HeroModule>();
		if(heroModule!=null&&heroModule.isMajorHeroUpLevel)
		{
			switch (backType) 
			{
			case EnumUIType.theTreasureSnatchUI:
				UIManager.Instance.OpenMutexUI (false, EnumUIType.theUpgradeUI, EnumUIType.theTreasureSnatchUI, snatchModule.curPlundShardID);
				break;
			case EnumUIType.theArenaUI:
				UIManager.Instance.OpenMutexUI (false, EnumUIType.theUpgradeUI, EnumUIType.theArenaUI);
				break;
			}	
		}
		else
		{
			if (backType == EnumUIType.theTreasureSnatchUI)
			{
				UIManager.Instance.OpenMutexUI (true, EnumUIType.theTreasureSnatchUI,snatchModule.curPlundShardID);
			}
			else if(backType == EnumUIType.theArenaUI)
			{
				Game.Instance.ChangeScene (EnumSceneType.MainCity,EnumUIType.theArenaUI);
			}
			
		}
	}
	
	/// 英雄强化按钮事件            
	void ButtonOnClick_HeroStrengthen (ButtonScript obj, object args, object param1, object param2)
	{
		// ChangeSceneId 3 opens the target UI in the current scene. Any other id loads the main
		// city with that UI as the target. The hero, team, equipment, great-soldier and
		// battle-soul handlers all follow this pattern.
		if (Game.Instance.ChangeSceneId == 3)
		{
			UIManager.Instance.OpenMutexUI (true, EnumUIType.theHeroUI);
		}
		else
		{
			Game.Instance.ChangeScene (EnumSceneType.MainCity, EnumUIType.theHeroUI);
		}
	}
	
	/// 调整阵容按钮事件            
	void ButtonOnClick_AdjustmentTeam (ButtonScript obj, object args, object param1, object param2)
	{
		if (Game.Instance.ChangeSceneId == 3)
		{
			UIManager.Instance.OpenMutexUI (true, EnumUIType.theTeamUI);
		}
		else
		{
			Game.Instance.ChangeScene (EnumSceneType.MainCity, EnumUIType.theTeamUI);
		}
	}
	
	/// 装备强化按钮事件            
	void ButtonOnClick_EquipStrengthen (ButtonScript obj, object args, object param1, object param2)
	{
		if (Game.Instance.ChangeSceneId == 3)
		{
			UIManager.Instance.OpenMutexUI (true, EnumUIType.theEquipUI);
		}
		else
		{
			Game.Instance.ChangeScene (EnumSceneType.MainCity, EnumUIType.theEquipUI);
		}
	}
	
	/// 英雄培养按钮事件            
	void ButtonOnClick_HeroCultivate (ButtonScript obj, object args, object param1, object param2)
	{
		// When the level check fails, nothing happens and the panel stays open.
		if(LevelLimitManager.Instance.CheckOpenGreatSoliderLevel())
		{
			if (Game.Instance.ChangeSceneId == 3)
			{
				UIManager.Instance.OpenMutexUI (true, EnumUIType.theGreatSoldierUI);
			}
			else
			{
				Game.Instance.ChangeScene (EnumSceneType.MainCity, EnumUIType.theGreatSoldierUI);
			}
		}
	}
	
	
	
	/// 挑战他人按钮事件
	void ButtonOnClick_OtherTeam (ButtonScript obj, object args, object param1, object param2)
	{
		// The opponent id, name and level come from the module that matches backType, and are
		// passed on to the team setup UI either directly or through the scene change.
		string plunderName = string.Empty;
		int plunderLevel = 0;
		string shardID = string.Empty;
		if (backType == EnumUIType.theTreasureSnatchUI) {
			shardID = snatchModule.curPlunderID;
			plunderLevel = snatchModule.CurPlunderLevel;
			plunderName = snatchModule.CurPlunderName;
		} else if (backType == EnumUIType.theArenaUI) {
			shardID = arenaModule.strChallenger;
			// Both getters write through out parameters; their return values are ignored here.
			arenaModule.GetChallengerLevel(out plunderLevel);
			arenaModule.GetChallengerName(out plunderName);
		}
		if (Game.Instance.ChangeSceneId == 3) {
			UIManager.Instance.OpenMutexUI (true, EnumUIType.theInitBattleTeamUI, shardID, plunderName,plunderLevel);
		} else {
			Game.Instance.ChangeScene (EnumSceneType.MainCity, EnumUIType.theInitBattleTeamUI, shardID, plunderName,plunderLevel);
		}
	}
	
	/// 播放战斗回放事件
	void ButtonOnClick_PlayBack (ButtonScript obj, object args, object param1, object param2)
	{
		BattleDataManager bManager = ModuleManager.Instance.GetModule<BattleDataManager>();
		// The shard id comes from SnatchModule in both cases, including the arena origin. The
		// replay scene is chosen by backType, and the panel closes after the scene change call.
		bManager.SetBattleUIData(0, 0, snatchModule.curPlundShardID);
		
		switch (backType) {
		case EnumUIType.theTreasureSnatchUI:
			Game.Instance.ChangeScene ((int)SceneID.SnatchBattlePlayBack);
			break;
		case EnumUIType.theArenaUI:
			Game.Instance.ChangeScene ((int)SceneID.ArenaBattlePlayBack);
			break;
		}
		UIManager.Instance.CloseMutexUI (GetUIType());
	}
	
	/// 升级战魂按钮事件
	void ButtonOnClick_UpgradeBattleSoul (ButtonScript obj, object args, object param1, object param2)
	{
		if (Game.Instance.ChangeSceneId == 3)
		{
			UIManager.Instance.OpenMutexUI (true, EnumUIType.theBattleSoulUI);
		}
		else
		{
			Game.Instance.ChangeScene (EnumSceneType.MainCity, EnumUIType.theBattleSoulUI);
		}
	}
	
	/// <summary>
	/// The open and close sounds are fixed audio ids.
	/// </summary>
	protected override void OnPlayOpenUIAudio ()
	{
		AudioManager.Instance.PlayGameAudio (103192);
	}
	
	protected override void OnPlayCloseUIAudio ()
	{
		AudioManager.Instance.PlayGameAudio (103185);
	}
	
	protected virtual void OnPlayOpenUIEffectAudio ()
	{
		AudioManager.Instance.PlayGameAudio (1031369);
	}
	
	/// <summary>
	/// Overridden as empty, so no close effect sound plays for this panel.
	/// </summary>
	protected override void OnPlayCloseUIEffectAudio ()
	{
	}
}
