/*
 * Leaves body skill mode. It fades the camera fade overlay to 0 over 0.1 s and removes the QTE
 * camera. It moves the attacker and every target back to the Sprite layer, makes the battle scene
 * show its sprites again, clears the QTE flag on EffectManager and shows HP bars. All of this runs
 * in OnExecute before the base execute.
 */
using UnityEngine;
using System.Collections.Generic;
///退出触发怒气技能模式
public class EndBodySkillModeUnit : MethodUnit
{
    public EndBodySkillModeUnit() { }

    #region MethodUnit

    protected override void OnExecute()
    {

        // CameraFadeAdd makes sure iTween's fade overlay exists before CameraFadeTo takes its
        // alpha to 0 in 0.1 s.
        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(0, 0.1f);
        CameraManager.Instance.RemoveCamera(CameraType.QTECamera);

        Utilities.SetModelsInLayer(AttackSprite.gameObject, LayerMask.NameToLayer("Sprite"));

        for (int i = 0; i < UnderAttackSprites.Count; i++)
        {
            Utilities.SetModelsInLayer(UnderAttackSprites[i].gameObject, LayerMask.NameToLayer("Sprite"));
        }
        BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;
        // ShowSprite runs before the HP bars are turned on.
        battleScene.ShowSprite();
        EffectManager.Instance.isQTEMode = false;

        battleScene.ShowSpriteHpBar(true, true);

        base.OnExecute();


 
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }

    public override EnumUpdateOrder Order
    {
        get
        {
            return EnumUpdateOrder.First;
        }
    }

    public override void Init(FightSprite attackSprite, System.Collections.Generic.List<FightSprite> underAttackSprites, SkillItem item)
    {

        base.Init(attackSprite, underAttackSprites, item);

    }

    public override void Load(MethodUnitPrototype prototype)
    {
        base.Load(prototype);
        
    }
    #endregion
}
