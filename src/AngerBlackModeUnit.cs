/*
 * Runs a short focused presentation for a skill. It fades the screen, shows the battle effect UI
 * with the attacker's prototype ID and the skill's picture word, and sets up a QTE camera that
 * copies the main camera but draws only the "QTESprite" layer. The attacker and every target are
 * moved onto that layer. OnUpdate counts down the time field; when it runs out, it shows HP bars
 * again, hides and closes the effect UI, unregisters from the game's update objects and calls
 * Finish. OnCancel undoes the fade, camera, layer, HP bar and QTE flag changes. Init must run
 * before OnExecute, because OnExecute reads the skill that Init stores.
 */
using UnityEngine;
using System.Collections.Generic;

public class AngerBlackModeUnit : MethodUnit
{
    /// <summary>
    /// Set only by Init. OnExecute dereferences it for the picture word, so executing before Init
    /// throws a NullReferenceException.
    /// </summary>
    SkillItem skillItem;
    /// <summary>
    /// Countdown in seconds, set only by this initializer. At a steady 0.02 s per update it reaches
    /// zero around the 60th OnUpdate call.
    /// </summary>
    float time = 1.2f;
    public AngerBlackModeUnit()
    {
    }
    protected override void OnExecute()
    {
        BattleScene scene = Game.Instance.CurrentScene as BattleScene;
        iTween.CameraFadeAdd();
        // Fades to an amount of 0.4 over 0.1 s after a 0.5 s delay. OnCancel removes the fade with
        // CameraFadeDestroy.
        iTween.CameraFadeTo(iTween.Hash("amount", 0.4f, "time", 0.1f,"delay", 0.5f));
        scene.battleEffectUI.gameObject.SetActive(true);
        scene.battleEffectUI.Init(AttackSprite.PrototypeID,skillItem.SKillPrototype.PictureWord);
        CameraManager.Instance.InitQTECamera();
        // The QTE camera takes the main camera's position, rotation and field of view and sits one
        // depth above it. It clears only depth, so what it draws lands on top of the main camera's
        // picture.
        CameraManager.Instance.SetToPosition(CameraType.QTECamera, CameraManager.Instance.mainCamera.gameObject.transform.position);
        CameraManager.Instance.RotateTo(CameraType.QTECamera, CameraManager.Instance.mainCamera.gameObject.transform.rotation.eulerAngles);
        CameraManager.Instance.SetCameraDepth(CameraType.QTECamera, CameraManager.Instance.mainCamera.depth + 1);
        CameraManager.Instance.SetCameraFieldOfView(CameraType.QTECamera, CameraManager.Instance.mainCamera.fieldOfView);
        CameraManager.Instance.SetCameraClearFlags(CameraType.QTECamera, CameraClearFlags.Depth);
        CameraManager.Instance.SetCameraCullingMask(CameraType.QTECamera, new string[] { "QTESprite" });
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        // Method editor battles change this setup: the QTE camera gets depth 0 and a viewport 0.37
        // wide. A second camera is loaded from a prefab at a fixed pose and placed at x 0.375 with
        // the same width.
        if (heroModule.currentBattleType == EnumBattleType.MethodEditor)
        {
            CameraManager.Instance.SetCameraDepth(CameraType.QTECamera, 0);

            Rect cameraRect = CameraManager.Instance.cameraList[CameraType.QTECamera].rect;
            cameraRect.width = 0.37f;
            CameraManager.Instance.cameraList[CameraType.QTECamera].rect = cameraRect;

            GameObject methodEditorQTEObject = ResourcesManager.Instance.ResourcesLoadInstance("Prefabs/Scene/QTECamera");
            Camera mainCamera = methodEditorQTEObject.camera;
            mainCamera.transform.position = new Vector3(0, 4.132456f, -4.063385f);
            mainCamera.transform.rotation = Quaternion.Euler(new Vector3(30, 180, 0));
            mainCamera.depth = CameraManager.Instance.mainCamera.depth + 1;
            mainCamera.fieldOfView = CameraManager.Instance.mainCamera.fieldOfView;
            mainCamera.clearFlags = CameraClearFlags.Depth;
            int mask = 0;
            // Builds the mask bit from the layer index, e.g. layer 8 gives 1 << 8 = 256. Only that
            // one layer is drawn by this camera.
            mask |= 1 << LayerMask.NameToLayer("QTESprite");
            mainCamera.cullingMask = mask;
            methodEditorQTEObject.name = "methodEditorCamera";

            cameraRect = mainCamera.rect;
            cameraRect.width = 0.37f;
            cameraRect.x = 0.375f;
            mainCamera.rect = cameraRect;
        }

        scene.HideSpriteHpBar(true, true);
        // Only objects on "QTESprite" pass the culling masks set above. OnCancel moves the
        // attacker and targets back to "Sprite".
        Utilities.SetModelsInLayer(this.AttackSprite.gameObject, LayerMask.NameToLayer("QTESprite"));
        for (int i = 0; i < UnderAttackSprites.Count;i++ )
        {
            Utilities.SetModelsInLayer(this.UnderAttackSprites[i].gameObject, LayerMask.NameToLayer("QTESprite"));
        }
        // Set here and cleared only by OnCancel.
        EffectManager.Instance.isQTEMode = true;
        base.OnExecute();
    }
    protected override void OnCancel()
    {
        iTween.CameraFadeDestroy();
        CameraManager.Instance.RemoveCamera(CameraType.QTECamera);
        Utilities.SetModelsInLayer(this.AttackSprite.gameObject, LayerMask.NameToLayer("Sprite"));
        for (int i = 0; i < UnderAttackSprites.Count; i++)
        {
            Utilities.SetModelsInLayer(this.UnderAttackSprites[i].gameObject, LayerMask.NameToLayer("Sprite"));
        }
        BattleScene scene = Game.Instance.CurrentScene as BattleScene;
        scene.ShowSpriteHpBar(true, true);
        EffectManager.Instance.isQTEMode = false;

        scene.battleEffectUI.gameObject.SetActive(false);
        base.OnCancel();
    }
    public override void OnUpdate(float ElapsedSeconds)
    {
        time -= ElapsedSeconds;
        if (time <= 0)
        {
            // When the countdown expires, HP bars come back sprite by sprite. OnCancel instead
            // restores them through the scene.
            AttackSprite.ShowHpBar();
            for (int i = 0; i < UnderAttackSprites.Count; i++)
            {
                UnderAttackSprites[i].ShowHpBar();
            }
            BattleScene scene = Game.Instance.CurrentScene as BattleScene;
            scene.battleEffectUI.gameObject.SetActive(false);
            scene.battleEffectUI.Close();
            Game.Instance.UnRegisterUpdateObject(this);
            Finish();
        }
    }
    public override EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }
    public override void Init(FightSprite attackSprite, List<FightSprite> underAttackSprites, SkillItem item)
    {
        skillItem = item;
        base.Init(attackSprite, underAttackSprites,item);
    }
    public override void Load(MethodUnitPrototype prototype)
    {
        // Set before base.Load, so the flag already holds while the prototype is loaded.
        WaitingToCompleted = true;
        base.Load(prototype);
    }
}
