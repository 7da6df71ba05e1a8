/// <summary>
/// 每帧更新的对象：Game 按 Order 从小到大排序后每帧调用 OnUpdate。
/// </summary>
public interface IUpdate
{
    void OnUpdate(float ElapsedSeconds);

    void OnFixedUpdate(float ElapsedSeconds);

    void OnLateUpdate(float ElapsedSeconds);

    EnumUpdateOrder Order { get; }
}
