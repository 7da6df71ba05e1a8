/*
 * Base class for the configured effect steps. Init reads the common settings, OnExecute registers
 * the unit with the game's update loop, and OnUpdate counts showTime down in milliseconds, then
 * finishes and unregisters. Subclasses override these methods and call back into them as needed.
 */
using System;
using System.Xml;
using UnityEngine;

public class EffectUnit : Action, IUpdate
{
    public ITrigger fatherTrigger;
    /// <summary>
    /// Remaining display time in milliseconds, taken from showTime; when it is not set it is 0,
    /// which ends the unit on its first update.
    /// </summary>
    protected float m_nShowTime;
    protected BaseScene scene;
    public EffectUnit()
    {
    }

    public virtual void Init(XmlNode data)
    {
        // scene is captured from the game at Init time; ChangeScene can replace it later.
        scene = Game.Instance.CurrentScene;
        if (data.Attributes["showTime"] != null)
        {
            m_nShowTime = float.Parse(data.Attributes["showTime"].Value);
        }
        if (data.Attributes["waitCompleted"] != null)
        {
            int completed = int.Parse(data.Attributes["waitCompleted"].Value);
            // Any nonzero waitCompleted value sets WaitingToCompleted.
            WaitingToCompleted = completed == 0 ? false : true;
        }
    }

    public float ShowTime
    {
        get { return m_nShowTime; }
        set { m_nShowTime = value; }
    }

    public virtual void OnUpdate(float ElapsedSeconds)
    {
        if (m_nShowTime <= 0)
        {
            Finish();
            Destroy();
            return;
        }
        m_nShowTime -= (ElapsedSeconds * 1000);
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

    public virtual void Destroy()
    {
        Game.Instance.UnRegisterUpdateObject(this);
    }

    protected override void OnCancel()
    {
        Game.Instance.UnRegisterUpdateObject(this);
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        Game.Instance.RegisterUpdateObject(this);
        base.OnExecute();
    }

    public virtual void ChangeScene(BaseScene scene)
    {
        this.scene = scene;
    }
}
