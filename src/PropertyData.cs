/*
 * Holds property items keyed by int, plus lists of skill IDs and talent buff IDs; Release empties
 * some of these collections.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropertyData
{
    public Dictionary<int, PropertyItem> propertyList = new Dictionary<int, PropertyItem>();
    public Dictionary<int, PropertyItem> intPropertyList = new Dictionary<int, PropertyItem>();
    public Dictionary<int, PropertyItem> floatPropertyList = new Dictionary<int, PropertyItem>();
    public List<int> skillIDList = new List<int>();
    public List<int> talentBuffIDList = new List<int>();

    /// <summary>
    /// 释放属性、技能和天赋列表
    /// </summary>
    public void Release()
    {
        // Only propertyList is cleared here; intPropertyList and floatPropertyList keep their
        // entries after Release.
        this.propertyList.Clear();
        this.skillIDList.Clear();
        this.talentBuffIDList.Clear();
    }
}
