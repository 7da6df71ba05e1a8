/// <summary>
/// What PVEBuyVitalityUI sells: the value is the prop's id, as the screen counts, shows, uses and buys it (the goods of
/// the shop's rows 10259 energy and 10258 stamina, which it reads for the price).
/// </summary>
public enum PVEBuyVitalityType
{
    Energy = 10170002,
    Vitatly = 10170001,
}
