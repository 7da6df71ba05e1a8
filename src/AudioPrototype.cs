/*
 * Copies the type, loop and delayTime attributes of an audio row into integers, then calls the
 * base loader. Each is left at zero when absent, and non-integer text makes int.Parse throw.
 */
using System.Xml;

/// <summary>
/// 音频原型类
/// </summary>
public class AudioPrototype : BasePrototype
{
    public int Type { get; private set; }
    public int Loop { get; private set; }
    public int DelayTime { get; private set; }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["type"] != null)
        {
            Type = int.Parse(data.Attributes["type"].Value);
        }

        if (data.Attributes["loop"] != null)
        {
            Loop = int.Parse(data.Attributes["loop"].Value);
        }

        if (data.Attributes["delayTime"] != null)
        {
            DelayTime = int.Parse(data.Attributes["delayTime"].Value);
        }

        base.OnLoadData(data);
    }
}
