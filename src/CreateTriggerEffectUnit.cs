/*
 * Registers a trigger by its numeric id in the current scene when executed, then at once runs a
 * trigger update with zero elapsed time. The empty OnUpdate replaces EffectUnit's showTime
 * countdown, so this unit does not end itself through updates.
 */
using System.Xml;
using UnityEngine;

public class CreateTriggerEffectUnit : EffectUnit
{
    private int triggerID;
    public CreateTriggerEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        base.Init(data);
        if (data.Attributes["triggerID"] != null)
        {
            triggerID = int.Parse(data.Attributes["triggerID"].Value);
        }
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
        scene.RegisterTrigger(triggerID.ToString());
        TriggerManager.Instance.UpdateTrigger(0, scene);
        base.OnExecute();
    }
}
