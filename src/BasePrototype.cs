/*
 * Holds the fields every configuration row shares and parses them from one XML element's
 * attributes, then hands the same element to a subclass hook for its own attributes. Subclasses
 * read list and key/value attributes through the two protected helpers. These turn ','-separated
 * text into a List or a string Dictionary, which the subclass then converts to numbers.
 */
using System;
using System.Collections.Generic;
using System.Xml;


public class BasePrototype
{

    public Int32 PrototypeId { get; private set; }

    public String Name { get; private set; }

    public String Icon { get; private set; }

    public String BackIcon1 { get; private set; }  //小框体图标

    public String BackIcon2 { get; private set; }  //大框体图标

    public String Desc { get; private set; }

    public Int32 Quality { get; private set; }

    /// <summary>
    /// Each attribute is optional: an absent one leaves the property at its default (0 or null).
    /// Int32.Parse throws FormatException on non-numeric pid or quality text. OnLoadData runs last,
    /// so a subclass already sees the common fields set.
    /// </summary>
    public void LoadData(XmlNode data)
    {
        if (data.Attributes["pid"] != null)
        {
            PrototypeId = Int32.Parse(data.Attributes["pid"].Value);
        }
        if (data.Attributes["name"] != null)
        {
            Name = data.Attributes["name"].Value;
        }
        if (data.Attributes["icon"] != null)
        {
            Icon = data.Attributes["icon"].Value;
        }
        if (data.Attributes["backIcon1"] != null)
        {
            BackIcon1 = data.Attributes["backIcon1"].Value;
        }
        if (data.Attributes["backIcon2"] != null)
        {
            BackIcon2 = data.Attributes["backIcon2"].Value;
        }
        if (data.Attributes["desc"] != null)
        {
            Desc = data.Attributes["desc"].Value;
        }
        if (data.Attributes["quality"] != null)
        {
            Quality = Int32.Parse(data.Attributes["quality"].Value);
        }
        OnLoadData(data);
    }

    protected virtual void OnLoadData(XmlNode data)
    {
    }

    /// <summary>
    /// 通用属性解析(用','分割)
    /// </summary>
    protected List<String> GetPrototypeList(XmlNode data, String key)
    {
        // Returns an empty list, never null, when the attribute is absent; null or empty pieces
        // from the split are dropped rather than added.
        List<String> list = new List<string>();
        if (data.Attributes[key] != null)
        {
            String attributeStr = data.Attributes[key].Value;
            List<String> strList = Utilities.SplitString(attributeStr, ',');
            foreach (String type in strList)
            {
                if (type == null || string.Empty.Equals(type))
                {
                    continue;
                }
                list.Add(type);
            }
        }
        return list;
    }

    /// <summary>
    /// 通用属性解析(用','分割)
    /// </summary>
    protected Dictionary<String, String> GetPrototypeDictionary(XmlNode data, String key)
    {
        // Example: "1001=5,1002=3" yields {"1001":"5","1002":"3"}. Text without ',' is treated as
        // a single pair, and empty text gives an empty dictionary.
        Dictionary<String, String> dic = new Dictionary<string, string>();
        if (data.Attributes[key] != null)
        {
            String attributeStr = data.Attributes[key].Value;
            if (attributeStr.Contains(","))
            {
                List<String> strList = Utilities.SplitString(attributeStr, ',');
                foreach (String type in strList)
                {
                    if (type == null || string.Empty.Equals(type))
                    {
                        continue;
                    }

                    List<string> ints = Utilities.SplitString(type, '=');
                    // Pieces that split into fewer than two parts are skipped instead of failing,
                    // while a repeated key makes Dictionary.Add throw ArgumentException.
                    if (ints == null || ints.Count < 2)
                    {
                        continue;
                    }
                    dic.Add(ints[0], ints[1]);
                }
            }
            else if(!attributeStr.Equals(string.Empty))
            {
                List<string> ints = Utilities.SplitString(attributeStr, '=');
                if (ints != null&&ints.Count>=2)
                {
                    dic.Add(ints[0], ints[1]);
                }
            }
        }
        return dic;
    }
}
