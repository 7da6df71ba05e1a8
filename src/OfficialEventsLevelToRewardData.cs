/*
 * Holds a level-up reward event's name, description, contents and start and end times, created
 * from a parsed map by GetOfficialEventsLevelToRewardData; ToString shows the name and times.
 */
using System.Collections.Generic;

//冲级豪礼活动细表
public class OfficialEventsLevelToRewardData{

	
	public string Contents;
	public string Desc;
	public string Name;
	public long StartTime;
	public long EndTime;
	
	
	public OfficialEventsLevelToRewardData(string name,string desc,string contents,long startTime,long endTime)
	{
		this.Name = name;
		this.Desc = desc;
		this.Contents = contents;
		this.StartTime = startTime;
		this.EndTime = endTime;
	}
	
	public static OfficialEventsLevelToRewardData GetOfficialEventsLevelToRewardData(Dictionary<string, object> dicData)
	{
		// A missing name gives an empty string, while a missing desc, contents, startTime or
		// endTime makes the indexer throw; both time values must parse as long.
		string name = string.Empty;
		if (dicData.ContainsKey("name")) {
			name = dicData["name"].ToString();
		}
		
		string desc = dicData["desc"].ToString();
		string contents = dicData["contents"].ToString();
		long startTime = long.Parse(dicData["startTime"].ToString());
		long endTime = long.Parse(dicData["endTime"].ToString());
		
		OfficialEventsLevelToRewardData eventData = new OfficialEventsLevelToRewardData(
			name,desc,contents,startTime,endTime);
		return eventData;
	}

	public override string ToString ()
	{
		return string.Format ("[OfficialEventsLevelToRewardData: Name={0}, StartTime={1},EndTime={2} ]", Name,StartTime,EndTime);
	}
}
