// Stand-in for the game server's requests of welfare and festivals: not a rebuilt server.
// It answers the welfare data (welfareAll: the kinds open, the login days, the month's sign-in, the monkey's rescue,
// nothing claimed yet) and the festival running (festivalActive); the claims and the festivals' own requests get
// the error answer.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class WelfareHandlers
	{
		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public WelfareHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers["welfareAll"] = WelfareAll;
			handlers["festivalActive"] = FestivalActive;
		}

		/// <summary>
		/// The welfare kinds open (EnumOfficialWelfareType names) and their data, as OfficialWelfareModule.
		/// LoadAllOfficialWelfareData reads it: the days logged in (this request comes with each login, so today
		/// counts), this month's sign-in days out of the month's rows of MonthRewardPrototype, no level, login,
		/// sign-in or online reward claimed yet.
		/// </summary>
		private JsonObject WelfareAll(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			DateTime today = DateTime.UtcNow.Date;
			player.LoginDays.Add(today.ToString("yyyy-MM-dd"));
			string month = today.ToString("yyyy-MM-");
			int monthDays = 0;
			foreach (string day in player.LoginDays)
			{
				if (day.StartsWith(month, StringComparison.Ordinal))
					monthDays++;
			}
			int monthRows = 0;
			foreach (Dictionary<string, string> row in server.Tables.Rows("MonthRewardPrototype"))
			{
				if (row["month"] == today.Month.ToString())
					monthRows++;
			}
			return new JsonObject
			{
				["welfare"] = new JsonArray("login", "level", "month", "online"),
				["login"] = new JsonObject { ["loginNum"] = player.LoginDays.Count, ["rewardList"] = new JsonArray() },
				["level"] = new JsonObject { ["rewardList"] = new JsonArray() },
				["month"] = new JsonObject
				{
					["month"] = today.Month, ["loginNum"] = monthDays, ["currentMonthRewardNum"] = 0,
					["currentMonthTotalNum"] = monthRows, ["rewardList"] = new JsonArray(),
				},
				["online"] = new JsonObject { ["rewardID"] = 0 },
				["rescueSun"] = new JsonObject
				{
					["overTime"] = player.RescueOverTime, ["get"] = player.RescueGet, ["getCloud"] = player.RescueGetCloud,
				},
			};
		}

		/// <summary>
		/// The festival the server runs, while it runs (OfficialFestivalModule.ResponseGetFestivalInfo: festivalType 0
		/// is none); its own events' data are not answered yet.
		/// </summary>
		private JsonObject FestivalActive(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			long now = GameState.Now();
			if (state.FestivalId == 0 || now < state.FestivalStartTime || now >= state.FestivalEndTime)
				return new JsonObject { ["festivalType"] = 0 };
			return new JsonObject
			{
				["festivalType"] = state.FestivalId, ["startTime"] = state.FestivalStartTime, ["endTime"] = state.FestivalEndTime,
			};
		}
	}
}
