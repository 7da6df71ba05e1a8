/*
 * Holds an event's display texts and time window, created through the constructor or the static
 * factory that reads server data.
 */
using System.Collections.Generic;

public class OfficialEventsWealData
{
    public OfficialEventsWealData(string name, string desc, string contents, long startTime, long endTime)
    {
        Name = name;
        Desc = desc;
        Contents = contents;
        StartTime = startTime;
        EndTime = endTime;
    }

    /// <summary>
    /// 返回界面描述信息
    /// </summary>
    public string Contents;

    /// <summary>
    /// 返回界面描述信息
    /// </summary>
    public string Desc;

    /// <summary>
    /// 界面描述信息
    /// </summary>
    public string Name;

    /// <summary>
    /// 开始时间
    /// </summary>
    public long StartTime;

    /// <summary>
    /// 结束时间
    /// </summary>
    public long EndTime;



    public static OfficialEventsWealData GetOfficialEventsWealData(Dictionary<string, object> dicData)
    {
        string name = string.Empty;
        // Only "name" is optional and defaults to an empty string. "desc", "contents", "startTime"
        // and "endTime" must be present, and both times must parse as long.
        if (dicData.ContainsKey("name"))
        {
            name = dicData["name"].ToString();
        }

        string desc = dicData["desc"].ToString();
        string contents = dicData["contents"].ToString();
        long start = long.Parse(dicData["startTime"].ToString());
        long end = long.Parse(dicData["endTime"].ToString());
        OfficialEventsWealData wealData = new OfficialEventsWealData(name, desc, contents, start, end);
        return wealData;
    }

    public override string ToString()
    {
        // Desc and Contents are left out.
        return string.Format("[OfficialEventsWealData: Name={0}, StartTime={1},EndTime={2} ]", Name, StartTime, EndTime);
    }


}
