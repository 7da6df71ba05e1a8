/*
 * Describes a monster-kill event's name, description, contents and time window, created from a
 * parsed map through GetOfficialEventsKillMonsterData; ToString reports only the name and times.
 */
using System.Collections.Generic;

public class OfficialEventsKillMonsterData{

	
	public string Contents;
	public string Desc;
	public string Name;
	public long StartTime;
	public long EndTime;
	
	
	public OfficialEventsKillMonsterData(string name,string desc,string contents,long startTime,long endTime)
	{
		this.Name = name;
		this.Desc = desc;
		this.Contents = contents;
		this.StartTime = startTime;
		this.EndTime = endTime;
	}
	
	public static OfficialEventsKillMonsterData GetOfficialEventsKillMonsterData(Dictionary<string, object> dicData)
	{
		// A map without name still yields an event with an empty name. A missing desc, contents,
		// startTime or endTime throws from the indexer, and both times must parse as long.
		string name = string.Empty;
		if (dicData.ContainsKey("name")) {
			name = dicData["name"].ToString();
		}
		
		string desc = dicData["desc"].ToString();
		string contents = dicData["contents"].ToString();
		long startTime = long.Parse(dicData["startTime"].ToString());
		long endTime = long.Parse(dicData["endTime"].ToString());
		
		OfficialEventsKillMonsterData eventData = new OfficialEventsKillMonsterData(
			name,desc,contents,startTime,endTime);
		return eventData;
	}

	public override string ToString ()
	{
		return string.Format ("[OfficialEventsKillMonsterData: Name={0}, StartTime={1},EndTime={2} ]", Name,StartTime,EndTime);
	}
}
