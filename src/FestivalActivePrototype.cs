/*
 * Holds a festival's start, end and countdown end times as raw strings taken straight from XML,
 * with no date parsing. EndTime comes from the endTimes attribute while CountDownEndTime comes
 * from endTime, so the two are easy to swap.
 */
#region using

using System.Xml;

#endregion

public class FestivalActivePrototype : BasePrototype
{
    public string StartTime
    {
        get;
        private set;
    }

    public string EndTime
    {
        get;
        private set;
    }

    public string CountDownEndTime
    {
        get;
        private set;
    }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["startTimes"] != null)
        {
            StartTime = data.Attributes["startTimes"].Value;
        }
        if (data.Attributes["endTimes"] != null)
        {
            EndTime = data.Attributes["endTimes"].Value;
        }
        if (data.Attributes["endTime"] != null)
        {
            CountDownEndTime = data.Attributes["endTime"].Value;
        }
        base.OnLoadData(data);
    }
}
