/*
 * Lets the player type a code, sends it as a "cdk" notification, and opens the item display for
 * whatever reward list the reply decodes to. OnLoad subscribes to the "cdk" reply before wiring
 * the buttons, and OnRelease removes the subscription.
 */
using UnityEngine;
using System.Collections.Generic;

public class CDKeyUI : BaseUI
{
	public UIButton	Btn_Exchange;
	public UIButton Btn_Close;
	public UIButton Btn_Cancel;
	public UIInput  Ip_Content;
	
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theCDKeyUI;
	}
	
	protected override void OnLoad ()
	{
		MessageController.Instance.AddNotification("cdk", ResponseCDKeyResult);
		UIManager.SetButtonEventHandler(Btn_Exchange.gameObject,EnumButtonEvent.OnClick,this.Btn_Exchange_Click);
		UIManager.SetButtonEventHandler(Btn_Close.gameObject,EnumButtonEvent.OnClick,this.Btn_Close_Click);
		// Cancel and Close share one handler that closes this screen.
		UIManager.SetButtonEventHandler(Btn_Cancel.gameObject,EnumButtonEvent.OnClick,this.Btn_Close_Click);
		base.OnLoad ();
	}
	
	private void Btn_Close_Click(ButtonScript obj,object args ,object param1,object param2)
	{
		UIManager.Instance.CloseMutexUI(GetUIType());
	}
	
	private void Btn_Exchange_Click(ButtonScript obj,object args ,object param1,object param2)
	{
		if(Btn_Exchange == null || Ip_Content == null)
		{
			return;
		}
		// An empty code shows a tip and sends nothing.
		if(string.IsNullOrEmpty(Ip_Content.text))
		{
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(25098));
			return;
		}
		
		Notification param = new Notification("cdk",this);
		param["notification_connect_ui"] = true;
		param["cdk"] = Ip_Content.text;
		param.Send();
		
		// The input is cleared as soon as the request is sent, before any reply arrives.
		Ip_Content.text = string.Empty;
	}
	
	protected override void OnRelease ()
	{
		MessageController.Instance.RemoveNotification("cdk", ResponseCDKeyResult);
		base.OnRelease ();
	}
	
	private void ResponseCDKeyResult(Notification notify)
	{
		Dictionary<string, object> respond = notify.Content as Dictionary<string, object>;
		// Replies whose content is not a dictionary are ignored.
		if (respond == null)
		{
		    return;
		}
		
		List<GoodsBean> goodsBeanList = Utilities.DecodeShowItemList(respond);
		// The item screen opens only when decoding returns a list.
		if (goodsBeanList != null)
		{
		    UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, goodsBeanList);
		}
	}
}
