using System;
using System.Xml;

/// <summary>
/// One row of the config version file (Data/Config/ConfigVersionPrototype.xml): a table's id, file name and
/// extension, how it is read and its version.
/// </summary>
public class ConfigVersionData : BasePrototype
{
    public ConfigVersionData()
    {

    }
    //文件扩展名 (Data/Config/Name.Type)
    public string Type { get; set; }
    //读取方式 0:配置表 2:语言/协议 -1:不读取
    public int ReadType { get; set; }
    //数据版本
    public int Version { get; set; }
    //文件大小(KB)
    public float FileSize { get; set; }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["type"] != null)
        {
            Type = data.Attributes["type"].Value;
        }
        if (data.Attributes["readType"] != null)
        {
            ReadType = int.Parse(data.Attributes["readType"].Value);
        }
        if (data.Attributes["version"] != null)
        {
            Version = int.Parse(data.Attributes["version"].Value);
        }
        if (data.Attributes["fileSize"] != null)
        {
            FileSize = float.Parse(data.Attributes["fileSize"].Value);
        }

        base.OnLoadData(data);
    }
}
