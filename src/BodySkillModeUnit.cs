/*
 * Plays a skill as a staged camera sequence. OnExecute starts a screen fade, opens the battle
 * effect UI and copies the main camera's position, rotation and field of view into a QTE camera
 * drawn above it. That camera renders only the "QTESprite" layer, and the attacker's models are
 * moved onto that layer. When the first fade completes, BackEffectFinish swaps the battle scenery
 * for a loaded sky prefab and starts a second fade, whose callback EffectFinish closes the UI and
 * finishes the unit. OnCancel undoes the camera, layer, visibility, fog and scenery changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class BodySkillModeUnit : MethodUnit
{
    /// <summary>
    /// Set in Init; OnExecute reads its prototype's PictureWord, so Init must run before execution.
    /// </summary>
    private SkillItem skillItem;
    /// <summary>
    /// Cached by OnExecute so the fade callback BackEffectFinish can reach the scene render
    /// objects.
    /// </summary>
    BattleScene battleScene;
    bool isHero;
    float cameraFadeTime = 1;
    public BodySkillModeUnit()
    {
    }

    protected override void OnExecute()
    {
        CameraManager.Instance.FadeTo(0.5f,1f, BackEffectFinish);
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theBattleEffectUI, AttackSprite.PrototypeID, skillItem.SKillPrototype.PictureWord);
        CameraManager.Instance.InitQTECamera();
        CameraManager.Instance.SetToPosition(CameraType.QTECamera, CameraManager.Instance.mainCamera.gameObject.transform.position);
        CameraManager.Instance.RotateTo(CameraType.QTECamera, CameraManager.Instance.mainCamera.gameObject.transform.rotation.eulerAngles);
        CameraManager.Instance.SetCameraDepth(CameraType.QTECamera, CameraManager.Instance.mainCamera.depth + 1);
        CameraManager.Instance.SetCameraFieldOfView(CameraType.QTECamera, CameraManager.Instance.mainCamera.fieldOfView);
        CameraManager.Instance.SetCameraClearFlags(CameraType.QTECamera, CameraClearFlags.Depth);
        CameraManager.Instance.SetCameraCullingMask(CameraType.QTECamera, "QTESprite");
        battleScene = Game.Instance.CurrentScene as BattleScene;


        var property = AttackSprite.GetProperty(EnumSpriteProperties.Camp);
        // isHero is true only when the Camp property holds 1; the next two calls pass it and its
        // negation in swapped positions.
        isHero = (int)property.Content == 1;
        battleScene.SetSpriteToLayer("QTESprite", !isHero, isHero);
        // The attacker joins the layer that the QTE camera's culling mask keeps, so it is drawn by
        // that camera.
        Utilities.SetModelsInLayer(AttackSprite.gameObject, LayerMask.NameToLayer("QTESprite"));
        battleScene.HideSprite(isHero, !isHero);
        battleScene.HideSpriteHpBar(true, true);
        // Runs after the camp-wide hide calls so the attacker stays visible without its HP bar.
        AttackSprite.Show();
        AttackSprite.HideHpBar();
              
        EffectManager.Instance.isQTEMode = true ;

        base.OnExecute();
    }

    protected override void OnCancel()
    {
        iTween.CameraFadeDestroy();
        CameraManager.Instance.RemoveCamera(CameraType.QTECamera);
        Utilities.SetModelsInLayer(AttackSprite.gameObject, LayerMask.NameToLayer("Sprite"));
        for (int i = 0; i < UnderAttackSprites.Count; i++)
        {
            Utilities.SetModelsInLayer(UnderAttackSprites[i].gameObject, LayerMask.NameToLayer("Sprite"));
        }

        // Reads the scene again into a local that shadows the field.
        BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;
        battleScene.ShowSprite();
        EffectManager.Instance.isQTEMode = false;
        battleScene.ShowSpriteHpBar(true, true);
        UIManager.Instance.CloseMutexUI(EnumUIType.theBattleEffectUI);
        RenderSettings.fog = true;
        // The sky object exists only once the first fade has finished, so a cancel before then
        // finds null here.
        if (battleScene.sceneRender.qteSceneObject != null)
        {
            Object.Destroy(battleScene.sceneRender.qteSceneObject);
            battleScene.sceneRender.qteSceneObject = null;
        }

        battleScene.sceneRender.sceneRoot.SetActive(true);
        // Reactivates the objects BackEffectFinish turned off, skipping null entries.
        for (int i = 0; i < battleScene.sceneRender.otherGameObject.Length; ++i)
        {
            if (battleScene.sceneRender.otherGameObject[i] != null)
                battleScene.sceneRender.otherGameObject[i].SetActive(true);
        }
        base.OnCancel();
    }

    void BackEffectFinish()
    {
        // Runs as the first fade's callback, so the scenery swap happens once that fade completes.
        battleScene.sceneRender.qteSceneObject = ResourcesManager.Instance.ResourcesLoadInstance("Prefabs/SceneObj/JiBanSky");
        battleScene.sceneRender.sceneRoot.SetActive(false);
        battleScene.sceneRender.qteSceneObject.transform.position = battleScene.sceneRender.positionGroupObj.transform.position;
        for (int i = 0; i < battleScene.sceneRender.otherGameObject.Length; ++i)
        {
            if (battleScene.sceneRender.otherGameObject[i] != null)
                battleScene.sceneRender.otherGameObject[i].SetActive(false);
        }
        // The second fade's completion calls EffectFinish, which ends the unit.
        CameraManager.Instance.FadeTo(0, 1, EffectFinish);

        RenderSettings.fog = false;
    }
    void EffectFinish()
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theBattleEffectUI);
        // Stops Game updates for this unit before Finish reports completion.
        Game.Instance.UnRegisterUpdateObject(this);
        Finish();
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
        skillItem = item;
        base.Init(attackSprite, underAttackSprites, item);
    }

    public override void Load(MethodUnitPrototype prototype)
    {
        // Set before base.Load so the unit counts as one whose completion must be awaited.
        WaitingToCompleted = true;
        base.Load(prototype);
    }
}
