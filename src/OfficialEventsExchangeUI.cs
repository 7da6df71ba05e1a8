/*
 * Shows the limited-time exchange event: one cell per exchange entry in a vertical list, an end
 * countdown, and a button that previews every possible reward. OnLoad reads the module's shared
 * exchange data, loads the cell prefab and subscribes to "ui_fresh_exchange"; OnLoadData builds
 * the cells. Each cell sends its own exchange and refresh requests; when a reply changes an entry,
 * the notification carries that entry's index and only the matching cell is redrawn. Child order
 * in cellPanel must therefore stay the same as the list order that SetCell builds.
 */
using UnityEngine;


/// <summary>
/// 限时兑换UI
/// </summary>
public class OfficialEventsExchangeUI : BaseUI
{
    private OfficialEventsModule officialEventsModule;
    private OfficialEventsExchangeData officialEventsExchangeData;

    public UILabel label_DaoJiShi;
    public UIButton button_yulan;
    public UIDraggablePanel cellPanel;

    private GameObject cellPrefab;

    /// <summary>
    /// Exchange prototype whose ResultList feeds the reward preview.
    /// </summary>
    private int jianglipid = 10935;


    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsExchangeUI;
    }

    protected override void OnLoad()
    {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        officialEventsExchangeData = officialEventsModule.officialEventsExchangeData;

        UIManager.SetButtonEventHandler(button_yulan.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_yulan);
        MessageController.Instance.AddNotification("ui_fresh_exchange", FreshExchange);

        cellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheXianShiDuiHuanUICell") as GameObject;
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams); 
    }

    protected override void OnLoadData()
    {
        show();
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("ui_fresh_exchange", FreshExchange);
        base.OnRelease();
    }

    protected override void OnUpdate(float deltaTime)
    {
        // Milliseconds left until EndTime, shown as a clock in seconds; zero or less shows all
        // zeros.
        long offsetTime = officialEventsExchangeData.EndTime - GameTimeManager.Instance.getServerTimeMilliSecond();
        if (offsetTime > 0)
        {
            label_DaoJiShi.text = GameTimeManager.Instance.getTimeClockText(offsetTime / 1000);
        }
        else
        {
            label_DaoJiShi.text = "00:00:00";
        }
        base.OnUpdate(deltaTime);
    }

    /// <summary>
    /// 更新其中一个单元格
    /// </summary>
    /// <param name="notify"></param>
    private void FreshExchange(Notification notify)
    {
        // The notification content must be a boxed int index into ExchangeItemDataList.
        int index = (int)notify.Content;
        GameDebug.Log("刷新ui:"+index);
        // Finds the cell by child position, which matches the list index only while children are
        // in the order SetCell added them.
        OfficialEventsExchangeUICell cell = cellPanel.gameObject.transform.GetChild(index).GetComponent<OfficialEventsExchangeUICell>();
        cell.SetData(index,officialEventsModule.officialEventsExchangeData.ExchangeItemDataList[index]);
    }

    private void ButtonOnClick_yulan(ButtonScript obj, object args, object param1, object param2)
    {
        GameDebug.Log("ButtonOnClick_yulan");

        ExchangePrototype prototype = PrototypeManager.Instance.GetPrototype<ExchangePrototype>(jianglipid);
        // The two strings are the preview window's title and subtitle.
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theChaKanJiangLiUI, prototype.ResultList, "限时兑换奖励预览","显示所有可能获取的奖励");
    }

    private void show()
    {
        SetCell();
    }

    private void SetCell()
    {
        if (officialEventsExchangeData.ExchangeItemDataList != null)
        {
            for (int i = 0; i < officialEventsExchangeData.ExchangeItemDataList.Count; i++)
            {
                GameObject obj = NGUITools.AddChild(cellPanel.gameObject, cellPrefab);
                OfficialEventsExchangeUICell cell = obj.GetComponent<OfficialEventsExchangeUICell>();
                cell.SetData(i, officialEventsExchangeData.ExchangeItemDataList[i]);
                // Cells are 190 apart downward from y = 41, e.g. the second cell (i = 1) sits at y
                // = -149.
                obj.transform.localPosition = new UnityEngine.Vector3(0, 41 - i * 190, 0);
            }
        }
    }
}
