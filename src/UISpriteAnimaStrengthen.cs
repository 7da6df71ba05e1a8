/*
 * Sequences the strengthen animation. PlayeEffect clears the previous effects, copies the
 * parameters and stores the final callback. For LevelUp, each entry in paramList runs a shock
 * effect, then a success particle or a critical text effect, and the value is sent to the
 * EquipUpUI. The completion callbacks chain back into PlayMultiEffect until the list is used up.
 * Other types play a shock effect, then the success particle, then the final callback. Release
 * stops the LevelUp chain at its next step without calling the final callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISpriteAnimaStrengthen : MonoBehaviour
{
    private AnimaStrengthenType curStrengThenType = AnimaStrengthenType.StrengthenType_LevelUp;
    private List<int> paramList;
    private GameObject effectParent;

    private int index = 0;

    private bool isRelease;

    private List<int> effectList;
    
    private EffectSelfData.CompleteMethod ComplateFuction;
    void Awake()
    {
        // The lists exist only after Awake, so PlayeEffect must not be called before then.
        this.paramList = new List<int>();
        this.effectList = new List<int>();
    }

    private EquipUpUI equipUpUI;

    public void Release()
    {
        this.isRelease = true;
        this.ClearUIEffect();
        UIFontSpriteEffectManager.Instance.DelectEffect(FontSpriteEffectEnum.FontSprite_StrengThenCritical);
    }

    public void PlayeEffect(GameObject parent, AnimaStrengthenType strengThenType, List<int> param, EffectSelfData.CompleteMethod complateFuction)
    {
        this.ClearUIEffect();
        this.isRelease = false;
        this.effectParent = parent;

        // A null param keeps the previous parameter list.
        if (param != null)
        {
            paramList.Clear();
            this.paramList.AddRange(param);
        }

        curStrengThenType = strengThenType;
        ComplateFuction = complateFuction;
        PlayEffect();
    }

    private void PlayEffect()
    {
        if (curStrengThenType == AnimaStrengthenType.StrengthenType_LevelUp)
        {
            index = 0;
            // With an empty list, no effect plays and the final callback is never called.
            if (paramList.Count > 0)
            {
                PlayMultiEffect();
            }
        }
        else
        {
            //播放强化成功的特效
            AudioManager.Instance.PlayGameAudio(1031371);
            effectList.Add(UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_ShockEffect, PlayStrengThenSuccedEffect));
        }
    }

    //播放暴击特效
    private void PlayMultiEffect()
    {
        // Trace for the list [1, 3]. Shock, then value 1 plays the success particle, shows 1 and
        // sets index to 1. Shock again, then a critical text showing "3" sets index to 2. The
        // text's completion returns here, where 2 ≥ 2 removes the text and calls the final
        // callback.
        if (index >= paramList.Count || this.isRelease)
        {
            UIFontSpriteEffectManager.Instance.DelectEffect(FontSpriteEffectEnum.FontSprite_StrengThenCritical);

            if (ComplateFuction != null && !this.isRelease)
            {
                ComplateFuction();
            }
        }
        else
        {
            AudioManager.Instance.PlayGameAudio(1031371);
            effectList.Add(UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_ShockEffect,PlayCriticalEffect));
        }
    }

    //该方法为颤动特效的回调方法
    //播放暴击的特效
    private void PlayCriticalEffect()
    {
        // Any critical text left from the previous round is removed before the next one may be
        // shown.
        UIFontSpriteEffectManager.Instance.DelectEffect(FontSpriteEffectEnum.FontSprite_StrengThenCritical);
        AudioManager.Instance.PlayGameAudio(1031391);
        if (index < paramList.Count)
        {
            if (paramList[index] == 1)//没有暴击效果，直接播放属性加成效果走对应的回调方法
            {
                effectList.Add(UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_StrengThenSucced, PlayMultiEffect));
            }
            else
            {
                // The text's shrink tween calls PlayMultiEffect when it finishes, which continues
                // the chain.
                UIFontSpriteEffectManager.Instance.PlayEffect(FontSpriteEffectEnum.FontSprite_StrengThenCritical, effectParent, PlayMultiEffect, Vector3.zero, paramList[index].ToString());
            }

            // The UI is looked up once and cached. If it is missing, the value is not shown, but
            // index still advances because the next step has already been queued above.
            if (this.equipUpUI == null)
            {
                this.equipUpUI = UIManager.Instance.GetUI<EquipUpUI>(EnumUIType.theEquipUpUI);
            }
            if (this.equipUpUI == null)
            {
                index++;
                return;
            }

            this.equipUpUI.SetStrengPropValue(paramList[index]);
            index++;
        }
    }

    //播放棒子转一圈的特效
    private void PlayStrengThenSuccedEffect()
    {
        AudioManager.Instance.PlayGameAudio(1031391);
        // The final callback is attached to this particle, so it runs when the particle completes.
        effectList.Add(UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_StrengThenSucced, ComplateFuction));
    }

    /// <summary>
    /// Deletion goes through the particle manager, which only deletes ids it recorded.
    /// </summary>
    private void ClearUIEffect()
    {
        for (int i = 0; i < effectList.Count; i++)
        {
            UIParticleEffectManager.Instance.DelectEffect(effectList[i]);
        }

        effectList.Clear();
    }
}
