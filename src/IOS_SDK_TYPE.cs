/// <summary>
/// iOS 渠道 SDK 类型；IOS_SDKManager.Instance 按它建对应的 SDK 对象。
/// </summary>
public enum IOS_SDK_TYPE
{
    SDK_91,
}
