/// <summary>
/// The prop that the buy screen offers: PVEBuyVitalityUI uses the value as its id (the bag, the prop's row, the
/// shop's count), the prop that ItemShopPrototype 10259 (energy) and 10258 (stamina) sell.
/// </summary>
public enum PVEBuyVitalityType
{
    Energy = 10170002,
    Vitatly = 10170001,
}
