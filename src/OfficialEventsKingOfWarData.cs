/*
 * Keeps the name, description, contents and time window of a combat-power ranking event; the
 * static factory fills it from a parsed map, and ToString prints the name and times.
 */
using System.Collections.Generic;

// 战力王者活动细表
public class OfficialEventsKingOfWarData{

	
	public string Contents;
	public string Desc;
	public string Name;
	public long StartTime;
	public long EndTime;
	
	
	public OfficialEventsKingOfWarData(string name,string desc,string contents,long startTime,long endTime)
	{
		this.Name = name;
		this.Desc = desc;
		this.Contents = contents;
		this.StartTime = startTime;
		this.EndTime = endTime;
	}
	
	public static OfficialEventsKingOfWarData GetOfficialEventsKingOfWarData(Dictionary<string, object> dicData)
	{
		// Name is optional with an empty default. The remaining four keys are required, and
		// startTime and endTime must be numeric strings that long.Parse accepts.
		string name = string.Empty;
		if (dicData.ContainsKey("name")) {
			name = dicData["name"].ToString();
		}
		
		string desc = dicData["desc"].ToString();
		string contents = dicData["contents"].ToString();
		long startTime = long.Parse(dicData["startTime"].ToString());
		long endTime = long.Parse(dicData["endTime"].ToString());
		
		OfficialEventsKingOfWarData eventData = new OfficialEventsKingOfWarData(
			name,desc,contents,startTime,endTime);
		return eventData;
	}

	public override string ToString ()
	{
		return string.Format ("[OfficialEventsKingOfWarData: Name={0}, StartTime={1},EndTime={2} ]", Name,StartTime,EndTime);
	}

}
