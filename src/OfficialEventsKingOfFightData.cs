/*
 * Carries the text and start and end times of a single-server power ranking event, parsed from a
 * key/value map by the static factory; ToString prints only the name and times.
 */
using System.Collections.Generic;

//单服战力排名
public class OfficialEventsKingOfFightData{

	
	public string Contents;
	public string Desc;
	public string Name;
	public long StartTime;
	public long EndTime;
	
	
	public OfficialEventsKingOfFightData(string name,string desc,string contents,long startTime,long endTime)
	{
		this.Name = name;
		this.Desc = desc;
		this.Contents = contents;
		this.StartTime = startTime;
		this.EndTime = endTime;
	}
	
	public static OfficialEventsKingOfFightData GetOfficialEventsKingOfFightData(Dictionary<string, object> dicData)
	{
		// Name falls back to an empty string when absent; the other four keys are required, and
		// each time string must parse as a long.
		string name = string.Empty;
		if (dicData.ContainsKey("name")) {
			name = dicData["name"].ToString();
		}
		
		string desc = dicData["desc"].ToString();
		string contents = dicData["contents"].ToString();
		long startTime = long.Parse(dicData["startTime"].ToString());
		long endTime = long.Parse(dicData["endTime"].ToString());
		
		OfficialEventsKingOfFightData eventData = new OfficialEventsKingOfFightData(
			name,desc,contents,startTime,endTime);
		return eventData;
	}

	public override string ToString ()
	{
		return string.Format ("[OfficialEventsKingOfFightData: Name={0}, StartTime={1},EndTime={2} ]", Name,StartTime,EndTime);
	}


}
