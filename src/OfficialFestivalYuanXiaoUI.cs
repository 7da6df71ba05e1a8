/*
 * Shows a festival shop page for two shop items and lets the player inspect or batch-buy them
 * while the festival is running. OnLoad resolves the modules and the fixed festival and shop
 * prototypes, and subscribes to two notifications. OnLoadData calls Show, which fills the time and
 * description labels and works out, for each item, how many buys remain and the current price,
 * using the VIP limit table and the shop's record of past buys. The buy buttons pass those fields
 * to the shop's batch-buy page, and a buyPropsNumberComplete notification carrying an item id and
 * number is checked against bag space and sent as a shop buy. After the buy,
 * SendShopBuyMessageComplete runs Show again, and every button first checks that the festival type
 * still matches.
 */
using UnityEngine;

public class OfficialFestivalYuanXiaoUI : BaseUI
{
	public UILabel label_StartTime;
	public UILabel label_EndTime;
	public UILabel label_Desc;
	
	public UILabel label_VitatlyGold;
	public UILabel label_EnergyGold;
	public UILabel label_VitatlyNum;
	public UILabel label_EnergyNum;
	public UIButton button_Vitatly;
	public UIButton button_Energy;
	public UIButton button_VitatlyBuy;
	public UIButton button_EnergyBuy;
	/// <summary>
	/// Added as a component in OnLoad and shared by both batch-buy calls and the purchase response,
	/// so one instance does every bag-space check.
	/// </summary>
	private BagCheckFull checkFull;
	
	
	private ShopModule shopModule;
	private OfficialFestivalModule festivalModule;
	private FestivalActivePrototype festivalActivePrototype;
	private FestivalActiveDetailPrototype festivalActiveDetailPrototype;
	private BagModule bagModule;
	
	private ItemShopPrototype vitatlyPrototype;
	private BasePrototype vitatlyBasePrototype;
	/// <summary>
	/// Remaining buys computed by Show; set to 99999 when the item's buy limit list is empty.
	/// </summary>
	private int vitatlyHasBuyCount;
	/// <summary>
	/// Times this item was already bought, taken from the shop module's record; it feeds both the
	/// remaining count and the price step.
	/// </summary>
	private int vitatlyBuyCount;
	private ItemShopPrototype energyPrototype;
	private BasePrototype energyBasePrototype;
	/// <summary>
	/// Same meaning as the vitatly pair, for the energy item.
	/// </summary>
	private int energyHasBuyCount;
	private int energyBuyCount;
	                                  
	
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theOfficialFestivalYuanXiaoUI;	
	}
	#region phaseUpdate
	protected override void OnLoad()
	{
		shopModule = ModuleManager.Instance.GetModule<ShopModule>();
		festivalModule = ModuleManager.Instance.GetModule<OfficialFestivalModule>();
		bagModule = ModuleManager.Instance.GetModule<BagModule>();
		festivalActivePrototype = PrototypeManager.Instance.GetPrototype<FestivalActivePrototype>(1105003);
		festivalActiveDetailPrototype = PrototypeManager.Instance.GetPrototype<FestivalActiveDetailPrototype>(1106007);
		vitatlyPrototype = PrototypeManager.Instance.GetPrototype<ItemShopPrototype>(102511);
		vitatlyBasePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(vitatlyPrototype.ItemId);
		energyPrototype = PrototypeManager.Instance.GetPrototype<ItemShopPrototype>(102512);
		energyBasePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(energyPrototype.ItemId);
		checkFull = gameObject.AddComponent<BagCheckFull>();
		
		UIManager.SetButtonEventHandler(button_Vitatly.gameObject,EnumButtonEvent.OnClick,ButtonOnClick_Vitatly);
		UIManager.SetButtonEventHandler(button_Energy.gameObject,EnumButtonEvent.OnClick,ButtonOnClick_Energy);
		UIManager.SetButtonEventHandler(button_VitatlyBuy.gameObject,EnumButtonEvent.OnClick,ButtonOnClick_VitatlyBuy);
		UIManager.SetButtonEventHandler(button_EnergyBuy.gameObject,EnumButtonEvent.OnClick,ButtonOnClick_EnergyBuy);
		// Both handlers are registered here and removed in OnRelease, so they only run while the
		// page is loaded.
		MessageController.Instance.AddNotification("buyPropsNumberComplete",ResponseBuyPropsNumberComplete);
		MessageController.Instance.AddNotification("SendShopBuyMessageComplete",ResponseShopBuyData);

		base.OnLoad();
	}
	
	protected override void SetUI(params object[] uiParams)
	{
		base.SetUI(uiParams);
	}
	
	protected override void OnLoadData()
	{
		Show();
		base.OnLoadData();
	}

	protected override void OnRelease()
	{
		MessageController.Instance.RemoveNotification("buyPropsNumberComplete",ResponseBuyPropsNumberComplete);
		MessageController.Instance.RemoveNotification("SendShopBuyMessageComplete",ResponseShopBuyData);
		base.OnRelease();
	}
	#endregion
	
	#region Show
	private void Show()
		{
		label_StartTime.text = festivalActivePrototype.StartTime;
		label_EndTime.text = festivalActivePrototype.EndTime;
		label_Desc.text = festivalActiveDetailPrototype.Desc;
		
		// The VIP level arrives as a string and is parsed; it indexes the per-VIP buy limit lists
		// below.
		int vip = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
		
		// An empty limit list means no cap: the remaining count becomes a large number and the
		// count label is not touched.
		if(vitatlyPrototype.buyLimitList.Count == 0)
		{
			vitatlyHasBuyCount = 99999;
			
			// The shop's buy record is keyed by the item id as a string, hence the concatenation
			// with an empty string.
			if(shopModule.buyItemsDic.ContainsKey(string.Empty + vitatlyPrototype.ItemId))
			{
				vitatlyBuyCount = shopModule.buyItemsDic[string.Empty + vitatlyPrototype.ItemId];
			}
			
			if(vitatlyPrototype.PricePlus == 0)
			{
				label_VitatlyGold.text = string.Empty + vitatlyPrototype.Price;
			}
			else
			{
				// In this branch vitatlyBuyCount is read from the shop just above, as in the
				// limited branch.
				label_VitatlyGold.text = string.Empty + (vitatlyPrototype.Price + (vitatlyPrototype.PricePlus * vitatlyBuyCount));
			}
		}
		else
		{
			int vitatlyVipBuyCount = 0;
			// A VIP level past the end of the list leaves the allowance at zero instead of
			// indexing out of range.
			if(vip < vitatlyPrototype.buyLimitList.Count)
			{
				vitatlyVipBuyCount = vitatlyPrototype.buyLimitList[vip];
			}
			
			if(shopModule.buyItemsDic.ContainsKey(string.Empty + vitatlyPrototype.ItemId))
			{
				vitatlyBuyCount = shopModule.buyItemsDic[string.Empty + vitatlyPrototype.ItemId];
				// Remaining buys = VIP allowance minus past buys; for example, an allowance of 5
				// with 3 bought gives 2.
				vitatlyHasBuyCount =  vitatlyVipBuyCount - vitatlyBuyCount;
			}
			else
			{
				vitatlyHasBuyCount =  vitatlyVipBuyCount;
			}
			
			// Clamped so that past buys above the allowance show 0 rather than a negative count.
			if(vitatlyHasBuyCount < 0)
			{
				vitatlyHasBuyCount = 0;
			}
			label_VitatlyNum.text = string.Empty + vitatlyHasBuyCount;
			
			if(vitatlyPrototype.PricePlus == 0)
			{
				label_VitatlyGold.text = string.Empty + vitatlyPrototype.Price;
			}
			else
			{
				// The price rises linearly with past buys; for example, Price 20 and PricePlus 10
				// with 3 bought gives 20 + 10*3 = 50.
				label_VitatlyGold.text = string.Empty + (vitatlyPrototype.Price + (vitatlyPrototype.PricePlus * vitatlyBuyCount));
			}
		}
		
		
		// Same calculation as above for the energy item, using its own prototype and counters.
		if(energyPrototype.buyLimitList.Count == 0)
		{
			energyHasBuyCount = 99999;
			
			if(shopModule.buyItemsDic.ContainsKey(string.Empty + energyPrototype.ItemId))
			{
				energyBuyCount = shopModule.buyItemsDic[string.Empty + energyPrototype.ItemId];
			}
			
			if(energyPrototype.PricePlus == 0)
			{
				label_EnergyGold.text = string.Empty + energyPrototype.Price;
			}
			else
			{
				label_EnergyGold.text = string.Empty + (energyPrototype.Price + (energyPrototype.PricePlus * energyBuyCount));
			}
		}
		else
		{
			int energyVipBuyCount = 0;
			if(vip < energyPrototype.buyLimitList.Count)
			{
				energyVipBuyCount = energyPrototype.buyLimitList[vip];
			}
			
			if(shopModule.buyItemsDic.ContainsKey(string.Empty + energyPrototype.ItemId))
			{
				energyBuyCount = shopModule.buyItemsDic[string.Empty + energyPrototype.ItemId];
				energyHasBuyCount =  energyVipBuyCount - energyBuyCount;
			}
			else
			{
				energyHasBuyCount =  energyVipBuyCount;
			}
			
			if(energyHasBuyCount < 0)
			{
				energyHasBuyCount = 0;
			}
			label_EnergyNum.text = string.Empty + energyHasBuyCount;
			
			if(energyPrototype.PricePlus == 0)
			{
				label_EnergyGold.text = string.Empty + energyPrototype.Price;
			}
			else
			{
				label_EnergyGold.text = string.Empty + (energyPrototype.Price + (energyPrototype.PricePlus * energyBuyCount));
			}
		}
	}
	#endregion
	
	#region buttonEvent
	private void ButtonOnClick_Vitatly(ButtonScript obj, object args, object param1, object param2)
		{
		//活动已经结束
		if(festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.yuanxiaojie)
		{
			// The text with id 30198 is shown with ButtonFestivalOver as both button callbacks, so
			// either choice closes the pages.
			UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198),ButtonFestivalOver,ButtonFestivalOver);
			return;
		}
		
		// The owned count from the bag is passed with the base prototype's display fields to the
		// prop info page.
		int num = bagModule.GetPropsDataItemNum(vitatlyPrototype.ItemId);
		UIManager.Instance.OpenMutexUI(false, EnumUIType.thePropInfoUI,vitatlyBasePrototype.Icon, vitatlyBasePrototype.BackIcon1,
			vitatlyBasePrototype.Name, vitatlyBasePrototype.Desc, vitatlyBasePrototype.Quality, num);
	}
	
	private void ButtonOnClick_Energy(ButtonScript obj, object args, object param1, object param2)
		{
		//活动已经结束
		if(festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.yuanxiaojie)
		{
			UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198),ButtonFestivalOver,ButtonFestivalOver);
			return;
		}
		
		int num = bagModule.GetPropsDataItemNum(energyPrototype.ItemId);
		UIManager.Instance.OpenMutexUI(false, EnumUIType.thePropInfoUI,
			energyBasePrototype.Icon, energyBasePrototype.BackIcon1,
			energyBasePrototype.Name, energyBasePrototype.Desc,
			energyBasePrototype.Quality, num);   
	}
	
	private void ButtonOnClick_VitatlyBuy(ButtonScript obj, object args, object param1, object param2)
		{
		//活动已经结束
		if(festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.yuanxiaojie)
		{
			UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198),ButtonFestivalOver,ButtonFestivalOver);
			return;
		}
		
		BuyVitatly();
	}
	
	private void ButtonOnClick_EnergyBuy(ButtonScript obj, object args, object param1, object param2)
		{
		//活动已经结束
		if(festivalModule.GetCurrFestivalType() != EnumOfficialFestivalType.yuanxiaojie)
		{
			UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30198),ButtonFestivalOver,ButtonFestivalOver);
			return;
		}
		
		BuyEnergy();   
	}
	
	/// <summary>
	/// Closes this page first and then the festival events page.
	/// </summary>
	private void ButtonFestivalOver(ButtonScript obj, object args, object param1, object param2)
		{	
		UIManager.Instance.CloseMutexUI(GetUIType());
		UIManager.Instance.CloseMutexUI(EnumUIType.theOfficialFestivalEventsUI);
	}
	#endregion
	
	#region Buy
	private void BuyVitatly()
	{
		// Hands the shop's batch-buy page the remaining and already-bought counts as they stood
		// after the last Show call.
		shopModule.OpenBatchBuyItemUI(vitatlyPrototype,vitatlyBasePrototype,vitatlyHasBuyCount,vitatlyBuyCount,checkFull);
	}
	private void BuyEnergy()
	{
		shopModule.OpenBatchBuyItemUI(energyPrototype,energyBasePrototype,energyHasBuyCount,energyBuyCount,checkFull);
	}
	
	private void ResponseBuyPropsNumberComplete(Notification notify)
	{
		//{"id":"100001","number":"5" }
		string proId = notify["id"].ToString();
		// Both values stay strings for the shop message; only the id is parsed, to look up its
		// prototype for the bag check.
		string num =  notify["number"].ToString();
		
		BasePrototype checkBasePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(int.Parse(proId));
		// The buy is sent only when CheckBagFull returns false for that item.
		if(!checkFull.CheckBagFull(checkBasePrototype))
		{
			shopModule.SendShopBuyMessage(ShopModule.EnumShopBuyType.item,proId,num);
		}
	}
	
	private void ResponseShopBuyData(Notification notify)
	{
		// Recomputes counts and prices after a completed buy, so the next batch-buy call gets
		// current values.
		Show();
	}
	#endregion
}
