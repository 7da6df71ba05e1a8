/*
 * Casts the scene to BattleScene on execute and calls its MoveScene before the base execute. The
 * other members forward to EffectUnit, and Order reports First.
 */
using UnityEngine;
using System.Xml;

public class MoveSceneEffectUnit : EffectUnit
{
    public MoveSceneEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        base.Init(data);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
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
        // A scene that is not a BattleScene makes this cast null, and the call then throws.
        BattleScene bts = scene as BattleScene;
        bts.MoveScene();
        base.OnExecute();
    }
}
