/// <summary>
/// 消息监听函数：MessageController.AddNotification 注册，收到同名通知时调用
/// </summary>
public delegate void ControllerHandler(Notification notify);
