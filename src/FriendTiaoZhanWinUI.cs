/*
 * Shows the win screen after a friend or tournament battle and sends the player onward. SetUI
 * stores the screen to return to in backType. That one value decides where the opponent name is
 * read, which scene Confirm returns to, and which scene the playback button loads. Until SetUI
 * receives a first parameter, backType keeps the enum's default value.
 */
using System;
using UnityEngine;

public class FriendTiaoZhanWinUI : BaseUI 
{
	public UILabel lable_SelfName;
	public UILabel lable_SnatchOpposite;
	public UIButton button_Confirm;
	public UIButton button_FenXian;
	public UIButton button_PlayBack;

    /// <summary>
    /// Set only from uiParams[0], and compared against theTournamentUI in every branch below.
    /// </summary>
    private EnumUIType backType;
	SnatchModule snatchModule;
	EnemyTeamModule enemyModule;
	TournamentModule tournamentModule;

	public override EnumUIType GetUIType()
	{
		return EnumUIType.theFriendTiaoZhanWinUI;
	}
	protected override void OnLoad()
	{
		snatchModule = ModuleManager.Instance.GetModule<SnatchModule>();
		enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule> ();
		tournamentModule = ModuleManager.Instance.GetModule<TournamentModule> ();
		UIManager.SetButtonEventHandler (button_Confirm.gameObject,
		                              EnumButtonEvent.OnClick,
		                              ButtonOnClick_Confirm,
		                              true,
		                              null);
		UIManager.SetButtonEventHandler (button_FenXian.gameObject,
		                              EnumButtonEvent.OnClick,
		                              ButtonOnClick_FenXian,
		                              true,
		                              null);
		UIManager.SetButtonEventHandler (button_PlayBack.gameObject,
		                              EnumButtonEvent.OnClick,
		                              ButtonOnClick_PlayBack,
		                              true,
		                              null);

		base.OnLoad();
	}
	protected override void OnRelease()
	{
		base.OnRelease();
	}
	protected override void OnLoadData()
	{
		// Concatenating with an empty string turns the property value into display text.
		lable_SelfName.text = "" +PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
		if(backType == EnumUIType.theTournamentUI){
			// Tournament battles take the opponent name from the tournament module; any other back
			// screen uses the enemy team module.
			lable_SnatchOpposite.text = tournamentModule.GetCurrentBattleEnemyInfo ().PlayerName;
		}else{
			lable_SnatchOpposite.text = "" +enemyModule.EnemyName;
		}
		// The share button is hidden on iOS App Store builds; on other builds its handler only
		// shows tip 30122.
		if(GamePlatform.Instance.IsIosAppStore ()){
			Utilities.SetObjIsActive(button_FenXian.gameObject, false);
		}

		base.OnLoadData();
	}

    protected override void SetUI(params object[] uiParams)
    {
		if (uiParams != null && uiParams.Length > 0)
		{
			this.backType = (EnumUIType)uiParams[0];
		}
		
        base.SetUI(uiParams);
    }

	private void ButtonOnClick_Confirm(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		if(backType == EnumUIType.theTournamentUI){
			// For tournaments, SendFindPKPlayer(false) is sent before the main scene is loaded
			// with backType and this window closes.
			ModuleManager.Instance.GetModule<TournamentModule>().SendFindPKPlayer(false);
		}
		Game.Instance.ChangeScene (SceneName.MainScene,backType);
		UIManager.Instance.CloseMutexUI (GetUIType());
	}
	private void ButtonOnClick_FenXian(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30122));
	}
	private void ButtonOnClick_PlayBack(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		// The battle scene is given the back screen before the scene change. A tournament replays
		// in the tournament scene, anything else in the battle scene.
		BattleScene scene = Game.Instance.CurrentScene as BattleScene;
		scene.SetBattleUIData (backType);
		if (backType == EnumUIType.theTournamentUI) {
			Game.Instance.ChangeScene (SceneName.TournamentScene);
		} else {
			Game.Instance.ChangeScene (SceneName.BattleScene);

		}
		UIManager.Instance.CloseMutexUI (GetUIType());
	}
}
