/*
 * Loads a talent's bonus table and its other entries from XML. The addition attribute becomes an
 * int-to-float map, and the other attribute becomes a list split on semicolons.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
public class TalentPrototype : BasePrototype {

    public Dictionary<int,float> dicAddition; //加成属性
    public List<string> OtherList;  //其它属性

    protected override void OnLoadData(XmlNode data) {

        dicAddition = new Dictionary<int, float>();
        Dictionary<string, string> dicTemp = GetPrototypeDictionary(data, "addition");
        foreach (var item in dicTemp) {
            // Dictionary.Add throws on a duplicate key, so each property ID may appear only once
            // in addition.
            dicAddition.Add(int.Parse(item.Key), float.Parse(item.Value));
        }

        OtherList = new List<string>();
        if (data.Attributes["other"] != null) {
            string otherValue = data.Attributes["other"].Value;
            // If other is absent, OtherList stays an empty list, not null.
            OtherList = Utilities.SplitString(otherValue,';');
        }

        base.OnLoadData(data);
    }

}
