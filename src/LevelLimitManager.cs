/*
 * Gates game features on the player's major level, and for a few features on VIP level, using
 * fixed thresholds. A Check method reads the level; when the level is too low, it shows a
 * localized tip through UIManager and returns false. IsOpen methods make the same comparison
 * without any UI, and several Check methods are built on top of them. The methods that read a
 * level parse the property string with int.Parse, so a non-numeric value throws FormatException.
 */
using UnityEngine;

public class LevelLimitManager
{
	/// <summary>
	/// Each threshold is a minimum level: a feature opens when the level is greater than or equal
	/// to the constant. For example, level 20 opens Legion (20) but level 19 does not.
	/// </summary>
	private const int StrengthenLevelLimt = 3;
	
	private const int ShopOpenLevelLimit = 5;
	
	private const int LegionLevelLimit = 20;
	
	private const int MeltLevelLimit = 16;
	
	private const int YuanShenLevelLimit = 22;
	
	private const int SellItemLevelLimt = 9;
	
	private const int SignInLevelLimit = 13;
	
	private const int TaskLevelLimit = 31;
	
	private const int SnatchLevelLimit = 10;
	
	private const int AreanLevelLimit = 14;
	
	private const int TowerLevelLimit = 28;
	
	private const int GreatSoliderLevelLimit = 18;
	
	private const int PveEliteLevelLimit = 15;
	
	private const int ActivityLevelLimit = 25;
	
	/// <summary>
	/// Same value as PveEliteLevelLimit; only IsTenContinuousFighting reads it, while
	/// CheckOpenTenContinuousFighting compares against a literal 15.
	/// </summary>
	private const int SnatchTenContinuousFightLimit = 15;
	
	private const int HangLevelLimit = 20;
	
	private const int PveAttackMoreLevelLimit = 15;
	
	//请注意等级
	private const int TournamentLevelLimit = 30;
	
	//宠物系统限制等级
	private const int PetLevelLimit = 35;

    private LevelLimitManager()
    {
    }
    #region 单例模式
    private static LevelLimitManager instance = null;
    /// <summary>
    /// Created on first access; Release clears the reference so the next access builds a new
    /// instance, and the class holds no state beyond constants.
    /// </summary>
    public static LevelLimitManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelLimitManager();
            }
            return instance;
        }
    }


    public static void Release()
    {
        instance = null;
    }
    
    #endregion

    public bool CheckStrengthenLevel()
    {
        // Example: a MajorLevel of "2" is below 3, so the tip names level 3 and the call returns
        // false; "3" passes.
        int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < StrengthenLevelLimt)
        {
            SetLimitLevelTips(StrengthenLevelLimt);
            return false;
        }
        return true;
    }

    public bool CheckOpenShopLevel()
    {
        int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < ShopOpenLevelLimit)
        {
            SetLimitLevelTips(ShopOpenLevelLimit);
            return false;
        }
        return true;
    }

    public bool CheckOpenLegionLevel()
    {
        int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        // Example: level 19 shows the tip with 20 and returns false.
        if (level < LegionLevelLimit)
        {
            SetLimitLevelTips(LegionLevelLimit);
            return false;
        }
        return true;
    }
    public bool CheckOpenMeltLevel()
    {
        int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < MeltLevelLimit)
        {
            SetLimitLevelTips(MeltLevelLimit);
            return false;
        }
        return true;
    }

    public bool CheckOpenYuanShenLevel()
    {
        // Delegates the comparison to IsOpenSpirit, so the silent check and this check with a tip
        // share one threshold.
        if (!IsOpenSpirit())
        {
            SetLimitLevelTips(YuanShenLevelLimit);
            return false;
        }
        return true;
    }
    
    public bool CheckOpenSignInRewardLevel()
    {
        if (!CheckOpenSignIn())
        {
            // Passes the literal 13, which equals the SignInLevelLimit that CheckOpenSignIn
            // compares against.
            SetLimitLevelTips(13);
            return false;
        }
        return true;
    }

    public bool CheckOpenTaskLevel()
    {
        if (!this.IsOpenTask())
        {
            this.SetLimitLevelTips(TaskLevelLimit);
            return false;
        }
        return true;
    }

    public bool CheckOpenSnatchLevel()
    {
        int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < SnatchLevelLimit)
        {
            SetLimitLevelTips(SnatchLevelLimit);
            return false;
        }
        return true;
    }

    public bool CheckOpenAreanLevel()
    {
        int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < AreanLevelLimit)
        {
            SetLimitLevelTips(AreanLevelLimit);
            return false;
        }
        return true;
    }

    public bool CheckOpenTowerLevel()
    {
        if (!this.IsOpenTower())
        {
            this.SetLimitLevelTips(TowerLevelLimit);
            return false;
        }
        return true;
    }

    public bool CheckOpenGreatSoliderLevel()
    {
        if (!IsOpenGreatSolider())
        {
            this.SetLimitLevelTips(GreatSoliderLevelLimit);
            return false;
        }
        return true;
    }
    
    public bool CheckOpenPetLevel()
    {
       	UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000780));
        return false;
    }

    public bool CheckOpenPveEliteLevel()
    {
        if (!IsOpenPveElite())
        {
            this.SetLimitLevelTips(PveEliteLevelLimit);
            return false;
        }
        return true;
    }

    public bool CheckOpenActivityLevel()
    {
        if (!IsOpenActivity())
        {
            this.SetLimitLevelTips(ActivityLevelLimit);
            return false;
        }
        return true;
    }
    
    public bool CheckOpenSellItem()
    {
        var level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < SellItemLevelLimt)
        {
            // Unlike the other level checks, this one shows the fixed text 1000748 rather than the
            // formatted level tip, so the required level 9 is not inserted.
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000748));
            return false;
        }
        return true;
    }
    
    public bool CheckOpenHangLevel(bool isShowTips)
    {
        // isShowTips only controls whether the tip appears; the return value is the same either
        // way, so a caller can query the gate without a popup.
        if (!IsOpenHang())
        {
            if (isShowTips)
            {
                this.SetLimitLevelTips(HangLevelLimit);
            }
            return false;
        }
        return true;
    }
    
    public bool CheckOpenTournament(bool isShowTips)
    {
        if (!IsOpenTournament())
        {
            if (isShowTips)
            {
                this.SetLimitLevelTips(TournamentLevelLimit);
            }
            return false;
        }
        return true;
    }
    
    public bool CheckOpenPet(bool isShowTips)
    {
        if (!IsOpenPet())
        {
            if (isShowTips)
            {
                this.SetLimitLevelTips(PetLevelLimit);
            }
            return false;
        }
        return true;
    }
    
    public bool CheckOpenPveAttackMoreLevel()
    {
        var level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        var vipLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
        // Both conditions are required: level 15 or higher and VIP 1 or higher. For example, level
        // 16 with VIP 0 reaches the last branch and returns false.
        if (level >= PveAttackMoreLevelLimit && vipLevel >= 1)
        {
            return true;
        }
        else if (level < PveAttackMoreLevelLimit)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30176));
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30176));
        }
        return false;
    }
    
    public bool CheckOpenAutoStrengthen()
    {
        // Depends on VIP level alone, with no major-level condition: VIP 2 or above passes.
        var vipLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
        if (vipLevel >= 2)
        {
            return true;
        }
        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30178));
        return false;
    }
    
    public bool IsOpenSpirit()
    {
         // IsOpen methods never show UI; for example, level 21 gives false here against 22.
         int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < YuanShenLevelLimit)
        {
            return false;
        }
        return true;
    }
    
    public bool IsOpenGreatSolider()
    {
        int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < GreatSoliderLevelLimit)
        {
            return false;
        }
        return true;
    }

    public bool IsOpenPveElite()
    {
        int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < PveEliteLevelLimit)
        {
            return false;
        }
        return true;
    }

    public bool IsOpenActivity()
    {
        int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < ActivityLevelLimit)
        {
            return false;
        }
        return true;
    }

    public bool IsOpenTask()
    {
        int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < TaskLevelLimit)
        {
            return false;
        }
        return true;
    }

    public bool IsOpenTower()
    {
        int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < TowerLevelLimit)
        {
            return false;
        }
        return true;
    }
    
    public bool CheckOpenSignIn()
    {
        var level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < SignInLevelLimit)
        {
            return false;
        }
        return true;
    }
    
    public bool CheckOpenTenContinuousFighting()
    {
        var level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        var vipLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
        // Requires level 15 or higher and VIP 3 or higher; for example, level 20 with VIP 2 fails
        // and shows text 30177.
        if (level >= 15 && vipLevel >= 3)
        {
            return true;
        }
        else if(level <= 15)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30177));
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30177));
        }            
        return false;
    }

    public bool IsTenContinuousFighting()
    {
        // A silent, level-only check against 15, without the VIP condition of
        // CheckOpenTenContinuousFighting.
        var level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < SnatchTenContinuousFightLimit)
        {
            return false;
        }
        return true;
    }
    
    public bool IsOpenHang()
    {
        int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < HangLevelLimit)
        {
            return false;
        }
        return true;
    }
    
    public bool IsOpenTournament()
    {
        // Level 30 or higher opens the tournament; CheckOpenTournament uses this result and names
        // 30 in its tip.
        int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < TournamentLevelLimit)
        {
            return false;
        }
        return true;
    }
    
    public bool IsOpenPet()
    {
        int level = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        if (level < PetLevelLimit)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 设置等级限制提示语
    /// </summary>
    /// <param name="level"></param>
    private void SetLimitLevelTips(int level)
    {
        // Text 30074 serves as a string.Format template, with the required level as its only
        // argument.
        string content = string.Format(LanguageManager.Instance.GetText(30074), level);
        UIManager.Instance.OpenMessageTips(content);
    }
}
