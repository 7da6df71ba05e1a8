/// <summary>
/// 品质 (the prototypes' quality 1 to 6, as Utilities.GetQualityColorStr maps them; purple is 4 as in
/// EnumHeroQuality).
/// </summary>
public enum Quality
{
    QUALITY_WHITE = 1,
    QUALITY_GREEN = 2,
    QUALITY_BLUE = 3,
    QUALITY_PURPLE = 4,
    QUALITY_GOLD = 5,
    QUALITY_AUTHENTIC = 6,
}
