/*
 * Keeps the raw text of the param attribute, or null when it is absent, and then calls the base
 * loader.
 */
using System.Xml;

/// <summary>
/// 角色属性原型
/// </summary>
public class BasePropertyPrototype : BasePrototype
{
    public string Param { get; private set; }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["param"] != null)
        {
            Param = data.Attributes["param"].Value;
        }

        base.OnLoadData(data);
    }
}
