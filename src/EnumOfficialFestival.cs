/// <summary>
/// Festival ids (FestivalActivePrototype rows 1105001 spring festival ... 1105006 children's day, in
/// calendar order as the festival screens load them).
/// </summary>
public enum EnumOfficialFestival
{
    officialFestival_qingrenjie = 1105002,
    officialFestival_yurenjie = 1105004,
    officialFestival_laodongjie = 1105005,
}
