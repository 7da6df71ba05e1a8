using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class GameBattleTests
{
	// The GameBattle start, run by the player as a child process (its own engine state): it goes through the change
	// scene into the test battle scene (id 5), simulates the battle, then plays it back turn by turn to its end.
	[Fact]
	public void GameBattleLoadsTheTestBattleSceneAndPlaysTheBattle()
	{
		string player = Path.Combine(AppContext.BaseDirectory, "UnityPlayer.dll");
		string dataPath = Path.Combine(Path.GetTempPath(), "GameBattleTests-" + Guid.NewGuid().ToString("N"));
		ProcessStartInfo start = new ProcessStartInfo("dotnet");
		start.ArgumentList.Add(player);
		start.ArgumentList.Add("GameBattle");
		start.ArgumentList.Add("20");
		start.RedirectStandardOutput = true;
		start.RedirectStandardError = true;
		start.Environment["UNITY_PERSISTENT_DATA_PATH"] = dataPath;
		try
		{
			using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
			{
				var stderr = process.StandardError.ReadToEndAsync();
				string stdout = process.StandardOutput.ReadToEnd();
				Assert.True(process.WaitForExit(120000), "the player did not end");
				string log = stdout + stderr.Result;

				Assert.Equal(0, process.ExitCode);
				Assert.Contains("ChangeScene sceneId = 5", log);
				Assert.Contains("GetBaseScene  sceneId = 5", log);
				// BattleScene.BeginRound: the simulated battle, logged by BattleDataManager.
				Assert.Contains("battleDebugLog ", log);
				// The play-back begins after the one-second count-down (BattleScene.BeginBattleCountDown).
				Assert.Contains("BeginBattleCountDown", log);
				Assert.DoesNotContain("Exception", log);
			}
		}
		finally
		{
			if (Directory.Exists(dataPath))
				Directory.Delete(dataPath, true);
		}
	}
}
