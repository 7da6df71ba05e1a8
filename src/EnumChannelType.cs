/// <summary>
/// Chat channel ids (ChatModule creates channels 1 to 5; 1 is the world channel).
/// </summary>
public enum EnumChannelType
{
    WorldChat = 1,
    World = WorldChat,
    Hide = 2,
    Person = 3,
}
