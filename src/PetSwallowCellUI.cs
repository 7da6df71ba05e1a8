using UnityEngine;

public class PetSwallowCellUI : MonoBehaviour
{
    /// <summary>
    /// Back goes to the pet info state; the Swallow button does nothing when clicked.
    /// </summary>
    public UIButton button_Back;
    public UIButton button_Swallow;

    private PetUI petUI;
    private PetItemData curPetData;

    private void Awake()
    {
        UIManager.SetButtonEventHandler(button_Swallow.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_Swallow, null, null);
        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_Back, null, null);
    }

    /// <summary>
    /// 设置宠物的信息
    /// </summary>
    /// <param name="data"></param>
    /// <param name="ui"></param>
    public void SetPetSwallowUIInfo(PetItemData data, PetUI ui)
    {
        curPetData = data;
        petUI = ui;
    }

    #region 按钮响应事件

    /// <summary>
    ///     吞噬
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Swallow(ButtonScript obj, object args, object param1, object param2)
    {
    }

    /// <summary>
    ///     返回
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        // petUI is set by SetPetSwallowUIInfo; until then Back does nothing.
        if (petUI != null)
        {
            petUI.ChagePetUIState(PetUIState.PetUI_Info);
        }
    }

    #endregion
}
