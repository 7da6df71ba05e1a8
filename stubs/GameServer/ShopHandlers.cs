// Stand-in for the game server's requests of the shop, VIP, limited packages and recharge: not a rebuilt server.
// It answers none of these requests yet (they get the error answer); the data load's list of the time-limited
// packages on offer comes from here.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class ShopHandlers
	{
		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public ShopHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
		}

		/// <summary>
		/// The packages still on offer, ordered by act id (LimitLevelsToBuyModule.LoadLimitLevelRewardData stops at
		/// the first one that ended; LimitLevelsToBuyVipModule reads buyPackage: none bought).
		/// </summary>
		internal static JsonObject ActLimitRewardMapEntity(GameState.Player player)
		{
			long now = GameState.Now();
			JsonArray list = new JsonArray();
			foreach (KeyValuePair<int, long> offer in player.LimitOffers)
			{
				if (offer.Value >= now)
					list.Add(new JsonObject { ["actID"] = offer.Key, ["overTime"] = offer.Value, ["buyPackage"] = new JsonArray() });
			}
			return new JsonObject { ["actLimitList"] = list };
		}
	}
}
