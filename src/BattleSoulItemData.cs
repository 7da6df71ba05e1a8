/// <summary>
/// Holds one battle soul: its global item id, template id, level and equipped hero id, each set
/// once in the constructor behind private setters. The constructor also fetches the static
/// WarSoulPrototype for the template id, so PrototypeManager must be able to serve prototypes
/// before any instance is built. Exp has no assignment in this class and stays 0.
/// </summary>
public class BattleSoulItemData
{
    public BattleSoulItemData(long itemId,long heroId, int templateId, int level)
    {
        ItemId = itemId;
        EquipHeroId = heroId;
        TemplateId = templateId;
        Level = level;
        BattleSoulProInfo = PrototypeManager.Instance.GetPrototype<WarSoulPrototype>(TemplateId);
    }

    /// <summary>
    /// 战魂ID
    /// </summary>
    public int TemplateId { get; private set; }

    /// <summary>
    /// 战魂全局ID
    /// </summary>
    public long ItemId { get; private set; }

    /// <summary>
    /// 战魂等级
    /// </summary>
    public int Level { get; private set; }

    /// <summary>
    /// 战魂经验
    /// </summary>
    public int Exp
    {
        get;
        private set;
    }

    /// <summary>
    /// 装备的英雄ID
    /// </summary>
    public long EquipHeroId { get; private set; }


    /// <summary>
    /// 战魂静态物品信息
    /// </summary>
    public WarSoulPrototype BattleSoulProInfo
    {
        get; private set;
    }



    /// <summary>
    /// Builds one fixed sample with item 10001, hero 0 (not equipped), template 1001 and level 1.
    /// </summary>
    public static BattleSoulItemData GetBattleSoulData()
    {
        BattleSoulItemData battleData = new BattleSoulItemData(10001, 0,1001, 1);

        return battleData;
    }

}
