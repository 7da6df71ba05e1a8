/*
 * Leaves the anger skill's dark screen mode. It fades the camera fade overlay to 0 over 0.1 s and
 * removes the QTE camera. It moves the attacker and every target back to the Sprite layer, shows
 * HP bars and clears the QTE flag on EffectManager. In method editor battles it also destroys the
 * object named methodEditorCamera. Unlike EndBodySkillModeUnit, it does not call ShowSprite.
 */
using UnityEngine;

///退出怒气技能黑屏模式

public class EndAngerBlackModeUnit : MethodUnit
{
	public EndAngerBlackModeUnit() { }
	#region MethodUnit

	protected override void OnExecute()
	{
		// CameraFadeAdd makes sure iTween's fade overlay exists before CameraFadeTo animates its
		// alpha to 0.
		iTween.CameraFadeAdd();
		iTween.CameraFadeTo(0, 0.1f);
		CameraManager.Instance.RemoveCamera(CameraType.QTECamera);

        // The attacker and every target are moved to the Sprite layer by name.
        Utilities.SetModelsInLayer(AttackSprite.gameObject, LayerMask.NameToLayer("Sprite"));

        for (int i = 0; i < UnderAttackSprites.Count; i++)
        {
            Utilities.SetModelsInLayer(UnderAttackSprites[i].gameObject, LayerMask.NameToLayer("Sprite"));
        }
        BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;

        battleScene.ShowSpriteHpBar(true, true);
		EffectManager.Instance.isQTEMode = false;


		HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
		// The editor camera is destroyed only when the current battle type is MethodEditor.
		if (heroModule.currentBattleType == EnumBattleType.MethodEditor)
		{
			GameObject go = GameObject.Find("methodEditorCamera");
			GameObject.Destroy(go);
		}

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
