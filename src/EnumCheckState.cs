/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum EnumCheckState
{
    Check_Immortal,
    Check_Evil,
    Check_Buddha,
    Check_Demon,
}
