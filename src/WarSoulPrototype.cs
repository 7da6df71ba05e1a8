/*
 * Reads one war soul row: the type text id, the aptitude, and the added property pairs, then runs
 * the base loader. GetStrType turns the type id into display text through LanguageManager, and
 * GetProperty exposes a single property pair from the dictionary filled here, so it needs
 * OnLoadData to have run first.
 */
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// 战魂原型
/// </summary>
public class WarSoulPrototype : BasePrototype
{
    /// <summary>
    /// 战魂类型(类型名称的文字编号)
    /// </summary>
    public int Type { get; private set; }

    /// <summary>
    /// 资质
    /// </summary>
    public int Aptitude { get; private set; }

    /// <summary>
    /// 附加属性 <属性名称的文字编号, 数值>
    /// </summary>
    public Dictionary<int, int> dicProperty;

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["type"] != null)
        {
            Type = int.Parse(data.Attributes["type"].Value);
        }
        if (data.Attributes["aptitude"] != null)
        {
            Aptitude = int.Parse(data.Attributes["aptitude"].Value);
        }
        dicProperty = new Dictionary<int, int>();
        Dictionary<string, string> dic = GetPrototypeDictionary(data, "property");
        foreach (KeyValuePair<string, string> item in dic)
        {
            dicProperty.Add(int.Parse(item.Key), int.Parse(item.Value));
        }

        base.OnLoadData(data);
    }

    /// <summary>
    /// 战魂类型名称
    /// </summary>
    public string GetStrType()
    {
        // Type is used directly as the language text id; while type is absent it is zero.
        return LanguageManager.Instance.GetText(Type);
    }

    /// <summary>
    /// 得到附加属性, 没有属性时返回false
    /// </summary>
    public bool GetProperty(out int proId, out int proValue)
    {
        // Returns on the first pair the enumeration yields, so with several entries the others are
        // never reported.
        foreach (KeyValuePair<int, int> item in dicProperty)
        {
            proId = item.Key;
            proValue = item.Value;
            return true;
        }
        // Reached only when the dictionary is empty; the zeros here carry no meaning, so callers
        // check the false result.
        proId = 0;
        proValue = 0;
        return false;
    }
}
