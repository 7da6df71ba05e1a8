/*
 * Rename dialog. OnLoad wires four buttons, subscribes to two notifications and reads the player's
 * sex as an int; OnRelease removes the subscriptions. OnLoadData shows the cost and item count,
 * then asks LoginData for names; when "SendNickNameMessageComplete" arrives, a random name fills
 * the input without a tip. Confirm checks the text and the gold, then sends "changePlayerName"
 * with the nickname, and the "changePlayerName" response stores the name, shows a tip and closes
 * the dialog.
 */
using UnityEngine;
using System;

public class PlayerModifyNameUI : BaseUI
{
	public UIButton button_Close;
	public UIButton button_Confire;
	
	public UIButton button_Cancel;
	public UIButton button_RandomName;
	
	public UIInput input_Name;
	public UILabel label_Gold;
	public UILabel label_NamePropNum;

    int playerSex;

    public override EnumUIType GetUIType()
	{
		return EnumUIType.thePlayerModifyNameUI;
	}
	
	protected override void OnLoad()
	{
		UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
		UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire, null, null);
		UIManager.SetButtonEventHandler(button_Cancel.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Cancel, null, null);
		UIManager.SetButtonEventHandler(button_RandomName.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_RandomName, null, null);

        MessageController.Instance.AddNotification("changePlayerName", ResponseModifyNameData);
        MessageController.Instance.AddNotification("SendNickNameMessageComplete", ResponseSendNickNameMessageComplete);

        // int.Parse throws if the stored sex property is not a number; the value picks the pool
        // passed to GetRandomName.
        playerSex = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerSex));
		base.OnLoad();
	}
	
	protected override void SetUI(params object[] uiParams)
	{
		base.SetUI(uiParams);
	}

	protected override void OnLoadData()
	{
		Show();
        LoginData.Instance.SendNickNameMessage();
		
		base.OnLoadData();
	}

	protected override void OnRelease()
	{
        MessageController.Instance.RemoveNotification("changePlayerName", ResponseModifyNameData);
        MessageController.Instance.RemoveNotification("SendNickNameMessageComplete", ResponseSendNickNameMessageComplete);
		base.OnRelease();
	}
	
	void Show()
	{
        BagModule bagModule = ModuleManager.Instance.GetModule<BagModule>();
		// The fixed cost text matches the 100-gold check in ButtonOnClick_Confire.
		label_Gold.text = "100";
        // Shows how many of that bag item the player holds.
        label_NamePropNum.text = "" + bagModule.GetPropsDataItemNum(101763);
    }
	
	void ButtonOnClick_Close(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		UIManager.Instance.CloseMutexUI(new EnumUIType[]{EnumUIType.thePlayerModifyNameUI});
	}
	
	void ButtonOnClick_Confire(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
        // An input that fails the character check stops the rename here, before gold is checked.
        if (!InputLimitManager.Instance.CheckInputLegal(input_Name.text, WordLimitEnum.WorldLimit_Character, 0))
            return;

	    long playerGold = long.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
        // With less than 100 gold the dialog closes and the recharge UI opens, and no rename is
        // sent.
        if(playerGold<100)
        {
            UIManager.Instance.CloseMutexUI(new EnumUIType[]{GetUIType()}); 
            RechargeModule.OpenRechargeUI();

            return;
        }

        // The notification carries the "notification_connect_ui" flag and the typed nickname under
        // "nickName".
        Notification notify = new Notification("changePlayerName", this, null);
        notify["notification_connect_ui"] = true;
        notify["nickName"] = input_Name.text;
        notify.Send(true, true, null);
	}

    private void ResponseModifyNameData(Notification notify)
    {
        // The name is read from the input at response time, so it stores whatever the field holds
        // when the reply arrives.
        PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.PlayerName, input_Name.text);
        
        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30125));

        UIManager.Instance.CloseMutexUI(new EnumUIType[]{EnumUIType.thePlayerModifyNameUI});
    }

	void ButtonOnClick_Cancel(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		UIManager.Instance.CloseMutexUI(new EnumUIType[]{EnumUIType.thePlayerModifyNameUI}); 
	}

    void ButtonOnClick_RandomName(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        SetRnadomName(true);
    }

    private void ResponseSendNickNameMessageComplete(Notification notify)
    {
        SetRnadomName(false);
    }

    private void SetRnadomName(bool tips)
    {
        string name = LoginData.Instance.GetRandomName(playerSex);
        // An empty name with tips set shows a message and leaves the input as it is; with tips
        // false, an empty name clears the input.
        if (name.Length == 0 && tips)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30085));
        }
        else
        {
            input_Name.text = name;
        }
    }
}
