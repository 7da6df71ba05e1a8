/*
 * Tells the player their gold is short for a VIP gift and how much more recharge reaches the next
 * VIP level, then lists that gift's rewards. SetUI takes the VIPPackagePrototype as its first
 * parameter. The recharge button asks RechargeModule for recharge info and closes the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class VipGiftMoneyNotEnoughUI : BaseUI
{
	public UIButton BtnRecharge;

	public UIButton BtnClose;

	public UISprite SpCurrentLevel;

	public UISprite SpNextLevel;

	public UILabel LblError;

	public UILabel LblMoney;

	public UIPanel panelList;

	private VipModule vipModule;

	private RechargeModule rechargeModule;

	private VIPPackagePrototype vipPrototype;

	private GameObject objGoodsCell;

	public override EnumUIType GetUIType()
	{
		return EnumUIType.theVIPGiftMoneyNotEnough;
	}

	protected override void OnLoad()
	{
		this.objGoodsCell = (ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell_High") as GameObject);
		this.vipModule = ModuleManager.Instance.GetModule<VipModule>();
		this.rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
		UIManager.SetButtonEventHandler(this.BtnRecharge.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.BtnRecharge_Click), null, null);
		UIManager.SetButtonEventHandler(this.BtnClose.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.BtnClose_Click), null, null);
		base.OnLoad();
	}

	private void BtnClose_Click(ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.CloseMutexUI(new EnumUIType[]
		{
			this.GetUIType()
		});
	}

	private void BtnRecharge_Click(ButtonScript obj, object args, object param1, object param2)
	{
		this.rechargeModule.SendRechargeInfoDataMessage(true, false);
		UIManager.Instance.CloseMutexUI(new EnumUIType[]
		{
			this.GetUIType()
		});
	}

	protected override void SetUI(params object[] uiParams)
	{
		this.vipPrototype = (uiParams[0] as VIPPackagePrototype);
		this.LblError.text = "[ff0000]" + LanguageManager.Instance.GetText(20005) + "[-]";
		VIPPrototype nextVIPPrototype = this.vipModule.GetNextVIPPrototype();
		// With no next VIP level, both sprites show the current level and the amount is 0.
		// Otherwise the amount is the next level's price minus the total paid, for example 500 -
		// 320 = 180.
		if (nextVIPPrototype == null)
		{
			AtlasManager.SetSpriteName(this.SpCurrentLevel, this.vipModule.GetVipSpriteName());
			AtlasManager.SetSpriteName(this.SpNextLevel, this.vipModule.GetVipSpriteName());
			this.LblMoney.text = "0";
		}
		else
		{
			AtlasManager.SetSpriteName(this.SpCurrentLevel, this.vipModule.GetVipSpriteName());
			AtlasManager.SetSpriteName(this.SpNextLevel, this.vipModule.GetNextVipSpriteName());
			this.LblMoney.text = (nextVIPPrototype.price - this.rechargeModule.PayTotal).ToString();
		}
		this.refreshVipGiftList();
		base.SetUI(uiParams);
	}

	private void refreshVipGiftList()
	{
		// The list is scrolled back to its start before cells are added.
		this.panelList.GetComponent<UIDraggablePanel>().SetDragAmount(0f, 0f, false);
		// Cells are spaced 50 units apart starting at x = -66, in dictionary order: -66, -16, 34
		// and so on. Each entry becomes a GoodsBean built from its key and value.
		float posX = -66f;
		foreach (KeyValuePair<int, int> reward in this.vipPrototype.dicReward)
		{
			GameObject gameObject = NGUITools.AddChild(this.panelList.gameObject, this.objGoodsCell);
			GoodsCell component = gameObject.GetComponent<GoodsCell>();
			GoodsBean goodsBean = new GoodsBean(reward.Key, reward.Value);
			component.SetGoodsCellData(goodsBean.basePrototype.PrototypeId, goodsBean.basePrototype.BackIcon1, goodsBean.basePrototype.Icon, string.Empty + goodsBean.Num, Utilities.GetQualityColorStr(goodsBean.basePrototype.Quality) + goodsBean.basePrototype.Name, EnumGoodsCellNumPos.Right, false, false, -1, true);
			gameObject.transform.localPosition = new Vector3(posX, 0f, 0f);
			posX += 50f;
			// Only the collider's depth changes, to 10; width and height are kept.
			gameObject.GetComponent<BoxCollider>().size = new Vector3(gameObject.GetComponent<BoxCollider>().size.x, gameObject.GetComponent<BoxCollider>().size.y, 10f);
		}
	}
}
