/*
 * A quantity picker for buying one item. SetBuyPropsSelectNumberData must run before any button is
 * used, because it stores the item id, the purchase limit and the price inputs. The add and
 * subtract buttons keep selectNumber between 1 and the limit, and each change reprices the order
 * through SetBuyPropsMoney. Confirm compares the stored total with the player's Gold. If Gold is
 * short it closes and opens recharge; otherwise it sends "buyPropsNumberComplete" with the chosen
 * number and id.
 */
using UnityEngine;

public class BatchBuyItemUI : BaseUI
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

    /// <summary>
    /// Starts at 1 and is not reset by SetBuyPropsSelectNumberData, so a reused instance keeps the
    /// last chosen quantity.
    /// </summary>
    private int selectNumber = 1;
    private int propsMaxNumber = 0;
    /// <summary>
    /// Total cost of the current selection, recomputed by SetBuyPropsMoney and checked against Gold
    /// on confirm.
    /// </summary>
    private int propsAllGold = 0;
    private int selectNumberId = 0;

    public UISprite sprite_Money;
    public UILabel lable_BuyNum;
    public UILabel lable_BuyName;
    public UILabel lable_MoneyNum;
    public UILabel label_Desc;
    private int buyCount = 0;
    private int startMoney = 0;
    private int addedMoney = 0;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theBatchBuyUI;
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

    public void SetBuyPropsSelectNumberData(int id, string name, int hasCount, int hasBuyCount, int buyCount, int money, int addMoney, string moneyType)
    {
        selectNumberId = id;
        // The limit comes from hasBuyCount, not hasCount, and is the ceiling applied by
        // AddUsePropsNumber.
        propsMaxNumber = hasBuyCount;
        this.buyCount = buyCount;
        startMoney = money;
        addedMoney = addMoney;
        // The value 99999 shows panel_More in place of panel_Limit and leaves lable_BuyNum
        // unchanged; any other value is printed as the limit.
        if (propsMaxNumber == 99999)
        {
            panel_Limit.gameObject.SetActive(false);
            panel_More.gameObject.SetActive(true);
        }
        else
        {
            panel_Limit.gameObject.SetActive(true);
            panel_More.gameObject.SetActive(false);
            lable_BuyNum.text = string.Empty + propsMaxNumber;
        }

        lable_BuyName.text = name;
        SetBuyPropsMoney();

        // With no price step the description label is hidden, and nothing here turns it back on.
        if (addMoney == 0)
        {
            label_Desc.gameObject.SetActive(false);
        }

        label_Number.text = string.Empty + selectNumber;

        AtlasManager.SetSpriteName(sprite_Money, moneyType);
    }

    private void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
    {
        int hasMoney = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
        // The check always uses Gold, whatever moneyType sets on the sprite.
        if (hasMoney < propsAllGold)
        {
            // On a shortfall this dialog closes before recharge opens, so the selection is
            // discarded.
            UIManager.Instance.CloseMutexUI(GetUIType());
            RechargeModule.OpenRechargeUI();
            return;
        }

        Notification nty = new Notification("buyPropsNumberComplete", this);
        nty["number"] = selectNumber;
        nty["id"] = selectNumberId;
        nty.Send(false);

        UIManager.Instance.CloseMutexUI(EnumUIType.theBatchBuyUI);
    }

    private void ButtonOnClick_Cancel(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theBatchBuyUI);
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
        // The clamp also applies when the limit is below 1: a limit of 0 turns the quantity into
        // 0.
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
        // A quantity below 1 is never kept; subtracting 10 from 4 gives 1.
        if (selectNumber < 1)
        {
            selectNumber = 1;
        }

        label_Number.text = string.Empty + selectNumber;
        SetBuyPropsMoney();

    }

    private void SetBuyPropsMoney()
    {
        // A nonzero addedMoney means each later unit costs addedMoney more than the one before.
        // The first unit's price is shifted by buyCount earlier purchases.
        if (addedMoney != 0)
        {
            int curBuy = startMoney + buyCount * addedMoney;
            if (selectNumber == 1)
            {
                propsAllGold = curBuy;
            }
            else
            {
                // This is the sum of an arithmetic series. For example, startMoney 10, buyCount 2
                // and addedMoney 5 give curBuy 20; three units cost 20*3 + 5*3*2/2 = 75, which is
                // 20+25+30.
                propsAllGold = curBuy * selectNumber + addedMoney * selectNumber * (selectNumber - 1) / 2;
            }
        }
        else
        {
            // With a flat price the total is a plain product, for example 30 per unit times 4 =
            // 120.
            propsAllGold = startMoney * selectNumber;
        }
        lable_MoneyNum.text = string.Empty + propsAllGold;
    }
}
