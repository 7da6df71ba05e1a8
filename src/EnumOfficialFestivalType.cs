/// <summary>
/// Festival kinds (FestivalActiveDetailPrototype festivalID), numbered as the festival rows 110500x.
/// </summary>
public enum EnumOfficialFestivalType
{
    NULL = 0,
    chunjie = 1,
    qingrenjie = 2,
    yuanxiaojie = 3,
    yurenjie = 4,
    laodongjie = 5,
    ertongjie = 6,
}
