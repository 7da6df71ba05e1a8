/*
 * Models a timed shop. OfficialEventsSellItemData describes one item on sale, and
 * OfficialEventsShopData holds the sale list, int ids from buyItems, a refresh count and a
 * cooldown time. GetOfficialEventsShopData passes each sellItems entry through the item factory,
 * parses buyItems as ints, then hands everything to the constructor. Both factories index every
 * key directly, so any missing key throws.
 */
using System.Collections.Generic;

//限时摆摊
public class OfficialEventsSellItemData
{
	public OfficialEventsSellItemData(int id,int num,int coinType,int coinValue)
	{
		this.ItemId = id;
		this.ItemNum = num;
		this.CoinType = coinType;
		this.CoinValue = coinValue;
	}


	public int ItemId{get;private set;}
	
	public int ItemNum{get;private set;}
	
	public int CoinType{get;private set;}
	
	public int CoinValue{get;private set;}


	/// <summary>
	/// All four keys are required and must hold int text; the constructor sets the properties,
	/// which are read-only to other classes.
	/// </summary>
	public static OfficialEventsSellItemData GetOfficialEventsSellItemData(Dictionary<string, object> dicData)
	{
		int itemID = int.Parse(dicData["itemID"].ToString());

		int itemNum = int.Parse(dicData["itemNum"].ToString());

		int coinType = int.Parse(dicData["coinType"].ToString());

		int coinValue = int.Parse(dicData["coinValue"].ToString());

		
		OfficialEventsSellItemData sellItem = new OfficialEventsSellItemData(itemID,itemNum,coinType,coinValue);
		
		return sellItem;
	}
}

public class OfficialEventsShopData {

	/// <summary>
	/// The field initializers run before this body, so a null list argument leaves the matching
	/// empty list in place instead of null.
	/// </summary>
	public OfficialEventsShopData(List<OfficialEventsSellItemData> itemList,List<int> buyList,int count,long time)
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
	
	
	
	public static OfficialEventsShopData GetOfficialEventsShopData(Dictionary<string, object> dicData)
	{
		List<OfficialEventsSellItemData> itemList = new List<OfficialEventsSellItemData>();

		// sellItems must be a List<object> of maps; a null from the as-cast makes the foreach
		// throw.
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



		int refresh = int.Parse(dicData["refresh"].ToString());
		long cdTime = long.Parse(dicData["cdTime"].ToString());


	
		
		OfficialEventsShopData shopData = new OfficialEventsShopData(
			itemList,buyList,refresh, cdTime);
		return shopData;
	}

	public override string ToString ()
	{
		return string.Format ("[OfficialEventsShopData: RefreshCount={0}, CDTime={1}]", RefreshCount, CDTime);
	}

}
