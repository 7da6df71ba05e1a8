/*
 * Init reads the same isSuccess and isForce integer flags as the battle-end unit, storing nonzero
 * as true and leaving a flag false when its attribute is absent. Every other override defers to
 * EffectUnit.
 */
using UnityEngine;
using System.Xml;


public class BattleForceEndEffectUnit : EffectUnit
{
    private bool isSuccess;
    private bool isForce;

    public BattleForceEndEffectUnit()
    {

    }

    public override void Init(XmlNode data)
    {
        if (data.Attributes["isSuccess"] != null)
        {
            // int.Parse throws on text that is not an integer, so a value such as "true" fails
            // here.
            int temIsSuccess = int.Parse(data.Attributes["isSuccess"].Value);
            if (temIsSuccess == 0)
            {
                isSuccess = false;
            }
            else
            {
                isSuccess = true;
            }
        }
        if (data.Attributes["isForce"] != null)
        {
            int temIsForce = int.Parse(data.Attributes["isForce"].Value);
            // Any nonzero value, such as "2" or "-1", counts as true.
            if (temIsForce == 0)
            {
                isForce = false;
            }
            else
            {
                isForce = true;
            }
        }
        base.Init(data);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }

    public EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
       base.OnExecute();
    }
}
