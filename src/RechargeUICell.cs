/*
 * Renders one purchase tier in the recharge list. Assigning Source redraws the row: the price, the
 * base gold at ten per currency unit, and the bonus gold on top. Its button creates an order
 * through RechargeModule, choosing a per-platform request from the string
 * Utilities.GetPlatformType returns.
 */
using UnityEngine;

public class RechargeUICell : MonoBehaviour
{
    public UIButton button_Recharge;    //充值列表充值按钮
    public UILabel label_Money;         //充值列表文字
    public UILabel label_Gold;          //充值列表文字
    public UILabel label_GiveGold;		//充值赠送
    public UISprite Sprite_First_Back;			//首充剩余

    /// <summary>
    /// 元宝充值模块
    /// </summary>
    private RechargeModule rechargeModule;

    /// <summary>
    /// 充值档次
    /// </summary>
    private ChargePrototype source;
    public ChargePrototype Source
    {
        get { return source; }
        set
        {
            source = value;
            // Show reads rechargeModule, which Awake sets, so Source must not be assigned before
            // Awake has run.
            Show();
        }
    }

    private void Awake()
    {
        rechargeModule = ModuleManager.Instance.GetModule<RechargeModule>();
        UIManager.SetButtonEventHandler(button_Recharge.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Recharge, null, null);
    }

    /// <summary>
    /// 显示
    /// </summary>
    private void Show()
    {
        // Tags the button with the tier's prototype id as a string.
        UIManager.SetButtonEventHandlerSign("" + Source.PrototypeId, button_Recharge.gameObject);
        // The bonus is the table gold minus ten per unit: Rmb 6 gives 60 base gold, and a table
        // value of 66 shows a bonus of "6".
        int getGold = Source.Rmb * 10;
        label_Money.text = "" + Source.Rmb;
        label_Gold.text = "" + getGold;
        // An IsDouble tier uses the plain GoldDic amount and hides the first-back sprite once
        // IsStartBuy is set and its id is in FirstPayList; otherwise it uses FirstGoldDic and
        // shows the sprite.
        if (Source.IsDouble)
        {
            if (rechargeModule.IsStartBuy && rechargeModule.FirstPayList.Contains(Source.PrototypeId))
            {
                label_GiveGold.text = "" + (Source.GoldDic[(int)EnumBaseProperties.Gold] - getGold);
                Sprite_First_Back.gameObject.SetActive(false);
            }
            else
            {
                label_GiveGold.text = "" + (Source.FirstGoldDic[(int)EnumBaseProperties.Gold] - getGold);
                Sprite_First_Back.gameObject.SetActive(true);
            }
        }
        else
        {
            label_GiveGold.text = "" + (Source.GoldDic[(int)EnumBaseProperties.Gold] - getGold);
            Sprite_First_Back.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 选择充值档次
    /// </summary>
    private void ButtonOnClick_Recharge(ButtonScript obj, object args, object param1, object param2)
    {
        RechargeUI ui = UIManager.Instance.GetUI<RechargeUI>(EnumUIType.theRechargeUI);
        // Each recognised platform string sends its own order request; any other value falls
        // through to SendCreateOrderMessage with the tier id and price.
        if (Utilities.GetPlatformType() == "Jinli")
        {   //金立充值
            GameDebug.Log("金立购买元宝");
            rechargeModule.SendCreateJinliOrderMessage(Source.PrototypeId, Source.Rmb, "yuanbao");}
        else if(Utilities.GetPlatformType() == "VIVO")
        {   //vivo 充值
            GameDebug.Log("Vivo购买元宝");
			rechargeModule.SendCreateVivoOrderMessage(this.Source.PrototypeId, this.Source.Rmb, "yuanbao", this.Source);
        }else if(Utilities.GetPlatformType() == "Coolpad"){
            //coolpad
            rechargeModule.SendCreateCoolpadOrder(source.PrototypeId);
        }
        else
        {
            //其他平台充值
            rechargeModule.SendCreateOrderMessage(Source.PrototypeId, Source.Rmb, "yuanbao");
        }
    }
}
