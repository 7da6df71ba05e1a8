/// <summary>
/// Hero equipment slot keys: four gear slots from the helmet, then the two treasure slots (1000105, 1000106).
/// </summary>
public enum EnumTeamPosition
{
    helmet = 1000101,
    baoWu1 = 1000105,
    baoWu2 = 1000106,
}
