/*
 * Star-level picker. Each star button toggles its own confirm sprite, Select All turns them all
 * on, and Confirm collects the active ones as star levels. When at least one is chosen, Confirm
 * sends "SelectStarComplete" with that list and the sell type given through SetUI, then closes the
 * window; Close just closes it. button_Star and sprite_Confirm are paired by index, so
 * sprite_Confirm needs at least as many entries as button_Star.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 选择出售英雄星级
/// </summary>
public class StarSellUI : BaseUI {

    [SerializeField]
    public UIButton[] button_Star;
    [SerializeField]
    public UISprite[] sprite_Confirm;
    [SerializeField]
    public UIButton button_SelectAll;
    [SerializeField]
    public UIButton button_Confirm;
    [SerializeField]
    public UIButton button_Close;

    //现在类型
    private StarSellEnum curSellEnum;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theStarSellUI;
    }

    protected override void OnLoad()
    {
        for (int i = 0; i < button_Star.Length; ++i)
        {
            // The index i registered here comes back as param1 in ButtonOnClick_Star; every sprite
            // starts hidden.
            UIManager.SetButtonEventHandler(button_Star[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Star, i, null);
            Utilities.SetObjIsActive(sprite_Confirm[i].gameObject, false);
        }
        UIManager.SetButtonEventHandler(button_Confirm.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire, null, null);
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(button_SelectAll.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_SelectAll, null, null);
        base.OnLoad();
    }
    protected override void OnLoadData()
    {
        base.OnLoadData();
    }
    protected override void OnRelease()
    {
        base.OnRelease();
    }
    protected override void SetUI(params System.Object[] uiParams)
    {
        if (uiParams.Length > 0)
        {
            if (uiParams[0] is StarSellEnum)
            {
                curSellEnum = (StarSellEnum)uiParams[0];
            }
        }
        base.SetUI(uiParams);
    }
    /// <summary>
    /// 全选
    /// </summary>
    public void ButtonOnClick_SelectAll(ButtonScript obj, object args, object param1, object param2)
    {
        // Sets every sprite active whatever its current state.
        for (int i = 0; i < sprite_Confirm.Length; ++i)
        {
            Utilities.SetObjIsActive(sprite_Confirm[i].gameObject, true);
        }
    }
    private void ButtonOnClick_Star(ButtonScript obj, object args, object param1, object param2)
    {
        int num = (int)param1;
        // Flips the pressed star's sprite between shown and hidden.
        Utilities.SetObjIsActive(sprite_Confirm[num].gameObject , sprite_Confirm[num].gameObject.activeSelf  == false);
    }
    private void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
    {
        List<int> starList = new List<int>();
        for (int i = 0; i < sprite_Confirm.Length; i++)
        {
            if (sprite_Confirm[i].gameObject.activeSelf)
            {
                // Index i maps to star level i+1. For example, active sprites 0 and 2 give [1, 3].
                starList.Add(i+1);
            }
        }
        // With nothing selected no message is sent, but the window still closes below.
        if (starList.Count > 0)
        {
            Notification ntf = new Notification("SelectStarComplete", this, null);
            ntf["selectStar"] = starList;
            ntf["sellType"] = curSellEnum;
            ntf.Send();
        }

        UIManager.Instance.CloseMutexUI(EnumUIType.theStarSellUI);
    }
    public void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theStarSellUI);
    }
}
