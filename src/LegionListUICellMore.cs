/*
 * Wires a single More button that asks the legion module for the normal list again, using the page
 * index and search name the module already keeps, and opens the list screen.
 */
using UnityEngine;

public class LegionListUICellMore : MonoBehaviour
{
    public UIButton button_More;

    private LegionModule legionModule;

    void Awake()
    {
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();

        UIManager.SetButtonEventHandler(button_More.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_More);
    }

    void ButtonOnClick_More(ButtonScript obj, object args, object param1, object param2)
    {
        legionModule.SendGetLegionListMessage(EnumLegionListType.normal, legionModule.getLegionListPageIndex + "", legionModule.searchName, isOpenLegionListUI: true);
    }
}
