/*
 * Loads a talisman definition from XML: yes/no flags stored as 1/0 integers, several key=value
 * tables turned into typed dictionaries, and a list of compose IDs. Two helpers read the loaded
 * tables back. GetTalismanRefiningPro returns the first refine entry, and GetUnLockProByLevel
 * collects the unlock tables whose level threshold the given level reaches. Every dictionary and
 * the compose list are created even when their attribute is absent, and the unlock tables are
 * keyed by the fixed thresholds 20 and 40.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;


public class TalismanPrototype : BasePrototype
{
    #region Property
    /// <summary>
    /// 器灵部位
    /// </summary>
    public int Part
    {
        get;
        private set;
    }

    public int Aptitude
    {
        get;
        private set;
    }

    /// <summary>
    /// 器灵可精炼的最大等级限制
    /// </summary>
    public int RefineMax
    {
        get;
        private set;
    }

    /// <summary>
    /// 器灵出售价格
    /// </summary>
    public Dictionary<int, int> dicSalePrice;

    public bool Sell
    {
        get;
        private set;
    }
    public bool CanSwallow
    {
        get;
        private set;
    }
    public bool CanResolve
    {
        get;
        private set;
    }
    public bool CanRebirth
    {
        get;
        private set;
    }

    public List<int> ComposeIDList
    {
        get;
        private set;
    }

    /// <summary>
    /// 器灵对应的属性
    /// </summary>
    public Dictionary<int, int> dictExp;
    public Dictionary<int, float> dicProperty;
    /// <summary>
    /// 器灵强化
    /// </summary>
    public Dictionary<int, float> dicIntensify;
    /// <summary>
    /// GetTalismanRefiningPro reads only the first key of this table.
    /// </summary>
    public Dictionary<int, int> dicRefine;
    public Dictionary<int, int> dicResolve;
    /// <summary>
    ///  器灵开放的属性（转生，境界）
    /// </summary>
    public Dictionary<int, Dictionary<int, float>> unlockPrototype;


    /// <summary>
    /// 是否可以装备
    /// </summary>
    public bool IsCanEquip { get; private set; }

    /// <summary>
    /// 法宝类型图标
    /// </summary>
    public string TypeIcon { get; private set; }

    /// <summary>
    /// 刚获得的法宝 是否加入法术阵(假：只有在法术阵内 法宝才会起作用)
    /// </summary>
    public bool IsAutoAddTalisman { get; private set; }


    /// <summary>
    /// 是否可炼化
    /// </summary>
    public bool IsCanRefine { get; private set; }

    /// <summary>
    /// 是否可强化
    /// </summary>
    public bool IsCanIntensify { get; private set; }

    
    /// <summary>
    /// 发放羁绊值的好友列表
    /// </summary>
    public Dictionary<int, int> dicFetter;
    #endregion

    #region Init

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["part"] != null)
            this.Part = int.Parse(data.Attributes["part"].Value);

        if (data.Attributes["refineMax"] != null)
            this.RefineMax = int.Parse(data.Attributes["refineMax"].Value);

        if (data.Attributes["aptitude"] != null)
            this.Aptitude = int.Parse(data.Attributes["aptitude"].Value);

        // A flag becomes true only for exactly 1. Any other number gives false, and an absent
        // attribute leaves the default of false.
        if (data.Attributes["sell"] != null)
        {
            int sell = int.Parse(data.Attributes["sell"].Value);
            Sell = (sell == 1 ? true : false);
        }

        if (data.Attributes["canSwallow"] != null)
        {
            int canSwallow = int.Parse(data.Attributes["canSwallow"].Value);
            CanSwallow = (canSwallow == 1 ? true : false);
        }
        // autoSwallow is the XML name for IsAutoAddTalisman, not for CanSwallow.
        if (data.Attributes["autoSwallow"] != null)
        {
            int canSwallow = int.Parse(data.Attributes["autoSwallow"].Value);
            IsAutoAddTalisman = (canSwallow == 1 ? true : false);
        }

        if (data.Attributes["canRefine"] != null)
        {
            int canRefine = int.Parse(data.Attributes["canRefine"].Value);
            IsCanRefine = (canRefine == 1 ? true : false);
        }
        if (data.Attributes["canIntensify"] != null) 
        {
            int canIntensify = int.Parse(data.Attributes["canIntensify"].Value);
            IsCanIntensify = (canIntensify == 1 ? true : false);
        }

        this.dictExp = new Dictionary<int, int>();
        // GetPrototypeDictionary turns one attribute into string pairs. Each table below converts
        // the keys to int and the values to int or float, and Dictionary.Add throws if a key
        // repeats.
        Dictionary<string, string> dicTemp = GetPrototypeDictionary(data, "baseEXP");

        foreach (KeyValuePair<string, string> pair in dicTemp)
        {
            dictExp.Add(int.Parse(pair.Key), int.Parse(pair.Value));
        }

        this.dicSalePrice = new Dictionary<int, int>();
        dicTemp = GetPrototypeDictionary(data, "price");

        foreach (KeyValuePair<string, string> pair in dicTemp)
        {
            dicSalePrice.Add(int.Parse(pair.Key), int.Parse(pair.Value));
        }

        this.dicProperty = new Dictionary<int, float>();
        dicTemp = GetPrototypeDictionary(data, "property");

        foreach (KeyValuePair<string, string> pair in dicTemp)
        {
            // Float values use the invariant culture, so "0.5" parses the same under any system
            // locale.
            dicProperty.Add(int.Parse(pair.Key), float.Parse(pair.Value, CultureInfo.InvariantCulture));
        }

        this.dicIntensify = new Dictionary<int, float>();
        dicTemp = GetPrototypeDictionary(data, "intensify");

        foreach (KeyValuePair<string, string> pair in dicTemp)
        {
            dicIntensify.Add(int.Parse(pair.Key), float.Parse(pair.Value, CultureInfo.InvariantCulture));
        }

        this.dicRefine = new Dictionary<int, int>();
        dicTemp = GetPrototypeDictionary(data, "refine");

        foreach (KeyValuePair<string, string> pair in dicTemp)
        {
            dicRefine.Add(int.Parse(pair.Key), int.Parse(pair.Value));
        }

        // unlockProperty1 is stored under level 20 and unlockProperty2 under level 40. A table
        // with no entries is not added, so GetUnLockProByLevel never returns an empty table.
        this.unlockPrototype = new Dictionary<int, Dictionary<int, float>>();
        Dictionary<int, float> dicTemp2 = new Dictionary<int, float>();
        dicTemp = GetPrototypeDictionary(data, "unlockProperty1");
        foreach (KeyValuePair<string, string> pair in dicTemp)
        {
            dicTemp2.Add(int.Parse(pair.Key), float.Parse(pair.Value, CultureInfo.InvariantCulture));
        }
        if (dicTemp2.Count > 0)
        {
            unlockPrototype.Add(20, dicTemp2);
        }

        dicTemp2 = new Dictionary<int, float>();
        dicTemp = GetPrototypeDictionary(data, "unlockProperty2");
        foreach (KeyValuePair<string, string> pair in dicTemp)
        {
            dicTemp2.Add(int.Parse(pair.Key), float.Parse(pair.Value, CultureInfo.InvariantCulture));
        }
        if (dicTemp2.Count > 0)
        {
            unlockPrototype.Add(40, dicTemp2);
        }

        if(data.Attributes["canResolve"]!=null)
        {
            int canResolve = int.Parse(data.Attributes["canResolve"].Value);
            CanResolve = (canResolve == 1);
        }

        dicResolve=new Dictionary<int, int>();
        dicTemp = GetPrototypeDictionary(data, "resolveItem");
        foreach (KeyValuePair<string, string> pair in dicTemp)
        {
            dicResolve.Add(int.Parse(pair.Key), int.Parse(pair.Value));
        }

        if(data.Attributes["canRebirth"]!=null)
        {
            int resolve = int.Parse(data.Attributes["canRebirth"].Value);
            CanRebirth = resolve == 1;
        }

        //发放羁绊值好友关系列表
        dicFetter = new Dictionary<int, int>();
        // friendship is read only when the attribute is present, whereas the tables above are read
        // unconditionally.
        if ( data.Attributes["friendship"] != null)
        {
            Dictionary<string, string> temp = GetPrototypeDictionary(data, "friendship");
            foreach(KeyValuePair<string,string> pair in temp)
            {
                dicFetter.Add(int.Parse(pair.Key), int.Parse(pair.Value));
            }
        }

        ComposeIDList = new List<int>();
        if (data.Attributes["composeID"] != null)
        {
            // composeID is a list attribute, and each entry must parse as an integer.
            var strIDList = GetPrototypeList(data, "composeID");
            for (int i = 0; i < strIDList.Count; i++)
            {
                ComposeIDList.Add(int.Parse(strIDList[i]));
            }
        }

        if (data.Attributes["canEquip"] != null)
        {
            int canEquip = int.Parse(data.Attributes["canEquip"].Value);
            IsCanEquip = (canEquip == 1 ? true : false);
        }

        if (data.Attributes["typeIcon"] != null)
        {
            this.TypeIcon = data.Attributes["typeIcon"].Value;
        }

        base.OnLoadData(data);
    }

    /// <summary>
    /// 得到器灵炼化属性
    /// </summary>
    public bool GetTalismanRefiningPro(out int proId,out float proValue)
    {
        // The outputs are zeroed first, so when dicRefine is empty callers get 0 and 0 along with
        // a false return.
        proId = 0;
        proValue = 0;
        // Copies the keys and takes the first one in enumeration order; the int value is widened
        // to float.
        List<int> keyList=new List<int>(dicRefine.Keys);
        if(keyList.Count>0) {
            proId = keyList[0];
            proValue = dicRefine[proId];
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns a new list of every unlock table whose threshold is at or below strengthLevel. Level
    /// 25 gets the 20 table, level 40 gets both tables, and level 19 gets none.
    /// </summary>
    public List<Dictionary<int, float>> GetUnLockProByLevel(int strengthLevel)
    {
        List<Dictionary<int, float>> unlockInfo = new List<Dictionary<int, float>>();
        foreach (KeyValuePair<int, Dictionary<int, float>> pair in unlockPrototype)
        {
            if (strengthLevel >= pair.Key)
                unlockInfo.Add(pair.Value);
        }
        return unlockInfo;
    }
    #endregion


}
