using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class GameMethodEditorTests
{
	// The GameMethodEditor start, run by the player as a child process: it loads the config and goes straight into the
	// method editor's scene (id 5), where the sprites enter and MethodEditorSpriteList, opened in the scene, takes the
	// scene's SceneLoadComplete without an exception.
	[Fact]
	public void GameMethodEditorReachesTheEditorScene()
	{
		string player = Path.Combine(AppContext.BaseDirectory, "UnityPlayer.dll");
		string dataPath = Path.Combine(Path.GetTempPath(), "GameMethodEditorTests-" + Guid.NewGuid().ToString("N"));
		ProcessStartInfo start = new ProcessStartInfo("dotnet");
		start.ArgumentList.Add(player);
		start.ArgumentList.Add("GameMethodEditor");
		start.ArgumentList.Add("8");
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
				// MethodEditorSpriteList.OnStart.
				Assert.Contains("asdasdf", log);
				Assert.Contains("GetBaseScene  sceneId = 5", log);
				// BattleScene.BeginBattleCountDown, after MethodEditorScene.SceneMoveComplate sent SceneLoadComplete.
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
