/*
 * Runs a card-flip draw. The player picks one reward card, the module sends a draw request, and
 * the reply reveals the picked card and then the others. Progress is kept in stat: 0 accepts a
 * pick, 1 waits for the reply, and 2 lets the redraw button reset the board. The reply and the two
 * reveal stages arrive as notifications, which are subscribed in OnLoad and removed in OnRelease.
 * The remaining-draw count comes from the module's shared draw data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class FuLiFanPaiUI : BaseUI
{
	private OfficialEventsModule officialEventsModule;
	private OfficialEventsDrawIntegralData officialEventsDrawIntegralData;
	public SelectReward[] reward;
	public GameObject[] rewardQuestion;
	public UIButton Button_Close;
	public UIButton Button_TuiChu;
	public UIButton Button_ChouPai;
	public UILabel Label_CiShu;
	private List<DrawInfoItemData> freeDrawList;
	private int stat;
	/// <summary>
	/// Array index of the card picked this round, taken from the per-card handler parameter. It
	/// stays -1 until the first pick.
	/// </summary>
	private int selectIndex = -1;
	private int effectId = -1;
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theFuLiFanPaiUI;
	}
	protected override void OnLoad()
	{
		this.freeDrawList = new List<DrawInfoItemData>();
		this.officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
		this.officialEventsDrawIntegralData = this.officialEventsModule.officialEventsDrawIntegralData;
		UIManager.SetButtonEventHandler(this.Button_Close.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Close), null, null);
		UIManager.SetButtonEventHandler(this.Button_TuiChu.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_TuiChu), null, null);
		UIManager.SetButtonEventHandler(this.Button_ChouPai.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_ChouPai), null, null);
		for (int i = 0; i < this.reward.Length; i++)
		{
			// Each card button passes its own array index as param1, and ButtonOnClick_Select
			// reads it back as the picked slot.
			UIManager.SetButtonEventHandler(this.reward[i].button_Select.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Select), i, null);
		}
		MessageController.Instance.AddNotification("ui_TreasureDebris_Select", new ControllerHandler(this.RewardGoosClick));
		MessageController.Instance.AddNotification("ui_TreasureDebris_Finish", new ControllerHandler(this.RewardGoosFinish));
		MessageController.Instance.AddNotification("ui_fresh_draw_integral", new ControllerHandler(this.freshDrawIntegral));
		base.OnLoad();
	}
	protected override void SetUI(params object[] uiParams)
	{
		base.SetUI(uiParams);
	}
	protected override void OnLoadData()
	{
		this.show();
		base.OnLoadData();
	}
	protected override void OnRelease()
	{
		MessageController.Instance.RemoveNotification("ui_TreasureDebris_Select", new ControllerHandler(this.RewardGoosClick));
		MessageController.Instance.RemoveNotification("ui_TreasureDebris_Finish", new ControllerHandler(this.RewardGoosFinish));
		MessageController.Instance.RemoveNotification("ui_fresh_draw_integral", new ControllerHandler(this.freshDrawIntegral));
		base.OnRelease();
	}
	protected override void OnDoDestroy()
	{
		if (this.effectId > 0)
		{
			UIParticleEffectManager.Instance.DelectEffect(this.effectId);
		}
		base.OnDoDestroy();
	}
	private void show()
	{
		this.Label_CiShu.text = string.Empty + this.officialEventsDrawIntegralData.CanDrawNum;
	}
	private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
	{
		this.removeParticleEffect();
		UIManager.Instance.CloseMutexUI(new EnumUIType[]
		{
			this.GetUIType()
		});
	}
	private void ButtonOnClick_TuiChu(ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.CloseMutexUI(new EnumUIType[]
		{
			this.GetUIType()
		});
	}
	/// <summary>
	/// Works only after a round has finished (stat 2). It clears the cards, shows the question
	/// marks again and returns stat to 0 so a new pick is accepted.
	/// </summary>
	private void ButtonOnClick_ChouPai(ButtonScript obj, object args, object param1, object param2)
	{
		if (this.stat != 2)
		{
			return;
		}
		this.removeParticleEffect();
		for (int i = 0; i < this.reward.Length; i++)
		{
			this.reward[i].reset();
		}
		this.stat = 0;
		for (int j = 0; j < this.rewardQuestion.Length; j++)
		{
			this.rewardQuestion[j].SetActive(true);
		}
	}
	private void removeParticleEffect()
	{
		// The glow is looked up by its instance name across the scene, so each call removes at
		// most one matching object.
		GameObject gameObject = GameObject.Find("huxiguang(Clone)");
		if (gameObject != null)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}
	private void ButtonOnClick_Select(ButtonScript obj, object args, object param1, object param2)
	{
		if (this.stat != 0)
		{
			return;
		}
		// With no draws left a tip is shown and stat stays 0, so the player can pick again later.
		if (this.officialEventsDrawIntegralData.CanDrawNum <= 0)
		{
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30126));
			return;
		}
		this.stat = 1;
		this.selectIndex = (int)param1;
		this.officialEventsModule.SendEventDrawIntegralMessage();
	}
	/// <summary>
	/// Sender carries the picked reward and Content carries the rewards for the other cards.
	/// Content must be a non-null list, because it is enumerated. selectIndex must already hold a
	/// valid slot from a pick, because both the reveal and the particle position index reward with
	/// it.
	/// </summary>
	private void freshDrawIntegral(Notification notification)
	{
		for (int i = 0; i < this.rewardQuestion.Length; i++)
		{
			this.rewardQuestion[i].SetActive(false);
		}
		this.show();
		List<GoodsBean> list = notification.Sender as List<GoodsBean>;
		List<GoodsBean> list2 = notification.Content as List<GoodsBean>;
		this.freeDrawList.Clear();
		foreach (GoodsBean current in list2)
		{
			this.freeDrawList.Add(new DrawInfoItemData(current.pid, current.num, false));
		}
		GameDebug.Log("freeDrawList count:" + this.freeDrawList.Count);
		if (list != null && list.Count > 0)
		{
			GoodsBean goodsBean = list[0];
			DrawInfoItemData gooData = new DrawInfoItemData(goodsBean.pid, goodsBean.num, true);
			GameDebug.Log("selectIndex:" + this.selectIndex);
			this.reward[this.selectIndex].SetPlayEffect(true, gooData);
		}
		this.effectId = UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_IntegralRewardSelect, null, this.reward[this.selectIndex].transform.position);
	}
	/// <summary>
	/// Fills the unpicked cards in array order with the stored rewards. With four cards and
	/// selectIndex 2, cards 0, 1 and 3 get freeDrawList[0], [1] and [2]. Cards beyond the list's
	/// length are left unchanged.
	/// </summary>
	private void RewardGoosClick(Notification notification)
	{
		int num = 0;
		for (int i = 0; i < this.reward.Length; i++)
		{
			if (i != this.selectIndex)
			{
				if (num < this.freeDrawList.Count)
				{
					this.reward[i].SetPlayEffect(false, this.freeDrawList[num]);
					num++;
				}
			}
		}
	}
	private void RewardGoosFinish(Notification notification)
	{
		this.stat = 2;
	}
}
