using UnityEngine;

/// <summary>
/// 界面基类。UIManager 实例化界面预设后调用 SetUIWhenOpening：OnLoad（取模块、绑按钮、加监听），
/// SetUI（打开参数）；第一帧 Start 里 OnLoadData（按参数显示数据），再播放打开音效，然后 OnStart，之后每帧 OnUpdate。
/// 关闭时 UIManager 调 Release：状态变为 Closing（UIManager 收到后把界面移出已打开列表），
/// OnRelease（去掉监听），播放关闭音效，销毁界面对象，销毁时 OnDoDestroy。
/// </summary>
public abstract class BaseUI : MonoBehaviour
{
    /// <summary>
    /// 界面的主面板（界面内容的父节点）
    /// </summary>
    public GameObject MainPanel;

    /// <summary>
    /// 打开时主面板是否从小放大
    /// </summary>
    public bool isTweenScal = false;

    private EnumObjectState state = EnumObjectState.Initial;

    /// <summary>
    /// 状态改变时触发
    /// </summary>
    public event StateChangedHandler StateChanged;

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
            if (StateChanged != null)
            {
                StateChanged(this, value, oldState);
            }
        }
    }

    /// <summary>
    /// 界面类型
    /// </summary>
    public abstract EnumUIType GetUIType();

    /// <summary>
    /// 打开界面：UIManager 实例化后立刻调用（OnLoad、SetUI）；OnLoadData 在第一帧的 Start 里，那时界面已登记在
    /// UIManager 里，所以数据加载时建出的格子（在 Awake 里 GetUI 取界面）能取到界面。
    /// </summary>
    public void SetUIWhenOpening(params object[] uiParams)
    {
        State = EnumObjectState.Loading;
        OnLoad();
        SetUI(uiParams);
    }

    /// <summary>
    /// 给已打开的界面新的参数并按参数重新显示
    /// </summary>
    public void SetUIparam(params object[] uiParams)
    {
        SetUI(uiParams);
        OnLoadData();
    }

    /// <summary>
    /// 关闭界面（由 UIManager 调用）
    /// </summary>
    public void Release()
    {
        State = EnumObjectState.Closing;
        OnRelease();
        OnPlayCloseUIAudio();
        OnPlayCloseUIEffectAudio();
        GameObject.Destroy(gameObject);
    }

    private void Start()
    {
        // 场景里摆放的界面（不经 UIManager 打开）在这里自己打开
        if (state == EnumObjectState.Initial)
        {
            SetUIWhenOpening();
        }
        if (state == EnumObjectState.Loading)
        {
            OnLoadData();
            OnPlayOpenUIAudio();
            OnPlayOpenUIEffectAudio();
            State = EnumObjectState.Ready;
        }
        OnStart();
        if (isTweenScal && MainPanel != null)
        {
            MainPanel.transform.localScale = UIEffectGlobal.StartScal;
            iTween.ScaleTo(MainPanel, iTween.Hash("scale", UIEffectGlobal.EndScal, "islocal", true, "delay", UIEffectGlobal.ScalDelTime, "time", UIEffectGlobal.ScalTime));
        }
    }

    /// <summary>
    /// Only an opened screen is updated, and not after Release while it waits to be destroyed at
    /// the frame's end.
    /// </summary>
    private void Update()
    {
        if (state == EnumObjectState.Ready)
        {
            OnUpdate(Time.deltaTime);
        }
    }

    private void OnDestroy()
    {
        OnDoDestroy();
    }

    protected virtual void OnLoad()
    {
    }

    protected virtual void SetUI(params object[] uiParams)
    {
    }

    protected virtual void OnLoadData()
    {
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnUpdate(float deltaTime)
    {
    }

    protected virtual void OnRelease()
    {
    }

    protected virtual void OnDoDestroy()
    {
    }

    /// <summary>
    /// 播放打开界面的背景音乐（默认不换）
    /// </summary>
    protected virtual void OnPlayOpenUIAudio()
    {
    }

    /// <summary>
    /// 播放关闭界面的背景音乐（默认不换）
    /// </summary>
    protected virtual void OnPlayCloseUIAudio()
    {
    }

    /// <summary>
    /// 播放打开界面的音效
    /// </summary>
    protected virtual void OnPlayOpenUIEffectAudio()
    {
    }

    /// <summary>
    /// 播放关闭界面的音效
    /// </summary>
    protected virtual void OnPlayCloseUIEffectAudio()
    {
    }
}
