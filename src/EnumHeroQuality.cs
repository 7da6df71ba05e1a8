/// <summary>
/// Hero quality (1 white to 6, as Utilities.GetQualityColorStr maps them).
/// </summary>
public enum EnumHeroQuality
{
    Purple = 4,
}
