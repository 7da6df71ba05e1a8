/*
 * A quantity picker for exchanging one item at a flat unit price. SetExchangePropsSelectNumberData
 * stores the id, the limit, the unit price and which currency to check. The add and subtract
 * buttons keep selectNumber between 1 and the limit, and each change recomputes the total. Confirm
 * checks Gold or Prestige against that total. It sends "exchangePropsNumberComplete" with number
 * and id only when the check passes or the currency is neither of those two.
 */
using UnityEngine;

public class BatchExchangeItemUI : BaseUI
{
    public UIButton button_Confire;
    public UIButton button_Cancel;
    public UIButton button_Close;
    public UIButton button_Add;
    public UIButton button_Sub;
    public UIButton button_Add10;
    public UIButton button_Sub10;
    public UILabel label_Number;
    public UIPanel panel_Limit;
    public UIPanel panel_More;

    private int selectNumber = 1;
    private int propsMaxNumber = 0;
    /// <summary>
    /// Total cost of the selected quantity, set only by SetBuyPropsMoney.
    /// </summary>
    private int propsAllMoney = 0;
    private int selectNumberId = 0;

    public UISprite sprite_Money;
    public UILabel lable_BuyNum;
    public UILabel lable_BuyName;
    public UILabel lable_MoneyNum;
    private int startMoney = 0;
    /// <summary>
    /// Chooses which balance ButtonOnClick_Confire checks; Gold until the setup call replaces it.
    /// </summary>
    private EnumBaseProperties curNeedMoneyType = EnumBaseProperties.Gold;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theBatchExchangeUI;
    }

    protected override void OnLoad()
    {
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire);
        UIManager.SetButtonEventHandler(button_Cancel.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Cancel);
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Cancel);
        UIManager.SetButtonEventHandler(button_Add.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Add);
        UIManager.SetButtonEventHandler(button_Sub.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Sub);
        UIManager.SetButtonEventHandler(button_Add10.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Add10);
        UIManager.SetButtonEventHandler(button_Sub10.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Sub10);
        base.OnLoad();
    }

    public void SetExchangePropsSelectNumberData(int id, string name, int hasCount, int enebleExchangCount, int money, string moneyType, EnumBaseProperties needMoneyType)
    {
        selectNumberId = id;
        startMoney = money;
        // This label shows hasCount whether or not the limit panel is visible.
        lable_BuyNum.text = string.Empty + hasCount;
        // The ceiling used by AddUsePropsNumber.
        propsMaxNumber = enebleExchangCount;
        lable_BuyName.text = name;
        curNeedMoneyType = needMoneyType;
        // As in the buy dialog, 99999 shows panel_More instead of panel_Limit.
        if (propsMaxNumber == 99999)
        {
            panel_Limit.gameObject.SetActive(false);
            panel_More.gameObject.SetActive(true);
        }
        else
        {
            panel_Limit.gameObject.SetActive(true);
            panel_More.gameObject.SetActive(false);
        }

        SetBuyPropsMoney();

        label_Number.text = string.Empty + selectNumber;

        AtlasManager.SetSpriteName(sprite_Money, moneyType);
    }

    private void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
    {
        // Any currency other than Gold or Prestige skips the balance check and goes straight to
        // the notification.
        switch (curNeedMoneyType)
        {
            case EnumBaseProperties.Gold:
                int hasMoney = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
                if (hasMoney < propsAllMoney)
                {
                    // Unlike the buy dialog, the picker stays open while recharge opens, so the
                    // selection survives.
                    RechargeModule.OpenRechargeUI();
                    return;
                }
                break;
            case EnumBaseProperties.Prestige:
                int hasPrestige = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Prestige));
                if (hasPrestige < propsAllMoney)
                {
                    // A Prestige shortfall only shows text entry 30064 as a tip; nothing is sent
                    // and the dialog stays open.
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30064));
                    return;
                }
                break;
        }

        Notification nty = new Notification("exchangePropsNumberComplete", this);
        nty["number"] = selectNumber;
        nty["id"] = selectNumberId;
        nty.Send(false);

        // The dialog closes only after the notification, so listeners run while it is still open.
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    private void ButtonOnClick_Cancel(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    private void ButtonOnClick_Add(ButtonScript obj, object args, object param1, object param2)
    {
        AddUsePropsNumber(1);
    }

    private void ButtonOnClick_Sub(ButtonScript obj, object args, object param1, object param2)
    {
        SubUsePropsNumber(1);
    }

    private void ButtonOnClick_Add10(ButtonScript obj, object args, object param1, object param2)
    {
        AddUsePropsNumber(10);
    }

    private void ButtonOnClick_Sub10(ButtonScript obj, object args, object param1, object param2)
    {
        SubUsePropsNumber(10);
    }

    private void AddUsePropsNumber(int num)
    {
        selectNumber += num;
        // With a limit below 1 this clamp yields that limit, for example 0.
        if (selectNumber > propsMaxNumber)
        {
            selectNumber = propsMaxNumber;
        }

        SetBuyPropsMoney();
        label_Number.text = string.Empty + selectNumber;
    }

    private void SubUsePropsNumber(int num)
    {
        selectNumber -= num;
        // Never lower than 1; subtracting 10 from 3 gives 1.
        if (selectNumber < 1)
        {
            selectNumber = 1;
        }

        label_Number.text = string.Empty + selectNumber;
        SetBuyPropsMoney();
    }

    private void SetBuyPropsMoney()
    {
        // The flat price has no step; a unit price of 15 and quantity 4 give 60.
        propsAllMoney = startMoney * selectNumber;
        lable_MoneyNum.text = string.Empty + propsAllMoney;
    }
}
