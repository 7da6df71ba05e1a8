/*
 * Shows its panel 0.1 seconds after loading, and overrides the open and close sound hooks with
 * empty bodies so that this screen plays no sound.
 */
using UnityEngine;
using System.Collections;

public class TheConnectUI : BaseUI
{
    public UISprite sprite_Icon;
    public UIPanel panel_Show;
    private float rotateZ = 10f;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theConnectUI;
    }

    protected override void OnLoad()
    {
        // The coroutine is started on Game.Instance, so how long it lives follows that object
        // rather than this UI.
        Game.Instance.StartCoroutine(Show());
        base.OnLoad();
    }

    IEnumerator Show()
    {
        yield return new WaitForSeconds(0.1f);
        // If no panel is assigned, nothing is shown.
        if (panel_Show != null)
        {
            panel_Show.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 播放打开UI的音效
    /// </summary>
    protected override void OnPlayOpenUIEffectAudio()
    {

    }

    /// <summary>
    /// 播放关闭UI的音效
    /// </summary>
    protected override void OnPlayCloseUIEffectAudio()
    {

    }
}
