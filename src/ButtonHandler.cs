/// <summary>
/// 按钮一个事件的回调和它注册时带的两个参数；ButtonScript 每个事件一个。
/// </summary>
public class ButtonHandler
{
	private OnTouchButtonHandler handler;
	private object param1;
	private object param2;

	/// <summary>
	/// 再次设置时替换原来的回调和参数
	/// </summary>
	public void SetHander(OnTouchButtonHandler handler, object param1, object param2)
	{
		// Replaces any earlier callback and parameters. The two parameters are handed back
		// unchanged on every callback.
		this.handler = handler;
		this.param1 = param1;
		this.param2 = param2;
	}

	/// <summary>
	/// 事件发生时调用回调，没有回调时什么也不做
	/// </summary>
	public void HandlerCallback(ButtonScript obj, object args)
	{
		if (handler != null)
		{
			handler(obj, args, param1, param2);
		}
	}

	/// <summary>
	/// After this, HandlerCallback does nothing until SetHander is called again.
	/// </summary>
	public void DestroyHandler()
	{
		handler = null;
		param1 = null;
		param2 = null;
	}
}
