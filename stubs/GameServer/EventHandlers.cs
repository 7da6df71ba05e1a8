// Stand-in for the game server's requests of the official events: not a rebuilt server.
// It answers the list of the events running (eventAll): only the first-recharge event, whose rewards come from
// the client's table; the events' own requests get the error answer.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class EventHandlers
	{
		// The first-recharge event: its ActivePrototype id (EnumOfficialEventsType.firstCharge).
		public const int FirstChargeEventId = 10810002;

		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public EventHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
			handlers["eventAll"] = EventAll;
		}

		/// <summary>
		/// The events running, in order, and their data by id (OfficialEventsModule.LoadAllOfficialEventsData):
		/// the first-recharge event, which has no data of its own (nothing is ever paid here, so it stays open).
		/// </summary>
		private JsonObject EventAll(GameServer.Request request)
		{
			JsonObject error;
			GameState.Player player = account.FindPlayer(request, out error);
			if (player == null)
				return error;
			return new JsonObject { ["order"] = new JsonArray(FirstChargeEventId), ["events"] = new JsonObject() };
		}
	}
}
