/// <summary>
/// 可加载、释放的对象（数据、表、加载器、精灵）。
/// </summary>
public interface ILoad
{
    void Load();

    void Release();

    EnumObjectState State { get; }
}
