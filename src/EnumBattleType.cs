/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum EnumBattleType
{
    MethodEditor,
    PVP_ARENA,
    Test,
    PVP_FRIEND_CHALLENGE,
    PVP_REPORT,
    PVP_SNATCH,
    PVP_Tournament,
    PVP_Tower,
}
