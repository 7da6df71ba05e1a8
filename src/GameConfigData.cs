/// <summary>
/// Holds combat base values in one lazily created shared instance and derives crit, dodge and block
/// ratios from them. Each Get method adds the base value to the caller's bonus and base value; for
/// example, GetCritRatio(2, 5) returns 3 + 2 + 5 = 10. Each returns 0 instead while Ignore(true) is
/// in effect. Release drops the instance, so the next access to Instance builds a fresh one with
/// the constructor defaults and the ignore flag cleared.
/// </summary>
public class GameConfigData
{
    public GameConfigData()
    {
        BaseCritRatio = 3;
        BaseCritValue = 50;
        BaseDodgeRatio = 1;
        BaseBLKRatio = 1;
        BaseBLKValue = 30;
        BaseAnger = 2;
    }
    private static GameConfigData instance = null;

    public static GameConfigData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameConfigData();
            }
            return instance;
        }
    }

    public static void Release()
    {
        instance = null;
    }

    public int BaseCritRatio
    {
        get;
        private set;
    }

    public int BaseCritValue
    {
        get;
        private set;
    }

    public int BaseDodgeRatio
    {
        get;
        private set;
    }

    public int BaseBLKRatio
    {
        get;
        private set;
    }

    public int BaseBLKValue
    {
        get;
        private set;
    }

    public int BaseAnger
    {
        get;
        private set;
    } 
    public int GetCritRatio(int bonus, int baseValue)
    {
        if (isIgnore)
            return 0;
        return BaseCritRatio + bonus + baseValue;
    }


    public int GetDodgeRatio(int bonus, int baseValue)
    {
        if (isIgnore)
            return 0;
        return BaseDodgeRatio + bonus + baseValue;
    }

    public int GetBLKRatio(int bonus, int baseValue)
    {
        if (isIgnore)
            return 0;
        return BaseBLKRatio + bonus + baseValue;
    }

    private bool isIgnore = false;
    public void Ignore(bool isIgnore)
    {
        this.isIgnore = isIgnore;
    }

    private int rListCount;
    /// <summary>
    /// RListCount and UListCount are plain stored values with no checks. Release also resets them
    /// to 0, because the next instance starts fresh.
    /// </summary>
    public int RListCount
    {
        get { return rListCount; }
        set { rListCount = value; }
    }


    private int uListCount;
    public int UListCount 
    {
        get { return uListCount; }
        set { uListCount = value; } 
    }
}
