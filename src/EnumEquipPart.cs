/// <summary>
/// Equipment parts; the value is also the hero equipment slot key (treasures in 1000105 and 1000106).
/// </summary>
public enum EnumEquipPart
{
    Helmet = 1000101,
    Weapon = 1000102,
    Clothing = 1000103,
    Necklace = 1000104,
    Book = 1000105,
    Mount = 1000106,
}
