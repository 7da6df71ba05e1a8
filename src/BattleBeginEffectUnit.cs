/*
 * When executed, this effect unit asks the current battle scene to move the scene and then runs
 * the base execution. Its other overrides only pass through to EffectUnit.
 */
using UnityEngine;
using System.Xml;


/// <summary>
/// 战斗开始特效
/// </summary>
public class BattleBeginEffectUnit : EffectUnit
{
    public BattleBeginEffectUnit()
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
        get { return EnumUpdateOrder.First; }
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        BattleScene battleScene = scene as BattleScene;
        battleScene.MoveScene();
        base.OnExecute();
    }
}
