using System;
using System.Xml;
using UnityEngine;

/// <summary>
/// 运行平台和服务器地址。地址由 Data/Config/ServerSetting.xml（host、port）得出，
/// 环境变量 GAME_SERVER_PORT 设置时代替其中的端口：
/// 登录服 http://host:port/login，游戏服 http://host:port/game，数据服 http://host:port/data/
/// </summary>
public class GamePlatform
{
	public const string serverSettingFilePath = "Data/Config/ServerSetting.xml";

	private string serverHost = string.Empty;
	private string serverPort = string.Empty;

	private GamePlatform()
	{
		LoadServerSetting();
	}

	private static GamePlatform instance;
	public static GamePlatform Instance
	{
		get
		{
			if (instance == null)
				instance = new GamePlatform();
			return instance;
		}
	}

	private void LoadServerSetting()
	{
		string settingStr = FileTools.GetResourcesFileToString(serverSettingFilePath);
		if (settingStr != null && settingStr.Length > 0)
		{
			try
			{
				XmlDocument xmld = new XmlDocument();
				// A null resolver means no external entities or DTDs are fetched while parsing.
				xmld.XmlResolver = null;
				xmld.LoadXml(settingStr);
				XmlNode node = xmld.DocumentElement;
				if (node.Attributes["host"] != null)
					serverHost = node.Attributes["host"].Value;
				if (node.Attributes["port"] != null)
					serverPort = node.Attributes["port"].Value;
			}
			catch (Exception ex)
			{
				GameDebug.LogError("服务器设置文件格式错啦！ name = " + serverSettingFilePath + " " + ex.Message);
			}
		}
		else
		{
			GameDebug.LogError("没找到服务器设置文件！ name = " + serverSettingFilePath);
		}

		string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		if (!string.IsNullOrEmpty(port))
			serverPort = port;
	}

	private string GetServerRoot()
	{
		return "http://" + serverHost + ":" + serverPort;
	}

	/// <summary>
	/// 登录服务器地址（协议表 url="0"）
	/// </summary>
	public string GetLoginServerUrl()
	{
		return GetServerRoot() + "/login";
	}

	/// <summary>
	/// 游戏服务器地址（协议表 url="1"）
	/// </summary>
	public string GetControllerServerUrl()
	{
		return GetServerRoot() + "/game";
	}

	/// <summary>
	/// 更新数据的下载目录（后面接文件的相对路径）
	/// </summary>
	public string GetDataServerAddress(EnumUpdateDataType type)
	{
		return GetServerRoot() + "/data/";
	}

	public bool IsAndroidPlatform()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public bool isIosPlatform()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer;
	}

	/// <summary>
	/// 苹果商店版本：iOS 上渠道为 "AppStore"（其余 iOS 渠道为越狱平台）
	/// </summary>
	public bool IsIosAppStore()
	{
		// True only on an iPhone player whose channel string is exactly "AppStore".
		return isIosPlatform() && Utilities.GetPlatformType() == "AppStore";
	}
}
