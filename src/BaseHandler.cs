/*
 * Reads a handler's index, filter type and name from XML attributes and then passes the node to
 * OnParse so a subclass can read its own attributes. Execute only forwards a Notification to
 * OnExecute, so Parse must run first for Name and Index to hold values.
 */
using System;
using System.Xml;
using UnityEngine;

public class BaseHandler
{
    protected EnumFilterType filterType;

    public BaseHandler()
    {
    }
    /// <summary>
    /// 命令名称
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// 命令索引（跟数值表中的 notification_index 相同）
    /// </summary>
    public int Index { get; private set; }

    /// <param name="data">Data Xml文件的通知命令</param>
    public void Parse(XmlNode data)
    {
        if (data == null)
        {
            return;
        }
        if (data.Attributes["notification_index"] != null)
        {
            int notiIndex = 0;
            // TryParse leaves notiIndex at 0 for a value such as "abc", so a bad attribute gives
            // Index 0 instead of an exception.
            Int32.TryParse(data.Attributes["notification_index"].Value.ToString(), out notiIndex);
            Index = notiIndex;
        }
        if (data.Attributes["notification_filter"] != null)
        {
            int filter = 0;
            Int32.TryParse(data.Attributes["notification_filter"].Value.ToString(), out filter);
            filterType = (EnumFilterType)filter;
        }
        if (data.Attributes["name"] != null)
        {
            Name = data.Attributes["name"].Value;
        }
        // Called after the shared attributes are set, so an override can already rely on Name,
        // Index and filterType.
        OnParse(data);
    }

    /// <summary>
    /// 执行含有此命令的通知
    /// </summary>
    /// <param name="notify">命令通知</param>
    public void Execute(Notification notify)
    {
        OnExecute(notify);
    }
    
    protected virtual void OnParse(XmlNode data)
    {
    }
    
    protected virtual void OnExecute(Notification notify)
    {
    }
}
