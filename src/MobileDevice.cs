/*
 * Android backend of IDevice: each method calls a Java method on the current Unity activity
 * through AndroidJavaObject, passing its arguments and returning the Java result. The activity is
 * fetched once from UnityPlayer.currentActivity in the constructor and reused, so the activity
 * must define every method named here with matching parameter types. CallInit does nothing, and
 * the chat, share, role, game-entry and notification calls also log their arguments.
 */
using UnityEngine;

public class MobileDevice : IDevice
{
    AndroidJavaClass javaClass;
    AndroidJavaObject javaObject;

	public MobileDevice()
	{
        javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Kept for the object's lifetime; every call below goes through this reference.
        javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
	}

	public void CallInit()
    {
    }

    public void CallLogin()
    {
        javaObject.Call("portalLogin");//登陆接口
    }

    public void CallAutoLogin()
    {
        // Call names must match the Java method names exactly as spelled here.
        javaObject.Call("protalAutoLogin");//自动登陆接口
    }

    public void CallLogout()
    {
        javaObject.Call("portalLogout");
    }

    public string CallGetVersionName()
    {
        return javaObject.Call<string>("getVersionName");
    }

    public void CallPay(string ordierId, string uid, string goodsId, string goodsName, int num, int price, string cpInfo, string parses)
    {
        // payMoney receives seven arguments in this order, and goodsName is not among them.
        javaObject.Call("payMoney", ordierId, uid, goodsId, num, price, cpInfo, parses);
    }

    //获取Android玩家的DeviceId
    public string CallGetDeviceId()
    {
        return javaObject.Call<string>("getDeviceId");
    }

    public string CallGetOSVersion()
    {
        return javaObject.Call<string>("getOSVersion");
    }

    public string CallGetDeviceModel()
    {
        return javaObject.Call<string>("getDeviceModel");
    }

    public string CallGetIMEI()
    {
        return javaObject.Call<string>("getImei"); 
    }

    public string CallGetMacAddress()
    {
        return javaObject.Call<string>("getMacAddress");
    }

    public string GetPlatformType()
    {
        return javaObject.Call<string>("getPlatformType");
    }

    public void CallInitChat(string uid,string name,int roomId,int sex)
    {
        GameDebug.Log(string.Format("开启了聊天：UID:{0},Name:{1},ServerId:{2},Sex:{3}",uid,name,roomId,sex));
        //打开聊天室
        javaObject.Call("initChat",uid,name,roomId,sex);
    }

    public void CallStopChat()
    {
        GameDebug.Log("关闭了聊天");
        javaObject.Call("StopChat");
    }

    /// <summary>
    /// 调用Android原生分享
    /// </summary>
    /// <param name="text"></param>
    /// <param name="imgPath"></param>
    public void Share(string text,string imgPath)
    {
        GameDebug.Log("分享内容：" + text + " 图片路径："+imgPath);
        javaObject.Call("Share",text,imgPath);
    }

    public void CreateRole(int serverId)
    {
        GameDebug.Log("创建了角色，服务器ID：" + serverId);
        javaObject.Call("CreateRole",serverId);
    }

    public void EnterGame(int serverId)
    {
        GameDebug.Log("进入了游戏，服务器ID：" + serverId);
        javaObject.Call("EnterGame",serverId);
    }

    /// <summary>
    /// 添加安卓本地消息通知
    /// </summary>
    /// <param name="time">倒计时</param>
    /// <param name="content">内容</param>
    public void AddLocalNotification(long time, string content)
    {
        GameDebug.Log("==================添加了本地通知==================");
        // time is in seconds, and the conversion is done in long: 60 becomes 60000 milliseconds.
        long millisec = time * 1000;
        GameDebug.Log("推送倒计时：" + millisec);
        // The id returned by Java is only logged, not kept.
        int id = javaObject.Call<int>("AddlocalNotification", millisec, content);
        GameDebug.Log("返回了本地消息ID：" + id);
    }

    /// <summary>
    /// 清除安卓本地推送信息
    /// </summary>
    public void ClearAllLocalNotificaiton()
    {
        GameDebug.Log("=================清除了本地通知===================");
        javaObject.Call("ClearAllLocalNotification");
    }

    public void CallUCExit()
    {
        // CallUCExit and CallUCEnter forward to UCExit and UCEnter; all six UCEnter arguments are
        // strings.
        javaObject.Call("UCExit");
    }

    public void CallUCEnter(string playerId, string playerName, string playerLevel, string serverId, string serverName, string vipLevel)
    {
        javaObject.Call("UCEnter", playerId, playerName, playerLevel, serverId, serverName, vipLevel);
    }
}
