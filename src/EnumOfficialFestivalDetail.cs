/// <summary>
/// Festival pages (FestivalActiveDetailPrototype ids), as the festival screens read their rows.
/// </summary>
public enum EnumOfficialFestivalDetail
{
    officialFestivalDetail_fenhongdahe = 1106004,
}
