/*
 * Windows-editor backend of IDevice that does no platform work. Queries return fixed strings, pay,
 * chat and share only log their arguments, and login, notification and the other calls are empty.
 */
using UnityEngine;

public class WinDevice : IDevice {

	public WinDevice()
	{

	}

	 public void CallInit()
    { }

    public void CallLogin()
    {}

	public void CallLogout()
	{ }

    public string CallGetVersionName()
    {
        // Fixed values are returned regardless of the machine.
        return "1.0.0";
    }

    public void CallPay(string ordierId, string uid, string goodsId, string goodsName, int num, int price, string cpInfo, string parses)
    {
        // Logs all eight payment arguments, including goodsName, which MobileDevice does not
        // forward.
        GameDebug.Log("订单ID:" + ordierId + " 玩家ID:" + uid + " 物品ID:" + goodsId +
            " 物品名称:" + goodsName + " 数量:" + num + "" +
            " 价格（分）:" + price + "" +
            " 透传数据:" + cpInfo + " 其他参数：" + parses);
    }

    public string CallGetDeviceId()
    {
        // Not reached through DeviceUtil, whose CallGetDeviceId reads SystemInfo directly.
        return "PC";
    }

    public string CallGetOSVersion()
    {
        return "Window 7";
    }

    public string CallGetDeviceModel()
    {
        return "TestPC";
    }

    public string CallGetIMEI()
    {
        return string.Empty;
    }

    public string CallGetMacAddress()
    {
        return "00-00-00-00-00";
    }

    public string GetPlatformType()
    {
        // This value is what DeviceUtil.GetPlatformType returns in the Windows editor.
        return "Win_Develop";
    }

    /// <summary>
    /// This chat logging runs only when called directly, since DeviceUtil's chat methods do not
    /// forward.
    /// </summary>
    public void CallInitChat(string uid, string name, int roomId,int sex)
    {
        GameDebug.Log(string.Format("开启了聊天：UID:{0},Name:{1},ServerId:{2},Sex:{3}", uid, name, roomId, sex));
    }

    public void CallStopChat()
    {
        GameDebug.Log("关闭了聊天");
    }

    /// <summary>
    /// 分享
    /// </summary>
    /// <param name="text"></param>
    /// <param name="imgPath"></param>
    public void Share(string text, string imgPath)
    {
        GameDebug.Log("分享内容：" + text + " 图片路径：" + imgPath);
    }

    /// <summary>
    /// 添加本地推送信息
    /// </summary>
    /// <param name="time">倒计时</param>
    /// <param name="content">内容</param>
    public void AddLocalNotification(long time, string content)
    {
        
    }

    /// <summary>
    /// 清除本地推送信息
    /// </summary>
    public void ClearAllLocalNotificaiton()
    {
        
    }

    public void CallUCExit()
    {
    }

    public void CallUCEnter(string playerId, string playerName, string playerLevel, string serverId, string serverName, string vipLevel)
    {
    }

    public void CallAutoLogin()
    {
    }
}
