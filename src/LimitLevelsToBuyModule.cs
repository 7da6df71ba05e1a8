/*
 * Tracks timed limit-level package offers. OnLoad indexes the LimitDungeonPackage prototypes by
 * DungeonID and creates the reward list, so it must run before LoadServerSource fills that list
 * from actLimitRewardMapEntity. Entries already past their end time are skipped. The smallest
 * remaining act id becomes currLimitLevelBuyActId, and showLimitLevelRewardButton is broadcast.
 * GetLimitLevelRemainTime later drops entries as they expire and broadcasts again.
 */
using System.Collections.Generic;

public class LimitLevelsToBuyModule : BaseObject , ILoadServerSourceData
{
    Dictionary<int, LimitDungeonPackagePrototype> limitLevelPackageList;
	public Dictionary<int, LimitLevelsRewardData> limitLevelRewardList;
	public int currLimitLevelBuyActId;
    public LimitLevelsToBuyModule()
    {
        this.AutoRegisterToModuleManager = true;
    }
		
    protected override void OnLoad()
    {
        Dictionary<int, LimitDungeonPackagePrototype> proList = PrototypeManager.Instance.GetPrototypeTable<LimitDungeonPackagePrototype>((int)EnumPrototypeTable.LimitDungeonPackage);
        limitLevelPackageList = new Dictionary<int, LimitDungeonPackagePrototype>();
        foreach (var item in proList)
        {
			// Keyed by DungeonID; a DungeonID repeated in the table makes Add throw.
			limitLevelPackageList.Add(item.Value.DungeonID, item.Value);
        }

		this.limitLevelRewardList = new Dictionary<int, LimitLevelsRewardData> ();

        base.OnLoad();
    }
		
    protected override void OnRelease()
    {
        base.OnRelease();
    }

    #region ILoadServerSourceData implementation

    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
		this.LoadLimitLevelRewardData (jsonData);
    }

    public void ResetServerSource()
    {
    }

	public void LoadLimitLevelRewardData(Dictionary<string , object> jd)
	{
		// Expects the actLimitRewardMapEntity key. Without actLimitList the old list is kept, but
		// the current id and the button notice are still refreshed.
		Dictionary<string , object> subDic = jd ["actLimitRewardMapEntity"] as Dictionary<string, object>;
		if (subDic.ContainsKey ("actLimitList"))
		{
			List<object> limitList = subDic["actLimitList"] as List<object>;
			this.limitLevelRewardList.Clear();
			for (int i = 0; i < limitList.Count; i++)
			{
				var jsonOBj = limitList[i] as Dictionary<string, object>;
				LimitLevelsRewardData data = LimitLevelsRewardData.GetLimitLevelsRewardData( jsonOBj );

				//过期数据跳过，继续处理后面的数据
				if ( data.OverTime < GameTimeManager.Instance.getServerTimeMilliSecond() )
					continue;
				
				this.limitLevelRewardList.Add( data.ActId, data );

				GameDebug.Log( data );
			}
		}

		this.SetCurrLimitLevelBuyActId ();

		MessageController.Instance.SendNotification ("showLimitLevelRewardButton", this, null);
	}

	private void SetCurrLimitLevelBuyActId()
	{
		// Starts from 99999999 and keeps the smallest act id. For example, acts 12 and 7 give 7,
		// and an empty list leaves 99999999.
		this.currLimitLevelBuyActId = 99999999;
		foreach (var item in this.limitLevelRewardList) 
		{
			if(item.Value.ActId < this.currLimitLevelBuyActId )
			{
				this.currLimitLevelBuyActId = item.Value.ActId;
			}
		}
	}
    #endregion
	public Dictionary<int, GoodsBean> GetRewardList( int actId )
	{
		Dictionary<int, GoodsBean> rewardList = new Dictionary<int, GoodsBean>();
		LimitDungeonPackagePrototype proto = this.GetLimitDungeonPackagePrototype( actId );
		if( proto != null )
		{
			foreach (var item in proto.dicReward) 
			{
				GoodsBean bean = new GoodsBean(item.Key, item.Value);
				rewardList.Add(item.Key, bean);
			}
		}

		return rewardList;
	}

	/// <summary>
	/// The act id is looked up among the DungeonID keys built in OnLoad; returns null when absent.
	/// </summary>
	public LimitDungeonPackagePrototype GetLimitDungeonPackagePrototype( int actId )
	{
		if (this.limitLevelPackageList.ContainsKey (actId)) 
		{
			return this.limitLevelPackageList[ actId ];
		}

		return null;
	}

	public string GetLimitLevelRemainTime( int actId )
	{
		if (this.limitLevelRewardList.ContainsKey (actId)) 
		{
			LimitLevelsRewardData data = this.limitLevelRewardList [actId];
			// Both times are milliseconds; for example, 60500 ms left gives 60 seconds to
			// getTimeClockText. An expired entry is removed and null is returned.
			long remainTime = data.OverTime - GameTimeManager.Instance.getServerTimeMilliSecond();
			if( remainTime < 0 )
			{
				//时间结束去掉数据
				this.limitLevelRewardList.Remove( actId );
				this.SetCurrLimitLevelBuyActId();

				MessageController.Instance.SendNotification ("showLimitLevelRewardButton", this, null);
			}
			else
			{

				return GameTimeManager.Instance.getTimeClockText( remainTime / 1000 );
			}
		}

		return null;
	}

	public void ShowLimitLevelReward( int actId )
	{
		if (limitLevelRewardList.ContainsKey (actId)) 
		{

			NewbieGuideModule ngm = ModuleManager.Instance.GetModule<NewbieGuideModule>();
			// Opens only when the act is still listed and no guide UI or guide start state is
			// active.
			if (!Game.Instance.GuideScene.isOpenGuideUI && !ngm.isNewGuideOpenUI && Game.Instance.GuideScene.guidState != NewbieGuideState.NewbieGuide_Start)
			{
				UIManager.Instance.OpenMutexUI(false, EnumUIType.theLimitLevelsToBuyShowUI, actId);		
			}
		}
	}
}
