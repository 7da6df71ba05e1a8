/*
 * Loads a level, experience and rate for each row and records in a static map which prototype id
 * belongs to each level. GetCelebrityPrototype uses that map to fetch the prototype for a level
 * from PrototypeManager, returning null for an unknown level.
 */
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// 名将原型类
/// </summary>
public class CelebrityPrototype : BasePrototype
{
    public int Level { get; private set; }
    public int Exp { get; private set; }
    public float Rate { get; private set; }

    static Dictionary<int, int> dicAllCelebrityPro = new Dictionary<int, int>();//<等级，原型ＩＤ>

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["level"] != null)
        {
            Level = int.Parse(data.Attributes["level"].Value);
        }
        if (data.Attributes["exp"] != null)
        {
            Exp = int.Parse(data.Attributes["exp"].Value);
        }
        if (data.Attributes["rate"] != null)
        {
            Rate = float.Parse(data.Attributes["rate"].Value);
        }

        // The first row loaded for a level wins and later rows with that level are skipped. A row
        // without a level attribute registers under 0.
        if (!dicAllCelebrityPro.ContainsKey(Level))
        {
            dicAllCelebrityPro.Add(Level, PrototypeId);
        }

        base.OnLoadData(data);
    }

    public static CelebrityPrototype GetCelebrityPrototype(int level)
    {
        if (dicAllCelebrityPro.ContainsKey(level))
        {
            int prototypeId = dicAllCelebrityPro[level];
            return PrototypeManager.Instance.GetPrototype<CelebrityPrototype>(prototypeId);
        }

        return null;
    }
}
