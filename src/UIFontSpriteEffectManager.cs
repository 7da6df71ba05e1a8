/*
 * A lazily created singleton that keeps at most one live text effect per enum value. PlayEffect
 * first removes any existing effect for that value. It then loads the "WenZiTeXiaoCell" prefab,
 * clones it under the parent at localPos, records it, and starts the shrink animation with the
 * matching sprite name. DelectEffect destroys a recorded effect at once and forgets it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
//文字特效
/// </summary>

public class UIFontSpriteEffectManager 
{
    private Dictionary<FontSpriteEffectEnum, UIFontSpriteEffect> fontSpriteManager;

    public UIFontSpriteEffectManager()
    {
        fontSpriteManager = new Dictionary<FontSpriteEffectEnum, UIFontSpriteEffect>();
    }

    private static UIFontSpriteEffectManager sFontSpriteEffectManager = null;
    public static UIFontSpriteEffectManager Instance
    {
        get
        {
            if (sFontSpriteEffectManager == null)
            {
                sFontSpriteEffectManager = new UIFontSpriteEffectManager();
            }
            return sFontSpriteEffectManager;
        }
    }

    public void PlayEffect(FontSpriteEffectEnum effectEnum, GameObject parentObj, iTween.CompleteMethod complateFuction, Vector3 localPos, string strparam = "")
    {
        // Removing the old entry first lets the Add below succeed when the same effect is played
        // again.
        DelectEffect(effectEnum);
        GameObject cloneObj = null;
        UIFontSpriteEffect effect = null;
        string spriteName = GetFontSpriteName(effectEnum);
        GameObject uiFontEffectObj = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/WenZiTeXiaoCell") as GameObject;
        cloneObj = NGUITools.AddChild(parentObj, uiFontEffectObj);
        cloneObj.transform.localPosition = localPos;
        effect = cloneObj.GetComponent<UIFontSpriteEffect>();

        // The effect is recorded before it plays, so DelectEffect can remove it while it is still
        // animating.
        fontSpriteManager.Add(effectEnum, effect);
        switch (effectEnum)
        {
            case FontSpriteEffectEnum.FontSprite_StrengThenSucced:
                // For this value the clone is created and recorded, but no tween runs, so
                // complateFuction is not called.
                break;
            case FontSpriteEffectEnum.FontSprite_StrengThenCritical:
                effect.PlayShrinkEffect(effectEnum, spriteName, complateFuction,strparam);
                break;
            case FontSpriteEffectEnum.FontSprite_AdvancedSucced:
                effect.PlayShrinkEffect(effectEnum,spriteName,complateFuction, strparam);
                break;
            case FontSpriteEffectEnum.FontSprite_RefineSucced:
                effect.PlayShrinkEffect(effectEnum, spriteName, complateFuction, strparam);
                break;
        }
    }

    public void DelectEffect(FontSpriteEffectEnum effectEnum)
    {
        if (fontSpriteManager.ContainsKey(effectEnum))
        {
            // The recorded object may already be destroyed elsewhere; the entry is removed either
            // way.
            if (fontSpriteManager[effectEnum] != null)
            {
                GameObject.DestroyImmediate(fontSpriteManager[effectEnum].gameObject);
            }
            fontSpriteManager.Remove(effectEnum);
        }
    }

    /// <summary>
    /// Maps each effect value to its sprite name. Values not listed get an empty string.
    /// </summary>
    private static string GetFontSpriteName(FontSpriteEffectEnum effectEnum)
    {
        string strName = string.Empty;
        switch (effectEnum)
        {
            case FontSpriteEffectEnum.FontSprite_AdvancedSucced:
                strName = "lebel_178";
                break;
            case FontSpriteEffectEnum.FontSprite_StrengThenCritical:
                strName = "lebel_182";
                break;
            case FontSpriteEffectEnum.FontSprite_RefineSucced:
                strName = "lebel_180";
                break;
        }
        return strName;
    }
}
