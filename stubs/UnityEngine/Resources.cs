// Stand-in for the Unity engine: UnityEngine.Resources.
// Load(path) finds a file under AppContext.BaseDirectory/Resources named path with any extension: a TextAsset.
// Anything else is art the project does not carry: a blank placeholder (a GameObject prefab named after the
// path, holding only an Animation without clips, or a blank Texture/AudioClip/Material when that is the type asked for).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
		static Dictionary<string, Action<GameObject>> s_Prefabs = new Dictionary<string, Action<GameObject>>();

		// The host fills a placeholder prefab (a path), or those of a folder (ending in '/', e.g. "Prefabs/Hero/"), with what
		// that art holds; a script it adds holds blank widgets for its serialized fields (Placeholder).
		public static void RegisterPrefab(string folder, Action<GameObject> fill) { s_Prefabs[folder] = fill; }

		// The host names a script that no prefab carries, as the code adds it itself (Placeholder.Take).
		public static void RegisterNotCarried(Type script) { Placeholder.s_NotCarried.Add(script); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object loaded;
			if (s_Loaded.TryGetValue(key, out loaded) && loaded)
				return loaded;
			string file = FindFile(path);
			if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				loaded = new TextAsset(file);
			else
				loaded = Blank(path, systemTypeInstance);
			s_Loaded[key] = loaded;
			return loaded;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.m_IsDone = true;
			return op;
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full);
			string stem = Path.GetFileName(full);
			if (!Directory.Exists(dir))
				return null;
			string[] files = Directory.GetFiles(dir, stem + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
				if (Path.GetFileNameWithoutExtension(f) == stem)
					return f;
			return File.Exists(full) ? full : null;
		}

		static Object Blank(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object blank;
			if (type == typeof(Texture) || type == typeof(Texture2D))
				blank = new Texture2D(0, 0, TextureFormat.Alpha8, false);
			else if (type == typeof(AudioClip))
				blank = new AudioClip();
			else if (type == typeof(Material))
				blank = new Material((Shader)null);
			else if (type.IsAssignableFrom(typeof(GameObject)))
			{
				// With an Animation (no clips), as the models and effects the scripts animate carry one.
				blank = new GameObject(name, true);
				((GameObject)blank).m_Blank = true;
				((GameObject)blank).AddComponent<Animation>();
				foreach (KeyValuePair<string, Action<GameObject>> prefab in s_Prefabs)
					if (path == prefab.Key || (prefab.Key.EndsWith("/") && path.StartsWith(prefab.Key, StringComparison.Ordinal)))
						prefab.Value((GameObject)blank);
			}
			else
				return null;
			blank.name = name;
			return blank;
		}

		internal static void Reset()
		{
			s_Loaded.Clear();
			s_Prefabs.Clear();
			Placeholder.s_NotCarried.Clear();
		}
	}
}
