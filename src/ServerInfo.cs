
/// <summary>
/// 服务器列表的服务器信息
/// </summary>
public class ServerInfo
{
    /// <summary>
    /// All values are fixed at construction because every setter is private. LoginModule reads
    /// Status and StatusTips to block entry, and shows a fallback text when StatusTips is null or
    /// empty.
    /// </summary>
    public ServerInfo(int id, string serverName, string url, EnumServerInfoStatus status, string tips)
    {
        ServerId = id;
        ServerName = serverName;
        Url = url;
        Status = status;
        StatusTips =tips;
    }

    /// <summary>
    /// 服务器ID号
    /// </summary>
    public int ServerId { get; private set; }

    /// <summary>
    /// 服务器名称
    /// </summary>
    public string ServerName { get; private set; }

    /// <summary>
    /// 服务器URL地址
    /// </summary>
    public string Url { get; private set; }

    /// <summary>
    /// 服务器状态
    /// </summary>
    public EnumServerInfoStatus Status { get; private set; }

    /// <summary>
    /// 服务器消息描述
    /// </summary>
    public string StatusTips { get; private set; }

    /// <summary>
    /// Puts all five fields on one line, for example "[ServerInfo: ServerId=3, ServerName=...,
    /// ...]".
    /// </summary>
    public override string ToString()
    {
        return string.Format(@"[ServerInfo: ServerId={0}, ServerName={1}, Url={2}, Status={3} , tips={4}]", ServerId, ServerName, Url, Status,StatusTips);
    }
}
