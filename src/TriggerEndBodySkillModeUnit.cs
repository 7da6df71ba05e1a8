/*
 * Ends a skill's QTE presentation. OnExecute starts a camera fade and puts the targets on the
 * QTESprite layer; the fade's callback, EffectFinish, destroys the QTE scene object, reactivates
 * the normal scene and finishes the unit. OnUpdate does nothing, so the unit completes only
 * through that callback or through OnCancel. OnCancel undoes the whole mode at once: layers,
 * camera, sprites, HP bars, fog and scene objects.
 */
using System.Collections.Generic;
using DataCenter;
using UnityEngine;
using System.Reflection;

public class TriggerEndBodySkillModeUnit : MethodUnit
{
    BattleScene battleScene;
    protected override void OnExecute()
    {
        CameraManager.Instance.FadeTo(0.5f, 0.5f, EffectFinish);
        PropertyItem campProperty = AttackSprite.GetProperty(EnumSpriteProperties.Camp);
        // Only a Camp value of exactly 1 counts as true; any other value counts as false.
        bool camp = (int)campProperty.Content == 1;
        battleScene = Game.Instance.CurrentScene as BattleScene;
        battleScene.SetSpriteToLayer("Sprite", !camp, camp);

        for (int i = 0; i < UnderAttackSprites.Count; i++)
        {
            // EffectFinish does not move these targets back; only OnCancel resets them to the
            // Sprite layer.
            Utilities.SetModelsInLayer(UnderAttackSprites[i].gameObject, LayerMask.NameToLayer("QTESprite"));
        }

        base.OnExecute();
    }

    /// <summary>
    /// Runs when the first fade completes; it unregisters and finishes the unit, which is the only
    /// completion path outside cancellation.
    /// </summary>
    void EffectFinish()
    {
        GameObject.Destroy(battleScene.sceneRender.qteSceneObject);
        battleScene.sceneRender.qteSceneObject = null;
        battleScene.sceneRender.sceneRoot.SetActive(true);
        for (int i = 0; i < battleScene.sceneRender.otherGameObject.Length; i++)
        {
            if (battleScene.sceneRender.otherGameObject[i] != null)
            {
                battleScene.sceneRender.otherGameObject[i].SetActive(true);
            }
        }

        RenderSettings.fog = true;
        // The second fade has no callback, so finishing does not wait for it.
        CameraManager.Instance.FadeTo(0.3f, 0.5f, null);
        Game.Instance.UnRegisterUpdateObject(this);
        Finish();
    }

    protected override void OnCancel()
    {
        // Cancelling restores everything no matter how far the fade got.
        iTween.CameraFadeDestroy();
        CameraManager.Instance.RemoveCamera(CameraType.QTECamera);
        Utilities.SetModelsInLayer(AttackSprite.gameObject, LayerMask.NameToLayer("Sprite"));
        for (int i = 0; i < UnderAttackSprites.Count; i++)
        {
            Utilities.SetModelsInLayer(UnderAttackSprites[i].gameObject, LayerMask.NameToLayer("Sprite"));
        }

        BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;
        battleScene.ShowSprite();
        EffectManager.Instance.isQTEMode = false;
        battleScene.ShowSpriteHpBar(true, true);
        RenderSettings.fog = true;
        // The null check is needed because EffectFinish may already have destroyed and cleared the
        // object.
        if (battleScene.sceneRender.qteSceneObject != null)
        {
            GameObject.Destroy(battleScene.sceneRender.qteSceneObject);
            battleScene.sceneRender.qteSceneObject = null;
        }

        battleScene.sceneRender.sceneRoot.SetActive(true);
        for (int i = 0; i < battleScene.sceneRender.otherGameObject.Length; i++)
        {
            if (battleScene.sceneRender.otherGameObject[i] != null)
            {
                battleScene.sceneRender.otherGameObject[i].SetActive(true);
            }
        }

        base.OnCancel();
    }

    public override void OnUpdate(float ElapsedSeconds)
    {

    }

    public override EnumUpdateOrder Order
    {
        get
        {
            return EnumUpdateOrder.First;
        }
    }

    public override void Init(FightSprite attackSprite, List<FightSprite> underAttackSprites, SkillItem item)
    {
        base.Init(attackSprite, underAttackSprites, item);
    }

    public override void Load(MethodUnitPrototype prototype)
    {
        base.Load(prototype);
    }
}
