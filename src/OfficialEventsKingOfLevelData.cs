/*
 * Stores a level ranking event's text and time window, read from a parsed map by
 * GetOfficialEventsKingOfLevelData; ToString describes it through its name and times.
 */
using System.Collections.Generic;

// 等级王者活动细表
public class OfficialEventsKingOfLevelData{

	
	public string Contents;
	public string Desc;
	public string Name;
	public long StartTime;
	public long EndTime;
	
	
	public OfficialEventsKingOfLevelData(string name,string desc,string contents,long startTime,long endTime)
	{
		this.Name = name;
		this.Desc = desc;
		this.Contents = contents;
		this.StartTime = startTime;
		this.EndTime = endTime;
	}
	
	public static OfficialEventsKingOfLevelData GetOfficialEventsKingOfLevelData(Dictionary<string, object> dicData)
	{
		// Without a name key the event gets an empty name. Each of desc, contents, startTime and
		// endTime is indexed directly, so a missing key throws and a non-numeric time fails in
		// long.Parse.
		string name = string.Empty;
		if (dicData.ContainsKey("name")) {
			name = dicData["name"].ToString();
		}
		
		string desc = dicData["desc"].ToString();
		string contents = dicData["contents"].ToString();
		long startTime = long.Parse(dicData["startTime"].ToString());
		long endTime = long.Parse(dicData["endTime"].ToString());
		
		OfficialEventsKingOfLevelData eventData = new OfficialEventsKingOfLevelData(
			name,desc,contents,startTime,endTime);
		return eventData;
	}

	public override string ToString ()
	{
		return string.Format ("[OfficialEventsKingOfLevelData: Name={0}, StartTime={1},EndTime={2} ]", Name,StartTime,EndTime);
	}

}
