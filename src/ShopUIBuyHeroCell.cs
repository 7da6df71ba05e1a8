/*
 * Drives one hero-recruit cell in the shop. Assigning Source redraws the cell for its draw type
 * and tags the buy button. Update keeps the free-draw countdown text current each frame, and a
 * click sends the matching buy request through ShopModule. The countdown ids, first-buy flags and
 * repeat-draw counter all live on the shared ShopModule, so the cell only mirrors that state; a
 * countdown id of -1 means a free draw is offered. Source must be set after Awake, because Show
 * reads shopModule, which Awake fills.
 */
using UnityEngine;

public class ShopUIBuyHeroCell : MonoBehaviour
{
	public UIButton button_Buy;

	public UISprite sprite_Background;

	public UISprite sprite_BackIcon;

	public UISprite sprite_Gole;

	public UISprite sprite_Free;

	public UILabel label_Money;

	public UILabel label_Tips;

	public GameObject panel_FirstBuy;

	public GameObject panel_AgainBuy;

	public UISprite sprite_FirstBuyIcon;

	public UISprite sprite_AgainBuyIcon;

	public UISprite sprite_AgainCountIcon;

	private ShopModule shopModule;

	private string heroMiddleCountDownStr = string.Empty;

	private string heroHighCountDownStr = string.Empty;

	private int recruitNum;

	private BuyHeroItemData source;

	public BuyHeroItemData Source
	{
		get
		{
			return this.source;
		}
		set
		{
			this.source = value;
			this.Show();
			UIManager.SetButtonEventHandlerSign(string.Empty + (int)this.Source.BuyHeroType, this.button_Buy.gameObject);
		}
	}

	private void Awake()
	{
		this.shopModule = ModuleManager.Instance.GetModule<ShopModule>();
		UIManager.SetButtonEventHandler(this.button_Buy.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Buy), null, null);
	}

	private void Update()
	{
		if (this.Source == null)
		{
			return;
		}
		// Only the middle and single high draws have countdowns. While one runs, its remaining
		// time is rewritten every frame in red NGUI colour markup, replacing the plain-colour text
		// that InitBuyHeroCellData wrote.
		if (this.Source.BuyHeroType == EnumBuyHeroType.buyHeroMiddle && this.shopModule.cdTimeheroMiddleCountDownId != -1)
		{
			this.heroMiddleCountDownStr = CountDownTimeModule.Instance.GetRemainingTimeClockText(this.shopModule.cdTimeheroMiddleCountDownId);
			this.label_Tips.text = "[ff0000]" + this.heroMiddleCountDownStr + "[-]后免费";
		}
		if (this.Source.BuyHeroType == EnumBuyHeroType.buyHeroHighOnce && this.shopModule.cdTimeheroHighCountDownId != -1)
		{
			this.heroHighCountDownStr = CountDownTimeModule.Instance.GetRemainingTimeClockText(this.shopModule.cdTimeheroHighCountDownId);
			this.label_Tips.text = "[ff0000]" + this.heroHighCountDownStr + "[-]后免费";
		}
	}

	private void Show()
	{
		BagModule module = ModuleManager.Instance.GetModule<BagModule>();
		// Reads the bag count of item 10173, the same item whose icon the low draw shows as its
		// cost. The count is cached for the label and for the click check, so it is only as fresh
		// as the last Source assignment.
		this.recruitNum = module.GetPropsDataItemNum(10173);
		AtlasManager.SetSpriteName(this.sprite_BackIcon, this.Source.BackIcon);
		// Both banner panels are hidden first so that InitBuyHeroCellData only switches on the
		// ones the current state needs; without this a reassigned cell would keep stale banners.
		this.panel_FirstBuy.SetActive(false);
		this.panel_AgainBuy.SetActive(false);
		this.InitBuyHeroCellData();
	}

	private void InitBuyHeroCellData()
	{
		switch (this.Source.BuyHeroType)
		{
			case EnumBuyHeroType.buyHeroLow:
				AtlasManager.SetSpriteName(this.sprite_Background, SpriteNamesList.ShopBuyHeroBackgroundIcon[0]);
				this.label_Tips.text = "当前拥有" + this.recruitNum;
				this.sprite_Gole.gameObject.SetActive(true);
				BasePrototype prototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(10173);
				AtlasManager.SetSpriteName(this.sprite_Gole, prototype.Icon);
				this.sprite_Free.gameObject.SetActive(false);
				this.label_Money.text = "1";
				break;
			case EnumBuyHeroType.buyHeroMiddle:
				AtlasManager.SetSpriteName(this.sprite_Background, SpriteNamesList.ShopBuyHeroBackgroundIcon[1]);
				// -1 means no countdown is running, so the free draw is offered instead of the 80
				// price.
				if (this.shopModule.cdTimeheroMiddleCountDownId == -1)
				{
					this.label_Tips.text = "免费抽取一次";
					this.sprite_Gole.gameObject.SetActive(false);
					this.sprite_Free.gameObject.SetActive(true);
					// The money label is hidden here; the paid branch shows it again when the
					// cell leaves the free state.
					this.label_Money.gameObject.SetActive(false);
				}
				else
				{
					this.heroMiddleCountDownStr = CountDownTimeModule.Instance.GetRemainingTimeClockText(this.shopModule.cdTimeheroMiddleCountDownId);
					this.label_Tips.text = this.heroMiddleCountDownStr + "后免费";
					this.sprite_Gole.gameObject.SetActive(true);
					this.sprite_Free.gameObject.SetActive(false);
					this.label_Money.text = "80";
					this.label_Money.gameObject.SetActive(true);
					// While the paid state shows, a FirstBule of 0 adds the first-buy banner; the
					// click handler tests the same pair of conditions to send buyHeroFirstMiddle.
					if (this.shopModule.FirstBule == 0)
					{
						this.panel_FirstBuy.SetActive(true);
						AtlasManager.SetSpriteName(this.sprite_FirstBuyIcon, "chou_01");
					}
				}
				break;
			case EnumBuyHeroType.buyHeroHighOnce:
				AtlasManager.SetSpriteName(this.sprite_Background, SpriteNamesList.ShopBuyHeroBackgroundIcon[2]);
				if (this.shopModule.cdTimeheroHighCountDownId == -1)
				{
					this.label_Tips.text = "免费抽取一次";
					this.sprite_Gole.gameObject.SetActive(false);
					this.sprite_Free.gameObject.SetActive(true);
					this.label_Money.gameObject.SetActive(false);
				}
				else
				{
					this.heroHighCountDownStr = CountDownTimeModule.Instance.GetRemainingTimeClockText(this.shopModule.cdTimeheroHighCountDownId);
					this.label_Tips.text = this.heroHighCountDownStr + "后免费";
					this.sprite_Gole.gameObject.SetActive(true);
					this.sprite_Free.gameObject.SetActive(false);
					this.label_Money.text = "280";
					this.label_Money.gameObject.SetActive(true);
					if (this.shopModule.FirstPurple == 0)
					{
						this.panel_FirstBuy.SetActive(true);
						AtlasManager.SetSpriteName(this.sprite_FirstBuyIcon, "chou_02");
					}
				}
				// This check ignores the countdown: once FirstPurple is 1 the repeat banner shows.
				// A SureDrawHighNum of 0 hides the count icon and uses chou_03; otherwise it uses
				// chou_04 with a count sprite named by prefixing 0, so 3 gives "03".
				if (this.shopModule.FirstPurple == 1)
				{
					this.panel_AgainBuy.SetActive(true);
					if (this.shopModule.SureDrawHighNum == 0)
					{
						this.sprite_AgainCountIcon.gameObject.SetActive(false);
						AtlasManager.SetSpriteName(this.sprite_AgainBuyIcon, "chou_03");
					}
					else
					{
						AtlasManager.SetSpriteName(this.sprite_AgainBuyIcon, "chou_04");
						AtlasManager.SetSpriteName(this.sprite_AgainCountIcon, "0" + this.shopModule.SureDrawHighNum);
					}
				}
				break;
			case EnumBuyHeroType.buyHeroHighMore:
				AtlasManager.SetSpriteName(this.sprite_Background, SpriteNamesList.ShopBuyHeroBackgroundIcon[3]);
				this.label_Tips.text = "需要元宝2680";
				this.sprite_Gole.gameObject.SetActive(true);
				this.sprite_Free.gameObject.SetActive(false);
				this.label_Money.text = "2680";
				break;
		}
	}

	private void ButtonOnClick_Buy(ButtonScript obj, object args, object param1, object param2)
	{
		ShopModule module = ModuleManager.Instance.GetModule<ShopModule>();
		switch (this.Source.BuyHeroType)
		{
			case EnumBuyHeroType.buyHeroLow:
				// recruitNum is the count cached by Show; with none in the bag only a tip opens
				// and no request is sent.
				if (this.recruitNum == 0)
				{
					UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30080));
				}
				else
				{
					module.SendBuyHeroMessage(0, this.Source.BuyHeroType);
				}
				break;
			case EnumBuyHeroType.buyHeroMiddle:
				// The first-purchase type is sent only while the first buy is still pending and
				// the draw is paid, meaning the countdown is running. A free draw or a later paid
				// draw sends the cell's own type.
				if (module.FirstBule == 0 && module.cdTimeheroMiddleCountDownId != -1)
				{
					module.SendBuyHeroMessage(0, EnumBuyHeroType.buyHeroFirstMiddle);
				}
				else
				{
					module.SendBuyHeroMessage(0, this.Source.BuyHeroType);
				}
				break;
			case EnumBuyHeroType.buyHeroHighOnce:
				if (module.FirstPurple == 0 && module.cdTimeheroHighCountDownId != -1)
				{
					module.SendBuyHeroMessage(0, EnumBuyHeroType.buyHeroFirstHigh);
				}
				else
				{
					module.SendBuyHeroMessage(0, this.Source.BuyHeroType);
				}
				break;
			case EnumBuyHeroType.buyHeroHighMore:
				module.SendBuyHeroMessage(0, this.Source.BuyHeroType);
				break;
		}
		// The click sound plays on every path, including the one that only shows the tip.
		AudioManager.Instance.PlayGameAudio(1031377);
	}
}
