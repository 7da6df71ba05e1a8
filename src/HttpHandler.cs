/*
 * Turns a notification into an HTTP request to a game server. OnParse reads the URL key, cache
 * flag, required sid and request method from XML. OnExecute picks the server URL and merges the
 * notification's content and entries with the player's identifiers into one parameter dictionary,
 * then serializes it to JSON. sendHttpMessage wraps that JSON either as a signed, compressed JSON
 * envelope or as a plain type=…&data=… body, and hands the notification to one shared
 * RpcClientThread.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class HttpHandler : BaseHandler
{
    private string urlKey = string.Empty;
    private string url = string.Empty;
    private long interval = 300L;

    private object ContextParameter;

    public int sid = 0;

    private int cache;

    private EnumRequestType methodType;

    private int sendNum = 0;

    private long lastSendDataTime = 0;

    private static RpcClientThread rpcClient = null;

    private static readonly int timeout = 30000;

    /// <summary>
    /// Created with the 30000 timeout on first access; because the field is static, every
    /// HttpHandler instance then shares that one client.
    /// </summary>
    public static RpcClientThread RpcClient
    {
        get
        {
            if (rpcClient == null)
            {
                rpcClient = new RpcClientThread(timeout);
            }
            return rpcClient;
        }
    }

    protected override void OnParse(XmlNode data)
    {
        if (data.Attributes["url"] != null)
        {
            urlKey = data.Attributes["url"].Value.ToString();
        }
        if (data.Attributes["cache"] != null)
        {
            int.TryParse(data.Attributes["cache"].Value.ToString(), out this.cache);
        }
        if (data.Attributes["sid"] != null)
        {
            int.TryParse(data.Attributes["sid"].Value.ToString(), out this.sid);
        }
        else
        {
            // A missing sid attribute aborts parsing, while a present but non-numeric one leaves
            // sid at 0.
            throw new Exception("must write server handler id.");
        }
        if (data.Attributes["request_method"] != null)
        {
            string value = data.Attributes["request_method"].Value;
            value = value.ToLower();
            if (value == "post")
            {
                this.methodType = EnumRequestType.POST;
            }
            else
            {
                // Any value other than "post" in any letter case, for example "Get" or "put",
                // selects GET; without the attribute, methodType keeps the enum's default value.
                this.methodType = EnumRequestType.GET;
            }
        }
        base.OnParse(data);
    }

    protected override void OnExecute(Notification notify)
    {
        if (notify == null)
        {
            return;
        }

        Dictionary<string, object> parameters = ParseNotificationParameter(notify);

        // The context parameter is kept on the handler rather than sent, because
        // ParseNotificationParameter skips this key and notification_connect_ui.
        ContextParameter = notify["notification_context_parameter"];
        if (urlKey == string.Empty)
        {
            GameDebug.LogError(sid + " 此消息地址错误！");
            url = GamePlatform.Instance.GetLoginServerUrl();
        }
        else if (urlKey.Equals("0"))
        {
            url = GamePlatform.Instance.GetLoginServerUrl();
        }
        else if (urlKey.Equals("1"))
        {
            url = GamePlatform.Instance.GetControllerServerUrl();
        }
        if (parameters != null)
        {
            sendHttpMessage(url, MiniJson.Json.Serialize(parameters), notify);
        }
        else
        {
            sendHttpMessage(url, string.Empty, notify);
        }
    }

    /// <summary>
    /// 解析Notification自带的参数
    /// </summary>
    /// <param name="notify"></param>
    /// <returns></returns>
    private Dictionary<string, object> ParseNotificationParameter(Notification notify)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        if (notify.Content != null)
        {
            // When Content is set, that dictionary itself becomes the parameter set, so the
            // entries added below are written into the same object.
            parameters = notify.Content as Dictionary<string, object>;
        }
        foreach (KeyValuePair<string, object> entry in notify)
        {
            if (entry.Key.Equals("notification_context_parameter") || entry.Key.Equals("notification_connect_ui"))
            {
                continue;
            }
            // Dictionary.Add throws ArgumentException when a key already exists, including a
            // notification key that also appears in Content.
            parameters.Add(entry.Key, entry.Value);
        }
        // cache is sent only when non-zero; for example, cache="1" in the XML adds cache:1.
        if (cache != 0)
        {
            parameters.Add("cache", cache);
        }

        parameters.Add("playerID", LoginData.Instance.PlayerID);
        parameters.Add("uniqueKey", LoginData.Instance.UniqueKey);

        return parameters;
    }

    /// <summary>
    /// 将请求数据发至网上
    /// </summary>
    /// <param name="url"></param>
    /// <param name="msg"></param>
    /// <param name="notify"></param>
    private void sendHttpMessage(string url, string msg, Notification notify)
    {
        notify["url"] = url;
        notify["name"] = Name;
        StringBuilder builder = new StringBuilder();
        byte[] requestBytes = null;
        if (MessageController.encrypt == 1)
        {
            // The signature input is sid, the JSON text and the shared secret, concatenated in
            // that order.
            string key = Encryption.MakeMesssageCode(sid + msg + MessageController.secret);
            Dictionary<string, object> msgParams = new Dictionary<string, object>();
            msgParams.Add("type", sid);
            msgParams.Add("data", msg);
            msgParams.Add("signature", key);
            string sendmsg = MiniJson.Json.Serialize(msgParams);
            if (sid != 1301)
            {
                GameDebug.Log("发送 request content: " + sendmsg);
            }
            requestBytes = ZipAndUnzipFile.yasuo(sendmsg);
        }
        else
        {
            builder.AppendFormat("type={0}&data={1}", sid, msg);
            requestBytes = Encoding.UTF8.GetBytes(builder.ToString());
        }
        if (sid != 1301)
        {
            GameDebug.Log("发送 request content: " + Encoding.UTF8.GetString(requestBytes));
        }
        // Content is replaced by the request bytes, so the client receives the bytes plus the url
        // and name entries set above.
        notify.Content = requestBytes;
        RpcClient.SendAsync(notify);
    }
}
