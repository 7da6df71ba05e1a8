/*
 * Holds one equipment item's static data: its slot, aptitude and set, its sell, resolve and
 * rebirth flags, its icon names, and id-keyed tables for sale price, properties, intensify values,
 * refine and resolve items. OnLoadData reads optional attributes when present and rebuilds all
 * five dictionaries on every load, so a reload never merges old entries. Flags become true only
 * for the value 1, and the base loader runs last.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

public class EquipmentPrototype : BasePrototype
{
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

    public int SetID
    {
        get;
        private set;
    }

    public Dictionary<int, int> dicSalePrice;

    public bool CanSell
    {
        get;
        private set;
    }

    public Dictionary<int, float> dicProperty;

    public Dictionary<int, float> dicIntensify;

    public Dictionary<int, int> dicRefine;

    public Dictionary<int, int> dicResolve;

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

    public string GrayIcon
    {
        get;
        private set;
    }

    public string TypeIcon
    {
        get;
        private set;
    }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["part"] != null)
        {
            Part = int.Parse(data.Attributes["part"].Value);
        }

        if (data.Attributes["aptitude"] != null)
        {
            Aptitude = int.Parse(data.Attributes["aptitude"].Value);
        }

        if (data.Attributes["setID"] != null)
        {
            SetID = int.Parse(data.Attributes["setID"].Value);
        }

        if (data.Attributes["sell"] != null)
        {
            int sell = int.Parse(data.Attributes["sell"].Value);
            // Any value other than 1, such as 0 or 2, leaves CanSell false.
            CanSell = (sell == 1) ? true : false;
        }

        dicSalePrice = new Dictionary<int, int>();
        Dictionary<string, string> price = GetPrototypeDictionary(data, "price");
        foreach (var item in price)
        {
            // Dictionary.Add throws on a repeated key, so two keys that parse to the same int,
            // like "1" and "01", stop the load.
            dicSalePrice.Add(int.Parse(item.Key), int.Parse(item.Value));
        }

        // Property and intensify values are floats, while price, refine and resolve values stay
        // ints.
        dicProperty = new Dictionary<int, float>();
        Dictionary<string, string> property = GetPrototypeDictionary(data, "property");
        foreach (var item in property)
        {
            // float.Parse uses the invariant culture, so a decimal point reads the same in every
            // locale.
            dicProperty.Add(int.Parse(item.Key), float.Parse(item.Value, CultureInfo.InvariantCulture));
        }

        dicIntensify = new Dictionary<int, float>();
        Dictionary<string, string> intensify = GetPrototypeDictionary(data, "intensify");
        foreach (var item in intensify)
        {
            // This uses the same invariant-culture parse as the property table, so "1.5" reads as
            // 1.5 in any locale.
            dicIntensify.Add(int.Parse(item.Key), float.Parse(item.Value, CultureInfo.InvariantCulture));
        }

        dicRefine = new Dictionary<int, int>();
        Dictionary<string, string> refine = GetPrototypeDictionary(data, "refine");
        foreach (var item in refine)
        {
            dicRefine.Add(int.Parse(item.Key), int.Parse(item.Value));
        }

        if (data.Attributes["canResolve"] != null)
        {
            int canResolve = int.Parse(data.Attributes["canResolve"].Value);
            // CanResolve and CanRebirth follow the same rule as CanSell: they are true only for
            // the value 1.
            CanResolve = (canResolve == 1) ? true : false;
        }

        // dicResolve is filled whether or not CanResolve is true, because the flag and the table
        // are read independently.
        dicResolve = new Dictionary<int, int>();
        Dictionary<string, string> resolveItem = GetPrototypeDictionary(data, "resolveItem");
        foreach (var item in resolveItem)
        {
            dicResolve.Add(int.Parse(item.Key), int.Parse(item.Value));
        }

        if (data.Attributes["canRebirth"] != null)
        {
            int canRebirth = int.Parse(data.Attributes["canRebirth"].Value);
            CanRebirth = (canRebirth == 1) ? true : false;
        }

        // Icon names are kept as raw strings; without the attribute they stay null on a fresh
        // object.
        if (data.Attributes["grayIcon"] != null)
        {
            GrayIcon = data.Attributes["grayIcon"].Value;
        }

        if (data.Attributes["typeIcon"] != null)
        {
            TypeIcon = data.Attributes["typeIcon"].Value;
        }

        base.OnLoadData(data);
    }
}
