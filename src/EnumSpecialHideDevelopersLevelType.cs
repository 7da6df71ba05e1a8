/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum EnumSpecialHideDevelopersLevelType
{
    button_DuoBao,
    button_PlayerInfo,
    button_HomePage,
    button_PVE,
    button_YuanShen,
    button_LevelReward,
    button_SignInReward,
    button_Activity,
    checkbox_Elite,
}
