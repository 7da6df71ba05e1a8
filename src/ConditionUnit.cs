/*
 * Base class for trigger conditions. Each instance registers itself with the game's update loop on
 * construction and unregisters in Destroy. Subclasses set the protected completion flag from
 * VerifyEvent, from update callbacks or from messages, and callers read it through IsComplete.
 */
using UnityEngine;
using System.Xml;

/// 条件元
public class ConditionUnit : IUpdate
{
    public ConditionUnit()
    {
        // Because registration happens in the constructor, every created unit is updated until
        // Destroy runs, even before Init.
        Game.Instance.RegisterUpdateObject(this);
    }

    /// 完成条件
    public bool IsComplete
    {
        get
        {
            return m_bIsComplete;
        }
    }

    public ITrigger fatherTrigger;

    public virtual void Init(XmlNode data)
    {
        m_bIsComplete = false;
    }

    public virtual void Init()
    {
        m_bIsComplete = false;
    }

    public virtual void OnUpdate(float ElapsedSeconds)
    {
    }

    public virtual void OnFixedUpdate(float ElapsedSeconds)
    {
    }

    public virtual void OnLateUpdate(float ElapsedSeconds)
    {
    }

    public EnumUpdateOrder Order
    {
        get
        {
            return EnumUpdateOrder.First;
        }
    }

    /// <summary>
    /// / 销毁
	/// / 移除Update
    /// </summary>
    public virtual void Destroy()
    {
        Game.Instance.UnRegisterUpdateObject(this);
    }

    /// <summary>
    /// / 校验是否达成条件，易被重写
	/// / 重写一般以这种结果存在，有一个重写方法监听，调用基类的对比
    /// </summary>
    /// <param name="scene"></param>
    /// <param name="type"></param>
    /// <param name="content"></param>
    public virtual void VerifyEvent(BaseScene scene, EnumSceneNotifyType type, System.Object content)
    {
    }

    public virtual void ChangeScene(BaseScene scene)
    {
        this.scene = scene;
    }

	/// <summary>
	/// Clears the flag like both Init overloads, but without rereading XML data.
	/// </summary>
	public void Reset()
	{
		m_bIsComplete = false;
	}

    protected BaseSprite m_TriggerSprite;
    /// 目前场景
    protected BaseScene scene;
    /// 是否已经完成
    protected bool m_bIsComplete;
}
