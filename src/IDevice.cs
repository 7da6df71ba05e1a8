/// <summary>
/// 平台设备（Windows 编辑器或手机 SDK）：DeviceUtil 把调用转给当前平台的实现。
/// </summary>
public interface IDevice
{
    void CallInit();

    void CallLogin();

    void CallAutoLogin();

    void CallLogout();

    void CallUCExit();

    void CallUCEnter(string playerId, string playerName, string playerLevel, string serverId, string serverName, string vipLevel);

    /// <summary>
    /// GameController.SendDeviceInfo reports this through DeviceUtil as the "version" field.
    /// </summary>
    string CallGetVersionName();

    /// <summary>
    /// Order details pass straight to the platform; count and price are ints, the rest are strings.
    /// </summary>
    void CallPay(string ordierId, string uid, string goodsId, string goodsName, int num, int price, string cpInfo, string parses);

    /// <summary>
    /// Reported as the "os" field of the device info.
    /// </summary>
    string CallGetOSVersion();

    /// <summary>
    /// Reported as the "model" field of the device info.
    /// </summary>
    string CallGetDeviceModel();

    string CallGetIMEI();

    string CallGetMacAddress();

    string GetPlatformType();

    void Share(string text, string imgPath);

    /// <summary>
    /// 添加本地消息
    /// </summary>
    /// <param name="time">倒计时</param>
    void AddLocalNotification(long time, string content);

    /// <summary>
    /// 清除本地消息
    /// </summary>
    void ClearAllLocalNotificaiton();
}
