/*
 * A lazily created singleton that looks up a UIEffectPrototype by casting the effect enum to an
 * id. It fills an EffectSelfData from that prototype and the caller's arguments, and asks
 * EffectManager to play the effect. Ids returned by the normal play overloads are recorded in
 * effectIdList, so ClearUIEffect and DelectEffect can delete them later. Move effects and the
 * mouse-click effect are not recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIParticleEffectManager
{
    private List<int> effectIdList;

    public UIParticleEffectManager()
	{
        effectIdList = new List<int>();
	}

    private static UIParticleEffectManager uiParticleEffectManager = null;

    public static UIParticleEffectManager Instance
	{
		get
		{
            if (uiParticleEffectManager == null)
            {
                uiParticleEffectManager = new UIParticleEffectManager();
			}
            return uiParticleEffectManager;
		}
	}

    public void PreloadMouseClickEffect()
    {
        // If the prototype exists, its effect plays once for 0.1 with default effect data.
        UIEffectPrototype uiPrototype = PrototypeManager.Instance.GetPrototype<UIEffectPrototype>(10949);

        if (uiPrototype != null)
        {
            EffectSelfData effectSelfData = new EffectSelfData();
            EffectManager.Instance.PlaySingleEffect(uiPrototype.EffectPath, effectSelfData, 0.1f);
        }
    }

    /// <summary>
    /// 默认播放完销毁
    /// </summary>
    /// <param name="effectEnum"></param>
    public int PlayUINormalParticleEffect(UIParticleEnum effectEnum, EffectSelfData.CompleteMethod complateFuction = null)
    {
        // For the mouse-click effect, result stays 0, because that call returns no id and nothing
        // is recorded.
        int result = 0;

        UIEffectPrototype uiPrototype = PrototypeManager.Instance.GetPrototype<UIEffectPrototype>((int)effectEnum);
        EffectSelfData effectSelfData = new EffectSelfData();
        effectSelfData.isEndPause = uiPrototype.EndPause;
        effectSelfData.offsetPosition = uiPrototype.LocalPos;
        effectSelfData.offsetRotation = uiPrototype.LocalRotation;
        effectSelfData.CompleteFuction = complateFuction;

        //鼠标点击特效特殊处理
        if (effectEnum == UIParticleEnum.UIParticleEnum_MouseKlick)
        {
            // The mouse-click effect goes through a separate EffectManager entry point.
            EffectManager.Instance.PlayUIMouseKlickEffect(uiPrototype.EffectPath, effectSelfData, uiPrototype.ShowTime, uiPrototype.EffectDepth);
        }
        else
        {
            result = EffectManager.Instance.PlaySingleUIEffect(uiPrototype.EffectPath, effectSelfData, uiPrototype.ShowTime, uiPrototype.EffectDepth);
            effectIdList.Add(result);
        }
        return result;
    }

    // Called with a parent only, no completion callback. A (effect, null) call still picks the
    // overload above, which needs no default filled in.
    public int PlayUINormalParticleEffect(UIParticleEnum effectEnum, Transform parent, EffectSelfData.CompleteMethod complateFuction = null)
    {
        UIEffectPrototype uiPrototype = PrototypeManager.Instance.GetPrototype<UIEffectPrototype>((int)effectEnum);
        EffectSelfData effectSelfData = new EffectSelfData();
        effectSelfData.isEndPause = uiPrototype.EndPause;
        effectSelfData.offsetPosition = uiPrototype.LocalPos;
        effectSelfData.offsetRotation = uiPrototype.LocalRotation;
        effectSelfData.CompleteFuction = complateFuction;
        // This call also hands the parent transform to EffectManager, unlike the other overloads.
        int result = EffectManager.Instance.PlaySingleUIEffect(parent, uiPrototype.EffectPath, effectSelfData, uiPrototype.ShowTime, uiPrototype.EffectDepth);
        effectIdList.Add(result);
        return result;
    }

    public int PlayUINormalParticleEffect(UIParticleEnum effectEnum, EffectSelfData.CompleteMethod complateFuction, Vector3 localPos)
    {
        UIEffectPrototype uiPrototype = PrototypeManager.Instance.GetPrototype<UIEffectPrototype>((int)effectEnum);
        EffectSelfData effectSelfData = new EffectSelfData();
        effectSelfData.isEndPause = uiPrototype.EndPause;
        // The caller's localPos replaces the prototype's LocalPos as the offset.
        effectSelfData.offsetPosition = localPos;
        effectSelfData.offsetRotation = uiPrototype.LocalRotation;
        effectSelfData.CompleteFuction = complateFuction;
        int result = EffectManager.Instance.PlaySingleUIEffect(uiPrototype.EffectPath, effectSelfData, uiPrototype.ShowTime, uiPrototype.EffectDepth);
        effectIdList.Add(result);
        return result;
    }

    /// <summary>
    /// 默认移动到指定位置之后再销毁
    /// </summary>
    public int PlayUIMoveParticleEffect(UIParticleEnum effectEnum, EffectSelfData.CompleteMethod complateFuction, Vector3 pos, Vector3 targetPos)
    {
        UIEffectPrototype uiPrototype = PrototypeManager.Instance.GetPrototype<UIEffectPrototype>((int)effectEnum);
        EffectSelfData effectSelfData = new EffectSelfData();
        effectSelfData.offsetPosition = pos;
        effectSelfData.isEndPause = uiPrototype.EndPause;
        effectSelfData.offsetRotation = uiPrototype.LocalRotation;
        effectSelfData.CompleteFuction = complateFuction;
        // This id is returned but not recorded, so ClearUIEffect does not delete move effects.
        return EffectManager.Instance.PlaySingleUIMoveEffect(uiPrototype.EffectPath, effectSelfData, uiPrototype.ShowTime, uiPrototype.EffectDepth, targetPos);
    }
    
    public void ClearUIEffect()
    {
        // This deletes every recorded id, then empties the list.
        for(int i = 0; i < effectIdList.Count; i ++)
        {
            EffectManager.Instance.DeleteEffect(effectIdList[i]);
        }
        effectIdList.Clear();
    }

    public void DelectEffect(int effectId)
    {
        // Only ids recorded by this manager are deleted. Removing an id that is not in the list
        // changes nothing.
        if (this.effectIdList.Contains(effectId))
        {
            EffectManager.Instance.DeleteEffect(effectId);
        }
        effectIdList.Remove(effectId);
    }
}
