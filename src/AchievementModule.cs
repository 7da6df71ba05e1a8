/*
 * Sorts the achievement prototype table into four lists by type and holds the player's achievement
 * state, which it exchanges with the server through notifications. OnLoad creates
 * AchievementEntity and the lists, then registers handlers for getAchievementInfo and
 * getAchievementReward; OnRelease removes both handlers. The Send methods post requests. On a
 * success code, the handlers write into AchievementEntity and raise UI refresh notifications. The
 * lists and the entity stay null until OnLoad has run, so lookups and responses depend on loading
 * first.
 */
using System.Collections.Generic;
using UnityEngine;
using DataCenter;

/// <summary>
/// 成就模块
/// </summary>
public class AchievementModule : BaseObject, IUpdate
{
    // 副本成就列表
	public List<AchievementPrototype> FuBenAchievementList;

   // 任务成就列表
	public List<AchievementPrototype> RenWuAchievementList;

    // 武将成就列表
	public List<AchievementPrototype> WuJiangAchievementList;

    // 装备成就列表
	public List<AchievementPrototype> ZhuangBeiAchievementList;

    // 成就实体类
	public AchievementEntity AchievementEntity;

	/// <summary>
	/// 构造函数
	/// </summary>
	public AchievementModule ()
	{
		AutoRegisterToModuleManager = true;
	}

    /// <summary>
    /// 初始化成就列表
    /// </summary>
	private void InitAchievementList()
	{
		// New lists are created on every call, so a repeated load rebuilds them instead of
		// appending duplicates to the old ones.
		FuBenAchievementList = new List<AchievementPrototype>();
		RenWuAchievementList = new List<AchievementPrototype>();
		WuJiangAchievementList = new List<AchievementPrototype>();
		ZhuangBeiAchievementList = new List<AchievementPrototype>();

		Dictionary<int, AchievementPrototype> achievementTable = PrototypeManager.Instance.GetPrototypeTable<AchievementPrototype>();

		foreach (KeyValuePair<int, AchievementPrototype> item in achievementTable) 
		{
			AchievementPrototype achievementProt = item.Value;

			// Type is stored as an integer and cast to the enum. A prototype whose type matches
			// none of the four cases falls through the switch and ends up in no list.
			switch ((AchievementType)achievementProt.Type) 
			{
			    case AchievementType.FuBen:
				    FuBenAchievementList.Add(achievementProt);
				    break;
			    case AchievementType.RenWu:
				    RenWuAchievementList.Add(achievementProt);
				    break;
			    case AchievementType.WuJiang:
				    WuJiangAchievementList.Add(achievementProt);
				    break;
			    case AchievementType.ZhuangBei:
				    ZhuangBeiAchievementList.Add(achievementProt);
				    break;
			}
		}
	}

    /// <summary>
    /// 通过成就类型（整型）获取成就列表
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
	public List<AchievementPrototype> getAchievementPrototypeList(int type)
	{
		// The cast has no range check, so an integer outside the four handled types gets null from
		// the enum overload.
		return getAchievementPrototypeList((AchievementType)type);
	}

    /// <summary>
    /// 通过成就类型（枚举）获取成就列表
    /// </summary>
	public List<AchievementPrototype> getAchievementPrototypeList(AchievementType type)
	{
		// Returns the module's own list instance, so a caller that adds or removes entries changes
		// what every other caller sees. It returns null for any other type, and also before OnLoad
		// has created the lists.
		switch (type) 
		{
		    case AchievementType.FuBen:
			    return FuBenAchievementList;
		    case AchievementType.RenWu:
			    return RenWuAchievementList;
		    case AchievementType.WuJiang:
			    return WuJiangAchievementList;
		    case AchievementType.ZhuangBei:
			    return ZhuangBeiAchievementList;
		}

		return null;
	}

    protected override void OnLoad()
    {
        // The entity and lists are created before the handlers are registered, so a response that
        // arrives right after registration already has somewhere to write.
        AchievementEntity = new AchievementEntity();
        InitAchievementList();

        // 获取成就信息命令文本
		MessageController.Instance.AddNotification("getAchievementInfo", ResponseGetAchievementInfoData);
        // 获取成就奖励命令文本
		MessageController.Instance.AddNotification("getAchievementReward", ResponseGetAchievementRewardData);

        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("getAchievementInfo", ResponseGetAchievementInfoData);
        MessageController.Instance.RemoveNotification("getAchievementReward", ResponseGetAchievementRewardData);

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

    /// <summary>
    /// 执行优先级
    /// </summary>
    public EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }

    /// <summary>
    /// 发送请求获取成就信息消息
    /// </summary>
    public void SendGetAchievementInfoMessage()
    {
        Notification notity = new Notification("getAchievementInfo", this, null);
        // Both achievement requests set this flag. The reward request also puts its id under pid
        // and again under notification_context_parameter.
        notity["notification_connect_ui"] = true;
        notity.Send();
    }

    /// <summary>
    /// 收到获取成就信息
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseGetAchievementInfoData(Notification notify)
    {
		Dictionary<string, object> notifyContent = notify.Content as Dictionary<string, object>;

		// The code key must be present and numeric, or int.Parse throws. Any nonzero code leaves
		// the entity unchanged and sends no refresh.
		int code = int.Parse(notifyContent["code"].ToString());

        // 操作成功
		if (code == 0)
        {
			// When achievementEntity is missing from the payload, the list refresh is still sent,
			// and it shows the existing data.
			if (notifyContent.ContainsKey("achievementEntity"))
			{
				Dictionary<string, object> data = notifyContent["achievementEntity"] as Dictionary<string, object>;
				AchievementEntity.setData(data);
			}

			MessageController.Instance.SendNotification("ui_Fresh_Achievement_list", this, null);
		}
	}

    /// <summary>
    /// 发送请求获取成就奖励消息
    /// </summary>
    /// <param name="achievementId"></param>
    public void SendGetAchievementRewardMessage(int achievementId)
    {
		Notification notity = new Notification("getAchievementReward", this, null);
		notity["notification_connect_ui"] = true;
		notity["pid"] = achievementId;
		notity["notification_context_parameter"] = achievementId;
		notity.Send();
	}

    /// <summary>
    /// 收到获取成就奖励
    /// </summary>
    /// <param name="notify"></param>
    private void ResponseGetAchievementRewardData(Notification notify)
    {
		Dictionary<string, object> notifyContent = notify.Content as Dictionary<string, object>;
		
		int code = int.Parse(notifyContent["code"].ToString());
		
		if (code == 0)
		{
			// The id is read from notification_context_parameter, the key
			// SendGetAchievementRewardMessage fills, and it is unboxed as an int.
			int achievementId = (int)notify["notification_context_parameter"];
			AchievementInfo achievementInfo = null;

			if (notifyContent.ContainsKey("acInfo"))
			{
				Dictionary<string, object> data = notifyContent["acInfo"] as Dictionary<string, object>;
				achievementInfo = new AchievementInfo(data);
			}

			// This call runs even when acInfo is absent, and then receives a null info. With info
			// present, only that one cell is refreshed; without it, the whole list is refreshed.
			AchievementEntity.updateAchievement(achievementId, achievementInfo);

			if (achievementInfo != null)
				MessageController.Instance.SendNotification("ui_Fresh_Achievement_cell", this, achievementInfo);
			else 
				MessageController.Instance.SendNotification("ui_Fresh_Achievement_list", this, null);
			
			
			// The reward items panel opens only when DecodeShowItemList returns a list.
			List<GoodsBean> goodsBeanList = Utilities.DecodeShowItemList(notifyContent);
			
			if (goodsBeanList != null)
			{
				UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, new object[]{goodsBeanList});
			}
		}
	}
}
