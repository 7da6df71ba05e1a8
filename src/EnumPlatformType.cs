/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum EnumPlatformType
{
    PLATFORM_XIAOMI,
    PLATFORM_LOVE4_ANDROID,
    ONLINE_TEST_ANDROID,
    PLATFORM_TEST,
}
