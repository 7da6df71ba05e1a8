/*
 * Holds a lucky-draw event's time window, draw counters, price, draw cap and the ids of showcased
 * items, updated from a parsed map by SetData. Each field keeps its old value when its key is
 * absent.
 */
using System;
using System.Collections.Generic;

//幸运转转转
public class OfficialEventsLuckRewardData{

	public long StartTime;
	public long EndTime;
	public int FreeRemainCount;
	public int GoldCount;
	public int GoldMaxCount;
	public int GoldPrice;
	public List<int> ItemList;

	public OfficialEventsLuckRewardData()
	{
	}

	public void SetData(Dictionary<string,object> dicData)
	{
		if(this.ItemList == null)
		{
			this.ItemList = new List<int>();
		}
		if(dicData.ContainsKey("startTime"))
		{
			this.StartTime = long.Parse(dicData["startTime"].ToString());
		}
		if(dicData.ContainsKey("endTime"))
		{
			this.EndTime = long.Parse(dicData["endTime"].ToString());
		}
		if(dicData.ContainsKey("drawNum"))
		{
			this.GoldCount = int.Parse(dicData["drawNum"].ToString());
		}
		if(dicData.ContainsKey("overplus"))
		{
			this.FreeRemainCount = int.Parse(dicData["overplus"].ToString());
		}
		if(dicData.ContainsKey("luckyDrawData"))
		{	
			Dictionary<string,object> data = dicData["luckyDrawData"] as Dictionary<string,object>;
			if(data.ContainsKey("price"))
			{
				// price is an "a=b" string and only the part after '=' is kept, so "1=50" gives
				// GoldPrice 50; a value without '=' throws IndexOutOfRangeException.
				this.GoldPrice = int.Parse(data["price"].ToString().Split(new char[]{'='})[1]);
			}
			if(data.ContainsKey("showItem"))
			{
				this.ItemList.Clear();
				string[] item = data["showItem"].ToString().Split(new char[]{','});
				foreach(string value in item)
				{
					// Only the id before '=' in each comma-separated pair is kept, so "5=2,9=1"
					// yields ItemList [5, 9].
					string itemId = value.Split(new char[]{'='})[0];
					this.ItemList.Add(int.Parse(itemId));
				}
			}
			if(data.ContainsKey("maxDraw"))
			{
				this.GoldMaxCount = int.Parse(data["maxDraw"].ToString());
			}
		}
	}
	
}
