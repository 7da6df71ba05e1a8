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
		GameState.Player player = Play.EnterMainCity(game);
		lock (game.Server.State.Sync)
		{
			// Out of any legion, at the legion's level (LevelLimitManager: 20), with the silver a legion costs.
			OutOfLegion(player);
			Play.SetLevel(game, player, 20);
			player.Silver = LegionHandlers.CreateSilver;
		}
		Play.EnterMainCity(game, reload: true);
		int before = game.Exceptions.Count;

		Play.Click(Play.MainUI().button_Legion);
		LegionListUI list = Play.Screen<LegionListUI>(game, EnumUIType.theLegionListUI);
		Assert.Equal(EnumLegionListType.special, list.currListType);
		Play.Click(list.button_Create);
		LegionCreateUI create = Play.Screen<LegionCreateUI>(game, EnumUIType.theLegionCreateUI);
		create.input_LegionName.text = "Iron Wolves";
		Play.Click(create.button_CreateSilver);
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
		Assert.Equal("0", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));

		// Back to the main city, and in again: the legion's screen from LegionInfo.
		Play.Click(Controls(legionUI).button_MainPage[0]);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<LegionUI>(EnumUIType.theLegionUI) == null, 100));
		int infos = game.Server.RequestCount("LegionInfo");
		Play.Click(Play.MainUI().button_Legion);
		legionUI = Play.Screen<LegionUI>(game, EnumUIType.theLegionUI);
		Assert.Equal(infos + 1, game.Server.RequestCount("LegionInfo"));
		Assert.Equal("Iron Wolves", legionUI.label_LegionName.text);

		// The other legions.
		Play.Click(legionUI.button_OtherLegion);
		list = Play.Screen<LegionListUI>(game, EnumUIType.theLegionListUI);
		Assert.Equal(EnumLegionListType.normal, list.currListType);
		Assert.Contains(legionId, Module.GetDicLegionList().Keys);
		Play.Click(list.button_Close);
		legionUI = Play.Screen<LegionUI>(game, EnumUIType.theLegionUI);

		// The notice.
		Play.Click(legionUI.button_ModifyNotice);
		LegionNoticeUI notice = Play.Screen<LegionNoticeUI>(game, EnumUIType.theLegionNoticeUI);
		notice.input_Text.text = "Gather at eight";
		Play.Click(notice.button_Confire);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(1000797), 600));
		Assert.Equal("Gather at eight", legionUI.label_Notice.text);
		lock (game.Server.State.Sync)
		{
			Assert.Equal("Gather at eight", game.Server.State.Legions.Find(l => l.Id == legionId).Notice);
		}

		// The password: the new ones differ, then they agree.
		Play.Click(Controls(legionUI).button_Set[0]);
		LegionManagerSetUI set = Play.Screen<LegionManagerSetUI>(game, EnumUIType.theLegionManagerSetUI);
		Play.Click(set.button_PWD);
		LegionPWDUI pwd = Play.Screen<LegionPWDUI>(game, EnumUIType.theLegionPWDUI);
		int updates = game.Server.RequestCount("LegionUpdate");
		pwd.input_OldPWD.text = "none";
		pwd.input_NewPWD.text = "wolf1";
		pwd.input_NewPWD2.text = "wolf2";
		Play.Click(pwd.button_Confire);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(30110), 100));
		Assert.Equal(updates, game.Server.RequestCount("LegionUpdate"));
		pwd.input_NewPWD2.text = "wolf1";
		Play.Click(pwd.button_Confire);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(1000764), 600));
		lock (game.Server.State.Sync)
		{
			Assert.Equal("wolf1", game.Server.State.Legions.Find(l => l.Id == legionId).Password);
		}

		// Disbanding: no password, then the password.
		Play.Click(Controls(legionUI).button_Set[0]);
		set = Play.Screen<LegionManagerSetUI>(game, EnumUIType.theLegionManagerSetUI);
		Play.Click(set.button_Remove);
		LegionRemoveUI remove = Play.Screen<LegionRemoveUI>(game, EnumUIType.theLegionRemoveUI);
		updates = game.Server.RequestCount("LegionUpdate");
		remove.input_PWD.text = "";
		Play.Click(remove.button_Remove);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(30111), 100));
		Assert.Equal(updates, game.Server.RequestCount("LegionUpdate"));
		remove.input_PWD.text = "wolf1";
		Play.Click(remove.button_Remove);
		Assert.True(game.RunUntil(() => PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.GroupID) == "0", 600));
		Assert.Null(UIManager.Instance.GetUI<LegionUI>(EnumUIType.theLegionUI));
		lock (game.Server.State.Sync)
		{
			Assert.Equal("0", player.LegionId);
			Assert.DoesNotContain(game.Server.State.Legions, l => l.Id == legionId);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	// A player at the legion's level applies from the list (the level first too low, creating one then short of
	// silver), cancels and applies again; the leader refuses one applicant and takes two, finds no applications
	// left to refuse, appoints one, expels the other, hands the legion over to the appointed one (no password
	// first) and leaves it.
	[Fact]
	public void ApplyAcceptManageAndLeave()
	{
		GameState state = game.Server.State;
		GameState.Player leader = Play.EnterMainCity(game);
		LegionHandlers.Legion legion;
		GameState.Player refused, expelled;
		lock (state.Sync)
		{
			OutOfLegion(leader);
			Play.SetLevel(game, leader, 20);
			legion = LegionHandlers.NewLegion(state, game.Server.Tables, leader, "Red Cliffs");
			// The password the leader set (LegionPWDUI).
			legion.Password = "oath";
			// Two more players' applications, as their clients would have sent them.
			refused = NewPlayer("legionRefused");
			expelled = NewPlayer("legionExpelled");
			legion.Applys.Add(new LegionHandlers.Apply { Player = refused, Time = GameState.Now() });
			legion.Applys.Add(new LegionHandlers.Apply { Player = expelled, Time = GameState.Now() });
		}
		GameState.Player recruit = Play.EnterMainCity(game, "legionRecruit");
		int before = game.Exceptions.Count;

		// Below the legion's level.
		int asked = game.Server.RequestCount("legionIsJoin");
		Play.Click(Play.MainUI().button_Legion);
		Assert.True(game.RunUntil(() => Play.Tip() == string.Format(LanguageManager.Instance.GetText(30074), 20), 100));
		Assert.Equal(asked, game.Server.RequestCount("legionIsJoin"));
		lock (state.Sync)
		{
			OutOfLegion(recruit);
			Play.SetLevel(game, recruit, 20);
		}
		Play.EnterMainCity(game, "legionRecruit", reload: true);
		Play.Click(Play.MainUI().button_Legion);
		LegionListUI list = Play.Screen<LegionListUI>(game, EnumUIType.theLegionListUI);

		// Creating one, short of silver.
		Play.Click(list.button_Create);
		LegionCreateUI create = Play.Screen<LegionCreateUI>(game, EnumUIType.theLegionCreateUI);
		create.input_LegionName.text = "Upstarts";
		int creates = game.Server.RequestCount("LegionCreate");
		Play.Click(create.button_CreateSilver);
		Assert.True(game.RunUntil(() => Play.Tip() == "[ff0000]" + LanguageManager.Instance.GetText(20004) + "[-]", 100));
		Assert.Equal(creates, game.Server.RequestCount("LegionCreate"));
		Play.Click(create.button_Close);

		// Applying, cancelling, applying again.
		Play.Click(ListCell(list, legion.Id).button_Join);
		Assert.True(game.RunUntil(() => Module.GetLegionItemData(legion.Id).isApply, 600));
		Play.Click(ListCell(list, legion.Id).button_Cancel);
		Assert.True(game.RunUntil(() => !Module.GetLegionItemData(legion.Id).isApply, 600));
		lock (state.Sync)
		{
			Assert.DoesNotContain(legion.Applys, a => a.Player == recruit);
		}
		Play.Click(ListCell(list, legion.Id).button_Join);
		Assert.True(game.RunUntil(() => Module.GetLegionItemData(legion.Id).isApply, 600));
		Play.Click(list.button_Close);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<LegionListUI>(EnumUIType.theLegionListUI) == null, 100));

		// The leader: the applications, refusing one, taking two.
		Play.EnterMainCity(game);
		Play.Click(Play.MainUI().button_Legion);
		LegionUI legionUI = Play.Screen<LegionUI>(game, EnumUIType.theLegionUI);
		Play.Click(Controls(legionUI).button_Set[0]);
		LegionManagerSetUI set = Play.Screen<LegionManagerSetUI>(game, EnumUIType.theLegionManagerSetUI);
		Play.Click(set.button_Audit);
		LegionAuditListUI audit = Play.Screen<LegionAuditListUI>(game, EnumUIType.theLegionAuditListUI);
		Assert.Equal(3, audit.panel_AuditList.GetComponentsInChildren<LegionAuditListUIAuditCell>().Length);
		Play.Click(AuditCell(audit, refused).button_Refused);
		Assert.True(game.RunUntil(() => Module.GetLegionApplyList().Count == 2, 600));
		Play.Click(AuditCell(audit, recruit).button_Agreed);
		Assert.True(game.RunUntil(() => Module.GetLegionApplyList().Count == 1, 600));
		Play.Click(AuditCell(audit, expelled).button_Agreed);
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
		Play.Click(audit.button_RefusedAll);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(30101), 100));
		Assert.Equal(manages, game.Server.RequestCount("LegionManage"));

		// The members: appointing one, expelling the other.
		Play.Click(audit.checkBox_Members);
		Play.Click(MemberCell(audit, recruit).button_Manager);
		LegionMembersManagerUI manager = Play.Screen<LegionMembersManagerUI>(game, EnumUIType.theLegionMembersManagerUI);
		Play.Click(manager.button_Appoint[0]);
		Assert.True(game.RunUntil(() => Module.legionData.LegionViceLegatusList.Contains(LegionHandlers.PlayerId(recruit)), 600));
		Assert.Equal("副会长", MemberCell(audit, recruit).label_ZhiWu.text);
		Play.Click(MemberCell(audit, expelled).button_Manager);
		manager = Play.Screen<LegionMembersManagerUI>(game, EnumUIType.theLegionMembersManagerUI);
		Play.Click(manager.button_Fired[0]);
		Assert.True(game.RunUntil(() => Module.GetLegionMembersList().Count == 2, 600));
		lock (state.Sync)
		{
			Assert.Contains(recruit, legion.ViceLegatus);
			Assert.Equal("0", expelled.LegionId);
		}

		// Handing the legion over to the appointed one: no password, then the legion's.
		Play.Click(MemberCell(audit, recruit).button_Manager);
		manager = Play.Screen<LegionMembersManagerUI>(game, EnumUIType.theLegionMembersManagerUI);
		Play.Click(manager.button_HandOver[0]);
		LegionTheTransferUI transfer = Play.Screen<LegionTheTransferUI>(game, EnumUIType.theLegionTheTransferUI);
		manages = game.Server.RequestCount("LegionManage");
		transfer.input_Pwd.text = "";
		Play.Click(transfer.button_Confire);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(30121), 100));
		Assert.Equal(manages, game.Server.RequestCount("LegionManage"));
		transfer.input_Pwd.text = "oath";
		Play.Click(transfer.button_Confire);
		Assert.True(game.RunUntil(() => Module.legionData.MyLegionState == EnumLegionState.normal, 600));
		Assert.Equal(LegionHandlers.PlayerId(recruit), Module.legionData.LegionLegatus);

		// The former leader, now a member, leaves.
		Play.Click(MemberCell(audit, leader).button_Manager);
		manager = Play.Screen<LegionMembersManagerUI>(game, EnumUIType.theLegionMembersManagerUI);
		Play.Click(manager.button_Exit[0]);
		Play.Click(Play.Box().button_Confire);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<LegionAuditListUI>(EnumUIType.theLegionAuditListUI) == null, 600));
		lock (state.Sync)
		{
			Assert.Equal("0", leader.LegionId);
			Assert.Same(recruit, legion.Legatus);
			Assert.Equal(new[] { recruit }, legion.Members);
			Assert.Equal("exit", legion.Historys[legion.Historys.Count - 1].Type);
		}
		Assert.Equal(before, game.Exceptions.Count);
	}

	// A member without contribution tries a visit; donates silver to the hall (the upgrade first without
	// construction points) and upgrades it; reads the history; visits and sees the visit rewards; buys in the shop
	// (an item of the shop's next level first).
	[Fact]
	public void HallHistoryVisitsAndShop()
	{
		GameState state = game.Server.State;
		GameState.Player player = Play.EnterMainCity(game);
		LegionHandlers.Legion legion;
		lock (state.Sync)
		{
			OutOfLegion(player);
			Play.SetLevel(game, player, 20);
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
		Play.EnterMainCity(game, reload: true);
		int before = game.Exceptions.Count;
		Play.Click(Play.MainUI().button_Legion);
		LegionUI legionUI = Play.Screen<LegionUI>(game, EnumUIType.theLegionUI);

		// A visit without contribution.
		Play.Click(legionUI.button_LegionVisits);
		LegionVisitsUI visits = Play.Screen<LegionVisitsUI>(game, EnumUIType.theLegionVisitsUI);
		int gg = game.Server.RequestCount("LegionGG");
		Play.Click(visits.button_Visits);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(30229), 100));
		Assert.Equal(gg, game.Server.RequestCount("LegionGG"));
		Play.Click(visits.button_Back);

		// The hall: the upgrade without construction points, the silver donation, the upgrade.
		Play.Click(Play.Screen<LegionUI>(game, EnumUIType.theLegionUI).button_LegionHall);
		LegionHallUI hall = Play.Screen<LegionHallUI>(game, EnumUIType.theLegionHallUI);
		int halls = game.Server.RequestCount("LegionHall");
		Play.Click(hall.button_UpLevel);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(30104), 100));
		Assert.Equal(halls, game.Server.RequestCount("LegionHall"));
		Play.Click(hall.button_BuildSilver);
		Assert.True(game.RunUntil(() => hall.label_Devote.text == "10", 600));
		Assert.Single(hall.panel_HallPanel.GetComponentsInChildren<LegionHallUICell>());
		Assert.Equal(100, Module.myLegionMembersItemData.Devote);
		Play.Click(hall.button_UpLevel);
		Assert.True(game.RunUntil(() => hall.label_Level.text == "2", 600));
		Assert.Equal(2, Module.legionData.LegionLevel);
		lock (state.Sync)
		{
			Assert.Equal(0, player.Silver);
			Assert.Equal(0, legion.Devote);
		}

		// The history: created, donated.
		Play.Click(Controls(hall).button_Dynamic[0]);
		LegionHistoryUI history = Play.Screen<LegionHistoryUI>(game, EnumUIType.theLegionHistoryUI);
		LegionHistoryUICell[] records = history.panel_HistoryList.GetComponentsInChildren<LegionHistoryUICell>();
		Assert.Equal(new[] { "create", "build" }, System.Array.ConvertAll(records, r => r.Source.Type));
		Assert.Contains("[00ff00]100[-]", records[1].label_Info.text);
		Play.Click(history.button_Close);

		// A visit paid with contribution.
		Play.Click(Play.Screen<LegionUI>(game, EnumUIType.theLegionUI).button_LegionVisits);
		visits = Play.Screen<LegionVisitsUI>(game, EnumUIType.theLegionVisitsUI);
		Play.Click(visits.button_Visits);
		LegionVisitsShowRewardUI reward = Play.Screen<LegionVisitsShowRewardUI>(game, EnumUIType.theLegionVisitsShowRewardUI);
		Assert.Equal("1000", reward.label_GoodsNum[0].text);
		Assert.Equal(0, Module.myLegionMembersItemData.VisitNum);
		lock (state.Sync)
		{
			Assert.Equal(50, player.LegionDevote);
			Assert.Equal(1000, player.Silver);
			Assert.Equal("visit", legion.Historys[legion.Historys.Count - 1].Type);
		}
		Assert.Equal("1000", PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));
		Play.Click(reward.button_Confire);
		// The visit rewards of each level of the building.
		Play.Click(visits.button_RewardView);
		LegionVisitsRewardsUI rewards = Play.Screen<LegionVisitsRewardsUI>(game, EnumUIType.theLegionVisitsRewardsUI);
		Assert.Equal(2, rewards.panel_List.GetComponentsInChildren<LegionVisitsRewardsUICell>().Length);
		Play.Click(rewards.button_Back);
		Play.Click(visits.button_Back);

		// The shop's props: one of the shop's next level, one of this level.
		Play.Click(Play.Screen<LegionUI>(game, EnumUIType.theLegionUI).button_LegionShop);
		LegionShopUI shop = Play.Screen<LegionShopUI>(game, EnumUIType.theLegionShopUI);
		Play.Click(shop.checkBox_Props);
		int shops = game.Server.RequestCount("LegionShop");
		Play.Click(ShopCell(shop, 10176).button_Exchange);
		Assert.True(game.RunUntil(() => Play.Tip() == LanguageManager.Instance.GetText(30207), 100));
		Assert.Equal(shops, game.Server.RequestCount("LegionShop"));
		Play.Click(ShopCell(shop, 10173).button_Exchange);
		Assert.True(game.RunUntil(() => Module.myLegionMembersItemData.Devote == 40, 600));
		Assert.Equal(1, Module.myLegionMembersItemData.buyPropsDic["10173"]);
		lock (state.Sync)
		{
			Assert.Equal(40, player.LegionDevote);
			Assert.Equal(props + 1, player.Items[10173]);
		}
		Assert.Equal(props + 1, ModuleManager.Instance.GetModule<BagModule>().GetPropsDataItemNum(10173));
		Play.Click(shop.button_Close);
		Play.Click(Controls(Play.Screen<LegionUI>(game, EnumUIType.theLegionUI)).button_MainPage[0]);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<LegionUI>(EnumUIType.theLegionUI) == null, 100));
		Assert.Equal(before, game.Exceptions.Count);
	}

	// The list searched by name comes a page of 10 at a time; the "more" cell adds the next page to it.
	[Fact]
	public void SearchedListComesByPages()
	{
		GameState state = game.Server.State;
		GameState.Player player = Play.EnterMainCity(game);
		lock (state.Sync)
		{
			OutOfLegion(player);
			Play.SetLevel(game, player, 20);
			// Eleven legions of other players.
			for (int i = 1; i <= 11; i++)
				LegionHandlers.NewLegion(state, game.Server.Tables, NewPlayer("legionPaged" + i), "Paged " + i);
		}
		Play.EnterMainCity(game, reload: true);
		int before = game.Exceptions.Count;
		Play.Click(Play.MainUI().button_Legion);
		LegionListUI list = Play.Screen<LegionListUI>(game, EnumUIType.theLegionListUI);
		list.input_Search.text = "Paged";
		Play.Click(list.button_Search);
		Assert.True(game.RunUntil(() => Module.GetDicLegionList().Count == 10, 600));
		Assert.Equal(10, list.panel_List.GetComponentsInChildren<LegionListUICell>().Length);
		LegionListUICellMore more = Assert.Single(list.panel_List.GetComponentsInChildren<LegionListUICellMore>());
		Play.Click(more.button_More);
		Assert.True(game.RunUntil(() => Module.GetDicLegionList().Count == 11, 600));
		Assert.Equal(11, list.panel_List.GetComponentsInChildren<LegionListUICell>().Length);
		Assert.All(Module.GetDicLegionList().Values, l => Assert.StartsWith("Paged ", l.LegionName));
		Play.Click(list.button_Close);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<LegionListUI>(EnumUIType.theLegionListUI) == null, 100));
		Assert.Equal(before, game.Exceptions.Count);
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
	/// The legion module of the current log-in (a log-out makes the modules anew).
	/// </summary>
	private static LegionModule Module
	{
		get { return ModuleManager.Instance.GetModule<LegionModule>(); }
	}

	/// <summary>
	/// The legion's control bar on a screen.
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

}
