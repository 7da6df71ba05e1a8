/*
 * Reads an item row into display, stacking, price, use and bag data. Helper methods then work out
 * how the item is used. The use type and its value come from the first key of UseFunc and that
 * key's value. The limit is either UseLimit or, for treasure chests without a level limit, the
 * second key of UseFunc. UsePropsTips multiplies the use value by a count and shows a message for
 * the four use types that have a text.
 */
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// 道具
/// </summary>
public class PropsItemPrototype : BasePrototype
{
    public PropsItemPrototype()
    {

    }

    //道具类型对应的图标Key
    public string TypeIcon { get; private set; }
    //道具是否为使用道具(对应type字段)
    public bool IsUseType { get; private set; }
    //道具每叠上限堆叠数量
    public int Pile { get; private set; }
    //道具使用限制条件
    public int UseLimit { get; private set; }
    //道具售价
    public Dictionary<int, int> dicSalePrice;
    //道具是否可以出售
    public bool Sell { get; private set; }
    //道具使用方式
    public Dictionary<int, int> UseFunc { get; private set; }
    //是否可以批量使用
    public bool IsUseMulit { get; private set; }
    // 道具所占格子类型
    public List<int> bagSpaceTypeList { get; private set; }
    //道具排序
    public int SortId { get; private set; }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["typeIcon"] != null)
        {
            TypeIcon = data.Attributes["typeIcon"].Value;
        }
        if (data.Attributes["type"] != null)
        {
            int type = int.Parse(data.Attributes["type"].Value);
            // Only type 1 marks a usable item; every other integer gives false.
            IsUseType = type == 1 ? true : false;
        }
        if (data.Attributes["pile"] != null)
        {
            Pile = int.Parse(data.Attributes["pile"].Value);
        }
        if (data.Attributes["sell"] != null)
        {
            int sell = int.Parse(data.Attributes["sell"].Value);
            Sell = sell == 1 ? true : false;
        }
        // dicSalePrice is always created and filled from "price", so it is empty rather than null
        // when there are no entries.
        dicSalePrice = new Dictionary<int, int>();
        Dictionary<string, string> dic = GetPrototypeDictionary(data, "price");
        foreach (KeyValuePair<string, string> item in dic)
        {
            dicSalePrice.Add(int.Parse(item.Key), int.Parse(item.Value));
        }
        if (data.Attributes["useLimit"] != null)
        {
            UseLimit = int.Parse(data.Attributes["useLimit"].Value);
        }
        if (data.Attributes["useFunc"] != null)
        {
            // UseFunc stays null without a useFunc attribute. GetUseType then returns BagNoUse and
            // GetUseTypeValue returns 0.
            UseFunc = new Dictionary<int, int>();
            Dictionary<string, string> dic2 = GetPrototypeDictionary(data, "useFunc");
            foreach (KeyValuePair<string, string> item in dic2)
            {
                UseFunc.Add(int.Parse(item.Key), int.Parse(item.Value));
            }
        }
        if (data.Attributes["mulitResult"] != null)
        {
            int isUse = int.Parse(data.Attributes["mulitResult"].Value);
            // Any non-zero value allows batch use.
            IsUseMulit = isUse == 0 ? false : true;
        }

        // bagSpaceTypeList is always non-null, and empty when the attribute is absent.
        bagSpaceTypeList = new List<int>();
        if (data.Attributes["bagSpaceType"] != null)
        {
            List<string> listBagSpaceType = GetPrototypeList(data, "bagSpaceType");
            for (int i = 0; i < listBagSpaceType.Count; i++)
            {
                bagSpaceTypeList.Add(int.Parse(listBagSpaceType[i]));
            }        
        }

        if (data.Attributes["sort"] != null)
        {
            int sortId = int.Parse(data.Attributes["sort"].Value);
            this.SortId = sortId;
        }
        base.OnLoadData(data);
    }


    /// <summary>
    /// 道具使用类型
    /// </summary>
    /// <returns></returns>
    public EnumUseType GetUseType()
    {
        EnumUseType type = EnumUseType.BagNoUse;
        if (UseFunc == null)
        {
            return type;
        }
        // The first key the map enumerates is taken as the use type: a UseFunc of {3:100} gives
        // (EnumUseType)3.
        List<int> list = new List<int>(UseFunc.Keys);
        if (list != null && list.Count > 0)
        {
            //一个道具只存在一种类型
            type = (EnumUseType)list[0];
        }
        return type;
    }

    /// <summary>
    /// 获得道具对应的使用类型数值
    /// </summary>
    /// <returns></returns>
    public int GetUseTypeValue()
    {
        if (UseFunc == null)
        {
            return 0;
        }
        List<int> list = new List<int>(UseFunc.Keys);
        if (list != null && list.Count > 0)
        {
            // Returns the value stored under that same first key, 100 in the example above.
            return UseFunc[list[0]];
        }
        return 0;
    }

    /// <summary>
    /// 获得道具对应的限制条件数值
    /// </summary>
    /// <param name="limitType"></param>
    /// <returns></returns>
    private void GetLimitValue(UseTypeLimitConditions limitType, ref int limitValue)
    {
        switch (limitType)
        {
            case UseTypeLimitConditions.UseTypeLimit_Level:
                limitValue = UseLimit;
                break;
            case UseTypeLimitConditions.UseTypeLimit_Props:
                List<int> list = new List<int>(UseFunc.Keys);
                if (list.Count > 1)
                {
                    limitValue = list[1];
                }
                break;
            default:
                break;
        }    
    }

    /// <summary>
    /// 道具使用限制类型
    /// </summary>
    /// <returns></returns>
    public UseTypeLimitConditions GetUseTypeLimit(ref int limitValue)
    {
        // The level case always writes limitValue, so the caller's input is overwritten. If
        // UseLimit is 10, the result is Level with 10. If UseLimit is 0 and the item is not a
        // chest, the result is None with 0. A chest with UseFunc {a:x, b:y} gives Props with b. A
        // chest with one key gives Props with 0.
        UseTypeLimitConditions type = UseTypeLimitConditions.UseTypeLimit_Level;
        GetLimitValue(type, ref limitValue);
        if (limitValue == 0)
        {
            type = UseTypeLimitConditions.UseTypeLimit_None;
        }
        EnumUseType useType = GetUseType();
        switch (useType)
        {
            case EnumUseType.TreasureChests:
                if (type == UseTypeLimitConditions.UseTypeLimit_None)
                {
                    type = UseTypeLimitConditions.UseTypeLimit_Props;
                    GetLimitValue(type, ref limitValue);
                }
                break;
            default:
                break;
        }
        return type;
    }

    /// <summary>
    /// 使用道具
    /// </summary>
    public void UsePropsTips(int num)
    {
        int value = GetUseTypeValue();
        // sum is the per-item value times the count: 50 for each of 3 items gives 150. That number
        // fills the format text fetched by ID from LanguageManager.
        int sum = value * num;
        string content = string.Empty;
        switch (GetUseType())
        {
            case EnumUseType.RecoverStamina:
                content = string.Format(LanguageManager.Instance.GetText(1000306), sum);
                break;
            case EnumUseType.RecoverVit:
                content = string.Format(LanguageManager.Instance.GetText(1000305), sum);
                break;
            case EnumUseType.IncreaseSilverCoin:
                content = string.Format(LanguageManager.Instance.GetText(1000303), sum);
                break;
            case EnumUseType.IncreaseGold:
                content = string.Format(LanguageManager.Instance.GetText(1000304), sum);
                break;
            default:
                break;
        }

        // Use types with no case leave content empty, so no tip is shown.
        if (content != string.Empty)
        {
            UIManager.Instance.OpenMessageTips(content);
        }     
    }
}
