// Stand-in for the game server's requests of heroes, battle team, recruiting, destiny, great soldiers and talents: not a rebuilt server.
// (No answers yet: these requests get the error answer.)
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
	public class HeroHandlers
	{
		private readonly GameServer server;
		private readonly AccountHandlers account;
		private readonly GameState state;

		public HeroHandlers(GameServer server, AccountHandlers account)
		{
			this.server = server;
			this.account = account;
			state = server.State;
		}

		public void Register(Dictionary<string, Func<GameServer.Request, JsonObject>> handlers)
		{
		}
	}
}
