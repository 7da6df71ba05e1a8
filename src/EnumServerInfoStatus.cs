/// <summary>
/// The server list's status numbers, cast as LoginData.LoadServerListData reads them: 0 hot, 1 busy, 2 maintenance, 3 new.
/// </summary>
public enum EnumServerInfoStatus
{
    ServerStatus_Hot,
    ServerStatus_Full,
    ServerStatus_Stop,
    ServerStatus_New,
}
