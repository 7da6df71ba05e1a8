/*
 * Runs the character creation screen: choosing male or female, filling in a random nickname and
 * submitting the new role. Show records the choice in currType and in the static currSelectSex,
 * which CreateMajorControll reads for its voice clip. It then broadcasts "CreateMajorType" so that
 * CreateMajorInit and each CreateMajorControll react. OnStart selects male and requests nickname
 * data, and the "SendNickNameMessageComplete" reply fills the name field. Next validates the name
 * and sends "PlayerInfoInit"; the handler registered under that name reports the role on one
 * platform and asks LoginModule to send all module data.
 */
using UnityEngine;

public class CreateMajorUI : BaseUI 
{
    public UIPanel panel_RoleList;
    public UIButton button_Next;
    public UIButton button_Left;
    public UIButton button_Right;
    public UIButton button_RandName;
    public UIInput input_Name;

    private GameObject objMale;
    private GameObject objFemale;
    private LoginModule loginModule;

    private EnumHeroType currType = EnumHeroType.heroMale;
    /// <summary>
    /// Static so other classes can read it without a reference. It is reset to 0 on load so that a
    /// reopened screen matches the male default.
    /// </summary>
    public static int currSelectSex = 0;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theCreateMajorUI;
    }

    protected override void OnLoad()
    {
        loginModule = ModuleManager.Instance.GetModule<LoginModule>();

        UIManager.SetButtonEventHandler(button_Next.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Next, null, null);
        UIManager.SetButtonEventHandler(button_Left.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Left, null, null);
        UIManager.SetButtonEventHandler(button_Right.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Right, null, null);
        UIManager.SetButtonEventHandler(button_RandName.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_RandName, null, null);

        MessageController.Instance.AddNotification("SendNickNameMessageComplete", ResponseSendNickNameMessageComplete);
        MessageController.Instance.AddNotification("PlayerInfoInit", ResponseCreateRoleData);

        currSelectSex = 0;

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    protected override void OnStart()
    {
        Show(EnumHeroType.heroMale);

        // The name field is filled only after the reply arrives, through
        // ResponseSendNickNameMessageComplete.
        LoginData.Instance.SendNickNameMessage();

        base.OnStart();
    }

    protected override void OnRelease()
    {
        Destroy(objMale);
        objMale = null;
        Destroy(objFemale);
        objFemale = null;

        // Removes exactly the two handlers added in OnLoad.
        MessageController.Instance.RemoveNotification("SendNickNameMessageComplete", ResponseSendNickNameMessageComplete);
        MessageController.Instance.RemoveNotification("PlayerInfoInit", ResponseCreateRoleData);
        
        base.OnRelease();
    }

    private void Show(EnumHeroType type)
    {
        currType = type;
	    switch (type)
	    {
            case EnumHeroType.heroMale:
                currSelectSex = 0;
                break;
            case EnumHeroType.heroFemale:
                currSelectSex = 1;
                break;
	    }

        // The type travels as the notification content, and receivers cast it back through int.
        MessageController.Instance.SendNotification("CreateMajorType", this, type, false);
    }

    private void ButtonOnClick_Next(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // A name that fails the check ends the click here and nothing is sent.
        if (!InputLimitManager.Instance.CheckInputLegal(input_Name.text, WordLimitEnum.WorldLimit_Character, 0))
        {
            return;
        }

        Notification notify = new Notification("PlayerInfoInit", this, null);
        // The sex sent is currSelectSex, 0 for male and 1 for female as set by Show.
        notify["notification_connect_ui"] = true;
        notify["sex"] = currSelectSex;
        notify["nickName"] = input_Name.text;
        notify["platform"] = Utilities.GetPlatformType();
        notify.Send(true, true, null);
    }

    private void ResponseCreateRoleData(Notification notify)
    {
        // Only on the "PPS" platform is the role creation reported with the selected server id
        // before module data is requested.
        if (Utilities.GetPlatformType() == "PPS")
        {
            GameDebug.Log("创建角色成功，发送服务器ID：" + LoginData.Instance.currSelectServerId);
            DeviceUtil.Instance.CreateRole(LoginData.Instance.currSelectServerId);
        }

        loginModule.SendAllModulesDataMsg(false);
    }

	private void ButtonOnClick_Left(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
        // Clicking the side that is already selected does nothing, so a typed name is kept.
        if (currType != EnumHeroType.heroMale)
        {
            Show(EnumHeroType.heroMale);

            SetRnadomName(false);
        }
	}

	private void ButtonOnClick_Right(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
	{
		if(currType != EnumHeroType.heroFemale)
		{
			Show(EnumHeroType.heroFemale);

            SetRnadomName(false);
		}
	}

    private void ButtonOnClick_RandName(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        SetRnadomName(true);
    }

    private void ResponseSendNickNameMessageComplete(Notification notify)
    {
        SetRnadomName(false);
    }

    /// <summary>
    /// With tips true, an empty random name shows message text 30085 and leaves the field
    /// unchanged. With tips false, the field is overwritten even by an empty name.
    /// </summary>
    private void SetRnadomName(bool tips)
    {
        string nickName = LoginData.Instance.GetRandomName(currSelectSex);
        if (nickName.Length == 0 && tips)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30085));
        }
        else
        {
            input_Name.text = nickName;
        }
    }
}
