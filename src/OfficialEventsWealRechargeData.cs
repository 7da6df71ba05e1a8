/*
 * Holds a recharge event's time window and three text fields, created from a parsed map by
 * GetOfficialEventsWealRechargeData.
 */
using System.Collections.Generic;

//福禄祥瑞活动细表
public class OfficialEventsWealRechargeData{

	public long StartTime;
	public long EndTime;
	public string Title;
	public string Content;
	public string Weal;
	
	public OfficialEventsWealRechargeData(long startTime,long endTime,string title,string content,string weal)
	{
		this.StartTime = startTime;
		this.EndTime = endTime;
		this.Title = title;
		this.Content = content;
		this.Weal = weal;
	}

	public static OfficialEventsWealRechargeData GetOfficialEventsWealRechargeData(Dictionary<string, object> dicData)
	{
		string name = string.Empty;
		if (dicData.ContainsKey("name")) {
			name = dicData["name"].ToString();
		}
		
		string desc = dicData["desc"].ToString();
		string contents = dicData["contents"].ToString();
		long startTime = long.Parse(dicData["startTime"].ToString());
		long endTime = long.Parse(dicData["endTime"].ToString());
		
		// The map keys are renamed on the way in: name becomes Title, desc becomes Content and
		// contents becomes Weal, following the constructor's argument order rather than the key
		// names.
		OfficialEventsWealRechargeData eventData = new OfficialEventsWealRechargeData(
			startTime,endTime,name,desc,contents);
		return eventData;
	}

}
