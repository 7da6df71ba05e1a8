/// <summary>
/// Chat channel ids (ChatModule creates channels 1 to 5): 1 the world broadcast that SystemTipsUI shows,
/// 2 private, 3 world, 4 legion (ChatUI's tabs and their isOpenCard indexes), 5 the heartbeat.
/// </summary>
public enum EnumChannelType
{
    WorldChat = 1,
    Person = 2,
    World = 3,
    Hide = 4,
}
