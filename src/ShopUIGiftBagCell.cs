/*
 * Shows one VIP gift package in the shop list and routes its two buttons to detail windows.
 * Assigning Source fills the icon, name, description and price, picks the visible purchase button
 * from ShopModule's list of bought gift ids, and tags both buttons with the gift id. Both clicks
 * pass the prototype itself to the window they open.
 */
using System;
using UnityEngine;

public class ShopUIGiftBagCell : MonoBehaviour
{
	public UIButton button_Icon;

	public UIButton button_Buy;

	public UIButton button_AlreadyBuy;

	public UIButton button_CantBuy;

	public UISprite sprite_Icon;

	public UILabel label_Title;

	public UILabel label_Desc;

	public UILabel label_Gole;

	private ShopModule shopModule;

	private VIPPackagePrototype source;

	public VIPPackagePrototype Source
	{
		get
		{
			return this.source;
		}
		set
		{
			this.source = value;
			this.Show();
			UIManager.SetButtonEventHandlerSign(string.Empty + this.Source.PrototypeId, this.button_Buy.gameObject);
			UIManager.SetButtonEventHandlerSign(string.Empty + this.Source.PrototypeId, this.button_Icon.gameObject);
		}
	}

	private void Awake()
	{
		this.shopModule = ModuleManager.Instance.GetModule<ShopModule>();
		UIManager.SetButtonEventHandler(this.button_Buy.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Buy), null, null);
		UIManager.SetButtonEventHandler(this.button_Icon.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Icon), null, null);
	}

	private void OnDestroy()
	{
	}

	private void Show()
	{
		AtlasManager.SetSpriteName(this.sprite_Icon, this.Source.Icon);
		this.label_Title.text = this.Source.Name;
		this.label_Desc.text = this.Source.Desc;
		this.label_Gole.text = string.Empty + this.Source.Price;
		// A gift whose id is in buyVipGiftList shows only the already-bought button; any other
		// gift shows only Buy.
		if (this.shopModule.buyVipGiftList.Contains(this.Source.PrototypeId))
		{
			this.button_Buy.gameObject.SetActive(false);
			this.button_AlreadyBuy.gameObject.SetActive(true);
			this.button_CantBuy.gameObject.SetActive(false);
		}
		else
		{
			this.button_Buy.gameObject.SetActive(true);
			this.button_AlreadyBuy.gameObject.SetActive(false);
			this.button_CantBuy.gameObject.SetActive(false);
		}
		// The VIP property is stored as text and parsed with int.Parse, which throws if it is not
		// a whole number. Below the gift's VIP level the Buy button is still shown; the level is
		// enforced later by VIPGiftDetailsUI's OK handler.
		int vipLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
		if (vipLevel < this.Source.VipLevel)
		{
			this.button_Buy.gameObject.SetActive(true);
			this.button_AlreadyBuy.gameObject.SetActive(false);
			this.button_CantBuy.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Opens the confirm-purchase window; the VIP and gold checks happen there, not here.
	/// </summary>
	private void ButtonOnClick_Buy(ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.OpenMutexUI(false, EnumUIType.theVIPGiftDetailsUI, new object[]
		{
			this.Source
		});
	}

	private void ButtonOnClick_Icon(ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.OpenMutexUI(false, EnumUIType.theShopGiftBagViewUI, new object[]
		{
			this.Source
		});
	}

	private void ButtonOnClick_ConfireRecharge(ButtonScript obj, object args, object param1, object param2)
	{
		RechargeModule module = ModuleManager.Instance.GetModule<RechargeModule>();
		module.SendRechargeInfoDataMessage(true, false);
	}
}
