/// <summary>
/// Life-cycle state of games, modules and scenes.
/// </summary>
public enum EnumObjectState
{
    None,
    Initial,
    Loading,
    Ready,
    Disabled,
    Closing,
}
