/*
 * Shows a popup listing the bonds that became active and, once that view's tween ends, the bonds
 * that were lost. SetText fills the active view and keeps the inactive list. ShowFinished is the
 * tween callback: it either switches to the inactive view or destroys the popup. isComplete
 * records whether anything is still left to show, so the popup passes through at most two views
 * before it is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendshipTips : MonoBehaviour
{
    public TweenAlpha           tweenAlpha;
    public UILabel              label_Title;
	public UILabel				label_ActiveteText;
    public UILabel              label_NoActiveteText;

    /// <summary>
    /// True when no inactive view is pending; ShowFinished destroys the popup only then.
    /// </summary>
    bool isComplete;

    /// <summary>
    /// Inactive list kept by SetText so that ShowFinished can show it after the first tween ends.
    /// </summary>
    List<FriendshipFlag>        curunActivateFriendship;
    //初始化仙缘激活显示并显示未激活的仙缘；
	public void SetText(List<FriendshipFlag> activeteFriendship, List<FriendshipFlag> unActivateFriendship)
	{
        label_Title.text = "仙缘激活";
        label_NoActiveteText.gameObject.SetActive(false);
        label_ActiveteText.gameObject.SetActive(true);
        label_ActiveteText.text = string.Empty;
        label_NoActiveteText.text = string.Empty;
        curunActivateFriendship = unActivateFriendship;

        if (activeteFriendship != null)
        {
            for (int i = 0; i < activeteFriendship.Count; i++)
            {
                label_ActiveteText.text += Utilities.GetQualityColorStr(5) + "【" + activeteFriendship[i].friendShipPrototype.Name + "】[-]" + Utilities.GetQualityColorStr(3)
                    + activeteFriendship[i].friendShipPrototype.Desc + "[-]";
                label_ActiveteText.text += "\n";
            }
        }

        if (unActivateFriendship != null && unActivateFriendship.Count > 0)
        {
            isComplete = false;
        }
        else
        {
            isComplete = true;
        }

        // With nothing active, the active view would be empty, so the inactive view is shown at
        // once. isComplete then becomes true, and the next tween end destroys the popup.
        if (activeteFriendship == null || activeteFriendship.Count < 1)
        {
            if (!isComplete)
            {
                SetUnActiveteText(unActivateFriendship);
            }
        }
	}
    //仙缘未激活显示
    public void SetUnActiveteText(List<FriendshipFlag> unActivateFriendship)
    {
        tweenAlpha.Reset();
        // Set here so that the next ShowFinished call destroys the popup rather than coming back
        // to this view.
        isComplete = true;
        label_Title.text = "仙缘取消";
        label_NoActiveteText.gameObject.SetActive(true);
        label_ActiveteText.gameObject.SetActive(false);

        if (unActivateFriendship != null)
        {
            for (int i = 0; i < unActivateFriendship.Count; i++)
            {
                    // Appends to the text that SetText cleared, one bond per line.
                    label_NoActiveteText.text += Utilities.GetQualityColorStr(5) + "【" + unActivateFriendship[i].friendShipPrototype.Name + "】[-]" + unActivateFriendship[i].friendShipPrototype.Desc;
                    label_NoActiveteText.text += "\n";
            }
        }
    }
    //缓动回调函数；
    public void ShowFinished(UITweener tween)
    {
        if (isComplete)
        {
            GameObject.DestroyObject(this.gameObject);
        }
        else
        {
            SetUnActiveteText(curunActivateFriendship);
        }
    }

    private string GetProDesc(Dictionary<int, float> dictPro)
    {
        string desc = string.Empty;
        foreach (KeyValuePair<int, float> kv in dictPro)
        {
            // Each entry becomes the localized text for the key, a colon, a plus sign, the value
            // and a space. A value of 30 gives name:+30 followed by a space.
            desc += LanguageManager.Instance.GetText(kv.Key) + ":";
            if (kv.Value < 0)  //小于0的属性值表示为百分率属性
            {
                desc += "+" +  kv.Value * 100 + "%";
            }
            else
            {
                desc += "+" + kv.Value;
            }
            desc += " ";
        }
        
       
        return desc;
    }
	
}
