/*
 * Reads a resource version row: the request type, the server directory URL, the latest version
 * number, whether the resource is built into the client, and an optional "contains" string.
 */
using System;
using System.Xml;

public class ResourcesVersionPrototype : BasePrototype
{
    public ResourcesVersionPrototype()
    {
        
    }
    //对应资源的请求url类型
    public string Type { get; set; }
    //对应某种资源的服务器上的总目录
    public string Url { get; set; }
    //对应某类资源客户端的最新version
    public int Version { get; set; }
    //对应某类资源内嵌在客户端的本地version,与其他即是否有包含的子目录相关数据
    public bool IsLocal { get; set; }
    public string Contains { get; set; }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["type"] != null)
        {
            Type = data.Attributes["type"].Value;
        }
        if (data.Attributes["url"] != null)
        {
            Url = data.Attributes["url"].Value;
        }
        if (data.Attributes["version"] != null)
        {
            Version = int.Parse(data.Attributes["version"].Value);
        }
        if (data.Attributes["isLocal"] != null)
        {
            // Only 1 gives true. Other integers give false, and text that is not an integer
            // throws.
            IsLocal = int.Parse(data.Attributes["isLocal"].Value) == 1;
        }
        if (data.Attributes["contains"] != null)
        {
            Contains = data.Attributes["contains"].Value;
        }
        else
        {
            // Contains is reset to null when the attribute is absent. The other properties keep
            // their earlier values if the same instance is loaded again.
            Contains = null;
        }

        base.OnLoadData(data);
    }
}
