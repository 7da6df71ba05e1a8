/*
 * Holds one exchange entry read from XML: a result id, a gold amount, a daily value and a raw
 * result-list string. Each field is set only when its attribute exists, and ResultList is left
 * unparsed for callers to split.
 */
using System.Xml;

public class ExchangePrototype : BasePrototype
{
    public int Result
    {
        get;
        private set;
    }

    public int Gold
    {
        get;
        private set;
    }

    public int DailyTime
    {
        get;
        private set;
    }

    public string ResultList
    {
        get;
        private set;
    }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["result"] != null)
        {
            Result = int.Parse(data.Attributes["result"].Value);
        }
        if (data.Attributes["gold"] != null)
        {
            Gold = int.Parse(data.Attributes["gold"].Value);
        }
        if (data.Attributes["dailyTime"] != null)
        {
            DailyTime = int.Parse(data.Attributes["dailyTime"].Value);
        }
        if (data.Attributes["resultList"] != null)
        {
            ResultList = data.Attributes["resultList"].Value;
        }
    }
}
