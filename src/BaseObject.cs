/// <summary>
/// 模块和场景的基类：Load 调 OnLoad，Release 调 OnRelease，状态每次改变都调 OnStateChange。
/// AutoRegisterToModuleManager 为 true 的对象在 Load 后注册到 ModuleManager（IUpdate 的同时加入每帧更新）；
/// 注销由 ModuleManager.UnRegisterModule 做，它会先调 Release。
/// </summary>
public class BaseObject
{
    private EnumObjectState state = EnumObjectState.Initial;

    /// <summary>
    /// 是否在 Load 后自动注册到 ModuleManager（以类型全名为键）
    /// </summary>
    public bool AutoRegisterToModuleManager { get; set; }

    /// <summary>
    /// Setting the same state again does not call OnStateChange; the hook sees the new state
    /// already stored.
    /// </summary>
    public EnumObjectState State
    {
        get { return state; }
        protected set
        {
            if (state == value)
            {
                return;
            }
            EnumObjectState oldState = state;
            state = value;
            OnStateChange(value, oldState);
        }
    }

    /// <summary>
    /// Loading while OnLoad runs, then Ready; registration comes last, so the object is found in
    /// ModuleManager only once it is ready.
    /// </summary>
    public void Load()
    {
        State = EnumObjectState.Loading;
        OnLoad();
        State = EnumObjectState.Ready;
        if (AutoRegisterToModuleManager)
        {
            ModuleManager.Instance.RegisterModule(this);
        }
    }

    /// <summary>
    /// Closing while OnRelease runs, then Disabled, so a released scene skips its updates. Releasing
    /// again does nothing (Game.Logout releases the scene, then ChangeSceneDirect releases it again).
    /// </summary>
    public void Release()
    {
        if (state == EnumObjectState.Closing || state == EnumObjectState.Disabled)
        {
            return;
        }
        State = EnumObjectState.Closing;
        OnRelease();
        State = EnumObjectState.Disabled;
    }

    protected virtual void OnLoad()
    {
    }

    protected virtual void OnRelease()
    {
    }

    protected virtual void OnStateChange(EnumObjectState newState, EnumObjectState oldState)
    {
    }
}
