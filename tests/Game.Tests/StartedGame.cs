using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as the player starts it: the server stand-in on a free port, then Game on the engine
/// stand-in's loop, through GameLoad's steps into the login scene. Shared by the tests of the
/// "Game" collection, because the game's singletons live for the whole process.
/// </summary>
public class StartedGame : IDisposable
{
	public readonly GameServerStandIn.GameServer Server;

	public StartedGame()
	{
		Server = new GameServerStandIn.GameServer(0);
		Server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", Server.Port.ToString());

		PlayerLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "GameTests-" + Guid.NewGuid().ToString("N"));
		Program.Start("Game");
		RunUntil(() => Game.Instance != null && Game.Instance.CurrentScene is LoginScene, 600);
	}

	/// <summary>
	/// Runs frames until the condition holds or the frames are used up; waits a little between
	/// frames so that answers from the server can arrive.
	/// </summary>
	public bool RunUntil(Func<bool> condition, int maxFrames)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition())
			{
				return true;
			}
			PlayerLoop.RunFrame();
			Thread.Sleep(2);
		}
		return condition();
	}

	public void Dispose()
	{
		Server.Stop();
	}
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<StartedGame>
{
}
