/*
 * Models a timed trader with the same shape as the shop data: sale entries built through
 * OfficialEventsSellItemData, int ids from buyItems, a refresh count and a cooldown.
 * GetOfficialEventsTraderData assembles all of these from a parsed map.
 */
using System.Collections.Generic;

//限时商店
public class OfficialEventsTraderData {

	/// <summary>
	/// A null list argument keeps the empty list created by the field initializers, which run
	/// before this body.
	/// </summary>
	public OfficialEventsTraderData(List<OfficialEventsSellItemData> itemList,List<int> buyList, int count,long time)
	{
		if (itemList != null) {
			this.ItemsList = itemList;
		}

		if (buyList != null) {
			this.BuyList = buyList;
		}


		this.RefreshCount = count;
		this.CDTime = time;
	}
	
	public List<OfficialEventsSellItemData> ItemsList = new List<OfficialEventsSellItemData>();
	
	public List<int> BuyList = new List<int>();
	
	public int RefreshCount {get;private set;}
	
	public long CDTime {get;private set;}
	
	
	
	public static OfficialEventsTraderData GetOfficialEventsTraderData(Dictionary<string, object> dicData)
	{
		
		List<OfficialEventsSellItemData> itemList = new List<OfficialEventsSellItemData>();

		List<object> items = dicData["sellItems"] as List<object>;
		foreach (object sellItems in items) {
			Dictionary<string, object> itemData = sellItems as Dictionary<string, object>;
			OfficialEventsSellItemData itemGift = OfficialEventsSellItemData.GetOfficialEventsSellItemData(itemData);
			itemList.Add(itemGift);
		}
		
		
		List<int> buyList = new List<int>();
		
		List<object> buy = dicData["buyItems"] as List<object>;
		foreach (object priceValue in buy) {
			buyList.Add(int.Parse(priceValue.ToString()));
		}



		// refresh and cdTime are required; a missing key throws before any object is built.
		int refresh = int.Parse(dicData["refresh"].ToString());
		long cdTime = long.Parse(dicData["cdTime"].ToString());


		
		OfficialEventsTraderData traderData = new OfficialEventsTraderData(
			itemList,buyList, refresh, cdTime);
		return traderData;
	}
}
