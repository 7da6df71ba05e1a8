/// <summary>
/// Pet skill learning result codes from the server.
/// </summary>
public enum EnumLearnResult
{
    Success,
    Replace,
    Forget,
    FallOff,
}
