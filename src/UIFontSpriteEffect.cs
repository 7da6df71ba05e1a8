/*
 * Shows a text sprite with an optional label and plays a scale tween on targetObj. In the magnify
 * version, iTween passes the effect enum to its completion callback. The shrink version calls a
 * callback that takes no arguments. Awake blanks the label so no stale text shows before a play
 * call.
 */
using UnityEngine;

public class UIFontSpriteEffect : MonoBehaviour 
{
    public UISprite sprite_Head;
    public UILabel  lable_Param;
    public GameObject targetObj = null;

    private void Awake()
    {
        lable_Param.text = string.Empty;
    }

    public void PlayMagnifyEffect(FontSpriteEffectEnum fontEnum, string spriteName,
                                       iTween.CompleteObjMethod complateFuction, string strParam = "")
    {
        lable_Param.text = strParam;
        AtlasManager.SetSpriteName(sprite_Head, spriteName);

        if (targetObj != null)
        {
            targetObj.transform.localScale = UIEffectGlobal.FontMagnifyStartScal;
            // Scales from the magnify start size to the end size over 0.3 seconds after 0.05
            // seconds, then hands fontEnum to the callback.
            iTween.ScaleTo(targetObj.gameObject, iTween.Hash("scale", UIEffectGlobal.FontMagnifyEndScal, "islocal", true, "delay", 0.05f, "time", 0.3f, "oncomplete", complateFuction,
                                                             "oncompleteparams", fontEnum));
        }
    }

    public void PlayShrinkEffect(FontSpriteEffectEnum fontEnum, string spriteName,
                                 iTween.CompleteMethod complateFuction, string strParam = "")
    {
        lable_Param.text = strParam;

        AtlasManager.SetSpriteName(sprite_Head, spriteName);
        // If targetObj is null, no tween starts, so complateFuction is never called.
        if (targetObj != null)
        {
            targetObj.transform.localScale = UIEffectGlobal.FontShrinkStartScal;
            iTween.ScaleTo(targetObj.gameObject, iTween.Hash("scale", UIEffectGlobal.FontShrinkEndScal, "islocal", true, "delay", 0.1f, "time", 0.5f, "oncomplete", complateFuction));
        }
    }
}
