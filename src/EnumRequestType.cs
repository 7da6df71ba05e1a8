/// <summary>
/// HTTP request method.
/// </summary>
public enum EnumRequestType
{
    POST,
    GET,
}
