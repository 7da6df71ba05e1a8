/// <summary>
/// Failure reasons; each value is the Language.xml text id that the callers show (GetText((int)flag)).
/// </summary>
public enum TheReasonForFailFlag
{
    No_Fine_Gold = 30227,
    Gong_Hui_Gold_Tan_Ban = 30228,
    Gong_Hui_Gong_Xian_Buzu = 30229,
    GHMaxBuildLevel = 30230,
    GongHui_Level_Max = 30231,
    BuyLimitLevel = 30232,
    Not_Vip_Level = 30233,
}
