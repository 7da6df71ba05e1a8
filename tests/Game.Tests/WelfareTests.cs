using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using GameServerStandIn;

/// <summary>
/// Welfare (level, login, monthly sign-in and online rewards) and the festivals: opened from their MainUI buttons,
/// claimed as a user claims them, against the server stand-in.
/// </summary>
[Collection("Game")]
public class WelfareTests : IDisposable
{
	// LevelLimitManager's SignInLevelLimit: the sign-in button opens from this level of the major character.
	private const int SignInLevel = 13;
	private const int Prop = 10170001;

	private readonly StartedGame game;

	public WelfareTests(StartedGame game)
	{
		this.game = game;
	}

	/// <summary>
	/// No festival running after these tests.
	/// </summary>
	public void Dispose()
	{
		lock (game.Server.State.Sync)
			game.Server.State.FestivalId = 0;
	}

	[Fact]
	public void LevelRewardIsClaimedOnceFromItsLevel()
	{
		GameState.Player player = Play.Player(game);
		Play.SetLevel(game, player, 5);
		Play.EnterMainCity(game, reload: true);
		int before = game.Exceptions.Count;
		long silver = Silver(player);
		int props = Props(player);

		Play.Click(Play.MainUI().button_LevelReward);
		OfficialWelfareLevelUI screen = Play.Screen<OfficialWelfareLevelUI>(game, EnumUIType.theOfficialWelfareLevelUI);
		// The level 10 reward is not reached: its button is disabled.
		Assert.False(LevelCell(screen, 10690003).button_Get.isEnabled);
		using (Heard claimed = Heard.Listen("eventLevel"))
		{
			Play.Click(LevelCell(screen, 10690002).button_Get);
			Assert.True(game.RunUntil(() => claimed.Count > 0, 600));
		}
		Assert.Equal(LanguageManager.Instance.GetText(30139), Play.Tip());
		Assert.Contains(10690002, ModuleManager.Instance.GetModule<OfficialWelfareModule>().officialWelfareLevelData.RewardList);
		Assert.Equal(silver + 2000, Silver(player));
		Assert.Equal(props + 1, Props(player));
		Assert.Equal((silver + 2000).ToString(), PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver));

		// Claimed: the rebuilt row shows it taken, and a tap on its hidden button asks nothing.
		OfficialWelfareLevelUICell cell = LevelCell(screen, 10690002);
		Assert.False(cell.button_Get.gameObject.activeSelf);
		Assert.True(cell.sprite_Get.gameObject.activeSelf);
		int asked = game.Server.RequestCount("eventLevel");
		Play.Click(cell.button_Get);
		Assert.Equal(asked, game.Server.RequestCount("eventLevel"));
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void LoginRewardOfTheFirstDayIsClaimedAndTheNextDataLoadShowsIt()
	{
		GameState.Player player = Play.EnterMainCity(game);
		int before = game.Exceptions.Count;
		long silver = Silver(player);

		OfficialWelfareLoginUI screen = OpenLogin();
		// The player logged in on one day: the second day's reward is not reached.
		Assert.Equal("1", screen.label_Days.text);
		Assert.False(LoginCell(screen, 10670002).button_Get.isEnabled);
		using (Heard claimed = Heard.Listen("eventLogin"))
		{
			Play.Click(LoginCell(screen, 10670001).button_Get);
			Assert.True(game.RunUntil(() => claimed.Count > 0, 600));
		}
		Assert.Equal(LanguageManager.Instance.GetText(30223), Play.Tip());
		Assert.Equal(silver + 1000, Silver(player));
		lock (game.Server.State.Sync)
			Assert.Contains(10670001, player.LoginRewards);

		// The next data load shows it claimed: its button is gone, a tap on it asks nothing.
		Play.EnterMainCity(game, reload: true);
		screen = OpenLogin();
		OfficialWelfareLoginUICell cell = LoginCell(screen, 10670001);
		Assert.True(cell.sprite_Get.gameObject.activeSelf);
		int asked = game.Server.RequestCount("eventLogin");
		Play.Click(cell.button_Get);
		Assert.Equal(asked, game.Server.RequestCount("eventLogin"));
		Assert.Equal(silver + 1000, Silver(player));
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void MonthSignInOpensAtItsLevelAndSignsOnceADay()
	{
		GameState.Player player = Play.Player(game);
		Play.SetLevel(game, player, SignInLevel - 1);
		Play.EnterMainCity(game, reload: true);
		int before = game.Exceptions.Count;

		// Below the sign-in level the button is refused with the level tip and asks nothing.
		int asked = game.Server.RequestCount("welfareAll");
		Play.Click(Play.MainUI().button_SignInReward);
		Assert.Equal(string.Format(LanguageManager.Instance.GetText(30074), SignInLevel), Play.Tip());
		Assert.Equal(asked, game.Server.RequestCount("welfareAll"));
		Assert.Null(UIManager.Instance.GetUI<OfficialWelfareSignUI>(EnumUIType.theOfficialWelfareSignUI));

		Play.SetLevel(game, player, SignInLevel);
		Play.EnterMainCity(game, reload: true);
		long silver = Silver(player);
		Play.Click(Play.MainUI().button_SignInReward);
		OfficialWelfareSignUI screen = Play.Screen<OfficialWelfareSignUI>(game, EnumUIType.theOfficialWelfareSignUI);
		// This month's rows only: the first day's and the second day's, not reached on the first day.
		OfficialWelfareSignUICell[] cells = screen.panel_List.GetComponentsInChildren<OfficialWelfareSignUICell>();
		Assert.Equal(2, cells.Length);
		Assert.All(cells, c => Assert.Equal(DateTime.UtcNow.Month, c.Source.Month));
		OfficialWelfareSignUICell first = Array.Find(cells, c => c.Source.Days == 1);
		int firstId = first.Source.PrototypeId;
		Assert.False(Array.Find(cells, c => c.Source.Days == 2).button_Get.isEnabled);
		using (Heard signed = Heard.Listen("eventMonth"))
		{
			Play.Click(first.button_Get);
			Assert.True(game.RunUntil(() => signed.Count > 0, 600));
		}
		Assert.Equal(LanguageManager.Instance.GetText(30140), Play.Tip());
		Assert.Equal(silver + 1000, Silver(player));
		OfficialWelfareMonthData month = ModuleManager.Instance.GetModule<OfficialWelfareModule>().officialWelfareMonthData;
		Assert.Contains(firstId, month.RewardList);
		Assert.Equal(1, month.CurrentMonthRewardNum);

		// Signed today: the day's button is gone, a second tap asks nothing.
		first = Array.Find(screen.panel_List.GetComponentsInChildren<OfficialWelfareSignUICell>(), c => c.Source.PrototypeId == firstId);
		asked = game.Server.RequestCount("eventMonth");
		Play.Click(first.button_Get);
		Assert.Equal(asked, game.Server.RequestCount("eventMonth"));
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void OnlineRewardIsClaimedWhenItsTimeIsUp()
	{
		GameState.Player player = Play.EnterMainCity(game);
		int before = game.Exceptions.Count;
		long silver = Silver(player);

		Play.Click(Play.MainUI().button_OnLine);
		OfficialWelfareOnLineUI screen = Play.Screen<OfficialWelfareOnLineUI>(game, EnumUIType.theOfficialWelfareOnLineUI);
		// The first reward's two seconds online: its button shows when they are up.
		Assert.True(game.RunUntil(() => screen.button_Get.gameObject.activeSelf, 3000));
		using (Heard claimed = Heard.Listen("eventOnline"))
		{
			Play.Click(screen.button_Get);
			Assert.True(game.RunUntil(() => claimed.Count > 0, 600));
		}
		Assert.Equal(LanguageManager.Instance.GetText(30119), Play.Tip());
		Assert.Equal(silver + 500, Silver(player));
		OfficialWelfareModule welfare = ModuleManager.Instance.GetModule<OfficialWelfareModule>();
		Assert.Equal(10702, welfare.officialWelfareOnLineNextId);

		// The next reward's time has not come: its button is hidden, the time left shows, a tap asks nothing.
		Assert.False(screen.button_Get.gameObject.activeSelf);
		Assert.True(screen.label_Time.gameObject.activeSelf);
		int asked = game.Server.RequestCount("eventOnline");
		Play.Click(screen.button_Get);
		Assert.Equal(asked, game.Server.RequestCount("eventOnline"));
		lock (game.Server.State.Sync)
			Assert.Equal(10701, player.OnlineReward);
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void SpringFestivalFirecrackerGivesItsPrizeUntilTheFestivalEnds()
	{
		GameState.Player player = Play.Player(game);
		lock (game.Server.State.Sync)
		{
			// The spring festival runs this hour.
			game.Server.State.FestivalId = (int)EnumOfficialFestivalType.chunjie;
			game.Server.State.FestivalStartTime = GameState.Now() - 3600 * 1000;
			game.Server.State.FestivalEndTime = GameState.Now() + 3600 * 1000;
		}
		Play.EnterMainCity(game, reload: true);
		int before = game.Exceptions.Count;
		long silver = Silver(player);
		OfficialFestivalModule festival = ModuleManager.Instance.GetModule<OfficialFestivalModule>();

		// The festival screen opens on the festival's first page; its firecracker tab opens that page.
		Play.Click(Play.MainUI().button_OfficialFestival);
		OfficialFestivalEventsUI events = Play.Screen<OfficialFestivalEventsUI>(game, EnumUIType.theOfficialFestivalEventsUI);
		Play.Screen<OfficialFestivalEventsNianShouUI>(game, EnumUIType.theOfficialFestivalNianShouUI);
		OfficialFestivalUICell[] tabs = events.PanelList.GetComponentsInChildren<OfficialFestivalUICell>();
		Assert.Equal(new[] { 1106001, 1106002, 1106003 }, Array.ConvertAll(tabs, t => t.Source.PrototypeId));
		Play.Click(Array.Find(tabs, t => t.Source.PrototypeId == 1106003).Btn_Self);
		OfficialFestivalFangBianPaoUI page = Play.Screen<OfficialFestivalFangBianPaoUI>(game, EnumUIType.theOfficialFestivalFangBianPaoUI);
		Assert.True(game.RunUntil(() => UIManager.Instance.GetUI<OfficialFestivalEventsNianShouUI>(EnumUIType.theOfficialFestivalNianShouUI) == null, 100));
		Assert.Equal(GameServerStandIn.WelfareHandlers.FiresADay.ToString(), page.Lbl_FreeCopper.text);

		// The festival ends in two seconds; a copper firecracker before: the page's prize (the first of its
		// lowest tier, 1000 silver).
		lock (game.Server.State.Sync)
			game.Server.State.FestivalEndTime = GameState.Now() + 2000;
		using (Heard fired = Heard.Listen("FESTIVAL_FIRECRACKER"))
		{
			Play.Click(page.Btn_Copper);
			Assert.True(game.RunUntil(() => fired.Count > 0, 600));
		}
		Assert.Equal(GameServerStandIn.WelfareHandlers.FiresADay - 1, festival.fangBianPaoData.RedFreeCount);
		Assert.Equal((GameServerStandIn.WelfareHandlers.FiresADay - 1).ToString(), page.Lbl_FreeCopper.text);
		Assert.Equal(silver + 1000, Silver(player));

		// Once it ended, a firecracker is refused with the festival-over box and asks nothing.
		Assert.True(game.RunUntil(() => festival.GetCurrFestivalType() == EnumOfficialFestivalType.NULL, 3000));
		int asked = game.Server.RequestCount("FESTIVAL_FIRECRACKER");
		Play.Click(page.Btn_Copper);
		Assert.Equal(LanguageManager.Instance.GetText(30198), Play.Tip());
		Assert.Equal(asked, game.Server.RequestCount("FESTIVAL_FIRECRACKER"));
		Assert.Equal(before, game.Exceptions.Count);
	}

	[Fact]
	public void EveryMonthHasItsSignInDays()
	{
		// The sign-in screen lists the rows of the month the welfare data names: any month of the year.
		Dictionary<int, MonthRewardPrototype> rows = PrototypeManager.Instance.GetPrototypeTable<MonthRewardPrototype>(1101);
		for (int month = 1; month <= 12; month++)
			Assert.Contains(rows.Values, r => r.Month == month && r.Days == 1);
	}

	private OfficialWelfareLoginUI OpenLogin()
	{
		Play.Click(Play.MainUI().button_LoginReward);
		return Play.Screen<OfficialWelfareLoginUI>(game, EnumUIType.theOfficialWelfareLoginUI);
	}

	private static OfficialWelfareLevelUICell LevelCell(OfficialWelfareLevelUI screen, int id)
	{
		return Array.Find(screen.panel_List.GetComponentsInChildren<OfficialWelfareLevelUICell>(), c => c.Source.PrototypeId == id);
	}

	private static OfficialWelfareLoginUICell LoginCell(OfficialWelfareLoginUI screen, int id)
	{
		return Array.Find(screen.panel_List.GetComponentsInChildren<OfficialWelfareLoginUICell>(), c => c.Source.PrototypeId == id);
	}

	private long Silver(GameState.Player player)
	{
		lock (game.Server.State.Sync)
			return player.Silver;
	}

	private int Props(GameState.Player player)
	{
		lock (game.Server.State.Sync)
		{
			int count;
			player.Items.TryGetValue(Prop, out count);
			return count;
		}
	}
}
