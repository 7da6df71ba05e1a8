/*
 * Hides the scene object named FastEndButton when executed, if GameObject.Find returns it; Find
 * only returns active objects. OnUpdate is empty, so the unit does not end through the showTime
 * countdown.
 */
using System.Xml;
using UnityEngine;

public class DisableLoginFastEndEffectUnit : EffectUnit
{
    public DisableLoginFastEndEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        base.Init(data);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
    }

    public EnumUpdateOrder Order
    {
        get
        {
            return EnumUpdateOrder.First;
        }
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        GameObject fastendButton = GameObject.Find("FastEndButton");
        if (fastendButton != null)
        {
            fastendButton.SetActive(false);
        }
        base.OnExecute();
    }
}
