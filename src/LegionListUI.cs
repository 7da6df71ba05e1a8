/*
 * Shows a list of legions with rank numbers, a search box and a create button that a cool-down can
 * block. SetUI picks the list type and may start a countdown. OnLoadData and the
 * "RefreshLegionList" notification rebuild the rows from LegionModule.GetDicLegionList, and
 * OnUpdate keeps the cool-down label ticking. OnRelease unsubscribes, clears the module's legion
 * dictionary and removes the countdown.
 */
using UnityEngine;
using System.Collections.Generic;

public class LegionListUI : BaseUI
{
    #region 属性
    public UIButton button_Close;
    public UIButton button_Create;
    public UIButton button_Search;

    public UIInput input_Search;

    public UILabel label_CDTime;

    public UIPanel panel_Down;
    public UIPanel panel_List;
    private GameObject objLegionListCell;
    private GameObject objLegionListCellMore;

    private LegionModule legionModule;
    /// <summary>
    /// Set from the first UI parameter. The normal type hides the create button and adds the
    /// control bar; the special type keeps the create button and may show the cool-down.
    /// </summary>
    public EnumLegionListType currListType;

    /// <summary>
    /// Handle returned by CountDownTimeModule; it is registered only when a special list opens with
    /// a nonzero legionCDTimeSecond.
    /// </summary>
    private int legionCDTimeId;
	#endregion
    /// <summary>
    /// 获取UI类型
    /// </summary>
    /// <returns></returns>
    public override EnumUIType GetUIType() { return EnumUIType.theLegionListUI; }

    /// <summary>
    /// 加载
    /// </summary>
    protected override void OnLoad()
    {
        objLegionListCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheGongHuiLieBiaoCell") as GameObject;
        objLegionListCellMore = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheGongHuiLieBiaoCell_01") as GameObject;
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();

        // 按钮响应
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(button_Create.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Create, null, null);
        UIManager.SetButtonEventHandler(button_Search.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Search, null, null);
        MessageController.Instance.AddNotification("RefreshLegionList", RefreshLegionList);
        base.OnLoad();
    }

    /// <summary>
    /// 设置UI信息
    /// </summary>
    /// <param name="uiParams"></param>
    protected override void SetUI(params object[] uiParams)
    {
        // With no parameters the method returns before Show and base.SetUI, and currListType keeps
        // its previous value.
        if ((uiParams == null) || (uiParams.Length == 0)) return;
        if ((uiParams.Length >= 1))
        {
            currListType = (EnumLegionListType)uiParams[0];
        }

        // While legionCDTimeSecond is nonzero, a per-second countdown of that length is
        // registered. Its handle is kept for OnUpdate, Show and OnRelease.
        if ((currListType == EnumLegionListType.special) && (legionModule.legionCDTimeSecond != 0))
        {
            legionCDTimeId = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_Second,
            legionModule.legionCDTimeSecond, LegionCDCountDownTime);
        }

        // Show runs after the countdown is registered so the label can already read the remaining
        // time; it uses legionModule, which OnLoad assigns.
        Show();

        base.SetUI(uiParams);
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    protected override void OnLoadData()
    {
        panel_List.GetComponent<UIDraggablePanel>().SetDragAmount(0f, 0f, false);
        RefreshLegionList(null);
        base.OnLoadData();
    }

    protected override void OnUpdate(float deltaTime)
    {
        // The label is rewritten every frame while the cool-down lasts; this stops once
        // LegionCDCountDownTime sets legionCDTimeSecond to 0.
        if ((currListType == EnumLegionListType.special) && (legionModule.legionCDTimeSecond != 0))
        {
            label_CDTime.text = "冷却时间" + CountDownTimeModule.Instance.GetRemainingTimeClockText(legionCDTimeId);
        }
    }

    /// <summary>
    /// 释放
    /// </summary>
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("RefreshLegionList", RefreshLegionList);
        // The module's legion dictionary is cleared here on release as well as before each search.
        legionModule.ClearDicLegionList();
        CountDownTimeModule.Instance.RemoveCountDownTime(legionCDTimeId);
        base.OnRelease();
    }

    private void LegionCDCountDownTime(object obj, CountDownTimeEventArgs args)
    {
        // When the countdown ends, the module's cool-down is set to 0. This also unblocks
        // ButtonOnClick_Create and stops the OnUpdate refresh.
        legionModule.legionCDTimeSecond = 0;
        label_CDTime.gameObject.SetActive(false);
    }

    private void Show()
    {
        switch (currListType)
        {
            case EnumLegionListType.normal:
                // The normal list hides the create button and adds the same control bar as the
                // hall screens, chosen by MyLegionState.
                button_Create.gameObject.SetActive(false);

                GameObject objControllCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheGongHuiControllCell") as GameObject;
                GameObject obj = NGUITools.AddChild(panel_Down.gameObject, objControllCell);
                LegionControllCell controll = obj.GetComponent<LegionControllCell>();
                if (legionModule.legionData.MyLegionState == EnumLegionState.normal)
                {
                    controll.SetControllType(EnumLegionControllType.hall);
                }
                else
                {
                    controll.SetControllType(EnumLegionControllType.hall_manager);
                }
                label_CDTime.gameObject.SetActive(false);
                break;
            case EnumLegionListType.special:
                // A special list with no cool-down hides the label; otherwise the label shows the
                // remaining time from the countdown registered in SetUI.
                if (legionModule.legionCDTimeSecond == 0)
                {
                    label_CDTime.gameObject.SetActive(false);
                }
                else
                {
                    label_CDTime.text = "冷却时间" + CountDownTimeModule.Instance.GetRemainingTimeClockText(legionCDTimeId);
                }
                break;
        }
    }

    #region 按钮
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        // The normal list returns to the main legion UI, while the special list only closes
        // itself.
        switch (currListType)
        {
            case EnumLegionListType.normal:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theLegionUI);
                break;
            case EnumLegionListType.special:
                UIManager.Instance.CloseMutexUI(EnumUIType.theLegionListUI);
                break;
        }
        
    }

    private void ButtonOnClick_Create(ButtonScript obj, object args, object param1, object param2)
    {
        // Creation is refused with text 30107 while any cool-down remains.
        if (legionModule.legionCDTimeSecond != 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30107));
            return;
        }
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theLegionCreateUI);
    }

    private void ButtonOnClick_Search(ButtonScript obj, object args, object param1, object param2)
    {
        // Text that fails InputLimitManager's check for this word limit ends the search without
        // sending anything.
        if (!InputLimitManager.Instance.CheckInputLegal(input_Search.text, WordLimitEnum.WorldLimit_SocietyCreate))
        {
            return;
        }
        // The old results are cleared and the scroll is reset before asking for the normal list,
        // filtered by the search text, at the module's current page index.
        legionModule.ClearDicLegionList();
        panel_List.GetComponent<UIDraggablePanel>().SetDragAmount(0f, 0f, false);
        legionModule.SendGetLegionListMessage(EnumLegionListType.normal, "" + legionModule.getLegionListPageIndex, input_Search.text,true);
    }
    #endregion

    #region 联盟列表
    /// <summary>
    /// 刷新联盟列表
    /// </summary>
    /// <param name="notify"></param>
    private void RefreshLegionList(Notification notify)
    {
        float posy = 100f;
        ClearLegionListItem();
        // rankIndex is 1-based and follows the dictionary's enumeration order, so the first row
        // shows 1.
        int rankIndex = 1;
        // Rows start at y = 100 and step down by 105: 100, -5, -110 and so on.
        foreach (KeyValuePair<string, LegionItemData> kvp in legionModule.GetDicLegionList())
        {
            GameObject obj = NGUITools.AddChild(panel_List.gameObject, objLegionListCell);
            LegionListUICell cell = obj.GetComponent<LegionListUICell>();
            cell.Source = kvp.Value;
            cell.SetRankIndex(rankIndex);
            obj.transform.localPosition = new Vector3(0f, posy, 0f);

            posy += -105f;
            rankIndex++;
        }

        //显示更多
        if (legionModule.GetDicLegionList().Count >= 10)
        {
            GameObject obj1 = NGUITools.AddChild(panel_List.gameObject, objLegionListCellMore);
            LegionListUICellMore cell1 = obj1.GetComponent<LegionListUICellMore>();
            obj1.transform.localPosition = new Vector3(0f, posy, 0f);
            posy += -105f;
        }
    }

    /// <summary>
    /// 清空联盟列表
    /// </summary>
    private void ClearLegionListItem()
    {
        // Both the legion rows and the "more" row are destroyed with DestroyImmediate, so none of
        // them remain as children when new rows are added.
        LegionListUICell[] items = panel_List.GetComponentsInChildren<LegionListUICell>();
        for (int i = 0; i < items.Length; i++)
        {
            DestroyImmediate(items[i].gameObject);
        }

        LegionListUICellMore[] items1 = panel_List.GetComponentsInChildren<LegionListUICellMore>();
        for (int i = 0; i < items1.Length; i++)
        {
            DestroyImmediate(items1[i].gameObject);
        }
    }
    #endregion
}
