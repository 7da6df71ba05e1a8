/*
 * Singleton front for IDevice that chooses its backend once, in the private constructor run on the
 * first Instance read: WinDevice in the Windows editor, MobileDevice on every other platform. Most
 * calls forward unchanged. CallGetDeviceId reads SystemInfo instead, the chat calls do nothing,
 * EnterGame and CreateRole reach only a MobileDevice backend, and CallPay marks a recharge on
 * Android first.
 */
using UnityEngine;

public class DeviceUtil : IDevice
{
    /// <summary>
    /// Static, but assigned only by the constructor, which runs once through Instance.
    /// </summary>
    private static IDevice device;
    string screenshotFileName = "ScreenShot.png";

    private DeviceUtil()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            device = new WinDevice();
        }
        else
        {
            // Every platform other than the Windows editor, including other editors, gets the
            // Android-bridge backend.
            device = new MobileDevice();
        }
    }
    
    private static DeviceUtil instance = null;
    public static DeviceUtil Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DeviceUtil();
            }
            return instance;
        }
        // The setter is private and empty, so assigning Instance has no effect.
        private set
        { }
    }

    public void CallInit()
    {
        device.CallInit();
    }

    public void CallLogin()
    {
        device.CallLogin();
    }

	public void CallLogout()
	{
        device.CallLogout();
    }

    public void CallUCExit()
    {
        device.CallUCExit();
    }

    public void CallUCEnter(string playerId, string playerName, string playerLevel, string serverId, string serverName, string vipLevel)
    {
        device.CallUCEnter(playerId, playerName, playerLevel, serverId, serverName, vipLevel);
    }

    public string CallGetVersionName()
    {
        return device.CallGetVersionName();
    }

    public void CallPay(string ordierId, string uid, string goodsId, string goodsName, int num, int price, string cpInfo, string parses)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Set before the backend call, and only on Android.
            Game.Instance.IsRecharge = true;
        }
        device.CallPay(ordierId, uid, goodsId, goodsName, num, price, cpInfo, parses);
    }

    public string CallGetDeviceId()
    {
        // Bypasses the backend, so the device-id methods of WinDevice and MobileDevice are not
        // used through this class.
        return SystemInfo.deviceUniqueIdentifier;
    }

    public string CallGetOSVersion()
    {
        return device.CallGetOSVersion();
    }

    public string CallGetDeviceModel()
    {
        return device.CallGetDeviceModel();
    }

    public string CallGetIMEI()
    {
        return device.CallGetIMEI();
    }

    public string CallGetMacAddress()
    {
        return device.CallGetMacAddress();
    }

    public string GetPlatformType()
    {
        return device.GetPlatformType();
    }

    /// <summary>
    /// Chat is a no-op here even though both backends implement it.
    /// </summary>
    public void CallInitChat(string uid,string name,int roomId,int sex)
    {
    }

    public void CallStopChat()
    {
    }

    public void Share(string text, string imgPath)
    {
        device.Share(text, imgPath);
    }
    public void EnterGame(int serverId)
    {
        // With the WinDevice backend this call does nothing.
        if (device is MobileDevice)
        {
            (device as MobileDevice).EnterGame(serverId);
        }
    }
    public void CreateRole(int serverId)
    {
        if (device is MobileDevice)
        {
            (device as MobileDevice).CreateRole(serverId);
        }
    }

    /// <summary>
    /// 分享
    /// </summary>
    public void Share()
    {
        // This overload shares nothing; it only shows a tip text fetched by id from
        // LanguageManager.
        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30122));
    }

    /// <summary>
    /// 添加本地消息
    /// </summary>
    /// <param name="time">倒计时</param>
    public void AddLocalNotification(long time, string content)
    {
        // time is passed unchanged; MobileDevice treats it as seconds.
        device.AddLocalNotification(time, content);
    }

    /// <summary>
    /// 清除本地消息
    /// </summary>
    public void ClearAllLocalNotificaiton()
    {
        device.ClearAllLocalNotificaiton();
    }

    /// <summary>
    /// 调用自动登陆
    /// </summary>
    public void CallAutoLogin()
    {
        device.CallAutoLogin();
    }
}
