/// <summary>
/// Values as the callers use them, numbered from 1: BattleSoulUI's state starts at the default 0, so its first
/// SetState(BattleSoulCheck_HuntSoul) builds the hunt list.
/// </summary>
public enum BattleSoulCheckEnum
{
    BattleSoulCheck_HuntSoul = 1,
    BattleSoulCheck_BattleSoul,
}
