/*
 * Ends the battle when executed, taking the result either from the XML config or from the scene.
 * Init reads isSuccess and isForce as integers before calling base.Init. Any nonzero value means
 * true, and a missing attribute leaves the flag false.
 */
using UnityEngine;
using System.Xml;


public class BattleEndEffectUnit : EffectUnit
{
    private bool isSuccess;
    private bool isForce;

    public BattleEndEffectUnit()
    {

    }

    public override void Init(XmlNode data)
    {
        if (data.Attributes["isSuccess"] != null)
        {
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
        // The scene comes from Game.Instance.CurrentScene here, not from the unit's own scene
        // field.
        BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;
        // For example, isForce="1" with isSuccess="0" forces a defeat. With isForce absent or "0",
        // the scene's own IsVictory decides the result.
        if (isForce)
        {
            battleScene.battleEnd(isSuccess);
        }
        else
        {
            battleScene.battleEnd(battleScene.IsVictory);
        }
        base.OnExecute();
    }
}
