/*
 * Confirms the purchase of one VIP gift package. SetUI fills the window from the
 * VIPPackagePrototype passed as the first parameter, and OK checks VIP level and gold before
 * sending the buy through ShopModule. Cancel and close share one handler that only closes the
 * window.
 */
using UnityEngine;

public class VIPGiftDetailsUI : BaseUI
{
	public UIButton BtnOK;

	public UIButton BtnCancel;

	public UIButton BtnClose;

	public UILabel LblVipLevel;

	public UILabel LblTitle;

	public UILabel LblDesc;

	public UILabel LblMoney;

	public UISprite SpIcon;

	public UISprite SpBackGround;

	private VIPPackagePrototype vipPrototype;

	private ShopModule shopModule;

	public override EnumUIType GetUIType()
	{
		return EnumUIType.theVIPGiftDetailsUI;
	}

	protected override void OnLoad()
	{
		this.shopModule = ModuleManager.Instance.GetModule<ShopModule>();
		UIManager.SetButtonEventHandler(this.BtnOK.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.BtnOK_Click), null, null);
		UIManager.SetButtonEventHandler(this.BtnCancel.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.BtnClose_Click), null, null);
		UIManager.SetButtonEventHandler(this.BtnClose.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.BtnClose_Click), null, null);
		base.OnLoad();
	}

	protected override void SetUI(params object[] uiParams)
	{
		// uiParams[0] must be a VIPPackagePrototype; anything else leaves vipPrototype null and
		// the next line throws.
		this.vipPrototype = (uiParams[0] as VIPPackagePrototype);
		AtlasManager.SetSpriteName(this.SpIcon, this.vipPrototype.Icon);
		this.LblDesc.text = Utilities.GetQualityColorStr(this.vipPrototype.Quality) + this.vipPrototype.Desc + "[-]";
		this.LblTitle.text = this.vipPrototype.Name;
		this.LblMoney.text = this.vipPrototype.Price.ToString();
		this.LblVipLevel.text = this.vipPrototype.VipLevel.ToString();
		base.SetUI(uiParams);
	}

	private void BtnClose_Click(ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.CloseMutexUI(new EnumUIType[]
		{
			this.GetUIType()
		});
	}

	private void BtnOK_Click(ButtonScript obj, object args, object param1, object param2)
	{
		int vipLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
		// Both values are parsed from player property text. With a high enough VIP level the
		// window closes whether the buy was sent or the not-enough-gold window opened; for
		// example, a price of 300 with 250 gold opens that window carrying this prototype. Below
		// the level only a tip shows and the window stays open.
		if (vipLevel >= this.vipPrototype.VipLevel)
		{
			int gold = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
			if (gold >= this.vipPrototype.Price)
			{
				this.shopModule.SendShopBuyMessage(ShopModule.EnumShopBuyType.gift, string.Empty + this.vipPrototype.PrototypeId, "1");
			}
			else
			{
				UIManager.Instance.OpenMutexUI(false, EnumUIType.theVIPGiftMoneyNotEnough, new object[]
				{
					this.vipPrototype
				});
			}
			UIManager.Instance.CloseMutexUI(new EnumUIType[]
			{
				this.GetUIType()
			});
		}
		else
		{
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30157));
		}
	}
}
