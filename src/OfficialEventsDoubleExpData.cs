/*
 * Describes a double-experience event with display text and a start and end time, built from a
 * parsed map by the static factory.
 */
using System.Collections.Generic;
//双倍经验
public class OfficialEventsDoubleExpData{

	
	public string Contents;
	public string Desc;
	public string Name;
	public long StartTime;
	public long EndTime;
	
	public OfficialEventsDoubleExpData(string name,string desc,string contents,long startTime,long endTime)
	{
		this.Name = name;
		this.Desc = desc;
		this.Contents = contents;
		this.StartTime = startTime;
		this.EndTime = endTime;
	}
	
	public static OfficialEventsDoubleExpData GetOfficialEventsDoubleExpData(Dictionary<string, object> dicData)
	{
		// Only name is optional and defaults to empty. desc, contents, startTime and endTime are
		// read directly, so a missing one throws KeyNotFoundException and a non-numeric time
		// throws FormatException.
		string name = string.Empty;
		if (dicData.ContainsKey("name")) {
			name = dicData["name"].ToString();
		}
		
		string desc = dicData["desc"].ToString();
		string contents = dicData["contents"].ToString();
		long startTime = long.Parse(dicData["startTime"].ToString());
		long endTime = long.Parse(dicData["endTime"].ToString());
		
		OfficialEventsDoubleExpData eventData = new OfficialEventsDoubleExpData(
			name,desc,contents,startTime,endTime);
		return eventData;
	}

	public override string ToString ()
	{
		return string.Format ("[OfficialEventsDoubleExpData: Name={0}, StartTime={1},EndTime={2} ]", Name,StartTime,EndTime);
	}

}
