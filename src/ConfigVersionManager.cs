/*
 * Tracks the version of each config file from three tables: the cached copy in the save path, the
 * server copy and the bundled Resources copy. It compares these tables to decide which files to
 * copy from Resources into the save path and which to download from the server. The constructor
 * restores the list of ids still waiting to download. CheckLocalDataFile then WriteLocalDataFile
 * refresh the save path from Resources, and CheckDataFileVersion then UpdateNewConfigData download
 * what the server has newer. The download coroutines share the counter fields that GetDownLoadTips
 * reads, and they report success or failure through LoginUI's static flags.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System;
using System.IO;
using System.Collections.Generic;



public class ConfigVersionManager : IVersionTips
{
	public const string configVersionFilePath = "Data/Config/ConfigVersionPrototype.xml";

	/// <summary>
	/// Filled by LoadConfigVersionData(false) and treated as the cached versions by
	/// GetConfigVersionData and by both comparison methods.
	/// </summary>
	public Dictionary<int, ConfigVersionData> dicConfigVersionData;


	/// <summary>
	/// Filled by LoadConfigVersionData(true), which reads the same file path again. It supplies the
	/// names, versions and sizes of files to download.
	/// </summary>
	public Dictionary<int, ConfigVersionData> dicConfigVersionDataNew;

	/// <summary>
	/// Bundled versions, compared against the cache in CheckLocalDataFile.
	/// </summary>
	public Dictionary<int, ConfigVersionData> dicConfigVersionDataResources;

	/// <summary>
	/// Rebuilt by CheckLocalDataFile and consumed by WriteLocalDataFile.
	/// </summary>
	public Dictionary<int, ConfigVersionData> dicWriteToCacheData;



	/// <summary>
	/// When true, each file written to the save path holds the output of Encryption.EncryptDES, and
	/// reads from the save path are decrypted. Reads from Resources are used as they are.
	/// </summary>
	private bool isConfigEncryption = true;

	/// <summary>
	/// When false, LoadConfigDataString always reads from Resources.
	/// </summary>
	public bool isLoadFromCachePath = true;



	/// <summary>
	/// currSrcIndex is the 1-based position of the file now downloading, progress is that request's
	/// percent (0 to 100), and srcCount is the total. All three are formatted by GetDownLoadTips.
	/// </summary>
	public int currSrcIndex = 0;
	public int progress = 0;
	public int srcCount = 0;

	/// <summary>
	/// Sum of FileSize over the pending ids, computed in CheckDataFileVersion.
	/// </summary>
	public float updateConfigFileSize = 0;

	/// <summary>
	/// Name, under the save path's "Data/" folder, of the file that stores the pending ids.
	/// </summary>
	private string updateConfigeDataKey = "dicUpdateConfige.txt";



	/// <summary>
	/// Prepended directly to relative paths such as "Data/Config/X.xml", so it must supply any
	/// separator the URL needs.
	/// </summary>
	public string serverPath = string.Empty;

	public string currFileName = string.Empty;


	/// <summary>
	/// Ids of files still to download, kept without duplicates and saved after each change so an
	/// interrupted update can resume.
	/// </summary>
	public List<int> updateConfigList = new List<int>();



	/// <summary>
	/// Private, so the only instance comes from Instance. It creates the Data/Config folder before
	/// anything writes there, then restores updateConfigList.
	/// </summary>
	private ConfigVersionManager()
	{
		this.dicConfigVersionData = new Dictionary<int, ConfigVersionData>();
		this.dicConfigVersionDataNew = new Dictionary<int, ConfigVersionData>();
		this.dicConfigVersionDataResources = new Dictionary<int, ConfigVersionData>();
		this.dicWriteToCacheData = new Dictionary<int, ConfigVersionData>();
		this.serverPath = GamePlatform.Instance.GetDataServerAddress (EnumUpdateDataType.configData);

		DirectoryInfo dir = new DirectoryInfo(FileTools.GetSaveDataPath() + "Data/Config");
		if(!dir.Exists)dir.Create();

		this.LoadUpdateConfigData ();
	}

	private static ConfigVersionManager instance = null;
	/// <summary>
	/// Created on first access.
	/// </summary>
	public static ConfigVersionManager Instance
	{
		get
		{
			if(instance == null)
				instance = new ConfigVersionManager();
			return instance;
		}
	}

	/// <summary>
	/// Resets the values that GetDownLoadTips reports.
	/// </summary>
	public void ResetDownLoadFile()
	{
		currSrcIndex = 0;
		currFileName = string.Empty;
		progress = 0;
		srcCount = 0;
	}

	//加载config节点版本控制数据
	public void LoadConfigVersionData(bool isNew = false)
	{
		try{
		XmlDocument xmld = new XmlDocument ();

		string configDocStr = LoadConfigDataString (configVersionFilePath);
		if(configDocStr == null || configDocStr.Length == 0)
		{
			GameDebug.Log("是不是版本表配置错误，没找到此表或文件格式不正确！"); return;
		}


		xmld.LoadXml (configDocStr);

		// Assumes the first node is the XML declaration and its next sibling is the root element;
		// each child of the root becomes one entry.
		XmlNode xn = xmld.FirstChild;
		xn = xn.NextSibling;
		XmlNodeList xnl = xn.ChildNodes;

		for (int i = 0; i < xnl.Count; i++)
		{
			XmlNode node = xnl[i];
			ConfigVersionData data = new ConfigVersionData ();
			data.LoadData (node);
			// A later entry with the same PrototypeId replaces an earlier one.
			if (isNew) 
			{
				if (this.dicConfigVersionDataNew.ContainsKey (data.PrototypeId)) 
					this.dicConfigVersionDataNew[data.PrototypeId] = data;
				else
					this.dicConfigVersionDataNew.Add (data.PrototypeId, data);
			}
			else
			{
				if (this.dicConfigVersionData.ContainsKey (data.PrototypeId)) 
					this.dicConfigVersionData[data.PrototypeId] = data;
				else
					this.dicConfigVersionData.Add (data.PrototypeId, data);
			}
		}
		}catch (Exception) {
			// Any exception, including a parse error, is only logged, and entries added before the
			// failure stay in the dictionary.
			GameDebug.LogError("配置表文件格式错啦！！！！！  name = " +     configVersionFilePath                                );
		}
	}

	/// <summary>
	/// Has no try/catch, so a missing or malformed bundled table throws to the caller.
	/// </summary>
	public void LoadConfigVersionDataFromResources()
	{
		XmlDocument xmld = new XmlDocument ();

		string configDocStr = FileTools.GetResourcesFileToString (configVersionFilePath);



		xmld.LoadXml (configDocStr);
		
		XmlNode xn = xmld.FirstChild;
		xn = xn.NextSibling;
		XmlNodeList xnl = xn.ChildNodes;
		
		for (int i = 0; i < xnl.Count; i++)
		{
			XmlNode node = xnl[i];
			ConfigVersionData data = new ConfigVersionData ();
			data.LoadData (node);

			if (this.dicConfigVersionDataResources.ContainsKey (data.PrototypeId)) 
				this.dicConfigVersionDataResources[data.PrototypeId] = data;
			else
				this.dicConfigVersionDataResources.Add (data.PrototypeId, data);
		}
	}

	//获取缓存的config节点版本
	public ConfigVersionData GetConfigVersionData(int id)
	{
		if(this.dicConfigVersionData.ContainsKey(id))
		{
			return this.dicConfigVersionData[id];
		}
		return null;
	}

	//获取服务器的config节点版本
	public ConfigVersionData GetConfigVersionDataNew(int id)
	{
		if(this.dicConfigVersionDataNew.ContainsKey(id))
		{
			return this.dicConfigVersionDataNew[id];
		}
		return null;
	}

	public void CheckLocalDataFile()
	{
		this.dicWriteToCacheData.Clear ();

		foreach(KeyValuePair<int, ConfigVersionData> pair in dicConfigVersionDataResources)
		{
			// Entries named "0" or with ReadType -1 are skipped here, in WriteLocalDataFile and in
			// CheckDataFileVersion.
			if (pair.Value.Name.Equals("0") || pair.Value.ReadType == -1) continue;

			string fileName = "Data/Config/" + pair.Value.Name + "." + pair.Value.Type;
			ConfigVersionData cvd = GetConfigVersionData(pair.Key);
			// A file is selected when the save path lacks it, or when the bundled version is
			// greater than the cached one. For example, bundled 5 against cached 3 is copied. If
			// the file exists but has no cached entry, it is not selected.
			if (!FileTools.HasFile(FileTools.GetSaveDataPath() + fileName) || (cvd != null && pair.Value.Version > cvd.Version))
			{
				if (this.dicWriteToCacheData.ContainsKey (pair.Key)) 
					this.dicWriteToCacheData[pair.Key] = pair.Value;
				else
					this.dicWriteToCacheData.Add (pair.Key, pair.Value);
			}
		}
	}

	public bool WriteLocalDataFile()
	{
		GameDebug.Log ("WriteLocalDataFile dicWriteToCacheData.Count = " + dicWriteToCacheData.Count);
		// Returns false without touching the version files when nothing was selected.
		if (this.dicWriteToCacheData.Count <= 0) 
			return false;

		foreach (KeyValuePair<int, ConfigVersionData> pair in dicWriteToCacheData) 
		{
			if (pair.Value.Name.Equals("0") || pair.Value.ReadType == -1) continue;

			string fileName = pair.Value.Name + "." + pair.Value.Type;
			string str = FileTools.GetResourcesFileToString("Data/Config/" + fileName);
			if(isConfigEncryption)
				str = Encryption.EncryptDES (str);

			FileTools.WriteStringToFile(FileTools.GetSaveDataPath() + "Data/Config/" + fileName, str);
			GameDebug.Log ("配置数据从Resource复制过来" + fileName + "   oldVersion:" + pair.Value.Version);
		}

		// After the data files, both bundled version tables overwrite the cached ones, so the next
		// cache read of the version table sees the bundled versions.
		string strConfigVersionFile = FileTools.GetResourcesFileToString (configVersionFilePath);
		if(isConfigEncryption)
			strConfigVersionFile = Encryption.EncryptDES (strConfigVersionFile);
		FileTools.WriteStringToFile (FileTools.GetSaveDataPath() + configVersionFilePath, strConfigVersionFile);

		string strConfigResVersionFile = FileTools.GetResourcesFileToString ("Data/Config/ResourcesVersionPrototype.xml");
		if(isConfigEncryption)
			strConfigResVersionFile = Encryption.EncryptDES (strConfigResVersionFile);
		FileTools.WriteStringToFile (FileTools.GetSaveDataPath() + "Data/Config/ResourcesVersionPrototype.xml", strConfigResVersionFile);

		return true;
	}

	public string LoadConfigDataString(string fileName)
	{
		string str = null;

		string filePath = FileTools.GetSaveDataPath () + fileName;
		// The cache is used only when enabled and the file exists, and decryption applies only on
		// that branch.
		if (this.isLoadFromCachePath && FileTools.HasFile (filePath)) 
		{
			GameDebug.Log("从保存路径读取。。。" + fileName);
			str = FileTools.ReadFileToString (filePath);
			if(isConfigEncryption)
				str = Encryption.DecryptDES (str);
		} 
		else 
		{
			GameDebug.Log("从资源路径读取。。。" + fileName);
			str = FileTools.GetResourcesFileToString (fileName);
		}

		return str;
	}



	#region 下载最新配置数据
	//下载单一配置数据
	public IEnumerator DownLoadSingleFile(string fileName)
	{
		GameDebug.Log ("DownLoadSingleFile serverPath = " + serverPath + " fileName = " + fileName);

		progress = 0;
		WWW www = new WWW(serverPath + fileName);
		if (www != null && www.error == null) 
		{
			// Polls once per frame. If the request already reports an error, the loop is skipped
			// and GotWWW reports the failure.
			while(!www.isDone)
			{
				progress = (int)(www.progress * 100);
				yield return 1;
			}
		}
		if (!GotWWW (www, fileName)) {
		}
		// Cleared whatever GotWWW returned.
		LoginUI.isWaitLoad = false;
	}

	//下载需要更新的多个配置数据
	public IEnumerator DownLoadVersionFile(params string[] fileName)
	{
		GameDebug.Log ("DownLoadVersionFile serverPath = " + serverPath + " fileName = " + fileName);

		bool isUpdateSuccess = true;
		
		currSrcIndex = 0;
		srcCount = 2;
		for (int i = 0; i < fileName.Length; i++)
		{
			currSrcIndex ++;

			progress = 0;
			WWW www = new WWW(serverPath + fileName[i]);
			if (www != null && www.error == null) 
			{
				while(!www.isDone)
				{
					progress = (int)(www.progress * 100);
					yield return 1;
				}
			}

			// Stops at the first failed file, so later files are not attempted.
			if (!GotWWW (www, fileName[i])) 
			{
				isUpdateSuccess = false;
				break;
			}
		}

		if (isUpdateSuccess) 
		{
			LoginUI.isWaitLoad = false;
			ResetDownLoadFile();
		} 
		else 
		{
			// Both buttons step LoginUI.updateStep back; NO also quits the game.
			UIManager.Instance.OpenDoubleMessageBox (LanguageManager.Instance.GetText (1000779), ButtonUpdateConfigOK, ButtonUpdateConfigNO);
		}
		
	}




	//检查服务器文件是否有新数据
	public void CheckDataFileVersion()
	{
		foreach(KeyValuePair<int, ConfigVersionData> pair in dicConfigVersionDataNew)
		{
			if (pair.Value.Name.Equals("0") || pair.Value.ReadType == -1) continue;

			string fileName = "Data/Config/" + pair.Value.Name + "." + pair.Value.Type;
			// A missing file is queued whatever its version. An existing file is queued only when
			// the server version exceeds the cached one, and never when it has no cached entry.
			if (!FileTools.HasFile(FileTools.GetSaveDataPath() + fileName))
			{
				GameDebug.Log ("此数据本地不存在下载" + fileName + " newVersion:" + pair.Value.Version);
				AddConfigStateData(pair.Key);
			}
			else
			{
				ConfigVersionData cvd = GetConfigVersionData(pair.Key);
				if (cvd != null && pair.Value.Version > cvd.Version) 
				{
					GameDebug.Log ("此数据表版本号不同下载!" + fileName + " newVersion:" + pair.Value.Version + " oldVersion:" + cvd.Version);
					AddConfigStateData(pair.Key);
				}
			}
		}

		// Saved before downloading starts. The list may still hold ids restored from an earlier
		// run, and AddConfigStateData keeps them unique.
		this.SaveUpdateConfigData();

		this.srcCount = updateConfigList.Count;
		GameDebug.Log ("要下载的数据个数 = " + this.srcCount);

		this.updateConfigFileSize = 0;
		// Ids absent from the server table add nothing to the size.
		foreach(var tempId in updateConfigList)
		{
			if(dicConfigVersionDataNew.ContainsKey(tempId))
			{
				var configVersionData = dicConfigVersionDataNew[tempId];
				this.updateConfigFileSize += configVersionData.FileSize;
			}
		}
	}



	public IEnumerator UpdateNewConfigData()
	{
		bool isUpdateSuccess = true;
		
		currSrcIndex = 0;
		// Iterates over a copy because updateConfigList.Remove runs inside the loop.
		List<int> tempCompleteList = new List<int> (this.updateConfigList);
		foreach(var tempId in tempCompleteList)
		{
			// Skipped ids do not advance currSrcIndex.
			if(!dicConfigVersionDataNew.ContainsKey(tempId)) continue;

			var configVersionData = dicConfigVersionDataNew[tempId];
			currSrcIndex++;

			string fileName = "Data/Config/" + configVersionData.Name + "." + configVersionData.Type;

			progress = 0;
			WWW www = new WWW(serverPath + fileName);
			if (www != null && www.error == null) 
			{
				while(!www.isDone)
				{
					progress = (int)(www.progress * 100);
					yield return 1;
				}
			}
			
			// The id is removed and the list saved right away, so after a failure only unfinished
			// ids remain.
			if (this.GotWWW (www, fileName)) 
			{
				this.updateConfigList.Remove (tempId);
				SaveUpdateConfigData();
			}
			else
			{
				isUpdateSuccess = false;
				break;
			}

			// Reloads the new file: ReadType 0 by path through PrototypeManager, ReadType 2 only
			// for Language and ControllerMap. Other types are not reloaded here.
			if (configVersionData.ReadType == 0) 
			{
				PrototypeManager.Instance.LoadData(fileName);
			} 
			else if (configVersionData.ReadType == 2) 
			{
				if (configVersionData.Name.Equals("Language")) 
				{
					LanguageManager.Instance.LoadLanguageData();
				} 
				else if (configVersionData.Name.Equals("ControllerMap")) 
				{
					MessageController.Instance.LoadControllerMap();
				}
			}
		}
		
		if (isUpdateSuccess) 
		{
			LoginUI.isWaitLoad = false;
			ResetDownLoadFile();
		} 
		else 
		{
			UIManager.Instance.OpenDoubleMessageBox (LanguageManager.Instance.GetText (1000779), ButtonUpdateConfigOK, ButtonUpdateConfigNO);
		}
	}
	
	
	private bool GotWWW(WWW www, string fileName)
	{
		if (www == null || www.error != null) 
		{
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30056));
			GameDebug.Log ("CheckDataFileVersion error : " + www.error);
			return false;
		}
		
		// Writes go to GetSaveDataPath() plus fileName, so only relative names without ".."
		// segments are accepted.
		if (!IsRelativeSubPath (fileName)) 
		{
			GameDebug.LogError ("CheckDataFileVersion invalid fileName : " + fileName);
			return false;
		}
		
		GameDebug.Log ("fileName = " + fileName + " 下载成功！");
		
		byte[] bytes = www.bytes;
		// The raw bytes are written first. With encryption on, the file is read back as a string,
		// encrypted and overwritten.
		FileTools.WriteBytesToFile (FileTools.GetSaveDataPath() + fileName, bytes);

		if (isConfigEncryption) 
		{
			string readFileSTr = FileTools.ReadFileToString(FileTools.GetSaveDataPath() + fileName);
			readFileSTr = Encryption.EncryptDES (readFileSTr);
			FileTools.WriteStringToFile(FileTools.GetSaveDataPath() + fileName, readFileSTr);
		}
		
		return true;
	}

	private static bool IsRelativeSubPath(string fileName)
	{
		// For example, "Data/Config/A.xml" passes, while "/A.xml" is rejected as rooted and
		// "Data/../A.xml" fails on its ".." segment.
		if (string.IsNullOrEmpty (fileName) || fileName.IndexOfAny (Path.GetInvalidPathChars ()) >= 0 || Path.IsPathRooted (fileName))
			return false;
		foreach (string part in fileName.Split ('/', '\\'))
		{
			if (part == "..") return false;
		}
		return true;
	}

	/// <summary>
	/// Decrementing updateStep sends the login flow back one step so the update can be repeated.
	/// </summary>
	private void ButtonUpdateConfigOK (ButtonScript obj, object args, object param1,object param2)
	{
		LoginUI.updateStep--;
		LoginUI.isWaitLoad = false;
		currSrcIndex = 0;
	}

	private void ButtonUpdateConfigNO (ButtonScript obj, object args, object param1,object param2)
	{
		LoginUI.updateStep--;
		LoginUI.isWaitLoad = false;
		currSrcIndex = 0;
		Game.Instance.GameQuit ();
	}

	public string GetDownLoadTips()
	{
		// For example, index 3 of 10 at 45 percent gives "3/10  45%".
		return currSrcIndex + "/" + srcCount + "  " + progress + "%";
	}
	#endregion

	#region 下载的配置数据序列化
	public void AddConfigStateData(int id)
	{
		if (!this.updateConfigList.Contains (id)) 
		{
			this.updateConfigList.Add (id);
		}
	}

	/// <summary>
	/// Writes each id followed by a comma, such as "12,34,"; an empty list writes an empty string.
	/// </summary>
	public void SaveUpdateConfigData()
	{
		string str = string.Empty;
		foreach (int id in this.updateConfigList)
		{
			str += id + ",";
		}
		FileTools.WriteStringToFile(FileTools.GetSaveDataPath() + "Data/" + this.updateConfigeDataKey, str);
	}

	public void LoadUpdateConfigData()
	{
		// A missing file is created empty and the list cleared.
		if(!FileTools.HasFile(FileTools.GetSaveDataPath() + "Data/" + this.updateConfigeDataKey))
		{
			FileTools.WriteStringToFile (FileTools.GetSaveDataPath() + "Data/" + this.updateConfigeDataKey, string.Empty);
			this.updateConfigList.Clear();
			return;
		}

		string str = FileTools.ReadFileToString (FileTools.GetSaveDataPath() + "Data/" + this.updateConfigeDataKey);
		if (str == null) 
		{
			this.updateConfigList.Clear();
		} 
		else 
		{
			// "12,34," splits into "12", "34" and a trailing "". That empty token parses to 0 and
			// is dropped, so id 0 can never be restored.
			string[] strs = str.Split(',');
			for(int i = 0; i < strs.Length; i ++)
			{
				int id = 0;
				int.TryParse(strs[i], out id);
				if(id != 0)this.AddConfigStateData(id);
			}
		}
	}
	#endregion
}
