// Stand-in for the game server: not a rebuilt server. Starts GameServer until Ctrl+C.
//   dotnet run --project stubs/GameServer [-- --port N] [--map path/to/ControllerMap.xml]
// Host and port come from src/Resources/Data/Config/ServerSetting.xml (next to the protocol map); the
// environment variable GAME_SERVER_PORT, then --port, replace the port.
using System;
using System.Threading;

namespace GameServerStandIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string mapPath = null;
			int portArgument = -1;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port" && i + 1 < args.Length)
					portArgument = int.Parse(args[++i]);
				else if (args[i] == "--map" && i + 1 < args.Length)
					mapPath = args[++i];
			}
			if (mapPath == null)
				mapPath = GameServer.FindControllerMap();
			if (mapPath == null)
			{
				Console.Error.WriteLine("ControllerMap.xml not found; pass --map <path>");
				return 1;
			}

			string host = "127.0.0.1";
			int port = 18080;
			GameServer.ReadSetting(mapPath, ref host, ref port);
			if (portArgument >= 0)
				port = portArgument;

			GameServer server = new GameServer(port, mapPath, host);
			server.LogRequests = true;
			server.Start();
			Console.WriteLine("Game server stand-in listening on " + server.BaseUrl + " (" + server.Map.Count + " requests in " + mapPath + ")");

			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += delegate (object sender, ConsoleCancelEventArgs e)
			{
				e.Cancel = true;
				stop.Set();
			};
			AppDomain.CurrentDomain.ProcessExit += delegate { stop.Set(); };
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
