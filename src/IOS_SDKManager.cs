/*
 * Gives game code one iOS SDK interface whose concrete version is chosen at runtime.
 * IOS_SDKManager is both the base class and the lazy singleton factory that builds the subclass
 * named by currSdkType. As the base, its virtual methods do nothing and return false, 0 or an
 * empty string. IOS_91SDK overrides each method to forward its arguments to an extern function
 * bound with DllImport("__Internal"), so the native code is linked into the app itself, and return
 * values come straight back from that native code. Release drops the instance so the next Instance
 * read builds a new one.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class IOS_91SDK : IOS_SDKManager
{
    /// <summary>
    /// isdebug, appid and appkey are used only by SDKInit, which passes them to LsNdInit.
    /// </summary>
    static bool isdebug = false;
    private static int appid = 0;
    private static string appkey = "YOUR_91_APP_KEY";

    public override void SetSDKUnityParams(string param)
    {
        // param is the name of the GameObject that native callbacks are sent to.
        LsSetUnityReceiver(param);
    }

    public override void SDKInit()
    {
        LsNdInit(appid, appkey, isdebug);
    }

    public override void SDKLogin()
    {
        LsNdLogin();
    }

    public override void SDKLoginEx()
    {
        LsNdLoginEx();
    }

    public override void SDKShowToolBar(int point)
    {
        // point is passed through untouched; its meaning is defined by the native toolbar
        // function.
        LsNdShowToolBar(point);
    }

    public override void SDKHideToolBar()
    {
        LsNdHideToolBar();
    }

    public override void SDKPause()
    {
        LsNdPause();
    }

    public override bool SDKIsLogined()
    {
        return LsisLogined();
    }

    public override int SDKGetCurrentLoginState()
    {
        return LsgetCurrentLoginState();
    }

    public override string SDKGetLoginUin()
    {
        return LsloginUin();
    }

    public override string SDKGetSessionId()
    {
        return LssessionId();
    }

    public override string SDKGetNickName()
    {
        return LsnickName();
    }

    public override int SDKLogout(int param)
    {
        // The int results of logout and of the pay calls are returned as native code gives them;
        // nothing here interprets them.
        return LsNdLogout(param);
    }

    public override int SDKUniPay(string cooOrderSerial, string productId, string productName, float productPrice, int productCount, string payDescription)
    {
        // SDKUniPay and SDKUniPayAsyn take identical arguments and differ only in which native
        // function they call.
        return LSNdUniPay(cooOrderSerial, productId, productName, productPrice, productCount, payDescription);
    }

    public override int SDKUniPayAsyn(string cooOrderSerial, string productId, string productName, float productPrice, int productCount, string payDescription)
    {
        return LsNdUniPayAsyn(cooOrderSerial, productId, productName, productPrice, productCount, payDescription);
    }

    public override int SDKUniPayForCoin(string cooOrderSerial, int needPayCoins, string payDescription)
    {
        // Pays with platform coins: needPayCoins replaces the product fields used by the other pay
        // calls.
        return LsNdUniPayForCoin(cooOrderSerial, needPayCoins, payDescription);
    }

#region 接口声明
    // 设置回调的GameObject，错误的GameObject名称会导致回调方法不被执行而影响游戏的正常使用
    [DllImport("__Internal")]
    private static extern void LsSetUnityReceiver(string gbName);

    /// <summary>
    /// SDK初始化，初始化成功会触发登录流程
    /// </summary>
    [DllImport("__Internal")]
    private static extern void LsNdInit(int appId, string appKey, bool isdebug);

    /// <summary>
    /// 触发登录流程
    /// </summary>
    [DllImport("__Internal")]
    private static extern void LsNdLogin();

    /// <summary>
    /// 用于切换帐号,方案一：触发两条回调，一条logout=true表示用户注销，另一条logout=false表示用户重新登录（包括匿名用户）
    /// </summary>   
    [DllImport("__Internal")]
    private static extern void LsNdLoginEx();

    /// <summary>
    /// 显示工具栏
    /// </summary>
    [DllImport("__Internal")]
    private static extern void LsNdShowToolBar(int point);

    /// <summary>
    /// 隐藏工具栏
    /// </summary>
    [DllImport("__Internal")]
    private static extern void LsNdHideToolBar();

    /// <summary>
    /// 是否已经登录91账号,必须在LSNdInit方法之后才有效
    /// </summary>
    [DllImport("__Internal")]
    private static extern bool LsisLogined();

    /// <summary>
    /// 在UnityAppController的applicationWillResignActive或applicationDidEnterBackground方法当中调用
    /// </summary>
    [DllImport("__Internal")]
    private static extern void LsNdPause();

    /// <summary>
    /// 获取当前的用户登入状态。（针对防沉迷功能）
    /// </summary>
    [DllImport("__Internal")]
    private static extern int LsgetCurrentLoginState();

    /// <summary>
    /// 获取当前登录的 Uin
    /// </summary>
    [DllImport("__Internal")]
    private static extern string LsloginUin();

    /// <summary>
    /// 获取用户登陆返回的 Session ID
    /// </summary>
    [DllImport("__Internal")]
    private static extern string LssessionId();

    /// <summary>
    /// 获取用户登陆返回的nick name
    /// </summary>
    [DllImport("__Internal")]
    private static extern string LsnickName();

    /// <summary>
    /// SDK退出
    /// </summary>
    [DllImport("__Internal")]
    private static extern int LsNdLogout(int param);

    /// <summary>
    /// 充值接口
    /// </summary>
    [DllImport("__Internal")]
    private static extern int LSNdUniPay(string cooOrderSerial, string productId,
        string productName, float productPrice, int productCount, string payDescription);
	
	 /// <summary>
    /// 充值接口
    /// </summary>
    [DllImport("__Internal")]
    private static extern int LsNdUniPayAsyn(string cooOrderSerial, string productId,
        string productName, float productPrice, int productCount, string payDescription);
		
	 /// <summary>
    /// 自定义消耗91平台币
    /// </summary>
    [DllImport("__Internal")]
    private static extern int LsNdUniPayForCoin(string cooOrderSerial, int needPayCoins, string payDescription);
    #endregion
}

public class IOS_SDKManager
{
    private static IOS_SDKManager instance;
    /// <summary>
    /// Only SDK_91 has a case, so any other value leaves instance null and Instance returns null.
    /// </summary>
    private static IOS_SDK_TYPE currSdkType = IOS_SDK_TYPE.SDK_91;
    public static IOS_SDKManager Instance
    {
        get
        {
            // Built on the first read and kept until Release clears it.
            if (instance == null)
            {
                switch (currSdkType)
                {
                    case IOS_SDK_TYPE.SDK_91:
                        instance = new IOS_91SDK();
                        break;
                    default:
                        break;
                }
            }
            return instance;
        }
    }

    public static void Release()
    {
        // After this, the next Instance read creates a fresh wrapper for the current currSdkType.
        instance = null;
    }

    /// <summary>
    /// Base behaviour when no SDK subclass overrides: actions do nothing, queries report not logged
    /// in, state 0 and empty strings, and pay and logout return 0.
    /// </summary>
    public virtual void SetSDKUnityParams(string param)
    {}

    public virtual void SDKInit()
    { }

    public virtual void SDKLogin()
    { }

    public virtual void SDKLoginEx()
    { }

    public virtual void SDKShowToolBar(int point)
    { }

    public virtual void SDKHideToolBar()
    {}

    public virtual void SDKPause()
    { }

    public virtual bool SDKIsLogined()
    {
        return false;
    }

    public virtual int SDKGetCurrentLoginState()
    {
        return 0;
    }

    public virtual string SDKGetLoginUin()
    {
        return string.Empty;
    }

    public virtual string SDKGetSessionId()
    {
        return string.Empty;
    }

    public virtual string SDKGetNickName()
    {
        return string.Empty;
    }

    public virtual int SDKLogout(int param)
    {
        return 0;
    }

    public virtual int SDKUniPay(string cooOrderSerial, string productId, string productName, float productPrice, int productCount, string payDescription)
    {
        return 0;
    }

    public virtual int SDKUniPayAsyn(string cooOrderSerial, string productId, string productName, float productPrice, int productCount, string payDescription)
    {
        return 0;
    }

    public virtual int SDKUniPayForCoin(string cooOrderSerial, int needPayCoins, string payDescription)
    {
        return 0;
    }

}
