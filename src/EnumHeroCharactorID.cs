/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum EnumHeroCharactorID
{
    Skin_Tangseng,
    Skin_Sunwukong,
    Skin_Zhubajie,
    Skin_Shaheshang,
    Skin_Bailongma,
    Header_TangSeng,
}
