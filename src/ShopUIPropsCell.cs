/*
 * Fills one shop item row from an ItemShopPrototype plus the item's base prototype. It works out
 * the remaining daily quota and the current price from ShopModule.buyItemsDic, which is keyed by
 * the item id as a string. SetPropsCellData stores the data, redraws the row and tags the button.
 * The click hands the computed quota, bought count and bag-full checker to
 * ShopModule.OpenBatchBuyItemUI.
 */
using System;
using UnityEngine;

public class ShopUIPropsCell : MonoBehaviour
{
	public UIButton button_Buy;

	public UISprite sprite_Icon;

	public UISprite sprite_BackIcon;

	public UILabel label_Name;

	public UILabel label_Count;

	public UILabel label_Desc;

	public UISprite sprite_Money;

	public UILabel label_Money;

	private ShopModule shopModule;

	/// <summary>
	/// Remaining purchases allowed; set to 99999 when the item has no limit list.
	/// </summary>
	private int hasBuyCount;

	private int buyCount;

	private BasePrototype basePrototype;

	private ItemShopPrototype source;

	private BagCheckFull checkFull;

	private void Awake()
	{
		this.shopModule = ModuleManager.Instance.GetModule<ShopModule>();
		UIManager.SetButtonEventHandler(this.button_Buy.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Buy), null, null);
	}

	public void SetPropsCellData(ItemShopPrototype propsPro, BagCheckFull check)
	{
		this.source = propsPro;
		this.checkFull = check;
		this.Show();
		UIManager.SetButtonEventHandlerSign(string.Empty + this.source.PrototypeId, this.button_Buy.gameObject);
	}

	private void Show()
	{
		this.basePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(this.source.ItemId);
		AtlasManager.SetSpriteName(this.sprite_Icon, this.basePrototype.Icon);
		AtlasManager.SetSpriteName(this.sprite_BackIcon, this.basePrototype.BackIcon1);
		this.label_Desc.text = this.basePrototype.Desc;
		this.label_Name.text = Utilities.GetQualityColorStr(this.basePrototype.Quality) + this.basePrototype.Name;
		BasePrototype prototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(this.source.MoneyType);
		AtlasManager.SetSpriteName(this.sprite_Money, prototype.Icon);
		int vipLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
		// An empty limit list means no daily cap, so the count label is hidden. If the item is not
		// in buyItemsDic, buyCount keeps its current value, which is 0 on a fresh cell.
		if (this.source.buyLimitList.Count == 0)
		{
			this.label_Count.gameObject.SetActive(false);
			this.hasBuyCount = 99999;
			if (this.shopModule.buyItemsDic.ContainsKey(string.Empty + this.source.ItemId))
			{
				this.buyCount = this.shopModule.buyItemsDic[string.Empty + this.source.ItemId];
			}
			if (this.source.PricePlus == 0)
			{
				this.label_Money.text = string.Empty + this.source.Price;
			}
			else
			{
				// Price rises linearly with purchases: Price 20, PricePlus 10 and 3 bought show
				// 50.
				this.label_Money.text = string.Empty + (this.source.Price + this.source.PricePlus * this.buyCount);
			}
		}
		else
		{
			int limitCount = 0;
			// The limit list is indexed by VIP level, and a level past its end gets a limit of 0.
			// For example, with list [5, 10, 15], VIP 1 and 4 bought, the limit is 10 and 6 are
			// left. Negative results are clamped to 0.
			if (vipLevel < this.source.buyLimitList.Count)
			{
				limitCount = this.source.buyLimitList[vipLevel];
			}
			if (this.shopModule.buyItemsDic.ContainsKey(string.Empty + this.source.ItemId))
			{
				this.buyCount = this.shopModule.buyItemsDic[string.Empty + this.source.ItemId];
				this.hasBuyCount = limitCount - this.buyCount;
			}
			else
			{
				this.hasBuyCount = limitCount;
			}
			if (this.hasBuyCount < 0)
			{
				this.hasBuyCount = 0;
			}
			this.label_Count.text = "今日可购买数量" + this.hasBuyCount;
			if (this.source.PricePlus == 0)
			{
				this.label_Money.text = string.Empty + this.source.Price;
			}
			else
			{
				this.label_Money.text = string.Empty + (this.source.Price + this.source.PricePlus * this.buyCount);
			}
		}
	}

	private void ButtonOnClick_Buy(ButtonScript obj, object args, object param1, object param2)
	{
		this.shopModule.OpenBatchBuyItemUI(this.source, this.basePrototype, this.hasBuyCount, this.buyCount, this.checkFull);
	}
}
