/*
 * Tracks the player's VIP level, VIP-limited purchase counts and their prices. The level is parsed
 * from the player's Vip property. A prototype id is the text "1071" followed by level + 1, so
 * level 0 maps to 10711 and level 9 to 107110. Counts already bought come from vipEntity, which
 * server responses fill. The per-level limit comes from the current prototype's permission map,
 * and CanBuyTimes subtracts the two. Notification handlers are added in OnLoad and removed in
 * OnRelease.
 */
using UnityEngine;
using System.Collections.Generic;

public class VipModule : BaseObject, IUpdate
{
    /// <summary>
    /// Filled by LoadVipInfoData; its permission map holds the times bought per methodId.
    /// </summary>
    public VipEntity vipEntity;
    /// <summary>
    /// The price table (1077) is loaded on first use by GetVIPPricePrototype and then reused.
    /// </summary>
    private Dictionary<int, VIPPricePrototype> VIPPricePrototypeList;
    private Dictionary<int, VIPPrototype> VIPPrototypeDic;  
    public VipModule()
    {
        base.AutoRegisterToModuleManager = true;
        vipEntity = new VipEntity();
    }

    protected override void OnLoad()
    {
        MessageController.Instance.AddNotification("getVipInfo", ResponseGetVipInfoData);
        MessageController.Instance.AddNotification("reduce", ResponseReduceData);
        
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("getVipInfo", ResponseGetVipInfoData);
        MessageController.Instance.RemoveNotification("reduce", ResponseReduceData);
        
        base.OnRelease();
    }

    public void OnUpdate(float ElapsedSeconds)
    {

    }

    public void OnFixedUpdate(float ElapsedSeconds)
    {
    }

    public void OnLateUpdate(float ElapsedSeconds)
    {
    }

    public EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }

    //--------------------------------------------public
    public int GetVipLevel()
    {
        // int.Parse throws if the Vip property is not a plain integer string.
        return int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
    }

    public int GetNextVipLevel()
    {
        int level = GetVipLevel();

        // When no prototype exists for level + 1, the current level is returned, so at the top
        // level this equals GetVipLevel.
        VIPPrototype nextVipPrototype = GetVIPPrototype(level + 1);

        if (nextVipPrototype == null)
        {
            return level;
        }
        else
        {
            return level + 1;
        }
    }

    public VIPPrototype GetNextVIPPrototype()
    {
        int level = GetVipLevel();

        return GetVIPPrototype(level + 1);
    }

    public string GetVipSpriteName()
    {
        return "VIP_" + GetVipLevel();
    }

    public string GetNextVipSpriteName()
    {
        return "VIP_" + GetNextVipLevel();
    }

    public VIPPrototype GetCurVIPPrototype()
    {
        // Same id as GetVIPPrototype(GetVipLevel()); level 3 gives "1071" + "4" = 10714.
        int vipid = int.Parse(1071 + string.Empty + (this.GetVipLevel() + 1));
        return PrototypeManager.Instance.GetPrototype<VIPPrototype>(vipid);
    }

    public bool IsMaxVipLevel()
    {
        // The top level is reached when no prototype exists for the next level.
        VIPPrototype vipPrototype = GetNextVIPPrototype();
        if (vipPrototype == null)
        {
            return true;
        }

        return false;
    }

    public VIPPrototype GetVIPPrototype(int level)
    {
        // The id is formed by string concatenation, not addition: level 12 gives 107113.
        int vipid = int.Parse(1071 + string.Empty + (level + 1));
        return PrototypeManager.Instance.GetPrototype<VIPPrototype>(vipid);
    }

    public Dictionary<int, VIPPrototype> GetVIPPrototypeDic()
    {
        if (VIPPrototypeDic == null)
        {
            VIPPrototypeDic = PrototypeManager.Instance.GetPrototypeTable<VIPPrototype>(1071);
        }

        return VIPPrototypeDic;
    }

    public VIPPricePrototype GetVIPPricePrototype(int methodId)
    {
        if (VIPPricePrototypeList == null)
        {
            // Loaded once; later calls scan the cached table.
            VIPPricePrototypeList = PrototypeManager.Instance.GetPrototypeTable<VIPPricePrototype>(1077);
        }
        // Linear scan that returns the first entry whose methodID matches, or null when none does.
        foreach (KeyValuePair<int, VIPPricePrototype> vipprice in VIPPricePrototypeList)
        {
            if (vipprice.Value.methodID == methodId)
            {
                return vipprice.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// 已购买次数
    /// </summary>
    /// <param name="methodId"></param>
    /// <returns></returns>
    public int GetVipBuyTimes(int methodId)
    {
        int times = 0;
        if (vipEntity.permission.ContainsKey(methodId))
        {
            times = vipEntity.permission[methodId];
        }

        return times;
    }

    /// <summary>
    /// 当前vip可以购买次数
    /// </summary>
    /// <param name="methodId"></param>
    /// <returns></returns>
    public int GetMaxVipBuyTimes(int methodId)
    {
        int times = 0;
        VIPPrototype vipPrototype = GetCurVIPPrototype();
        // A methodId absent from the current level's permission map yields a limit of 0.
        if (vipPrototype.permission.ContainsKey(methodId))
        {
            times = vipPrototype.permission[methodId];
        }

        return times;
    }

    /// <summary>
    /// 还可以购买的次数
    /// </summary>
    /// <param name="methodId"></param>
    /// <returns></returns>
    public int CanBuyTimes(int methodId)
    {
        int buyTimes = GetVipBuyTimes(methodId);
        int maxBuyTimes = GetMaxVipBuyTimes(methodId);

        // No clamping is applied, so the result is negative if the recorded count exceeds the
        // current limit.
        return maxBuyTimes - buyTimes;
    }

    /// <summary>
    /// 获取购买一次金额
    /// </summary>
    /// <param name="methodId"></param>
    /// <param name="times"></param>
    /// <returns></returns>
    public int GetVIPPrice(int methodId, int times)
    {
        int buyValue = 0;
        VIPPricePrototype vipPricePrototype = GetVIPPricePrototype(methodId);
        if (vipPricePrototype != null)
        {
            // times is 1-based: with price 10, pricePlus 5 and times 3 the cost is 10 + 2 * 5 =
            // 20. An unknown methodId costs 0.
            buyValue = vipPricePrototype.price + (times - 1) * vipPricePrototype.pricePlus;
        }
        return buyValue;
    }

    public void LoadVipInfoData(Dictionary<string, object> jd)
    {
        if (jd.ContainsKey("vipInfo"))
        {
            // Without a "vipInfo" key the entity keeps its previous data.
            vipEntity.setData(jd["vipInfo"] as Dictionary<string, object>);
        }
    }

    public void SendGetVipInfoMessage()
    {
        Notification notification = new Notification("getVipInfo", this);
        notification.Send(true);
    }

    public void ResponseGetVipInfoData(Notification notify)
    {
        Dictionary<string, object> jd = notify.Content as Dictionary<string, object>;
        LoadVipInfoData(jd);
    }

    public void SendReduceMessage()
    {
        Notification notification = new Notification("reduce", this);
        notification.Send(true);
    }

    private void ResponseReduceData(Notification notify)
    {
        Dictionary<string, object> jd = notify.Content as Dictionary<string, object>;
        if (int.Parse(jd["code"].ToString()) == 0)
        {
        }
    }
}
