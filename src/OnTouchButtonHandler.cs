/// <summary>
/// 按钮事件回调：obj 为按下的按钮，args 为事件参数（拖动量、是否按下、拖放对象），param1/param2 为注册时带的参数。
/// </summary>
public delegate void OnTouchButtonHandler(ButtonScript obj, object args, object param1, object param2);
