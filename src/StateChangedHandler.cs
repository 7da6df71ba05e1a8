/// <summary>
/// 对象（模块、场景、界面）状态改变。
/// </summary>
public delegate void StateChangedHandler(object sender, EnumObjectState newState, EnumObjectState oldState);
