/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum WordLimitEnum
{
    WorldLimit_Chat,
    WorldLimit_Character,
    WorldLimit_SocietyCreate,
    WorldLimit_SocietyNotice,
    WorldLimit_SocietyPassword,
    WorldLimit_AccountName,
    WorldLimit_AccountPassword,
    WorldLimit_FriendPostscript,
    WorldLimit_SocietyManifesto,
}
