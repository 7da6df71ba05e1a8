/*
 * Loads XML configuration tables into prototype objects and serves them by row id or by table.
 * LoadConfigData picks entries from ConfigVersionManager and calls LoadData for each. LoadData
 * reflects the row class from the XML and fills one instance per child element. Each instance goes
 * into a global id map and into a per-table map keyed by the id's first four digits; lookups read
 * those two maps, and Release empties them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using UnityEngine;

public class PrototypeManager : ILoad
{

    /// <summary>
    /// Shared by all tables, so a row id loaded later from any table replaces the earlier row with
    /// that id.
    /// </summary>
    public Dictionary<Int32, BasePrototype> dicAllPrototypeData;    //编号对应的数据

    public Dictionary<Int32, Dictionary<int, BasePrototype>> dicAllTableData;  //标号对应所有此标号的数据

    private EnumObjectState state = EnumObjectState.Initial;

    PrototypeManager()
    {
        dicAllPrototypeData = new Dictionary<int, BasePrototype>();
        dicAllTableData = new Dictionary<int, Dictionary<int, BasePrototype>>();
    }

    #region 单列
    private static PrototypeManager instance = null;
    /// <summary>
    /// Created lazily on first access; the constructor is private, so this is the only way to
    /// obtain the manager.
    /// </summary>
    public static PrototypeManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PrototypeManager();
            }
            return instance;
        }
    }
    #endregion

    #region ILoad 游戏进度加载
    /// <summary>
    /// Only marks the state Ready; tables are loaded separately.
    /// </summary>
    public void Load()
    {
        state = EnumObjectState.Ready;
    }

    public void Release()
    {
        dicAllPrototypeData.Clear();
        dicAllTableData.Clear();
        state = EnumObjectState.Closing;
    }

    public EnumObjectState State
    {
        get { return state; }
        private set { state = value; }
    }
    #endregion

    /// <summary>
    /// 读表 处理各个表之间的引用关系
    /// </summary>
    /// <param name="name"></param>
    public void LoadData(String name)
    {
        try
        {
            // 加载表格类型
            XmlDocument xmlDocument = new XmlDocument();
            String data = ConfigVersionManager.Instance.LoadConfigDataString(name);
            if (data==null||data.Length==0)
            {
                GameDebug.Log("是不是版本表配置错误，没找到此表或文件格式不正确！");
                return;
            }
            xmlDocument.LoadXml(data);

            System.Type prototypeType = null;

            XmlNode prototypeNode = null;
            // The root element is taken as the document's second top-level node, so exactly one
            // node, such as an XML declaration, must precede it.
            prototypeNode = xmlDocument.FirstChild.NextSibling;
            String attributeStr = prototypeNode.Attributes["type"].Value;
            Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            // The type attribute must name a class in the executing assembly that derives from
            // BasePrototype and has a parameterless constructor, since Activator.CreateInstance
            // builds every row from it.
            prototypeType = asm.GetType(attributeStr);
            if (prototypeType == null)
            {
                GameDebug.Log("name = " + name + " 此表可能为新加表，请加入解析类！");
                return;
            }

            //local
            Dictionary<Int32, BasePrototype> dicTableIdData = new Dictionary<int, BasePrototype>();
            XmlNodeList dataNodeList = prototypeNode.ChildNodes;
            for (Int32 i = 0; i < dataNodeList.Count; i++)
            {
                XmlNode node = dataNodeList[i];

                BasePrototype prototype = Activator.CreateInstance(prototypeType) as BasePrototype;
                prototype.LoadData(node);  

                if (dicAllPrototypeData.ContainsKey(prototype.PrototypeId))   //以下只是拷贝出最后的数据集合
                {
                    dicAllPrototypeData[prototype.PrototypeId] = prototype;
                }
                else
                {
                    dicAllPrototypeData.Add(prototype.PrototypeId, prototype);
                }

                // A duplicate id within the same file makes this Add throw. The catch below logs
                // it and the rest of the file is not read, while rows already placed in
                // dicAllPrototypeData stay there.
                dicTableIdData.Add(prototype.PrototypeId, prototype);
            }
            //添加到表分类
            if (dicTableIdData.Count != 0)
            {
                Int32 tableId = 0;
                List<Int32> keys = new List<Int32>(dicTableIdData.Keys);
                // Example: a first id of 10010001 gives "1001" and table id 1001. An id with four
                // or fewer digits registers no table, so its rows are reachable only through
                // GetPrototype.
                if (keys[0].ToString().Length > 4)
                {
                    tableId = Int32.Parse(keys[0].ToString().Remove(4));   //去除id 只保留表名
                    if (dicAllTableData.ContainsKey(tableId))
                    {
                        dicAllTableData[tableId] = dicTableIdData;
                    }
                    else
                    {
                        dicAllTableData.Add(tableId, dicTableIdData);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception while loading one table is logged and swallowed, so LoadConfigData
            // continues with the next table.
            GameDebug.LogError("配置表文件格式错啦！！！！！  name = " + name);
            GameDebug.LogError(ex.ToString());
        }
    }
    /// <summary>
    ///  处理表格 从普通配置表 
    /// </summary>
    public void LoadConfigData(int minTableId,int maxTableId)
    {
        foreach (KeyValuePair<Int32, ConfigVersionData> item in ConfigVersionManager.Instance.dicConfigVersionData)
        {
            // Entries named "0", entries with a nonzero ReadType, and keys outside the half-open
            // range [minTableId, maxTableId) are skipped; min 1000 and max 2000 load key 1000 but
            // not 2000.
            if(item.Value.Name.Equals("0")){
                continue;
            }
            if (item.Value.ReadType != 0)
            {
                continue;
            }
            if (item.Key < minTableId || item.Key >= maxTableId)
            {
                continue;
            }
            String name = item.Value.Name + "." + item.Value.Type;  //配置表表名
            LoadData("Data/Config/" + name);
        }
    }

    /// <summary>
    /// 得到一条静态记录 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="prototypeID"></param>
    /// <returns>null 不存在此数据</returns>
    public T GetPrototype<T>(int prototypeID) where T : BasePrototype
    {
        BasePrototype result = null;
        // Returns null for a missing id after logging an error, and also for a stored null; a row
        // of another type makes the (T) cast throw InvalidCastException.
        if (dicAllPrototypeData.TryGetValue(prototypeID, out result))
        {
            if (result == null)
            {
                return null;
            }
            return (T)result;
        }
        GameDebug.LogError("此表中没有此ID GetPrototype = " + typeof(T).Name + "   prototypeID = " + prototypeID);
        return null;
    }
    /// <summary>
    /// 得到一张表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="tableId"></param>
    /// <returns></returns>
    public Dictionary<Int32, T> GetPrototypeTable<T>(Int32 tableId) where T : BasePrototype
    {
        Dictionary<Int32, T> result = new Dictionary<Int32, T>();
        if(dicAllTableData.ContainsKey(tableId)){
            Dictionary<Int32, BasePrototype> dic = dicAllTableData[tableId];
            foreach (KeyValuePair<Int32, BasePrototype> item in dic)
            {
                // Every row in the table is cast to T, so asking for the wrong row type throws; an
                // unknown table id returns an empty dictionary.
                result.Add(item.Key, (T)item.Value);
            }
        }
        return result;
    }
    /// <summary>
    /// 得到一张表 (按行类型查找表)
    /// </summary>
    public Dictionary<Int32, T> GetPrototypeTable<T>() where T : BasePrototype
    {
        // Only the first row of each table is checked before break moves on. The match must be the
        // exact type, so a subclass of T does not count.
        foreach (KeyValuePair<Int32, Dictionary<int, BasePrototype>> table in dicAllTableData)
        {
            foreach (BasePrototype row in table.Value.Values)
            {
                if (row.GetType() == typeof(T))
                {
                    return GetPrototypeTable<T>(table.Key);
                }
                break;
            }
        }
        return new Dictionary<Int32, T>();
    }

    public List<T> GetPrototypeList<T>(Int32 tableId) where T : BasePrototype
    {
        List<T> result = new List<T>();
        if (dicAllTableData.ContainsKey(tableId))
        {
            Dictionary<Int32, BasePrototype> dic = dicAllTableData[tableId];
            foreach (KeyValuePair<Int32, BasePrototype> item in dic)
            {
                result.Add((T)item.Value);
            }
        }
        return result;
    }

}
