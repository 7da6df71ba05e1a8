/// <summary>
/// 可交互的对象（精灵和它的职责）：按键取值、设值，收命令。
/// </summary>
public interface IInteract
{
    object GetValue(string Key);

    bool SetValue(string Key, object Value);

    /// <summary>
    /// Delivers a named command together with its content.
    /// </summary>
    bool Hello(string Command, object Content);
}
