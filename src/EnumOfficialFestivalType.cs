/// <summary>
/// Festival kinds (FestivalActiveDetailPrototype festivalID), valued as their FestivalActivePrototype ids 110500x.
/// </summary>
public enum EnumOfficialFestivalType
{
    NULL = 0,
    chunjie = 1105001,
    qingrenjie = 1105002,
    yuanxiaojie = 1105003,
    yurenjie = 1105004,
    laodongjie = 1105005,
    ertongjie = 1105006,
}
