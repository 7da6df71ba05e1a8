/// <summary>
/// What PVEBuyVitalityUI sells: the value is the ItemShopPrototype row it buys (OnLoadData: 10258 stamina, 10259
/// energy) and counts as bought (ShopModule.buyItemsDic).
/// </summary>
public enum PVEBuyVitalityType
{
    Energy = 10259,
    Vitatly = 10258,
}
