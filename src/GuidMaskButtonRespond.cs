/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum GuidMaskButtonRespond
{
    GuidMaskButton_UseTreasureChest,
    GuidMaskButton_Equip,
    GuidMaskButton_EquipStrengthen,
    GuidMaskButton_FastEquiped,
    GuidMaskButton_ClickHeroHead,
    GuidMaskButton_ActiveDestiny,
    GuidMaskButton_HeroFeed,
    GuidMaskButton_AdvancedSucc,
    GuidMaskButton_AutoAdd,
    GuidMaskButton_StrengThenSucc,
    GuidMaskButton_GiftGetSucc,
    GuidMaskButton_SignIn,
    GuidMaskButton_NextPass,
    GuidMaskButton_ClickPveSub,
    GuidMaskButton_PveGetReward,
    GuidMaskButton_PveChangeCheckBox,
    GuidMaskButton_RewardEnsure,
    GuidMaskButton_SnatchBack,
    GuidMaskButton_ShardCompose,
    GuidMaskButton_SelectReward,
    GuidMaskButton_TowerFight,
    GuidMaskButton_UntieSeal,
    GuidMaskButton_BuyHero,
    GuidMaskButton_AutoStrengthen,
}
