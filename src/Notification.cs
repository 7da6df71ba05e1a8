/*
 * Carries one message through MessageController. It has a fixed name and sender, a Content that
 * can be replaced once the answer arrives, and a set of named entries the sender fills before
 * sending. Every Send overload passes the object itself to
 * MessageController.Instance.SendNotification; the overloads differ only in the handler flag and
 * cancel callback they pass along.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 通知：名字、发送者、内容，以及按名字存取的附加项（请求参数、notification_context_parameter、
/// notification_connect_ui 等）。Send 经 MessageController 发出：名字在协议表里的交给处理器发往服务器，
/// 其余的直接发给监听者。
/// </summary>
public class Notification
{
    /// <summary>
    /// Holds one value per key; a value written under a key that already exists replaces the old
    /// one.
    /// </summary>
    private Dictionary<string, object> entries = new Dictionary<string, object>();

    public Notification(string name)
        : this(name, null, null)
    {
    }

    public Notification(string name, object sender)
        : this(name, sender, null)
    {
    }

    public Notification(string name, object sender, object content)
    {
        Name = name;
        Sender = sender;
        Content = content;
    }

    /// <summary>
    /// 通知名
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// 发送者
    /// </summary>
    public object Sender { get; private set; }

    /// <summary>
    /// 内容；服务器返回后为解析后的 JSON
    /// </summary>
    public object Content { get; set; }

    /// <summary>
    /// 附加项；没有此项时为 null，设置时替换原值
    /// </summary>
    public object this[string key]
    {
        get
        {
            object value;
            // A missing key leaves value null, so a stored null and an absent entry read the same.
            entries.TryGetValue(key, out value);
            return value;
        }
        set
        {
            entries[key] = value;
        }
    }

    /// <summary>
    /// 列出所有附加项
    /// </summary>
    public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
    {
        // Dictionary enumeration order is not specified, so callers should not rely on the entries
        // coming back in the order they were set.
        return entries.GetEnumerator();
    }

    /// <summary>
    /// 发送：有处理器的交给处理器，没有的发给监听者
    /// </summary>
    public void Send()
    {
        MessageController.Instance.SendNotification(this);
    }

    /// <param name="isHandler">false：只发给监听者，不交给处理器</param>
    public void Send(bool isHandler)
    {
        MessageController.Instance.SendNotification(this, isHandler);
    }

    public void Send(bool isHandler, bool isCancelable)
    {
        Send(isHandler, isCancelable, null);
    }

    /// <param name="isHandler">false：只发给监听者，不交给处理器</param>
    /// <param name="isCancelable">true：请求失败（超时、连接失败、服务器报错）而取消时调用 cancelCallback</param>
    /// <param name="cancelCallback">以发送者为 sender 调用</param>
    public void Send(bool isHandler, bool isCancelable, EventHandler cancelCallback)
    {
        // When isCancelable is false, the callback is dropped and MessageController receives null
        // even if one was given.
        MessageController.Instance.SendNotification(this, isHandler, isCancelable ? cancelCallback : null);
    }
}
