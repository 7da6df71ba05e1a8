using UnityEngine;
using Xunit;
using GameServerStandIn;

/// <summary>
/// The legion, from MainUI's legion button: the list, creating one, its screen and texts, applying, the members'
/// management, leaving, the hall, the history, the shop and the visits, against the server stand-in.
/// </summary>
[Collection("Game")]
public class LegionTests
{
	private readonly StartedGame game;

	public LegionTests(StartedGame game)
	{
		this.game = game;
	}

	// From the list of a player in no legion: creating one (silver), its screen again through LegionInfo, the list
	// of the others, the notice, the password (the two new ones differ first) and disbanding (no password first).
	[Fact]
	public void CreateListInfoTextsPasswordAndDisband()
	{
		GameState.Player player = Enter(Play.SharedAccount);
		lock (game.Server.State.Sync)
		{
			// Out of any legion, at the legion's level (LevelLimitManager: 20), with the silver a legion costs.
			OutOfLegion(player);
			SetLevel(player, 20);
			player.Silver = LegionHandlers.CreateSilver;
		}
		Enter(Play.SharedAccount, true);
		int before = game.Exceptions.Count;

		Tap(Play.MainUI().button_Legion);
		LegionListUI list = Play.Screen<LegionListUI>(game, EnumUIType.theLegionListUI);
		Assert.Equal(EnumLegionListType.special, list.currListType);
		Tap(list.button_Create);
		LegionCreateUI create = Play.Screen<LegionCreateUI>(game, EnumUIType.theLegionCreateUI);
		create.input_LegionName.text = "Iron Wolves";
		Tap(create.button_CreateSilver);
		LegionUI legionUI = Play.Screen<LegionUI>(game, EnumUIType.theLegionUI);
		Assert.Equal("Iron Wolves", Module.legionData.LegionName);
		Assert.Equal(EnumLegionState.legatus, Module.legionData.MyLegionState);
		string legionId;
		lock (game.Server.State.Sync)
		{
			legionId = player.LegionId;
			Assert.Equal(0, player.Silver);
			Assert.Equal("Iron Wolves", game.Server.State.Legions.Find(l => l.Id == legionId).Name);
		}
		Assert.Equal(legionId, PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID));

		// Back to the main city, and in again: the legion's screen from LegionInfo.
		Tap(Controls(legionUI).button_MainPage[0]);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<LegionUI>(EnumUIType.theLegionUI) == null, 100));
		int infos = game.Server.RequestCount("LegionInfo");
		Tap(Play.MainUI().button_Legion);
		legionUI = Play.Screen<LegionUI>(game, EnumUIType.theLegionUI);
		Assert.Equal(infos + 1, game.Server.RequestCount("LegionInfo"));
		Assert.Equal("Iron Wolves", legionUI.label_LegionName.text);

		// The other legions.
		Tap(legionUI.button_OtherLegion);
		list = Play.Screen<LegionListUI>(game, EnumUIType.theLegionListUI);
		Assert.Equal(EnumLegionListType.normal, list.currListType);
		Assert.Contains(legionId, Module.GetDicLegionList().Keys);
		Tap(list.button_Close);
		legionUI = Play.Screen<LegionUI>(game, EnumUIType.theLegionUI);

		// The notice.
		Tap(legionUI.button_ModifyNotice);
		LegionNoticeUI notice = Play.Screen<LegionNoticeUI>(game, EnumUIType.theLegionNoticeUI);
		notice.input_Text.text = "Gather at eight";
		Tap(notice.button_Confire);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(1000797), 600));
		Assert.Equal("Gather at eight", legionUI.label_Notice.text);
		lock (game.Server.State.Sync)
		{
			Assert.Equal("Gather at eight", game.Server.State.Legions.Find(l => l.Id == legionId).Notice);
		}

		// The password: the new ones differ, then they agree.
		Tap(Controls(legionUI).button_Set[0]);
		LegionManagerSetUI set = Play.Screen<LegionManagerSetUI>(game, EnumUIType.theLegionManagerSetUI);
		Tap(set.button_PWD);
		LegionPWDUI pwd = Play.Screen<LegionPWDUI>(game, EnumUIType.theLegionPWDUI);
		int updates = game.Server.RequestCount("LegionUpdate");
		pwd.input_OldPWD.text = "none";
		pwd.input_NewPWD.text = "wolf1";
		pwd.input_NewPWD2.text = "wolf2";
		Tap(pwd.button_Confire);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(30110), 100));
		Assert.Equal(updates, game.Server.RequestCount("LegionUpdate"));
		pwd.input_NewPWD2.text = "wolf1";
		Tap(pwd.button_Confire);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(1000764), 600));
		lock (game.Server.State.Sync)
		{
			Assert.Equal("wolf1", game.Server.State.Legions.Find(l => l.Id == legionId).Password);
		}

		// Disbanding: no password, then the password.
		Tap(Controls(legionUI).button_Set[0]);
		set = Play.Screen<LegionManagerSetUI>(game, EnumUIType.theLegionManagerSetUI);
		Tap(set.button_Remove);
		LegionRemoveUI remove = Play.Screen<LegionRemoveUI>(game, EnumUIType.theLegionRemoveUI);
		updates = game.Server.RequestCount("LegionUpdate");
		remove.input_PWD.text = "";
		Tap(remove.button_Remove);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(30111), 100));
		Assert.Equal(updates, game.Server.RequestCount("LegionUpdate"));
		remove.input_PWD.text = "wolf1";
		Tap(remove.button_Remove);
		Assert.True(game.RunUntil(() => PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID) == "0", 600));
		Assert.Null(UIManager.Instance.GetUI<LegionUI>(EnumUIType.theLegionUI));
		lock (game.Server.State.Sync)
		{
			Assert.Equal("0", player.LegionId);
			Assert.DoesNotContain(game.Server.State.Legions, l => l.Id == legionId);
		}
		Assert.Equal(before, game.Exceptions.Count);
		BackToLogin();
	}

	// A player at the legion's level applies from the list (the level first too low, creating one then short of
	// silver), cancels and applies again; the leader refuses one applicant and takes two, finds no applications
	// left to refuse, appoints one, expels the other, hands the legion over to the appointed one (no password
	// first) and leaves it.
	[Fact]
	public void ApplyAcceptManageAndLeave()
	{
		GameState state = game.Server.State;
		GameState.Player leader = Enter(Play.SharedAccount);
		LegionHandlers.Legion legion;
		GameState.Player refused, expelled;
		lock (state.Sync)
		{
			OutOfLegion(leader);
			SetLevel(leader, 20);
			legion = LegionHandlers.NewLegion(state, game.Server.Tables, leader, "Red Cliffs");
			// The password the leader set (LegionPWDUI).
			legion.Password = "oath";
			// Two more players' applications, as their clients would have sent them.
			refused = NewPlayer("legionRefused");
			expelled = NewPlayer("legionExpelled");
			legion.Applys.Add(new LegionHandlers.Apply { Player = refused, Time = GameState.Now() });
			legion.Applys.Add(new LegionHandlers.Apply { Player = expelled, Time = GameState.Now() });
		}
		GameState.Player recruit = Enter("legionRecruit");
		int before = game.Exceptions.Count;

		// Below the legion's level.
		int asked = game.Server.RequestCount("legionIsJoin");
		Tap(Play.MainUI().button_Legion);
		Assert.True(game.RunUntil(() => Play.Tip() == string.Format(LanguageManager.Instance.GetText(30074), 20), 100));
		Assert.Equal(asked, game.Server.RequestCount("legionIsJoin"));
		lock (state.Sync)
		{
			OutOfLegion(recruit);
			SetLevel(recruit, 20);
		}
		Enter("legionRecruit", true);
		Tap(Play.MainUI().button_Legion);
		LegionListUI list = Play.Screen<LegionListUI>(game, EnumUIType.theLegionListUI);

		// Creating one, short of silver.
		Tap(list.button_Create);
		LegionCreateUI create = Play.Screen<LegionCreateUI>(game, EnumUIType.theLegionCreateUI);
		create.input_LegionName.text = "Upstarts";
		int creates = game.Server.RequestCount("LegionCreate");
		Tap(create.button_CreateSilver);
		Assert.True(game.RunUntil(() => Play.Tip() == "[ff0000]" + LanguageManager.Instance.GetText(20004) + "[-]", 100));
		Assert.Equal(creates, game.Server.RequestCount("LegionCreate"));
		Tap(create.button_Close);

		// Applying, cancelling, applying again.
		Tap(ListCell(list, legion.Id).button_Join);
		Assert.True(game.RunUntil(() => Module.GetLegionItemData(legion.Id).isApply, 600));
		Tap(ListCell(list, legion.Id).button_Cancel);
		Assert.True(game.RunUntil(() => !Module.GetLegionItemData(legion.Id).isApply, 600));
		lock (state.Sync)
		{
			Assert.DoesNotContain(legion.Applys, a => a.Player == recruit);
		}
		Tap(ListCell(list, legion.Id).button_Join);
		Assert.True(game.RunUntil(() => Module.GetLegionItemData(legion.Id).isApply, 600));
		Tap(list.button_Close);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<LegionListUI>(EnumUIType.theLegionListUI) == null, 100));

		// The leader: the applications, refusing one, taking two.
		Enter(Play.SharedAccount);
		Tap(Play.MainUI().button_Legion);
		LegionUI legionUI = Play.Screen<LegionUI>(game, EnumUIType.theLegionUI);
		Tap(Controls(legionUI).button_Set[0]);
		LegionManagerSetUI set = Play.Screen<LegionManagerSetUI>(game, EnumUIType.theLegionManagerSetUI);
		Tap(set.button_Audit);
		LegionAuditListUI audit = Play.Screen<LegionAuditListUI>(game, EnumUIType.theLegionAuditListUI);
		Assert.Equal(3, audit.panel_AuditList.GetComponentsInChildren<LegionAuditListUIAuditCell>().Length);
		Tap(AuditCell(audit, refused).button_Refused);
		Assert.True(game.RunUntil(() => Module.GetLegionApplyList().Count == 2, 600));
		Tap(AuditCell(audit, recruit).button_Agreed);
		Assert.True(game.RunUntil(() => Module.GetLegionApplyList().Count == 1, 600));
		Tap(AuditCell(audit, expelled).button_Agreed);
		Assert.True(game.RunUntil(() => Module.GetLegionMembersList().Count == 3, 600));
		Assert.Empty(audit.panel_AuditList.GetComponentsInChildren<LegionAuditListUIAuditCell>());
		lock (state.Sync)
		{
			Assert.Equal(legion.Id, recruit.LegionId);
			Assert.Equal(legion.Id, expelled.LegionId);
			Assert.Equal("0", refused.LegionId);
			Assert.Empty(legion.Applys);
		}
		// None left to refuse.
		int manages = game.Server.RequestCount("LegionManage");
		Tap(audit.button_RefusedAll);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(30101), 100));
		Assert.Equal(manages, game.Server.RequestCount("LegionManage"));

		// The members: appointing one, expelling the other.
		Tap(audit.checkBox_Members);
		Tap(MemberCell(audit, recruit).button_Manager);
		LegionMembersManagerUI manager = Play.Screen<LegionMembersManagerUI>(game, EnumUIType.theLegionMembersManagerUI);
		Tap(manager.button_Appoint[0]);
		Assert.True(game.RunUntil(() => Module.legionData.LegionViceLegatusList.Contains(LegionHandlers.PlayerId(recruit)), 600));
		Assert.Equal("副会长", MemberCell(audit, recruit).label_ZhiWu.text);
		Tap(MemberCell(audit, expelled).button_Manager);
		manager = Play.Screen<LegionMembersManagerUI>(game, EnumUIType.theLegionMembersManagerUI);
		Tap(manager.button_Fired[0]);
		Assert.True(game.RunUntil(() => Module.GetLegionMembersList().Count == 2, 600));
		lock (state.Sync)
		{
			Assert.Contains(recruit, legion.ViceLegatus);
			Assert.Equal("0", expelled.LegionId);
		}

		// Handing the legion over to the appointed one: no password, then the legion's.
		Tap(MemberCell(audit, recruit).button_Manager);
		manager = Play.Screen<LegionMembersManagerUI>(game, EnumUIType.theLegionMembersManagerUI);
		Tap(manager.button_HandOver[0]);
		LegionTheTransferUI transfer = Play.Screen<LegionTheTransferUI>(game, EnumUIType.theLegionTheTransferUI);
		manages = game.Server.RequestCount("LegionManage");
		transfer.input_Pwd.text = "";
		Tap(transfer.button_Confire);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(30121), 100));
		Assert.Equal(manages, game.Server.RequestCount("LegionManage"));
		transfer.input_Pwd.text = "oath";
		Tap(transfer.button_Confire);
		Assert.True(game.RunUntil(() => Module.legionData.MyLegionState == EnumLegionState.normal, 600));
		Assert.Equal(LegionHandlers.PlayerId(recruit), Module.legionData.LegionLegatus);

		// The former leader, now a member, leaves.
		Tap(MemberCell(audit, leader).button_Manager);
		manager = Play.Screen<LegionMembersManagerUI>(game, EnumUIType.theLegionMembersManagerUI);
		Tap(manager.button_Exit[0]);
		Tap(GameObject.Find("ThePromptUI(Clone)").GetComponent<MessageBox>().button_Confire);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<LegionAuditListUI>(EnumUIType.theLegionAuditListUI) == null, 600));
		lock (state.Sync)
		{
			Assert.Equal("0", leader.LegionId);
			Assert.Same(recruit, legion.Legatus);
			Assert.Equal(new[] { recruit }, legion.Members);
			Assert.Equal("exit", legion.Historys[legion.Historys.Count - 1].Type);
		}
		Assert.Equal(before, game.Exceptions.Count);
		BackToLogin();
	}

	// A member without contribution tries a visit; donates silver to the hall (the upgrade first without
	// construction points) and upgrades it; reads the history; visits and sees the visit rewards; buys in the shop
	// (an item of the shop's next level first).
	[Fact]
	public void HallHistoryVisitsAndShop()
	{
		GameState state = game.Server.State;
		GameState.Player player = Enter(Play.SharedAccount);
		LegionHandlers.Legion legion;
		lock (state.Sync)
		{
			OutOfLegion(player);
			SetLevel(player, 20);
			legion = LegionHandlers.NewLegion(state, game.Server.Tables, player, "Jade Hall");
			// A new member's legion state, and the silver the silver donation (LegionDevotePrototype 10621) costs.
			player.LegionDevote = player.LegionDevoteTotal = 0;
			player.LegionBuildType = "";
			player.LegionVisitNum = 1;
			player.LegionBuyProps.Clear();
			player.Silver = 10000;
		}
		int props;
		lock (state.Sync)
		{
			player.Items.TryGetValue(10173, out props);
		}
		Enter(Play.SharedAccount, true);
		int before = game.Exceptions.Count;
		Tap(Play.MainUI().button_Legion);
		LegionUI legionUI = Play.Screen<LegionUI>(game, EnumUIType.theLegionUI);

		// A visit without contribution.
		Tap(legionUI.button_LegionVisits);
		LegionVisitsUI visits = Play.Screen<LegionVisitsUI>(game, EnumUIType.theLegionVisitsUI);
		int gg = game.Server.RequestCount("LegionGG");
		Tap(visits.button_Visits);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(30229), 100));
		Assert.Equal(gg, game.Server.RequestCount("LegionGG"));
		Tap(visits.button_Back);

		// The hall: the upgrade without construction points, the silver donation, the upgrade.
		Tap(Play.Screen<LegionUI>(game, EnumUIType.theLegionUI).button_LegionHall);
		LegionHallUI hall = Play.Screen<LegionHallUI>(game, EnumUIType.theLegionHallUI);
		int halls = game.Server.RequestCount("LegionHall");
		Tap(hall.button_UpLevel);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(30104), 100));
		Assert.Equal(halls, game.Server.RequestCount("LegionHall"));
		Tap(hall.button_BuildSilver);
		Assert.True(game.RunUntil(() => hall.label_Devote.text == "10", 600));
		Assert.Single(hall.panel_HallPanel.GetComponentsInChildren<LegionHallUICell>());
		Assert.Equal(100, Module.myLegionMembersItemData.Devote);
		Tap(hall.button_UpLevel);
		Assert.True(game.RunUntil(() => hall.label_Level.text == "2", 600));
		Assert.Equal(2, Module.legionData.LegionLevel);
		lock (state.Sync)
		{
			Assert.Equal(0, player.Silver);
			Assert.Equal(0, legion.Devote);
		}

		// The history: created, donated.
		Tap(Controls(hall).button_Dynamic[0]);
		LegionHistoryUI history = Play.Screen<LegionHistoryUI>(game, EnumUIType.theLegionHistoryUI);
		LegionHistoryUICell[] records = history.panel_HistoryList.GetComponentsInChildren<LegionHistoryUICell>();
		Assert.Equal(new[] { "create", "build" }, System.Array.ConvertAll(records, r => r.Source.Type));
		Assert.Contains("[00ff00]100[-]", records[1].label_Info.text);
		Tap(history.button_Close);

		// A visit paid with contribution.
		Tap(Play.Screen<LegionUI>(game, EnumUIType.theLegionUI).button_LegionVisits);
		visits = Play.Screen<LegionVisitsUI>(game, EnumUIType.theLegionVisitsUI);
		Tap(visits.button_Visits);
		LegionVisitsShowRewardUI reward = Play.Screen<LegionVisitsShowRewardUI>(game, EnumUIType.theLegionVisitsShowRewardUI);
		Assert.Equal("1000", reward.label_GoodsNum[0].text);
		Assert.Equal(0, Module.myLegionMembersItemData.VisitNum);
		lock (state.Sync)
		{
			Assert.Equal(50, player.LegionDevote);
			Assert.Equal(1000, player.Silver);
			Assert.Equal("visit", legion.Historys[legion.Historys.Count - 1].Type);
		}
		Tap(reward.button_Confire);
		// The visit rewards of each level of the building.
		Tap(visits.button_RewardView);
		LegionVisitsRewardsUI rewards = Play.Screen<LegionVisitsRewardsUI>(game, EnumUIType.theLegionVisitsRewardsUI);
		Assert.Equal(2, rewards.panel_List.GetComponentsInChildren<LegionVisitsRewardsUICell>().Length);
		Tap(rewards.button_Back);
		Tap(visits.button_Back);

		// The shop's props: one of the shop's next level, one of this level.
		Tap(Play.Screen<LegionUI>(game, EnumUIType.theLegionUI).button_LegionShop);
		LegionShopUI shop = Play.Screen<LegionShopUI>(game, EnumUIType.theLegionShopUI);
		Tap(shop.checkBox_Props);
		int shops = game.Server.RequestCount("LegionShop");
		Tap(ShopCell(shop, 10176).button_Exchange);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(30207), 100));
		Assert.Equal(shops, game.Server.RequestCount("LegionShop"));
		Tap(ShopCell(shop, 10173).button_Exchange);
		Assert.True(game.RunUntil(() => Module.myLegionMembersItemData.Devote == 40, 600));
		Assert.Equal(1, Module.myLegionMembersItemData.buyPropsDic["10173"]);
		lock (state.Sync)
		{
			Assert.Equal(40, player.LegionDevote);
			Assert.Equal(props + 1, player.Items[10173]);
		}
		Tap(shop.button_Close);
		Tap(Controls(Play.Screen<LegionUI>(game, EnumUIType.theLegionUI)).button_MainPage[0]);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<LegionUI>(EnumUIType.theLegionUI) == null, 100));
		Assert.Equal(before, game.Exceptions.Count);
		BackToLogin();
	}

	// The list searched by name comes a page of 10 at a time; the "more" cell adds the next page to it.
	[Fact]
	public void SearchedListComesByPages()
	{
		GameState state = game.Server.State;
		GameState.Player player = Enter(Play.SharedAccount);
		lock (state.Sync)
		{
			OutOfLegion(player);
			SetLevel(player, 20);
			// Eleven legions of other players.
			for (int i = 1; i <= 11; i++)
				LegionHandlers.NewLegion(state, game.Server.Tables, NewPlayer("legionPaged" + i), "Paged " + i);
		}
		Enter(Play.SharedAccount, true);
		int before = game.Exceptions.Count;
		Tap(Play.MainUI().button_Legion);
		LegionListUI list = Play.Screen<LegionListUI>(game, EnumUIType.theLegionListUI);
		list.input_Search.text = "Paged";
		Tap(list.button_Search);
		Assert.True(game.RunUntil(() => Module.GetDicLegionList().Count == 10, 600));
		Assert.Equal(10, list.panel_List.GetComponentsInChildren<LegionListUICell>().Length);
		LegionListUICellMore more = Assert.Single(list.panel_List.GetComponentsInChildren<LegionListUICellMore>());
		Tap(more.button_More);
		Assert.True(game.RunUntil(() => Module.GetDicLegionList().Count == 11, 600));
		Assert.Equal(11, list.panel_List.GetComponentsInChildren<LegionListUICell>().Length);
		Assert.All(Module.GetDicLegionList().Values, l => Assert.StartsWith("Paged ", l.LegionName));
		Tap(list.button_Close);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<LegionListUI>(EnumUIType.theLegionListUI) == null, 100));
		Assert.Equal(before, game.Exceptions.Count);
		BackToLogin();
	}

	private static LegionShopUICell ShopCell(LegionShopUI shop, int itemId)
	{
		return System.Array.Find(shop.panel_List.GetComponentsInChildren<LegionShopUICell>(), c => c.Source.ItemId == itemId);
	}

	private GameState.Player NewPlayer(string account)
	{
		GameState state = game.Server.State;
		GameState.Account known = state.FindAccount(account) ?? state.AddAccount(account, Play.Password, null);
		GameState.Player player = state.FindPlayer(state.Servers[0].Id, known.Id) ?? state.CreatePlayer(state.Servers[0].Id, known.Id, account, 0);
		OutOfLegion(player);
		return player;
	}

	private static LegionListUICell ListCell(LegionListUI list, string legionId)
	{
		return System.Array.Find(list.panel_List.GetComponentsInChildren<LegionListUICell>(), c => c.Source.LegionId == legionId);
	}

	private static LegionAuditListUIAuditCell AuditCell(LegionAuditListUI audit, GameState.Player player)
	{
		return System.Array.Find(audit.panel_AuditList.GetComponentsInChildren<LegionAuditListUIAuditCell>(), c => c.Source.PlayerID == LegionHandlers.PlayerId(player));
	}

	private static LegionAuditListUIMembersCell MemberCell(LegionAuditListUI audit, GameState.Player player)
	{
		return System.Array.Find(audit.panel_MembersList.GetComponentsInChildren<LegionAuditListUIMembersCell>(), c => c.Source.PlayerID == LegionHandlers.PlayerId(player));
	}

	/// <summary>
	/// Play.EnterMainCity, but from the main city it lets LoginUI's own log-in with the saved account (made the
	/// one asked for) do, where Play's sends a second log-in meanwhile and the two answers cross.
	/// </summary>
	private GameState.Player Enter(string account, bool reload = false)
	{
		GameState state = game.Server.State;
		GameState.Player player;
		lock (state.Sync)
		{
			GameState.Account known = state.FindAccount(account) ?? state.AddAccount(account, Play.Password, null);
			player = state.FindPlayer(state.Servers[0].Id, known.Id);
			if (player == null)
			{
				player = state.CreatePlayer(state.Servers[0].Id, known.Id, account, 0);
				player.GuideFinality = true;
				player.GameLevelId = GameState.StartGameLevelId + 1;
			}
		}
		if (!reload && Game.Instance.CurrentScene is MainScene && LoginData.Instance.GetAccountName() == account && Play.MainUI() != null)
			return player;
		bool atLogin = Game.Instance.CurrentScene is LoginScene;
		if (!atLogin)
		{
			// LoginUI logs the saved account in when the login scene opens.
			LoginData.Instance.SaveUserAccount(account, Play.Password);
			Game.Instance.Logout(true);
			Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is LoginScene, 600));
		}
		LoginModule loginModule = ModuleManager.Instance.GetModule<LoginModule>();
		using (Heard listed = Heard.Listen("login_ServerList_Ok"))
		{
			if (atLogin)
				loginModule.SendUserLoginMessage(account, Play.Password);
			Assert.True(game.RunUntil(() => listed.Count > 0, 600), "no server list");
		}
		LoginData.Instance.currSelectServerId = player.ServerId;
		loginModule.SendGetPlayerStatusMessage();
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is MainScene && Game.Instance.CurrentScene.State == EnumObjectState.Ready
			&& Play.MainUI() != null && Play.MainUI().State == EnumObjectState.Ready, 3000), "the main city did not open");
		return player;
	}

	/// <summary>
	/// Logs out to the login scene, where the account flow's tests find the game, and waits for LoginUI's own
	/// log-in with the saved account.
	/// </summary>
	private void BackToLogin()
	{
		Game.Instance.Logout(true);
		Assert.True(game.RunUntil(() => Game.Instance.CurrentScene is LoginScene, 600));
		using (Heard listed = Heard.Listen("login_ServerList_Ok"))
		{
			Assert.True(game.RunUntil(() => listed.Count > 0, 600), "no server list");
		}
	}

	/// <summary>
	/// Play.Click, after the 0.3 seconds that UIManager.CheckButtonOnClieck wants between two clicks.
	/// </summary>
	private void Tap(Component button)
	{
		float start = UIManager.Instance.openUITimeCount;
		Assert.True(game.RunUntil(() => UIManager.Instance.openUITimeCount - start >= 0.3f, 100));
		Play.Click(button);
	}

	/// <summary>
	/// The legion module of the current log-in (a log-out makes the modules anew).
	/// </summary>
	private static LegionModule Module
	{
		get { return ModuleManager.Instance.GetModule<LegionModule>(); }
	}

	/// <summary>
	/// The legion's control bar on a screen (GetComponentsInChildren: a blank object would take the script that
	/// GetComponentInChildren asks of it).
	/// </summary>
	private static LegionControllCell Controls(BaseUI screen)
	{
		return Assert.Single(screen.GetComponentsInChildren<LegionControllCell>());
	}

	/// <summary>
	/// Takes the player out of its legion on the stand-in (disbanding it when the player leads it).
	/// </summary>
	private void OutOfLegion(GameState.Player player)
	{
		GameState state = game.Server.State;
		LegionHandlers.Legion legion = state.Legions.Find(l => l.Members.Contains(player));
		if (legion != null && legion.Legatus == player)
		{
			foreach (GameState.Player member in legion.Members)
				member.LegionId = "0";
			state.Legions.Remove(legion);
		}
		else if (legion != null)
		{
			legion.Members.Remove(player);
			legion.ViceLegatus.Remove(player);
		}
		foreach (LegionHandlers.Legion other in state.Legions)
			other.Applys.RemoveAll(a => a.Player == player);
		player.LegionId = "0";
	}

	private static void SetLevel(GameState.Player player, int level)
	{
		player.Heroes.Find(h => h.HeroId == player.MajorHeroId).Level = level;
	}
}
