/*
 * Reads a list of hero IDs and a list of icon names from XML. Each list is created only when its
 * attribute exists, so an absent attribute leaves the property null rather than empty.
 */
using System.Xml;
using UnityEngine;
using System.Collections.Generic;
public class TalismanRobotPrototype : BasePrototype
{

    public List<int> HeroList { get; private set; }
    public List<string> HeroIconList { get; private set; }

    protected override void OnLoadData(XmlNode data)
    {

        if (data.Attributes["hero"] != null)
        {
            HeroList = new List<int>();
            List<string> heroList = this.GetPrototypeList(data, "hero");
            for (int i = 0; i < heroList.Count; i++)
            {
                // Each hero entry must parse as an integer.
                HeroList.Add(int.Parse(heroList[i]));
            }
        }

        if (data.Attributes["iconList"] != null) {
            HeroIconList = GetPrototypeList(data, "iconList");
        }

        base.OnLoadData(data);

    }

}
