/*
 * Shows a chapter name sprite that pops up and then fades while a particle effect plays, then
 * closes itself. OnLoad shrinks the sprite to a tenth of its scale. OnLoadData sets its image from
 * the DungeonActPrototype for bigLevel, starts the effect with EffectComplete as callback and
 * tweens the scale back. When the tween ends, OnUpdate fades the sprite, and effect completion
 * hides it and closes the UI at whatever point the fade has reached.
 */
using UnityEngine;

public class PveNewLevelOpenUI : BaseUI
{
    public UISprite sprite_CheckPoint;

    private int bigLevel;

    /// <summary>
    /// Holds the original local scale, which is the tween's destination.
    /// </summary>
    private Vector3 targetScalPos = Vector3.one;

    /// <summary>
    /// Stays -1 until the effect starts, and only positive ids are deleted.
    /// </summary>
    private int effectId = -1;

    private FadeEnum fade_State = FadeEnum.Fade_None;

    private float spriteAlpha = 1.0f;

    private enum FadeEnum
    {
        Fade_None,
        Fade_Start,
        Fade_End,
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePveNewLevelOpenUI;
    }

    protected override void OnLoad()
    {
        Vector3 o = sprite_CheckPoint.transform.localScale;
        sprite_CheckPoint.transform.localScale = o * 0.1f;
        targetScalPos = o * 1f;
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    protected override void OnLoadData()
    {
        DungeonActPrototype dungeonProto = PrototypeManager.Instance.GetPrototype<DungeonActPrototype>(bigLevel);
        if (dungeonProto != null)
        {
            AtlasManager.SetSpriteName(sprite_CheckPoint, dungeonProto.NameIcon);
        }
        EffectSelfData.CompleteMethod completeHandler = new EffectSelfData.CompleteMethod(EffectComplete);
        effectId = UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_NewPassOpen, MainPanel.transform, completeHandler);//播放特效

        iTween.CompleteMethod comHandler = new iTween.CompleteMethod(ScalComplete);
        // Waits 0.1 seconds, scales up over 0.32 seconds, then calls ScalComplete.
        iTween.ScaleTo(sprite_CheckPoint.gameObject, iTween.Hash("scale", this.targetScalPos, "islocal", true, "delay", 0.1f, "time", 0.32f, "oncomplete", comHandler)); 
        base.OnLoadData();
    }

    protected override void OnUpdate(float deltaTime)
    {
        if (fade_State == FadeEnum.Fade_Start)
        {
            // Uses Time.deltaTime rather than the parameter. At 0.3 per second, a full fade from 1
            // takes about 3.3 seconds.
            spriteAlpha -= 0.3f * Time.deltaTime;
            if (spriteAlpha < 0.0f)
            {
                spriteAlpha = 0.0f;
                fade_State = FadeEnum.Fade_End;
            }
            sprite_CheckPoint.alpha = spriteAlpha;
        }
        base.OnUpdate(deltaTime);
    }

    protected override void SetUI(params object[] uiParams)
    {
        if(uiParams.Length > 0)
        {
            // The first parameter must be a boxed int; it is the chapter id looked up in
            // OnLoadData.
            bigLevel = (int)uiParams[0];
        }
        base.SetUI(uiParams);
    }
    //唯一特效播放完成
    private void EffectComplete()
    {
        // Forcing the fade into its end state stops OnUpdate from changing alpha while the UI
        // closes.
        spriteAlpha = 0.0f;
        fade_State = FadeEnum.Fade_End;
        sprite_CheckPoint.alpha = spriteAlpha;
        Utilities.SetObjIsActive(sprite_CheckPoint.gameObject, false);
        if (effectId > 0)
        {
            UIParticleEffectManager.Instance.DelectEffect(effectId);
        }
        UIManager.Instance.CloseMutexUI(GetUIType());
    }
     
    private void ScalComplete()
    {
        fade_State = FadeEnum.Fade_Start;
    }
}
