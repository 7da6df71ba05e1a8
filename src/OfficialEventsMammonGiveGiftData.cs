/*
 * Holds a two-option purchase event: its time window, each option's currency type and cost, a
 * remaining count and a next-claim time. SetData fills these from whichever keys the parsed map
 * contains.
 */
using System;
using System.Collections.Generic;

//一元秒杀送福利
public class OfficialEventsMammonGiveGiftData
{
	public long StartTime;
	public long EndTime;
	public int LeftCostType;
	public int RightCostType;
	public int LeftCost;
	public int RightCost;
	public long NextClickTime;
	public int RemainCount;

	public OfficialEventsMammonGiveGiftData ()
	{

	}

	public void SetData (Dictionary<string,object> dicData)
	{
		if (dicData.ContainsKey ("startTime")) {
			this.StartTime = long.Parse (dicData ["startTime"].ToString ());
		}
		if (dicData.ContainsKey ("endTime")) {
			this.EndTime = long.Parse (dicData ["endTime"].ToString ());
		}
		if (dicData.ContainsKey ("lowPrice")) {
			// lowPrice and highPrice are "type=cost" strings, so "2=100" sets type 2 and cost 100.
			// A value missing '=' throws at values[1] after the type has already been stored.
			string [] values = dicData ["lowPrice"].ToString ().Split (new char[]{'='});
			this.LeftCostType = int.Parse (values [0]);
			this.LeftCost = int.Parse (values [1]);
		}
		if (dicData.ContainsKey ("highPrice")) {
			string [] values = dicData ["highPrice"].ToString ().Split (new char[]{'='});
			this.RightCostType = int.Parse (values [0]);
			this.RightCost = int.Parse (values [1]);
		}
		if (dicData.ContainsKey ("num")) {
			this.RemainCount = int.Parse (dicData ["num"].ToString ());
		}
		if (dicData.ContainsKey ("receiveTime")) {
			this.NextClickTime = long.Parse (dicData ["receiveTime"].ToString ());
		}
		
	}
}
