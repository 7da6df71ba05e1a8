/*
 * Carries the name, description, contents and time window of an arena ranking event, built from a
 * parsed map by GetOfficialEventsKingOfJJCData.
 */
using System.Collections.Generic;

//竞技场王者活动细表
public class OfficialEventsKingOfJJCData{

	
	public string Contents;
	public string Desc;
	public string Name;
	public long StartTime;
	public long EndTime;
	
	
	public OfficialEventsKingOfJJCData(string name,string desc,string contents,long startTime,long endTime)
	{
		this.Name = name;
		this.Desc = desc;
		this.Contents = contents;
		this.StartTime = startTime;
		this.EndTime = endTime;
	}
	
	public static OfficialEventsKingOfJJCData GetOfficialEventsKingOfJJCData(Dictionary<string, object> dicData)
	{
		// Only name may be missing. An absent desc, contents or time key throws from the indexer,
		// and the time strings must parse as long.
		string name = string.Empty;
		if (dicData.ContainsKey("name")) {
			name = dicData["name"].ToString();
		}
		
		string desc = dicData["desc"].ToString();
		string contents = dicData["contents"].ToString();
		long startTime = long.Parse(dicData["startTime"].ToString());
		long endTime = long.Parse(dicData["endTime"].ToString());
		
		OfficialEventsKingOfJJCData eventData = new OfficialEventsKingOfJJCData(
			name,desc,contents,startTime,endTime);
		return eventData;
	}

}
