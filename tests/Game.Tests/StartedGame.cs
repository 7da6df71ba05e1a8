using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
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

	/// <summary>
	/// The exceptions that the engine stand-in logged (Debug.LogException), in order.
	/// </summary>
	public readonly List<string> Exceptions = new List<string>();

	public StartedGame()
	{
		Console.SetError(new LogWriter(Console.Error, Exceptions));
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

	/// <summary>
	/// Passes the error log on and keeps each logged exception.
	/// </summary>
	private sealed class LogWriter : TextWriter
	{
		private readonly TextWriter inner;
		private readonly List<string> exceptions;

		public LogWriter(TextWriter inner, List<string> exceptions)
		{
			this.inner = inner;
			this.exceptions = exceptions;
		}

		public override Encoding Encoding
		{
			get { return inner.Encoding; }
		}

		public override void WriteLine(string value)
		{
			if (value != null && value.StartsWith("Exception: ", StringComparison.Ordinal))
			{
				lock (exceptions)
				{
					exceptions.Add(value);
				}
			}
			inner.WriteLine(value);
		}
	}
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<StartedGame>
{
}
