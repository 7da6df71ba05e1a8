/*
 * Stores a legion ranking event's name, description, contents and start and end times, produced
 * from a parsed map by the static factory; ToString shows the name and times.
 */
using System.Collections.Generic;

//军团王者活动细表
public class OfficialEventsKingOfLegionData{

	
	public string Contents;
	public string Desc;
	public string Name;
	public long StartTime;
	public long EndTime;
	
	
	public OfficialEventsKingOfLegionData(string name,string desc,string contents,long startTime,long endTime)
	{
		this.Name = name;
		this.Desc = desc;
		this.Contents = contents;
		this.StartTime = startTime;
		this.EndTime = endTime;
	}
	
	public static OfficialEventsKingOfLegionData GetOfficialEventsKingOfLegionData(Dictionary<string, object> dicData)
	{
		// Name is the one optional key and becomes empty when absent. desc, contents, startTime
		// and endTime must all exist, and both times must parse as long, or the factory throws.
		string name = string.Empty;
		if (dicData.ContainsKey("name")) {
			name = dicData["name"].ToString();
		}
		
		string desc = dicData["desc"].ToString();
		string contents = dicData["contents"].ToString();
		long startTime = long.Parse(dicData["startTime"].ToString());
		long endTime = long.Parse(dicData["endTime"].ToString());
		
		OfficialEventsKingOfLegionData eventData = new OfficialEventsKingOfLegionData(
			name,desc,contents,startTime,endTime);
		return eventData;
	}

	public override string ToString ()
	{
		return string.Format ("[OfficialEventsKingOfLegionData: Name={0}, StartTime={1},EndTime={2} ]", Name,StartTime,EndTime);
	}

}
