using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// The GameBattle and GameMethodEditor starts, each run by the player as a child process (its own engine
/// state and save folder), as the README starts them.
/// </summary>
public class PlayerStartTests
{
	// Goes through the change scene into the test battle scene (id 5), simulates the battle, then plays it back.
	[Fact]
	public void GameBattleLoadsTheTestBattleSceneAndPlaysTheBattle()
	{
		string log = RunPlayer("GameBattle", 20);
		Assert.Contains("ChangeScene sceneId = 5", log);
		Assert.Contains("GetBaseScene  sceneId = 5", log);
		// BattleScene.BeginRound: the simulated battle, logged by BattleDataManager.
		Assert.Contains("battleDebugLog ", log);
		// The play-back begins after the one-second count-down (BattleScene.BeginBattleCountDown).
		Assert.Contains("BeginBattleCountDown", log);
	}

	// Loads the config and goes straight into the method editor's scene (id 5), where MethodEditorSpriteList,
	// placed in the scene, takes the scene's SceneLoadComplete.
	[Fact]
	public void GameMethodEditorReachesTheEditorScene()
	{
		string log = RunPlayer("GameMethodEditor", 8);
		// MethodEditorSpriteList.OnStart.
		Assert.Contains("asdasdf", log);
		Assert.Contains("GetBaseScene  sceneId = 5", log);
		// BattleScene.BeginBattleCountDown, after MethodEditorScene.SceneMoveComplate sent SceneLoadComplete.
		Assert.Contains("BeginBattleCountDown", log);
	}

	/// <summary>
	/// Runs the player with a start component for some seconds; it must end by itself, with exit code 0 and no
	/// exception in its log. Returns the log.
	/// </summary>
	private static string RunPlayer(string startComponent, int seconds)
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "PlayerStartTests-" + Guid.NewGuid().ToString("N"));
		ProcessStartInfo start = new ProcessStartInfo("dotnet");
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "UnityPlayer.dll"));
		start.ArgumentList.Add(startComponent);
		start.ArgumentList.Add(seconds.ToString());
		start.RedirectStandardOutput = true;
		start.RedirectStandardError = true;
		start.Environment["UNITY_PERSISTENT_DATA_PATH"] = dataPath;
		try
		{
			// The game has a Process class of its own.
			using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
			{
				var stderr = process.StandardError.ReadToEndAsync();
				string stdout = process.StandardOutput.ReadToEnd();
				Assert.True(process.WaitForExit(120000), "the player did not end");
				string log = stdout + stderr.Result;
				Assert.Equal(0, process.ExitCode);
				Assert.DoesNotContain("Exception", log);
				return log;
			}
		}
		finally
		{
			if (Directory.Exists(dataPath))
			{
				Directory.Delete(dataPath, true);
			}
		}
	}
}
