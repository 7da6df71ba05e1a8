/*
 * Each call writes to Unity's console and also adds the message, as a string, to the on-screen
 * UnityGuiConsole, where warnings and errors get a prefix.
 */
using UnityEngine;

/// <summary>
/// 游戏日志：转给引擎的 Debug，并在屏幕控制台（UnityGuiConsole）留一份
/// </summary>
public class GameDebug
{
	public static void Log(object message)
	{
		Debug.Log(message);
		UnityGuiConsole.AddLog("" + message);
	}

	public static void LogFormat(string format, params object[] args)
	{
		Log(string.Format(format, args));
	}

	public static void LogWarning(object message)
	{
		Debug.LogWarning(message);
		UnityGuiConsole.AddLog("Warning: " + message);
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
		UnityGuiConsole.AddLog("Error: " + message);
	}
}
