/*
 * Static helpers for a Unity game: choosing data and save folders, reading and writing files as
 * bytes or text, loading text from Resources, turning XML rows into dictionaries, splitting
 * '|'-separated numbers, checking input strings with regexes, and packing numbers into byte
 * arrays. The file helpers catch and log their own exceptions, so a failed read returns null
 * instead of throwing. The byte packers share a ref skip cursor that each call advances, so a
 * message is written or read field by field in call order.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Text.RegularExpressions;

public class FileTools
{
	public FileTools()
	{
	}

	/// <summary>
	/// Gives the folder for game data files on the current platform; only the iPhone player differs
	/// from Application.dataPath.
	/// </summary>
	public static string GetDataPath()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// The last 5 characters are removed, then everything from the final '/' on. For
			// example "/var/app/Game.app/Data" becomes "/var/app/Game.app", then "/var/app", and
			// the result is "/var/app/Documents".
			string projectPath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
			projectPath = projectPath.Substring(0, projectPath.LastIndexOf('/'));
			return projectPath + "/Documents";
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			return Application.dataPath;
		}
		else if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return Application.dataPath;
		}
		else
		{
			return Application.dataPath;
		}
	}

	/// <summary>
	/// Every branch falls through to the same result: persistentDataPath with a trailing '/', so
	/// callers can append a file name directly.
	/// </summary>
	public static string GetSaveDataPath()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
		}

		return Application.persistentDataPath + "/";
	}

	public static bool HasFile(string fileName)
	{
		return File.Exists(fileName);
	}

	/// <summary>
	/// Returns null when the file can't be opened or read, after logging the error.
	/// </summary>
	public static byte[] ReadFileToBytes(string fileName)
	{
		byte[] myByteArray = null;
		try
		{
			using (Stream sr = new FileStream(fileName, FileMode.Open))
			{
				// The buffer is sized from the stream length, so the whole file is read into one
				// array.
				myByteArray = new byte[sr.Length];
				sr.Read(myByteArray, 0, (int)sr.Length);
			}
		}
		catch (Exception ex)
		{
			GameDebug.LogError("FileTools ReadFileToBytes: " + ex);
		}

		return myByteArray;
	}

	public static void WriteBytesToFile(string fileName, byte[] buffer)
	{
		try
		{
			using (Stream sw = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
			{
				sw.Write(buffer, 0, buffer.Length);
				sw.Flush();
				sw.Close();
			}
		}
		catch (Exception ex)
		{
			GameDebug.LogError("FileTools ReadFileToBytes: " + ex);
		}
	}

	/// <summary>
	/// Returns null on any failure, so callers must check for null before using the text.
	/// </summary>
	public static string ReadFileToString(string fileName)
	{
		string strData = null;
		try
		{
			using (StreamReader sr = File.OpenText(fileName))
			{
				strData = sr.ReadToEnd();
				sr.Close();
			}
		}
		catch (Exception ex)
		{
			GameDebug.LogError("FileTools ReadFileToBytes: " + ex);
		}

		return strData;
	}

	/// <summary>
	/// File.CreateText replaces any existing file. Errors are logged and not rethrown.
	/// </summary>
	public static void WriteStringToFile(string fileName, string strData)
	{
		try
		{
			using (StreamWriter sw = File.CreateText(fileName))
			{
				sw.Write(strData);
				sw.Close();
			}
		}
		catch (System.Exception ex)
		{
			GameDebug.LogError("FileTools WriteStringToFile: " + ex);
		}
	}

	/// <summary>
	/// Streams to bytes.
	/// </summary>
	public static byte[] ReadStreamToBytes(Stream stream, int dataLength)
	{
		if (stream == null)
		{
			return null;
		}

		byte[] resBytes = null;
		byte[] buffer = new byte[dataLength];

		using (MemoryStream memStream = new MemoryStream())
		{
			int bytesSoFar = 0;
			while ((bytesSoFar = stream.Read(buffer, 0, buffer.Length)) > 0)
			{
				memStream.Write(buffer, 0, bytesSoFar);
			}
			resBytes = memStream.ToArray();
			memStream.Close();
		}

		return resBytes;
	}

	/// <summary>
	/// Resources.Load takes a path without an extension, so the part after the last '.' is dropped
	/// first. For example "Config/item.xml" loads "Config/item".
	/// </summary>
	public static string GetResourcesFileToString(string fileName)
	{
		int pos = fileName.LastIndexOf(".");
		if (pos >= 0)
		{
			fileName = fileName.Remove(pos);
		}
		TextAsset binAsset = Resources.Load(fileName) as TextAsset;
		if (binAsset)
		{
			byte[] resBytes = binAsset.bytes;
			// The asset bytes are decoded as UTF-8 and trimmed, which removes leading and trailing
			// whitespace and line breaks.
			return System.Text.Encoding.UTF8.GetString(resBytes).Trim();
		}
		else
		{
			GameDebug.LogError("FileTools GetResourcesFileToString: Failed = " + fileName);
		}

		return null;
	}

	/// <summary>
	/// Each "row" element becomes one dictionary that maps each child's "name" attribute to the
	/// child's trimmed inner text. A null string gives an empty list.
	/// </summary>
	public static List<Dictionary<string, string>> ParseXmlString(string xmlString)
	{
		List<Dictionary<string, string>> dataList = new List<Dictionary<string, string>>();
		if (xmlString != null)
		{
			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				// With no resolver, LoadXml does not fetch external resources such as DTDs or
				// entities.
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(xmlString);
                
				XmlNodeList RowNodeList = xmlDocument.GetElementsByTagName("row");
                
				for (int i=0; i < RowNodeList.Count; ++i)
				{
					XmlNode rowNode = RowNodeList[i];
					Dictionary<string, string> rowData = new Dictionary<string, string>();

					foreach (XmlNode colNode in rowNode.ChildNodes)
					{
						string colName  = colNode.Attributes["name"].Value.Trim();
						string colValue = colNode.InnerText.Trim();
						// Add throws on a repeated column name. That exception, or one from a
						// child with no "name" attribute, lands in the catch below, which ends the
						// parse and keeps only the rows finished before it.
						rowData.Add(colName, colValue);
					}

					dataList.Add(rowData);
				}
			}
			catch (System.Exception ex)
			{
				GameDebug.LogError("FileTools ParseXmlString: Failed = " + ex);
			}
		}
		return dataList;
	}

	public static float[] SplitToFloatArray(string str)
	{
		// Fields split on '|', and blank fields become 0. For example "1||2.5" gives [1, 0, 2.5].
		// The parse uses the invariant culture and throws on bad text.
		string[] strs = str.Split('|');
        float[] values = new float[strs.Length];
		for (int i = 0; i < values.Length; ++i)
		{
			string strValue = strs[i].Trim();
			if (strValue == string.Empty)
			{
				values[i] = 0.0f;
			}
			else
			{
                values[i] = float.Parse(strValue, System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		return values;
	}

	/// <summary>
	/// Same rules as SplitToFloatArray, except that int.Parse gets no culture argument here and
	/// uses the current culture.
	/// </summary>
	public static int[] SplitToIntArray(string str)
	{
		string[] strs = str.Split('|');
		int[] values = new int[strs.Length];
		for (int i = 0; i < values.Length; ++i)
		{
			string strValue = strs[i].Trim();
			if (strValue == string.Empty)
			{
				values[i] = 0;
			}
			else
			{
				values[i] = int.Parse(strValue);
			}
		}
		return values;
	}

    /// <summary>
    /// Reads a config value by key. A missing or blank value is logged and replaced by "0", so a
    /// numeric parse afterwards gives zero instead of throwing.
    /// </summary>
    public static string GetDictionaryValue(Dictionary<string, string> dic, string key)
    {
        string value = string.Empty;
        if (dic.ContainsKey(key))
        {
            value = dic[key].Trim();
        }

        if (value == string.Empty)
        {
            GameDebug.LogError("FileTools GetDictionaryValue: 读取配置数据表中 key = " + key + "不存在或值为空！");
            value = "0";
        }

        return value;
    }

    /// <summary>
    /// Returns default(V) for a missing key: null for reference types, 0 for numbers.
    /// </summary>
    public static V GetDictionaryValue<K, V>(Dictionary<K, V> dic, K key)
    {
        if (dic.ContainsKey(key))
        {
            return dic[key];
        }
        else
        {
            return default(V);
        }
    }

    /// <summary>
    /// 字典K,V类型的Get
    /// </summary>
    public static int GetIndexInDictionaryByKey<K, V>(Dictionary<K, V> dic, K key)
    {
        if (dic.Count == 0)
            return -1;

        List<K> listKey = new List<K>(dic.Keys);
        if (listKey.Contains(key)){
            return listKey.IndexOf(key);
        }
        else{
            return -1;
        }
    }

    /// <summary>
    /// 根据字典的索引号返回值
    /// </summary>
    public static V GetValueInDictionaryByIndex<K,V>(Dictionary<K, V> dic, int index)
    {
        if (index < 0 || dic.Count == 0 || index >= dic.Count){
            return default(V);
        }

        List<K> listKey = new List<K>(dic.Keys);
        K key = listKey[index];
        if (dic.ContainsKey(key))
        {
            return dic[key];
        }        
        else
        {
            return default(V);
        }
    }

    #region 验证函数

    public static bool ValidationIsUserAccount(string str_account)
    {
        // Accepts 2 to 32 characters, each a letter, digit, '.' or '@'.
        string RegularExpression = "^[a-zA-Z0-9\\.@]{2,32}$";
        return Regex.IsMatch(str_account, RegularExpression);
       
    }

    public static bool ValidationIsEmail(string str_Email)
    {
        string RegularExpression = @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";
        return Regex.IsMatch(str_Email, RegularExpression);
    }

    public static bool ValidationPWDString(string str_pwd)
    {
        // Accepts only 6 to 12 ASCII letters or digits, with no symbols.
        string RegularExpression = @"^[a-zA-Z0-9]{6,12}$";
        return Regex.IsMatch(str_pwd, RegularExpression);
    }

    /// <summary>
    /// 验证字符串昵称的验证
    /// </summary>
    public static bool ValidationNickString(string str_nick)
    {
        //check Empty
        if (str_nick == null || str_nick.Equals(string.Empty))
            return false;

        //获取字符串长度
        int j = getStringByteLength(str_nick);

        GameDebug.Log("len:" + j);
        // The limit counts byte-length units from getStringByteLength, so a name made only of
        // two-unit characters may have at most 6 of them.
        if (j >= 1 && j <= 12) return true;

        return false;
    }

    /// <summary>
    /// 验证IP地址
    /// </summary>
    public static bool ValidationIsIPAddress(string str_IP)
    {
        // One octet from 0 to 255. The [0-1]\d{2} branch also accepts three-digit forms with a
        // leading zero such as "012".
        string IPRegular = "(25[0-5]|2[0-4]\\d|[0-1]\\d{2}|[1-9]?\\d)";
        return Regex.IsMatch(str_IP, "^" + IPRegular + "\\." + IPRegular + "\\." + IPRegular + "\\." + IPRegular + "$");
    }

    public static bool ValidationIsUrl(string str_url)
    {
        // The pattern has no ^ or $ anchors, so any string that contains a matching http or https
        // address somewhere passes.
        string RegularExpression = "http(s)?://([\\w-]+\\.)+[\\w-]+(/[\\w- ./?%&=]*)?";
        return Regex.IsMatch(str_url, RegularExpression);
    }
    #endregion

    public static GameObject GetRootGameObject(GameObject obj)
    {
        return obj.transform.root.gameObject;
    }

    /// <summary>
    /// 获取物体的实际占用大小 但是没有获取根节点点的比重
    /// </summary>
    public static Vector3 GetObjectSizeByMesh(GameObject obj)
    {
        Vector3 resVector = Vector3.zero;
        Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
        if (mesh == null)
            return resVector;

        Vector3 meshSize = mesh.bounds.size;
        Vector3 rootScale = obj.transform.root.localScale;
        resVector = new Vector3(meshSize.x * rootScale.x, meshSize.y * rootScale.y, meshSize.z * rootScale.z);
        return resVector;
    }

    #region 数据转换
    /// <summary>
    /// 把整型转换为byte数组 LH
    /// </summary>
    public static byte[] ConventIntToBytesLH(int num)
    {
        return System.BitConverter.GetBytes(num);
    }

    /// <summary>
    /// 把整型转换为byte数组HL
    /// </summary>
    public static byte[] ConventIntToBytesHL(int num)
    {
        byte[] resData = new byte[4];
        resData[0] = (byte)(num >> 24);
        resData[1] = (byte)(num >> 16);
        resData[2] = (byte)(num >> 8);
        resData[3] = (byte)(num);
        return resData;
    }

    /// <summary>
    /// byte数组转换为整型 LH
    /// </summary>
    public static int ConventBytesToIntLH(byte[] data, ref int skip)
    {
        // Reads 4 bytes at skip in machine byte order and moves skip past them, so the next read
        // starts at the following field.
        int resNum = System.BitConverter.ToInt32(data, skip);
        skip += 4;
        return resNum;
    }

    /// <summary>
    /// byte数组转换为整型HL
    /// </summary>
    public static int ConventBytesToIntHL(byte[] data, ref int skip)
    {
        // C# evaluates the operands left to right, so the four skip++ reads take bytes in order,
        // most significant first, and leave skip 4 further on.
        int resNum = data[skip++] << 24 | data[skip++] << 16 | data[skip++] << 8 | data[skip++];
        return resNum;
    }

    /// <summary>
    /// 把短整型转换为byte数组 LH
    /// </summary>
    public static byte[] ConventShortToBytesLH(short num)
    {
        return System.BitConverter.GetBytes(num);
    }

    /// <summary>
    /// 把短整型转换为byte数组HL
    /// </summary>
    public static byte[] ConventShortToBytesHL(short num)
    {
        byte[] resData = new byte[2];
        resData[0] = (byte)(num >> 8);
        resData[1] = (byte)(num);
        return resData;
    }

    /// <summary>
    /// byte数组转换为短整型 LH
    /// </summary>
    public static short ConventBytesToShortLH(byte[] data, ref int skip)
    {
        short resNum = System.BitConverter.ToInt16(data, skip);
        skip += 2;
        return resNum;
    }

    /// <summary>
    /// byte数组转换为短整型HL
    /// </summary>
    public static short ConventBytesToShortHL(byte[] data, ref int skip)
    {
        // Big-endian: the first byte is the high byte, and the cast keeps the lower 16 bits.
        // [0x01, 0x02] gives 258.
        short resNum = (short)(data[skip++] << 8 | data[skip++]);
        return resNum;
    }

    /// <summary>
    /// 组合成大byte数据
    /// </summary>
    public static void ConventWriteBytesToBytes(byte[] disBytes, byte[] tmpBytes, ref int skip)
    {
        // Copies every source byte into disBytes starting at skip and leaves skip just after them.
        // disBytes must have room for all of them.
        foreach (byte b in tmpBytes)
        {
            disBytes[skip++] = b;
        }
    }

    /// <summary>
    /// 从Bytes 截取{length}长度的数据
    /// </summary>
    public static byte[] ConventReadBytesFormBytes(byte[] data, ref int skip, int length)
    {
        byte[] resData = new byte[length];
        for (int i = 0; i < length; ++i)
        {
            resData[i] = data[skip++];
        }
        return resData;
    }

    public static int GetMaxValueFormArr(int[] arr)
    {
        // The array must have at least one element, since arr[0] is read before the loop.
        int value = arr[0];
        for (int i = 0; i < arr.Length; ++i)
        {
            if (value < arr[i])
            {
                value = arr[i];
            }
        }
        return value;
    }

    public static int GetMinValueFormArr(int[] arr)
    {
        int value = arr[0];
        for (int i = 0; i < arr.Length; ++i)
        {
            if (value > arr[i])
            {
                value = arr[i];
            }
        }
        return value;
    }

    /// <summary>
    /// Splits a number into decimal digits keyed by place value: 305 gives {1:5, 10:0, 100:3}. Zero
    /// gives an empty dictionary, and a negative number gives negative digits.
    /// </summary>
    public static Dictionary<int, int> FactorizationNumber(int number)
    {
        Dictionary<int, int> dicData = new Dictionary<int, int>();
        int i = 1;
        while (number != 0)
        {
            dicData.Add(i, number % 10);
            i *= 10;
            number /= 10;
        }
        return dicData;
    }

    /// <summary>
    /// Splits a number into digits of any base, keyed by position starting at 1. Base 2 and 6 give
    /// {1:0, 2:1, 3:1}.
    /// </summary>
    public static Dictionary<int, int> FactorizationNumber(int baseNum, int number)
    {
        Dictionary<int, int> dicData = new Dictionary<int, int>();
        int i = 1;
        while (number != 0)
        {
            dicData.Add(i, number % baseNum);
            i++;
            number /= baseNum;
        }
        return dicData;
    }
    #endregion

    /// <summary>
    /// 截取文件名
    /// </summary>
    public static string SubPathFileName(string filePath)
    {
        // Only '/' is treated as a separator: "a/b/c.txt" gives "c.txt", and a path with no '/'
        // comes back unchanged.
        int pos = filePath.LastIndexOf("/");
        string resFileName = filePath;
        if (pos >= 0)
        {
            resFileName = filePath.Substring(pos + 1);
        }
        return resFileName;
    }

    /// <summary>
    /// 返回string的字节数，中文2个字节
    /// </summary>
    public static int getStringByteLength(string str)
    {
        if (str.Length == 0)
            return 0;

        int len = 0;
        foreach (char c in str)
        {
            // A character that encodes to one byte in Encoding.Default counts 1, and any other
            // counts 2, so the result depends on that encoding.
            if (System.Text.Encoding.Default.GetBytes(c.ToString()).Length == 1)
                len++;
            else
                len += 2;
        }
        return len;
    }
}
