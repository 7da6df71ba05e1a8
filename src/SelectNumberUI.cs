using System;

/// <summary>
/// 选择数量UI
/// </summary>
public class SelectNumberUI : BaseUI
{
    public UIButton button_Confire;
    public UIButton button_Cancel;
    public UIButton button_Close;
    public UIButton button_Add;
    public UIButton button_Sub;
    public UIButton button_Add10;
    public UIButton button_Sub10;
    public UILabel label_Number;

    /// <summary>
    /// 使用物品可选择的最大数量
    /// </summary>
    private int propsMaxNumber;

    /// <summary>
    /// 选择数量展示的ID.
    /// </summary>
    private int selectNumberId;

    /// <summary>
    /// 选择使用物品数量.
    /// </summary>
    private int selectNumber = 1;
    
    public UILabel label_UseAllNum;

    public UILabel label_UseName;




	/// <summary>
	/// 购买单价数量
	/// </summary>
	private int buyCount;

	/// <summary>
	/// 铜钱购买时的价格
	/// </summary>
	private int startMoney;

	/// <summary>
	/// 增加后的价格
	/// </summary>
	private int addedMoney;


    /// <summary>
    /// 界面类型.
    /// </summary>
    /// <returns>The user interface type.</returns>
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theSelectNumberUI;
    }

    /// <summary>
    /// 加载UI.
    /// </summary>
    protected override void OnLoad()
    {
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire, null);
        UIManager.SetButtonEventHandler(button_Cancel.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Cancel, null);
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Cancel, null);
        UIManager.SetButtonEventHandler(button_Add.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Add, null);
        UIManager.SetButtonEventHandler(button_Sub.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Sub, null);
        UIManager.SetButtonEventHandler(button_Add10.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Add10, null);
        UIManager.SetButtonEventHandler(button_Sub10.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Sub10, null);

        base.OnLoad();
    }
    

    /// <summary>
    /// 设置UI.
    /// </summary>
    /// <param name="uiParams">Ti params.</param>
    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }
    /// <summary>
    /// 加载数据.
    /// </summary>
    protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    /// <summary>
    /// 释放数据.
    /// </summary>
    protected override void OnRelease()
    {
        base.OnRelease();
    }

    /// <summary>
    /// 设置展示数量UI界面.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="name">Name.</param>
    /// <param name="maxNum">Max number.</param>
    public void SetUsePropsSelectNumberData(int id, string name, int maxNum)
    {
        // Must be called after the screen opens and before any +/- click. Otherwise the maximum is
        // 0 and adding drops the count to 0.
        propsMaxNumber = maxNum;
        selectNumberId = id;
        label_UseAllNum.text = String.Empty+maxNum;
        label_UseName.text = name;
        label_Number.text = String.Empty+selectNumber;
    }


    /// <summary>
    /// 按钮事件—添加一个.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="args">Arguments.</param>
    /// <param name="param1">Param1.</param>
    /// <param name="param2">Param2.</param>
    private void ButtonOnClick_Add(ButtonScript obj, object args, object param1, object param2)
    {
        AddUsePropsNumber(1);
    }

    /// <summary>
    /// 按钮事件—减少一个.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="args">Arguments.</param>
    /// <param name="param1">Param1.</param>
    /// <param name="param2">Param2.</param>
    private void ButtonOnClick_Sub(ButtonScript obj, object args, object param1, object param2)
    {
        SubUsePropsNumber(1);
    }

    /// <summary>
    /// 按钮事件—添加10个.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="args">Arguments.</param>
    /// <param name="param1">Param1.</param>
    /// <param name="param2">Param2.</param>
    private void ButtonOnClick_Add10(ButtonScript obj, object args, object param1, object param2)
    {
        AddUsePropsNumber(10);
    }

    /// <summary>
    /// 按钮事件—减少10个.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="args">Arguments.</param>
    /// <param name="param1">Param1.</param>
    /// <param name="param2">Param2.</param>
    private void ButtonOnClick_Sub10(ButtonScript obj, object args, object param1, object param2)
    {
        SubUsePropsNumber(10);
    }


    /// <summary>
    /// 按钮事件—确认.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="args">Arguments.</param>
    /// <param name="param1">Param1.</param>
    /// <param name="param2">Param2.</param>
    private void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
    {
        Notification notify = new Notification("SelectPropsNumberComplete", this);
        // The listener gets the chosen count and item ID; the screen then closes right away.
        notify["number"] = selectNumber;
        notify["id"] = selectNumberId;
        // Sent with false, unlike the network requests elsewhere that call Send().
        notify.Send(false);
        UIManager.Instance.CloseMutexUI(EnumUIType.theSelectNumberUI);
    }

    /// <summary>
    /// 按钮事件—取消.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="args">Arguments.</param>
    /// <param name="param1">Param1.</param>
    /// <param name="param2">Param2.</param>
    private void ButtonOnClick_Cancel(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theSelectNumberUI);
    }

    /// <summary>
    /// 增加使用物品数量.
    /// </summary>
    /// <param name="num">Number.</param>
    private void AddUsePropsNumber(int num)
    {
        selectNumber += num;
        // The count is capped by the item's available number first, then by a fixed ceiling of 50.
        // Example: max 120 gives 50; max 7 gives 7.
        if (selectNumber > propsMaxNumber)
        {
            selectNumber = propsMaxNumber;
        }
        if (selectNumber > 50)
        {
            selectNumber = 50;
        }
        label_Number.text = String.Empty+selectNumber;
    }

    /// <summary>
    /// 减少使用物品数量.
    /// </summary>
    /// <param name="num">Number.</param>
    private void SubUsePropsNumber(int num)
    {
        selectNumber -= num;
        // The floor is 1, so confirm never sends zero. Subtracting 10 from 4 gives 1.
        if (selectNumber < 1)
        {
            selectNumber = 1;
        }
        label_Number.text = String.Empty+selectNumber;
    }
}
