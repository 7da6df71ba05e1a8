/// <summary>
/// Values are the UIEffectPrototype ids (table 1094: "1094" + n); the click effect is 10949, the id
/// UIParticleEffectManager.PreloadMouseClickEffect loads directly.
/// </summary>
public enum UIParticleEnum
{
    /// <summary>
    /// An id is "1094" followed by the row number, so rows 1 to 9 give five-digit values and rows
    /// from 10 on give six-digit ones. Numeric order is therefore not row order.
    /// </summary>
    UIParticleEnum_PvPFightStart = 10941,
    UIParticleEnum_StrengThenExp = 10942,
    UIParticleEnum_StrengThenSucced = 10943,
    UIParticleEnum_TreasureChest = 10944,
    UIParticleEnum_PveFightWin = 10945,
    UIParticleEnum_LevelGrade = 10946,
    UIParticleEnum_BuyHeroStars = 10947,
    UIParticleEnum_BaptizeParticle = 10948,
    /// <summary>
    /// Row 10 is "1094" + "10" = 109410, not 10950.
    /// </summary>
    UIParticleEnum_FriendFightLose = 109410,
    UIParticleEnum_IntegralRewardSelect = 109411,
    UIParticleEnum_SoldierFeed = 109412,
    UIParticleEnum_AdvancedSuccedSigns = 109413,
    UIParticleEnum_GeneralAdvance = 109414,
    UIParticleEnum_AdvancedSucced = 109415,
    UIParticleEnum_StrengSignSucced = 109416,
    UIParticleEnum_PveFightLose = 109417,
    UIParticleEnum_EatPeach = 109418,
    /// <summary>
    /// Row 9 sits here among the six-digit ids, but its value is still the five-digit 10949.
    /// </summary>
    UIParticleEnum_MouseKlick = 10949,
    UIParticleEnum_Refining = 109419,
    UIParticleEnum_TeachButtonSelect = 109420,
    UIParticleEnum_TimeLimitChouJian = 109421,
    UIParticleEnum_CoinseFirecracker = 109422,
    UIParticleEnum_SyceeFirecracker = 109423,
    UIParticleEnum_NewPassOpen = 109424,
    UIParticleEnum_PvpFightLose = 109425,
    UIParticleEnum_SnatchUI = 109426,
    UIParticleEnum_SnatchCompoundCell = 109427,
    UIParticleEnum_SnatchCompound = 109428,
    UIParticleEnum_RewardSelect = 109429,
    UIParticleEnum_TreasureRefineSucced = 109430,
    UIParticleEnum_ShockEffect = 109431,
}
