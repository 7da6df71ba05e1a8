using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using GameServerStandIn;

/// <summary>
/// The main city: MainUI's buttons open their screens, the system menu (notices, service, CD key), the rename,
/// and the tourist login from the login screens.
/// </summary>
[Collection("Game")]
public class MainCityTests : IDisposable
{
	private readonly StartedGame game;

	public MainCityTests(StartedGame game)
	{
		this.game = game;
	}

	[Fact]
	public void MainUIButtonsOpenTheirScreens()
	{
		// A character of its own, as new: the reward centre's gifts wait, no legion.
		const string account = "mcButtons";
		GameState.Player player = Play.Player(game, account);
		lock (game.Server.State.Sync)
		{
			// Level 40 passes the gates of the buttons (LevelLimitManager: the pets' at 35 the highest); a package on
			// offer (the client's first limited package) keeps the limited-buy screen open.
			player.Heroes.Find(h => h.HeroId == player.MajorHeroId).Level = 40;
			int actId = int.Parse(game.Server.Tables.Rows("LimitDungeonPackagePrototype")[0]["dungeonID"]);
			player.LimitOffers[actId] = GameState.Now() + 3600 * 1000;
			// The monkey rescued, its cloud not collected yet: the cloud button shows. A festival (the first of the
			// client's table) runs this hour: the festival button shows.
			player.RescueGet = true;
			game.Server.State.FestivalId = int.Parse(game.Server.Tables.Rows("FestivalActivePrototype")[0]["pid"]);
			game.Server.State.FestivalStartTime = GameState.Now() - 3600 * 1000;
			game.Server.State.FestivalEndTime = GameState.Now() + 3600 * 1000;
		}
		Play.EnterMainCity(game, account, reload: true);
		int before = game.Exceptions.Count;
		MainUI mainUI = Play.MainUI();

		Opens(mainUI.button_PlayerInfo, EnumUIType.thePlayerInfoUI);
		Opens(mainUI.button_Bag, EnumUIType.theBagUI);
		Opens(mainUI.button_Melt, EnumUIType.theMeltUI);
		Opens(mainUI.button_Xiuxing, EnumUIType.theCampaignUI);
		Opens(mainUI.button_LevelReward, EnumUIType.theOfficialWelfareLevelUI);
		Opens(mainUI.button_SignInReward, EnumUIType.theOfficialWelfareSignUI);
		Opens(mainUI.button_OnLine, EnumUIType.theOfficialWelfareOnLineUI);
		Opens(mainUI.button_LoginReward, EnumUIType.theOfficialWelfareLoginUI);
		Opens(mainUI.button_Shop, EnumUIType.theShopUI);
		Opens(mainUI.button_LimitLevelBuy, EnumUIType.theLimitLevelsToBuyUI);
		// The events screen opens on the first-recharge event, the one the stand-in runs, with its panel.
		Opens(mainUI.button_Activity, EnumUIType.theOfficialEventsUI, EnumUIType.theOfficialEventsFirstChargeUI);
		Opens(mainUI.button_FirstRecharge, EnumUIType.theOfficialEventsUI, EnumUIType.theOfficialEventsFirstChargeUI);
		Opens(mainUI.button_OfficialFestival, EnumUIType.theOfficialFestivalEventsUI);
		Opens(mainUI.button_MonkeyCloud, EnumUIType.theOfficialWelfareJinDouYunUI);
		// The other parts' buttons (each part's tests go on from there; the monkey's button leaves for his mountain:
		// BossTests).
		Opens(mainUI.button_Team, EnumUIType.theTeamUI);
		Opens(mainUI.button_Generals, EnumUIType.theHeroUI);
		Opens(mainUI.button_Equip, EnumUIType.theEquipUI);
		Opens(mainUI.button_PVE, EnumUIType.thePVEUI);
		Opens(mainUI.button_GreatSolider, EnumUIType.theGreatSoldierUI);
		Opens(mainUI.button_Pet, EnumUIType.thePetUI);
		Opens(mainUI.button_YuanShen, EnumUIType.theDestinyUI);
		Opens(mainUI.button_Legion, EnumUIType.theLegionListUI);
		Opens(mainUI.button_Chat, EnumUIType.theChatUI);
		Opens(mainUI.button_MainTask, EnumUIType.theMainTaskUI);
		Opens(mainUI.button_Task, EnumUIType.theTaskUI);
		Opens(mainUI.button_RewardCenter, EnumUIType.theRewardCenterUI);
		Opens(mainUI.button_Hang, EnumUIType.thePVEUI);
		OfficialWelfareModule welfare = ModuleManager.Instance.GetModule<OfficialWelfareModule>();
		Assert.True(welfare.officialWelfareLoginData.LoginNum >= 1);

		// The system button shows the function panel and hides it again.
		Play.Click(mainUI.button_System);
		Assert.True(mainUI.panel_Function.gameObject.activeSelf);
		Play.Click(mainUI.button_System);
		Assert.True(game.RunUntil(() => !mainUI.panel_Function.gameObject.activeSelf, 600));
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void SystemMenuShowsTheNoticesAndTheServiceKeepsASuggestion()
	{
		GameState.Player player = Play.EnterMainCity(game, Play.SharedAccount);
		int before = game.Exceptions.Count;
		FunctionUI function = OpenFunctionPanel();

		// The system menu: sound off is kept by the module; the notices are those of the data load.
		Play.Click(function.button_SystemMenu);
		SystemMenuUI menu = Play.Screen<SystemMenuUI>(game, EnumUIType.theSystemMenuUI);
		SystemMenuModule menuModule = ModuleManager.Instance.GetModule<SystemMenuModule>();
		Play.Click(menu.button_SoundOpen);
		Assert.False(menuModule.isSoundOpen);
		Play.Click(menu.button_SoundClose);
		Assert.True(menuModule.isSoundOpen);
		Play.Click(menu.button_GongGao);
		GongGaoUI notices = Play.Screen<GongGaoUI>(game, EnumUIType.theGongGaoUI);
		int noticeCount;
		lock (game.Server.State.Sync)
			noticeCount = game.Server.State.Notices.Count;
		Assert.True(game.RunUntil(() => notices.CellParent.GetComponentsInChildren<GongGaoItemInfo>().Length == noticeCount, 200));
		Play.Click(notices.Button_OK);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUIObject(EnumUIType.theGongGaoUI) == null, 200));

		// The function panel's service button says the service is not open (30122); nothing else in the game opens
		// the service screen, so the test does. A suggestion without its kind is refused with its tip and not sent.
		function = OpenFunctionPanel();
		Play.Click(function.button_Service);
		Assert.Equal(LanguageManager.Instance.GetText(30122), Play.Tip());
		UIManager.Instance.OpenMutexUI(true, EnumUIType.theServiceUI);
		ServiceUI service = Play.Screen<ServiceUI>(game, EnumUIType.theServiceUI);
		int sent = game.Server.RequestCount("postSuggestHandler");
		service.Ip_Content.text = "More maps, please";
		Play.Click(service.Btn_Send);
		Assert.Equal(LanguageManager.Instance.GetText(30117), Play.Tip());
		Play.Click(service.CB_Suggest);
		service.Ip_Content.text = "More maps, please";
		Play.Click(service.Btn_Send);
		Assert.True(game.RunUntil(() => game.Server.RequestCount("postSuggestHandler") == sent + 1, 600));
		lock (game.Server.State.Sync)
		{
			MainCityHandlers.Suggestion kept = game.Server.State.Suggestions[game.Server.State.Suggestions.Count - 1];
			Assert.Equal("More maps, please", kept.Message);
			Assert.Equal((int)EnumServiveType.Suggest, kept.Type);
			Assert.Equal(player.AccountId, kept.AccountId);
		}
		Play.Click(service.Btn_Close);
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void RenameKeepsTheNewNameOnTheServer()
	{
		const string account = "mcRename";
		const string taken = "Taken Name";
		GameState state = game.Server.State;
		GameState.Player player = Play.Player(game, account);
		lock (state.Sync)
		{
			// Another character holds the taken name; ours has the gold a rename costs.
			if (state.FindAccount("mcTaken") == null)
				state.CreatePlayer(state.Servers[0].Id, state.AddAccount("mcTaken", Play.Password, null).Id, taken, 0);
			player.Gold = MainCityHandlers.RenameGold;
		}
		Play.EnterMainCity(game, account, reload: true);
		int before = game.Exceptions.Count;

		// A gate that refuses at level 1: the melt button tips its level and opens nothing.
		Play.Click(Play.MainUI().button_Melt);
		Assert.Equal(string.Format(LanguageManager.Instance.GetText(30074), 16), Play.Tip());
		Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.theMeltUI));

		Play.Click(Play.MainUI().button_PlayerInfo);
		PlayerInfoUI info = Play.Screen<PlayerInfoUI>(game, EnumUIType.thePlayerInfoUI);
		Play.Click(info.button_ModifyName);
		PlayerModifyNameUI rename = Play.Screen<PlayerModifyNameUI>(game, EnumUIType.thePlayerModifyNameUI);
		// The dialog fills in a random name (getRandomNameList).
		Assert.True(game.RunUntil(() => rename.input_Name.text.Length > 0, 600));

		// An empty name is not sent; a taken one is refused by the server and changes nothing.
		int sent = game.Server.RequestCount("changePlayerName");
		rename.input_Name.text = "  ";
		Play.Click(rename.button_Confire);
		game.RunUntil(() => false, 20);
		Assert.Equal(sent, game.Server.RequestCount("changePlayerName"));
		using (Heard refused = Heard.Listen(MessageControllerString.notification_message_error))
		{
			rename.input_Name.text = taken;
			Play.Click(rename.button_Confire);
			Assert.True(game.RunUntil(() => refused.Count > 0, 600));
		}
		lock (state.Sync)
		{
			Assert.Equal(account, player.NickName);
			Assert.Equal(MainCityHandlers.RenameGold, player.Gold);
		}

		using (Heard renamed = Heard.Listen("changePlayerName"))
		{
			rename.input_Name.text = "Hero Renamed";
			Play.Click(rename.button_Confire);
			Assert.True(game.RunUntil(() => renamed.Count > 0, 600));
		}
		Assert.Equal(LanguageManager.Instance.GetText(30125), Play.Tip());
		Assert.Equal("Hero Renamed", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName));
		lock (state.Sync)
		{
			Assert.Equal("Hero Renamed", player.NickName);
			Assert.Equal(0, player.Gold);
		}
		// The answer's wallet shows at once.
		Assert.Equal("0", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
		// The next data load brings the new name.
		Play.EnterMainCity(game, account, reload: true);
		Assert.Equal("Hero Renamed", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName));
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void CdKeyGrantsItsRewardsOnce()
	{
		GameState.Player player = Play.EnterMainCity(game, Play.SharedAccount);
		int before = game.Exceptions.Count;
		Play.Click(OpenFunctionPanel().button_SystemMenu);
		SystemMenuUI menu = Play.Screen<SystemMenuUI>(game, EnumUIType.theSystemMenuUI);
		Play.Click(menu.button_CDKey);
		CDKeyUI cdKey = Play.Screen<CDKeyUI>(game, EnumUIType.theCDKeyUI);

		// An empty key is refused with its tip and not sent.
		int sent = game.Server.RequestCount("cdk");
		cdKey.Ip_Content.text = string.Empty;
		Play.Click(cdKey.Btn_Exchange);
		Assert.Equal(LanguageManager.Instance.GetText(25098), Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("cdk"));

		string key = "GIFT0001";
		KeyValuePair<int, int> reward;
		int had;
		lock (game.Server.State.Sync)
		{
			reward = new List<KeyValuePair<int, int>>(game.Server.State.CdKeys[key])[0];
			player.Items.TryGetValue(reward.Key, out had);
		}
		// A key the server does not hold grants nothing.
		Exchange(cdKey, "NOSUCHKEY", MessageControllerString.notification_message_error);
		lock (game.Server.State.Sync)
			Assert.Equal(had, player.Items.TryGetValue(reward.Key, out int count) ? count : 0);

		// A held key grants its props once; the item screen shows them.
		Exchange(cdKey, key, "cdk");
		ShowItemUI shown = Play.Screen<ShowItemUI>(game, EnumUIType.theShowItemUI);
		lock (game.Server.State.Sync)
			Assert.Equal(had + reward.Value, player.Items[reward.Key]);
		Assert.Equal(had + reward.Value, ModuleManager.Instance.GetModule<BagModule>().GetPropsDataItemNum(reward.Key));
		UIManager.Instance.CloseMutexUI(EnumUIType.theShowItemUI);
		Exchange(cdKey, key, MessageControllerString.notification_message_error);
		lock (game.Server.State.Sync)
			Assert.Equal(had + reward.Value, player.Items[reward.Key]);
		Play.Click(cdKey.Btn_Close);
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void TouristLogsInBindsANameAndKeepsItsAccount()
	{
		GameState state = game.Server.State;
		int before = game.Exceptions.Count;
		// A device that never logged in: the login screen opens the account input with the tourist button.
		LoginData.Instance.SaveUserAccount(string.Empty, string.Empty);
		Play.LogOut(game);
		LoginUIInputAccount input = Play.Screen<LoginUIInputAccount>(game, EnumUIType.theLoginUIInputAccount);
		Assert.True(input.button_Tourist.gameObject.activeSelf);
		using (Heard listed = Heard.Listen("getVisitorServerList"))
		{
			Play.Click(input.button_Tourist);
			Assert.True(game.RunUntil(() => listed.Count > 0, 600));
		}
		Assert.True(LoginData.Instance.IsTouristLogion());
		long touristId = LoginData.Instance.GetTouristId();
		Assert.Equal(touristId.ToString(), LoginData.Instance.GetTouristName());
		Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.theLoginUIInputAccount));
		lock (state.Sync)
			Assert.Equal(touristId, state.Visitors[SystemInfo.deviceUniqueIdentifier].AccountId);

		// Binding: the two passwords must match (tip, nothing sent); then the account takes the name.
		LoginUI login = Play.Screen<LoginUI>(game, EnumUIType.theLoginUI);
		Play.Click(login.button_InputAccount);
		TouristModifyUI modify = Play.Screen<TouristModifyUI>(game, EnumUIType.theTouristModifyUI);
		Play.Click(modify.button_Binding);
		TouristBindingUI binding = Play.Screen<TouristBindingUI>(game, EnumUIType.theTouristBindingUI);
		string name = "mcTourist";
		binding.input_Name.text = name;
		binding.input_Pwd.text = "secret1";
		binding.input_Pwd2.text = "secret2";
		int sent = game.Server.RequestCount("visitorRegister");
		Play.Click(binding.button_Register);
		Assert.Equal(LanguageManager.Instance.GetText(30110), Play.Tip());
		Assert.Equal(sent, game.Server.RequestCount("visitorRegister"));
		using (Heard listed = Heard.Listen("login_ServerList_Ok"))
		{
			binding.input_Pwd2.text = "secret1";
			Play.Click(binding.button_Register);
			Assert.True(game.RunUntil(() => listed.Count > 0, 600));
		}
		Assert.False(LoginData.Instance.IsTouristLogion());
		Assert.Equal(name, LoginData.Instance.GetAccountName());
		Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.theTouristBindingUI));
		lock (state.Sync)
		{
			Assert.Equal(touristId, state.FindAccount(name).Id);
			Assert.Equal("secret1", state.FindAccount(name).Password);
			Assert.True(state.Visitors[SystemInfo.deviceUniqueIdentifier].Bound);
		}

		// The bound account enters the game as the tourist's: a new player on the chosen server.
		Play.Click(login.button_GotoGame);
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is CreateMajorScene, 1200));
		Assert.Equal(LoginData.Instance.currSelectServerId + "-" + touristId, LoginData.Instance.PlayerID);
		Assert.Equal(before, game.Exceptions.Count);
	}

	/// <summary>
	/// No festival running after these tests.
	/// </summary>
	public void Dispose()
	{
		lock (game.Server.State.Sync)
			game.Server.State.FestivalId = 0;
	}

	/// <summary>
	/// Clicks a MainUI button, sees its screens Ready, then closes them with the home button, as a player does.
	/// </summary>
	private void Opens(UIButton button, params EnumUIType[] screens)
	{
		Play.Click(button);
		foreach (EnumUIType screen in screens)
			Play.Screen<BaseUI>(game, screen);
		Play.Click(Play.MainUI().button_HomePage);
		Assert.True(game.RunUntil(() => Array.TrueForAll(screens, s => UIManager.Instance.GetUIObject(s) == null), 200), button.name + " left its screen open");
	}

	private FunctionUI OpenFunctionPanel()
	{
		MainUI mainUI = Play.MainUI();
		if (!mainUI.isShowFunctionPanel)
			Play.Click(mainUI.button_System);
		return mainUI.panel_Function.GetComponent<FunctionUI>();
	}

	/// <summary>
	/// Types the key and clicks the exchange button; waits for the answer of the given name.
	/// </summary>
	private void Exchange(CDKeyUI cdKey, string key, string answer)
	{
		cdKey.Ip_Content.text = key;
		Play.Answered(game, answer, () => Play.Click(cdKey.Btn_Exchange));
	}
}
