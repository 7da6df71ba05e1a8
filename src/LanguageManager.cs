/*
 * Loads id-to-text pairs from an XML table into a dictionary and looks text up by integer id. A
 * reload fills a new dictionary and swaps it in only after the whole file has parsed, so a failed
 * reload keeps the previous texts. An unknown id returns its own digits, so 30056 becomes "30056".
 */
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// 语言表：Data/Config/Language.xml，每行 &lt;Text id="..." value="..."/&gt;；按编号取文字
/// </summary>
public class LanguageManager
{
	public const string languageFilePath = "Data/Config/Language.xml";

	private Dictionary<int, string> dicText = new Dictionary<int, string>();

	private LanguageManager()
	{
	}

	private static LanguageManager instance;
	public static LanguageManager Instance
	{
		get
		{
			if (instance == null)
				instance = new LanguageManager();
			return instance;
		}
	}

	/// <summary>
	/// 读语言表（缓存目录或资源里），重新读时整张表替换
	/// </summary>
	public void LoadLanguageData()
	{
		try
		{
			string languageStr = ConfigVersionManager.Instance.LoadConfigDataString(languageFilePath);
			if (languageStr == null || languageStr.Length == 0)
			{
				GameDebug.LogError("没找到语言表！ name = " + languageFilePath);
				return;
			}

			XmlDocument xmld = new XmlDocument();
			xmld.XmlResolver = null;
			xmld.LoadXml(languageStr);

			Dictionary<int, string> texts = new Dictionary<int, string>();
			foreach (XmlNode node in xmld.DocumentElement.ChildNodes)
			{
				if (node.NodeType != XmlNodeType.Element || node.Attributes["id"] == null)
					continue;
				// int.Parse throws on a non-numeric id; that aborts the whole load into the catch
				// and leaves the old table in place.
				int id = int.Parse(node.Attributes["id"].Value);
				// For a duplicate id the later row wins, and a row without a value maps to an
				// empty string.
				texts[id] = node.Attributes["value"] != null ? node.Attributes["value"].Value : string.Empty;
			}
			dicText = texts;
		}
		catch (Exception ex)
		{
			GameDebug.LogError("语言表文件格式错啦！！！！！  name = " + languageFilePath);
			GameDebug.LogError(ex.ToString());
		}
	}

	/// <summary>
	/// 按编号取文字；表里没有的编号返回编号本身
	/// </summary>
	public string GetText(int id)
	{
		string text;
		if (dicText.TryGetValue(id, out text))
			return text;
		return id.ToString();
	}
}
