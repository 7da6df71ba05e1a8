/// <summary>
/// The heroes' character ids (HeroPrototype charactorID), as the skin screens send and look them up.
/// </summary>
public enum EnumHeroCharactorID
{
    Skin_Tangseng = 10207,
    Skin_Sunwukong = 10204,
    Skin_Zhubajie = 10209,
    Skin_Shaheshang = 10206,
    Skin_Bailongma = 10205,
    Header_TangSeng = Skin_Tangseng,
}
