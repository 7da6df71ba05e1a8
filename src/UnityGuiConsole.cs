/*
 * On each OnGUI pass, draws two buttons along the top-right edge and, while toggled on, a label
 * below them with the buffered log lines. The buffer is static and guarded by a lock, so AddLog
 * works from any thread and needs no instance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 屏幕上的调试控制台（Game.isShowLogoutButton 时加上）：右上角“注销”按钮重新登录，
/// “日志”按钮显示/隐藏最近的 GameDebug 日志
/// </summary>
public class UnityGuiConsole : MonoBehaviour
{
	private const int maxLogCount = 30;
	private const float buttonWidth = 100f;
	private const float buttonHeight = 40f;

	private static readonly Queue<string> logQueue = new Queue<string>();

	private bool isShowLog = false;

	/// <summary>
	/// GameDebug 每条日志都记一份，只留最近的 maxLogCount 条
	/// </summary>
	public static void AddLog(string log)
	{
		lock (logQueue)
		{
			logQueue.Enqueue(log);
			// A while loop trims back to 30 entries; at 31 after an enqueue, the oldest one is
			// dropped.
			while (logQueue.Count > maxLogCount)
			{
				logQueue.Dequeue();
			}
		}
	}

	private void OnGUI()
	{
		// The logout button is flush right at x = width - 100; the log button sits just left of it
		// at width - 200.
		if (GUI.Button(new Rect(Screen.width - buttonWidth, 0f, buttonWidth, buttonHeight), "注销"))
		{
			Game.Instance.Logout(true);
		}
		if (GUI.Button(new Rect(Screen.width - buttonWidth * 2f, 0f, buttonWidth, buttonHeight), "日志"))
		{
			isShowLog = !isShowLog;
		}
		if (isShowLog)
		{
			string text;
			lock (logQueue)
			{
				// Joined under the same lock AddLog takes, so the snapshot isn't read while
				// another thread enqueues.
				text = string.Join("\n", logQueue.ToArray());
			}
			GUI.Label(new Rect(0f, buttonHeight, Screen.width, Screen.height - buttonHeight), text);
		}
	}
}
