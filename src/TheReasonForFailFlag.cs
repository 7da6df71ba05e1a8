/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum TheReasonForFailFlag
{
    No_Fine_Gold,
    Gong_Hui_Gold_Tan_Ban,
    Gong_Hui_Gong_Xian_Buzu,
    GHMaxBuildLevel,
    GongHui_Level_Max,
    BuyLimitLevel,
    Not_Vip_Level,
}
