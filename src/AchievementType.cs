/// <summary>
/// Achievement kinds: the type column of AchievementPrototype and AchievementUI's tab number (1 to 4).
/// </summary>
public enum AchievementType
{
    FuBen = 1,
    RenWu,
    WuJiang,
    ZhuangBei,
}
