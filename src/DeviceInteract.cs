/*
 * Turns results reported by the platform layer into game actions. Login results arrive as JSON
 * text. They are parsed according to Game.Instance.gamePlatformType into a uid and session, which
 * build LoginData.PlatformID and go to LoginModule for server verification. Logout and
 * account-switch results update LoginData's switch fields before Game.Logout runs. A payment
 * success is not queried at once: DelayQueryPayOrder stores the order id in a field and schedules
 * QueryPayOrder through Unity's Invoke, which then asks RechargeModule about that order.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class DeviceInteract : MonoBehaviour
{
    /// <summary>
    /// Holds the one order id shared by DelayQueryPayOrder and QueryPayOrder, and an empty string
    /// means there is nothing to query. A second DelayQueryPayOrder before the first delay ends
    /// overwrites it, so both scheduled calls query the later id.
    /// </summary>
    private string currQueryOrder = string.Empty;
    public static DeviceInteract Instance = null;

    public void DelayQueryPayOrder(string order,float delay)
    {
        currQueryOrder = order;
        // Invoke looks the method up by name and waits delay seconds, so renaming QueryPayOrder
        // without changing this string stops the query without any error.
        Invoke("QueryPayOrder", delay);
    }
   
    private void QueryPayOrder()
    {
        if (!currQueryOrder.Equals(string.Empty))
        {
            var rechargeM= ModuleManager.Instance.GetModule<RechargeModule>();
            GameDebug.Log("QueryPayOrder orderId："+currQueryOrder);
            rechargeM.SendQueryPayOrderMessage(currQueryOrder);
        }
    }
  

    void Awake()
    {
        Instance = this;
    }
    //----------->以下为平台调用
    void applicationEnterBackground()
    {
        GameController.Instance.EnterBackground();
    }
    
    void applicationEnterForeground()
    {
        GameController.Instance.EnterForeground();
    }

    /// <summary>
    /// Platform types other than the two handled below skip parsing and only play the audio at the
    /// end.
    /// </summary>
    void portalLoginSucess(string loginResult)   //登陆成功返回
    {
        GameDebug.Log("返回登陆结果：" + loginResult);
        
        //------------------------小米平台登录-----------------------------------
        if (Game.Instance.gamePlatformType == EnumPlatformType.PLATFORM_XIAOMI)
        {
            GameDebug.Log("GameGlobeLogic.portalLoginSucess() loginResult:" + loginResult);
            //获取返回的uid和session
            Dictionary<string, object> userInfo = Json.Deserialize(loginResult) as Dictionary<string, object>;

            // Missing keys leave uid and session null. Values are read with ToString, so
            // non-string JSON values become their text form.
            string uid = null;
            string session = null;
            string nickname = string.Empty;
            string headImage = string.Empty;
            if (userInfo.ContainsKey("uid"))
            {
                uid = userInfo["uid"].ToString();
            }
            if (userInfo.ContainsKey("session"))
            {
                session = userInfo["session"].ToString();
            }
            if (userInfo.ContainsKey("nick"))
            {
                nickname = userInfo["nick"].ToString();
            }
            if (userInfo.ContainsKey("headImage"))
            {
                headImage = userInfo["headImage"].ToString();
            }

            GameDebug.Log("校验小米session");
            // PlatformID is the platform-type string followed by the uid, e.g. prefix "abc" and
            // uid "123" give "abc123". A null uid adds nothing to the prefix.
            LoginData.Instance.PlatformID = Utilities.GetPlatformType() + uid;
            //发送JSON数据到服务器验证session
            var loginM = ModuleManager.Instance.GetModule<LoginModule>();
            loginM.SendVerifyMiuiSessionMessage(uid, session);
        }   
        //------------------------快用平台登录-----------------------------------
        else if (Game.Instance.gamePlatformType == EnumPlatformType.PLATFORM_LOVE4_ANDROID || Game.Instance.gamePlatformType == EnumPlatformType.ONLINE_TEST_ANDROID)
        {
            Dictionary<string, object> userInfo = Json.Deserialize(loginResult) as Dictionary<string, object>;
            
            string uid = null;
            string session = null;
            if (userInfo.ContainsKey("uid"))
            {
                uid = userInfo["uid"].ToString();
            }
            if (userInfo.ContainsKey("session"))
            {
                session = userInfo["session"].ToString();
            }
            LoginData.Instance.PlatformID = Utilities.GetPlatformType() + uid;
            var loginM = ModuleManager.Instance.GetModule<LoginModule>();
            // Uses the same uid and session parsing as above, but verifies through
            // SendVerifyThirdPlatform instead.
            loginM.SendVerifyThirdPlatform(uid, session);
        }

        AudioManager.Instance.PlayGameAudio(10311);
       
    }
   
    void portalLogoutSucess(string result)  //登出成功返回
    {
        GameDebug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!:" +result);
        // Assumed successful first; only an explicit logout of true in the payload clears it
        // below.
        LoginData.Instance.IsSwitchUserOk = true;
        bool logout = false;
        if (Game.Instance.gamePlatformType == EnumPlatformType.PLATFORM_LOVE4_ANDROID || Game.Instance.gamePlatformType == EnumPlatformType.ONLINE_TEST_ANDROID)
        {
            Dictionary<string, object> userInfo = Json.Deserialize(result) as Dictionary<string, object>;
           
            string uid = null;
            string session = null;

            if (userInfo.ContainsKey("uid"))
            {
                uid = userInfo["uid"].ToString();
                LoginData.Instance.PlatformID = Utilities.GetPlatformType() + uid;
                LoginData.Instance.SwitchUID = uid;
            }
            else
            {
                // Without a uid the switch target is cleared, so values from an earlier account
                // are not left in LoginData.
                LoginData.Instance.PlatformID = string.Empty;
                LoginData.Instance.SwitchUID = string.Empty;
            }
            if (userInfo.ContainsKey("session"))
            {    
                session = userInfo["session"].ToString();
                LoginData.Instance.SwitchSession = session;
            }
            else
            {
                LoginData.Instance.SwitchSession = string.Empty;
            }

            if (userInfo.ContainsKey("logout"))
            {
                // JSON true reads back as the text "True", which bool.Parse turns into true. Any
                // text other than true or false, in any letter case, throws FormatException.
                logout = bool.Parse(userInfo["logout"].ToString());
                if (logout)
                {
                    LoginData.Instance.IsSwitchUserOk = false;
                }
                GameDebug.Log("用户注销：" + logout);
            }
        }
        
        // logout stays false for other platform types and when the key is absent.
        Game.Instance.Logout(logout);
    }

    void PaySucess(string orderId)
    {
        GameDebug.Log("PaySucess orderId："+orderId);
        var rechargeM = ModuleManager.Instance.GetModule<RechargeModule>();
        // The order is queried two seconds after the success report rather than immediately.
        DelayQueryPayOrder(orderId, 2);
    }
  
    void GoToLoginScene(string result)   //切换账号
    {
        // The result text is ignored, and the logout is always passed as true.
        Game.Instance.Logout(true);
    }

    void QuitGame(string result)          //退出游戏
    {
        Game.Instance.GameQuit();
    }

    /// <summary>
    /// These string callbacks do nothing; applicationEnterBackground and applicationEnterForeground
    /// are the ones that forward to GameController.
    /// </summary>
    void OnBackground(string result)      //退到后台 
    {
        
    }
    void OnForeground(string result)      //切换到前台
    {
        
    }

    //进入游戏后返回的用户信息
    void GetUserToken(string token)       
    {
        LoginModule loginMoudle = ModuleManager.Instance.GetModule<LoginModule>();
        // The token is sent together with the device's platform-type string.
        loginMoudle.SendKuaiyongToken(token, Utilities.GetPlatformType());
    }
}
