using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// 消息中心：模块和界面用名字注册监听（AddNotification），用 SendNotification 发通知。
/// 名字在协议表（ControllerMap）里的通知交给对应的处理器（HttpHandler 发往服务器），
/// 服务器的返回在主线程上作为同名通知发给所有监听者，Content 为解析后的 JSON；
/// 返回 {"error":..} 或连接失败时改发 notification_message_error。
/// 名字不在协议表里的通知直接发给监听者。
/// </summary>
public class MessageController
{
	public const string controllerMapFilePath = "Data/Config/ControllerMap.xml";

	/// <summary>
	/// 1：请求签名并压缩后发送（{type,data,signature}）；0：直接发送 type=sid&amp;data=json
	/// </summary>
	public static int encrypt = 0;

	/// <summary>
	/// 请求签名用的密钥（Encryption.MakeMesssageCode(sid + data + secret)）
	/// </summary>
	public static string secret = "game_message_secret";

	//消息名 -> 监听函数
	private Dictionary<string, ControllerHandler> dicListener = new Dictionary<string, ControllerHandler>();

	//处理器类型名（协议表的节点名） -> 处理器类
	private Dictionary<string, Type> dicHandlerType = new Dictionary<string, Type>();

	//消息名 -> 处理器（协议表每条一个）
	private Dictionary<string, BaseHandler> dicHandler = new Dictionary<string, BaseHandler>();

	//请求失败时的回调（Notification.Send 的取消回调）
	private Dictionary<Notification, EventHandler> dicFailCallback = new Dictionary<Notification, EventHandler>();

	//网络线程放进来的返回，主线程每帧取出
	private Queue<KeyValuePair<Notification, string[]>> responseQueue = new Queue<KeyValuePair<Notification, string[]>>();

	//等待返回、要显示连接界面的请求数
	private int connectUICount = 0;

	private MessageControllerDispatcher dispatcher;

	private MessageController()
	{
	}

	private static MessageController instance;
	public static MessageController Instance
	{
		get
		{
			if (instance == null)
				instance = new MessageController();
			return instance;
		}
	}

	#region 监听
	public void AddNotification(string name, ControllerHandler handler)
	{
		ControllerHandler handlers;
		if (dicListener.TryGetValue(name, out handlers))
			dicListener[name] = handlers + handler;
		else
			dicListener.Add(name, handler);
	}

	public void RemoveNotification(string name, ControllerHandler handler)
	{
		ControllerHandler handlers;
		if (!dicListener.TryGetValue(name, out handlers))
			return;
		handlers -= handler;
		if (handlers == null)
			dicListener.Remove(name);
		else
			dicListener[name] = handlers;
	}

	public void RemoveAllNotification()
	{
		dicListener.Clear();
	}
	#endregion

	#region 发送
	public void SendNotification(string name, object sender)
	{
		SendNotification(new Notification(name, sender, null), true);
	}

	public void SendNotification(string name, object sender, object content)
	{
		SendNotification(new Notification(name, sender, content), true);
	}

	/// <param name="isHandler">false：只发给监听者，不交给协议处理器</param>
	public void SendNotification(string name, object sender, object content, bool isHandler)
	{
		SendNotification(new Notification(name, sender, content), isHandler);
	}

	public void SendNotification(Notification notify)
	{
		SendNotification(notify, true);
	}

	/// <param name="isHandler">false：只发给监听者，不交给协议处理器</param>
	public void SendNotification(Notification notify, bool isHandler)
	{
		SendNotification(notify, isHandler, null);
	}

	/// <param name="isHandler">false：只发给监听者，不交给协议处理器</param>
	/// <param name="failHandler">请求超时、连接失败或服务器返回错误时在主线程调用</param>
	public void SendNotification(Notification notify, bool isHandler, EventHandler failHandler)
	{
		if (notify == null)
			return;

		BaseHandler handler;
		if (isHandler && dicHandler.TryGetValue(notify.Name, out handler))
		{
			EnsureDispatcher();
			if (failHandler != null)
				dicFailCallback[notify] = failHandler;
			handler.Execute(notify);
		}
		else
		{
			DispatchNotification(notify);
		}
	}

	/// <summary>
	/// 发给此名字的所有监听者；一个监听者抛出异常时记录下来，其余的照常收到
	/// </summary>
	private void DispatchNotification(Notification notify)
	{
		ControllerHandler handlers;
		if (!dicListener.TryGetValue(notify.Name, out handlers))
			return;
		// 委托是不可变的：监听函数里增删监听不影响这一次的发送
		foreach (Delegate d in handlers.GetInvocationList())
		{
			try
			{
				((ControllerHandler)d)(notify);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}
	}
	#endregion

	#region 协议表
	/// <summary>
	/// 注册处理器类型，kind 为协议表里的节点名（如 "http"）
	/// </summary>
	public void RegisterHanlder(string kind, Type handlerType)
	{
		dicHandlerType[kind] = handlerType;
	}

	/// <summary>
	/// 读协议表：每个节点按节点名找到注册的处理器类型，建一个处理器并解析节点的属性
	/// </summary>
	public void LoadControllerMap()
	{
		try
		{
			string mapStr = ConfigVersionManager.Instance.LoadConfigDataString(controllerMapFilePath);
			if (mapStr == null || mapStr.Length == 0)
			{
				GameDebug.LogError("没找到协议表！ name = " + controllerMapFilePath);
				return;
			}

			XmlDocument xmld = new XmlDocument();
			xmld.XmlResolver = null;
			xmld.LoadXml(mapStr);

			Dictionary<string, BaseHandler> handlers = new Dictionary<string, BaseHandler>();
			foreach (XmlNode node in xmld.DocumentElement.ChildNodes)
			{
				if (node.NodeType != XmlNodeType.Element)
					continue;

				Type handlerType;
				if (!dicHandlerType.TryGetValue(node.Name, out handlerType))
				{
					GameDebug.LogError("协议表：没有注册的处理器类型 " + node.Name);
					continue;
				}
				BaseHandler handler = Activator.CreateInstance(handlerType) as BaseHandler;
				handler.Parse(node);
				handlers[handler.Name] = handler;
			}
			dicHandler = handlers;
			GameDebug.Log("协议表加载完成，共 " + dicHandler.Count + " 条");
		}
		catch (Exception ex)
		{
			GameDebug.LogError("协议表文件格式错啦！！！！！  name = " + controllerMapFilePath);
			GameDebug.LogError(ex.ToString());
		}
	}
	#endregion

	#region 网络返回
	/// <summary>
	/// 网络线程调用：收到返回（answer）或失败（error 不为 null），留到主线程处理
	/// </summary>
	internal void ReceiveResponse(Notification notify, string answer, string error)
	{
		lock (responseQueue)
		{
			responseQueue.Enqueue(new KeyValuePair<Notification, string[]>(notify, new string[] { answer, error }));
		}
	}

	/// <summary>
	/// 主线程每帧调用（MessageControllerDispatcher.Update）
	/// </summary>
	internal void DispatchResponses()
	{
		while (true)
		{
			KeyValuePair<Notification, string[]> item;
			lock (responseQueue)
			{
				if (responseQueue.Count == 0)
					return;
				item = responseQueue.Dequeue();
			}
			try
			{
				HandleResponse(item.Key, item.Value[0], item.Value[1]);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}
	}

	private void HandleResponse(Notification notify, string answer, string error)
	{
		CloseConnectUI(notify);

		EventHandler failHandler;
		if (dicFailCallback.TryGetValue(notify, out failHandler))
			dicFailCallback.Remove(notify);

		Dictionary<string, object> jsonData = null;
		if (error == null)
		{
			GameDebug.Log("收到 " + notify.Name + " response content: " + answer);
			jsonData = MiniJson.Json.Deserialize(answer) as Dictionary<string, object>;
			if (jsonData == null)
				error = "answer is not a JSON object: " + answer;
		}

		if (error != null)
		{
			// 超时或连接失败：提示网络错误
			string tip = LanguageManager.Instance.GetText(30056);
			GameDebug.LogError(notify.Name + " 请求失败: " + error + "（提示 " + tip + "）");
			UIManager.Instance.OpenMessageTips(tip);
			Dictionary<string, object> errorData = new Dictionary<string, object>();
			errorData.Add("error", -1);
			errorData.Add("message", error);
			SendError(notify, errorData, failHandler);
			return;
		}

		if (jsonData.ContainsKey("error"))
		{
			// 服务器返回错误：提示服务器给的信息
			GameDebug.LogError(notify.Name + " 服务器返回错误: " + answer);
			object message = jsonData.ContainsKey("message") ? jsonData["message"] : jsonData["error"];
			UIManager.Instance.OpenMessageTips(message == null ? string.Empty : message.ToString());
			SendError(notify, jsonData, failHandler);
			return;
		}

		// 物品、钱包、体力等的变化（itemMap）先交给 FiltrationModules 逐项处理，监听者读到的已是新数据
		if (jsonData.ContainsKey("itemMap"))
			ModuleManager.Instance.GetModule<FiltrationModules>().DecodeItemMap(jsonData["itemMap"] as Dictionary<string, object>);

		// 同一个 Notification 带着请求时放进去的参数（notification_context_parameter 等）发给监听者
		notify.Content = jsonData;
		DispatchNotification(notify);
	}

	private void SendError(Notification notify, Dictionary<string, object> errorData, EventHandler failHandler)
	{
		if (failHandler != null)
			failHandler(notify.Sender, EventArgs.Empty);
		GameDebug.Log(MessageControllerString.notification_message_error + " (" + notify.Name + "): " + MiniJson.Json.Serialize(errorData));
		DispatchNotification(new Notification(MessageControllerString.notification_message_error, notify.Sender, errorData));
	}

	/// <summary>
	/// 丢掉还没处理的返回和失败回调（RpcClientThread.CancleAsync）
	/// </summary>
	internal void ClearResponses()
	{
		lock (responseQueue)
		{
			responseQueue.Clear();
		}
		dicFailCallback.Clear();
		if (connectUICount > 0)
		{
			connectUICount = 0;
			UIManager.Instance.CloseConnectingUI();
		}
	}
	#endregion

	#region 连接界面
	/// <summary>
	/// 请求带 notification_connect_ui = true 时，等待返回期间显示连接界面
	/// </summary>
	internal void OpenConnectUI(Notification notify)
	{
		if (!IsConnectUI(notify))
			return;
		connectUICount++;
		if (connectUICount == 1)
			UIManager.Instance.OpenConnectingUI();
	}

	private void CloseConnectUI(Notification notify)
	{
		if (!IsConnectUI(notify) || connectUICount <= 0)
			return;
		connectUICount--;
		if (connectUICount == 0)
			UIManager.Instance.CloseConnectingUI();
	}

	private static bool IsConnectUI(Notification notify)
	{
		object flag = notify[MessageControllerString.notification_connect_ui];
		return flag is bool && (bool)flag;
	}
	#endregion

	/// <summary>
	/// 建一个不随场景销毁的隐藏对象，每帧在主线程处理网络返回
	/// </summary>
	private void EnsureDispatcher()
	{
		if (dispatcher != null)
			return;
		GameObject go = new GameObject("MessageController");
		dispatcher = go.AddComponent<MessageControllerDispatcher>();
		UnityEngine.Object.DontDestroyOnLoad(go);
	}
}
