/*
 * Registers a new account. OnLoad masks the two password fields, wires the buttons and subscribes
 * to "ResponseRegisterUserData", and OnRelease removes that subscription. A Register click reads
 * the four inputs and runs the checks in sequence; when all of them pass, it hands the name,
 * password and email to LoginModule. Any reply that arrives afterwards simply closes the panel.
 */
using System;
using UnityEngine;

/// <summary>
/// 账户注册ui cs
/// </summary>
public class LoginUIRegister : BaseUI
{
	//UI上的四个输入框
	public UIInput input_Name;

	public UIInput input_Pwd;
	
	public UIInput input_Pwd2;
	
	public UIInput input_Email;
	
	// 注册按钮

	public UIButton button_Register;

	// 关闭按钮

	public UIButton button_Close;
	
	// 模块引用
	
	LoginModule loginModule;
	
	// 输入的账户名

	string accountName = string.Empty;

	// 输入的密码
	private string accountPwd = string.Empty;

	// 输入的密码2
	private string accountPwd2 = string.Empty;

	// 输入的邮箱
	private string email = string.Empty;
	
	
	public override EnumUIType GetUIType()
	{

		return EnumUIType.theLoginUIRegister;
	}

	protected override void OnLoad()
	{

		loginModule = ModuleManager.Instance.GetModule<LoginModule>();

		// 注册按钮
		UIManager.SetButtonEventHandler(button_Register.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Register, null, null);

		// 关闭按钮
		UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);

		//设置输入框默认隐藏
		input_Pwd.isPassword = true;
		// Both password fields are masked here, and the click handler reads them through
		// PasswordText rather than text.
		input_Pwd2.isPassword = true;


		//接受注册成功的消息
		MessageController.Instance.AddNotification("ResponseRegisterUserData",
			ResponseRegisterUserDataBack);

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
	
	protected override void OnRelease()
	{
		//移除注册消息的监听
		MessageController.Instance.RemoveNotification("ResponseRegisterUserData", ResponseRegisterUserDataBack);

		base.OnRelease();
	}
	
	// ui上定义的button事件

	private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.CloseMutexUI(EnumUIType.theLoginUIRegister);
	}

	//注册按钮的点击
	private void ButtonOnClick_Register(ButtonScript obj, object args, object param1, object param2)
	{
		//进行账户，密码，和邮箱的合法性检测。
		accountName = input_Name.text;
		accountPwd = input_Pwd.PasswordText;
		accountPwd2 = input_Pwd2.PasswordText;
		email = input_Email.text;

		// Each check shows its own message and returns on the first failure, in this order: empty
		// name, empty password, name rules, password rules, email format, password match, and
		// minimum length.
		if (accountName.Equals(string.Empty))
		{
			// 弹出帐号为空的提示信息
			
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30201));
			return;
		}

		if (accountPwd.Equals(string.Empty))
		{
			// 弹出密码为空的提示信息
			
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30121));
			return;
		}
		
		// The lengths are taken before the checks run, but the strings are not changed afterwards,
		// so they still match the inputs at the final length test.
		int accountNameLength = accountName.Length;
		int accountPwdLength = accountPwd.Length;

		// 判断账户名是否合法
		
		if (!InputLimitManager.Instance.CheckInputLegal(accountName, WordLimitEnum.WorldLimit_AccountName, 0))
		{
			return;
		}
		
		// 判断账户密码是否合法
		
		if (!InputLimitManager.Instance.CheckInputLegal(accountPwd, WordLimitEnum.WorldLimit_AccountPassword, 0))
		{
			return;
		}
		
		// 判断账户邮箱是否合法

		if (!email.Equals(string.Empty) && !InputLimitManager.Instance.IsEmail(email))
		{
			// An empty email is accepted; only a non-empty one has to pass IsEmail.
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30202));

			return;
		}

		// 检测密码输入是否正确

		if (!accountPwd.Equals(accountPwd2))
		{
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30110));

			return;
		}
		
		// 向服务器发送数据
		if (accountNameLength >= 2 && accountPwdLength >= 2)
		{
			// Both name and password need at least 2 characters. For example, a one-character name
			// that the input limits accept still ends in the message box below, and no request is
			// sent.
			loginModule.SendRegisterUserMessage(accountName, accountPwd, email);

		}
		else
		{
			//弹出提示
			UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30146));
		}
	}
	
	
	/// <summary>
	/// 服务器返回消息，用于显示相应的界面
	/// </summary>
	/// <param name="notify"></param>
	private void ResponseRegisterUserDataBack(Notification notify)
	{				
		// The notification content is not inspected, so any reply closes the panel.
		UIManager.Instance.CloseMutexUI(GetUIType());
	}

}
