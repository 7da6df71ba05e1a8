/*
 * Lazy singleton that loads engine Resources assets, logging any path that fails, and reads
 * resource version tables into two maps keyed by id: one for the local table and one for the
 * server copy. Both version loads go through LoadResourceVersionData, which reads the same config
 * path through ConfigVersionManager and fills whichever map it is given.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// 资源加载（引擎的 Resources）和资源版本表（Data/Config/ResourcesVersionPrototype.xml）
/// </summary>
public class ResourcesManager
{
	public const string resourcesVersionFilePath = "Data/Config/ResourcesVersionPrototype.xml";

	//本地的资源版本
	private Dictionary<int, ResourcesVersionPrototype> dicResourcesVersionData = new Dictionary<int, ResourcesVersionPrototype>();

	//服务器下载的资源版本
	private Dictionary<int, ResourcesVersionPrototype> dicResourcesVersionDataNew = new Dictionary<int, ResourcesVersionPrototype>();

	private ResourcesManager()
	{
	}

	private static ResourcesManager instance;
	public static ResourcesManager Instance
	{
		get
		{
			if (instance == null)
				instance = new ResourcesManager();
			return instance;
		}
	}

	#region 资源加载
	/// <summary>
	/// 加载资源（路径不带扩展名，相对 Resources）
	/// </summary>
	public UnityEngine.Object ResourcesLoad(string path)
	{
		UnityEngine.Object obj = Resources.Load(path);
		// A failed load is logged but still returns null, so callers must check the result.
		if (obj == null)
		{
			GameDebug.LogError("ResourcesManager ResourcesLoad: Failed = " + path);
		}
		return obj;
	}

	/// <summary>
	/// 加载预设并实例化
	/// </summary>
	public GameObject ResourcesLoadInstance(string path)
	{
		UnityEngine.Object prefab = ResourcesLoad(path);
		if (prefab == null)
		{
			// Returns null rather than passing null on to Instantiate.
			return null;
		}
		// The as cast gives null when the asset is not a GameObject.
		return UnityEngine.Object.Instantiate(prefab) as GameObject;
	}

	/// <summary>
	/// 加载预设并在指定位置实例化
	/// </summary>
	public GameObject ResourcesLoadInstance(string path, Vector3 position, Quaternion rotation)
	{
		GameObject go = ResourcesLoadInstance(path);
		if (go != null)
		{
			go.transform.position = position;
			go.transform.rotation = rotation;
		}
		return go;
	}
	#endregion

	#region 资源版本
	/// <summary>
	/// 读本地的资源版本表
	/// </summary>
	public void LoadLocalResourceVersionData()
	{
		LoadResourceVersionData(dicResourcesVersionData);
	}

	/// <summary>
	/// 读从服务器下载下来的资源版本表（下载后写在缓存目录的同一文件）
	/// </summary>
	public void LoadServerResourceVersionData()
	{
		LoadResourceVersionData(dicResourcesVersionDataNew);
	}

	private void LoadResourceVersionData(Dictionary<int, ResourcesVersionPrototype> dicData)
	{
		try
		{
			string versionStr = ConfigVersionManager.Instance.LoadConfigDataString(resourcesVersionFilePath);
			// A missing or empty string only logs a message and leaves the map unchanged.
			if (versionStr == null || versionStr.Length == 0)
			{
				GameDebug.Log("是不是资源版本表配置错误，没找到此表或文件格式不正确！");
				return;
			}

			XmlDocument xmld = new XmlDocument();
			// Setting XmlResolver to null stops the parser from fetching external entities or
			// DTDs.
			xmld.XmlResolver = null;
			xmld.LoadXml(versionStr);

			foreach (XmlNode node in xmld.DocumentElement.ChildNodes)
			{
				// Comments, whitespace and other non-element nodes are skipped.
				if (node.NodeType != XmlNodeType.Element)
					continue;
				ResourcesVersionPrototype data = new ResourcesVersionPrototype();
				data.LoadData(node);
				// Indexer assignment means a repeated PrototypeId overwrites the earlier row
				// instead of throwing, and entries left from earlier loads stay in the map.
				dicData[data.PrototypeId] = data;
			}
		}
		catch (Exception ex)
		{
			GameDebug.LogError("资源版本表文件格式错啦！！！！！  name = " + resourcesVersionFilePath);
			GameDebug.LogError(ex.ToString());
		}
	}
	#endregion
}
