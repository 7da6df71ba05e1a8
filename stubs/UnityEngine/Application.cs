// Stand-in for the Unity engine: UnityEngine.Application.
// platform, dataPath, persistentDataPath and internetReachability are settable so a host or test can choose them.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static RuntimePlatform s_Platform;
		static string s_DataPath;
		static string s_PersistentDataPath;
		static NetworkReachability s_Reachability;

		static Application() { Reset(); }

		// The Windows editor by default: the scripts' desktop branch.
		public static RuntimePlatform platform { get { return s_Platform; } set { s_Platform = value; } }
		// The output folder by default.
		public static string dataPath { get { return s_DataPath; } set { s_DataPath = value; } }
		// The environment variable UNITY_PERSISTENT_DATA_PATH when set, else a folder under the temp dir (PlayerPrefs are saved there).
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value; }
		}
		public static NetworkReachability internetReachability { get { return s_Reachability; } set { s_Reachability = value; } }
		public static bool isPlaying { get { return true; } }
		// Frames per second of PlayerLoop's frames (30 when not set).
		public static int targetFrameRate { get; set; }

		// Loads the scene at the end of this frame: objects not kept by DontDestroyOnLoad are destroyed,
		// then what the host registered for the name is built (PlayerLoop.RegisterScene).
		public static AsyncOperation LoadLevelAsync(string levelName) { return PlayerLoop.LoadLevelAsync(levelName); }

		// Ends PlayerLoop's run after this frame; PlayerPrefs are saved.
		public static void Quit()
		{
			PlayerPrefs.Save();
			PlayerLoop.RequestQuit();
		}

		internal static void Reset()
		{
			s_Platform = RuntimePlatform.WindowsEditor;
			s_DataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
			s_PersistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "UnityPlayer", "persistentData");
			s_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			targetFrameRate = -1;
		}
	}
}
