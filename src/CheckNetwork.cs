/*
 * Reports Unity's internet reachability both as a yes/no flag and as a Chinese status message.
 * Both static methods read Application.internetReachability directly and keep no state.
 */
using UnityEngine;

/// <summary>
/// 检测当前网络状态
/// </summary>
public class CheckNetwork
{
    public CheckNetwork()
	{
	}
    /// <summary>
    /// 当前网络是否可用
    /// </summary>
    /// <returns></returns>
    public static bool CurrNetworkOK()
    {
        // Starts false, so a reachability value that matches none of the branches below also
        // counts as no network.
        bool isOk = false;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            //没有网络
            isOk = false;
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            //当前网络为wifi或电缆
            isOk = true;
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            //当前网络为移动网络 即2G\3G\4G
            isOk = true;
        }

        // Both LAN/Wi-Fi and carrier data count as usable; only NotReachable yields false.
        return isOk;
    }
    
    /// <summary>
    /// 获取当前网络状态
    /// </summary>
    /// <returns></returns>
    public static string GetCurrNetworkState()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return "没有网络!!";
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return "当前网络为wifi或电缆!!";
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            return "当前网络为移动网络!!";
        }
        // Fallback for any value outside the three checked cases; it returns the same message as
        // NotReachable.
        return "没有网络!!";
    }
}
