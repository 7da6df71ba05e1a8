/*
 * Draws one exchange entry: required items with owned/needed counts, a gold cost, the resulting
 * item, uses made out of the maximum, and the refresh cost or a free marker. SetData stores the
 * index and entry and redraws; show resets canExchange, lets each required-item cell clear it when
 * too few are owned, then clears it again if gold is short, and enables the exchange button only
 * if it stays true. Owned counts come from the bag module for talismans, the equipment module for
 * equipment, and a general lookup for everything else. Both buttons send the entry's Pid and this
 * cell's Index, which the parent UI uses to redraw the same cell.
 */
using System;
using UnityEngine;

/// <summary>
/// 限时兑换单元格
/// </summary>
public class OfficialEventsExchangeUICell : MonoBehaviour
{
    /// <summary>
    /// 兑换按钮
    /// </summary>
    public UIButton Button_DuiHuan;
    /// <summary>
    /// 刷新按钮
    /// </summary>
    public UIButton Button_ShuaXin;
    /// <summary>
    /// 次数
    /// </summary>
    public UILabel Label_CiShu;
    /// <summary>
    /// 元宝
    /// </summary>
    public UILabel Label_Gold;

    public UILabel Label_Gold_1;
    /// <summary>
    /// 免费
    /// </summary>
    public UISprite Sprite_MianFei;
    /// <summary>
    /// 兑换条件
    /// </summary>
    public GameObject[] Go_DuiHuanTiaoJian;
    /// <summary>
    /// 兑换物品
    /// </summary>
    public GameObject Go_DuiHuanWuPin;

    private OfficialEventsModule officialEventsModule;

    /// <summary>
    /// 该商店的数据
    /// </summary>
    private ExchangeItemData exchangeItemData;

    /// <summary>
    /// Position in the parent list; sent with every request so the reply can find this cell again.
    /// </summary>
    public int Index;
    private BagModule bagModule;
    private EquipsModule equipsModule;
    /// <summary>
    /// Set back to true at the start of each show and cleared by any shortfall found while drawing.
    /// </summary>
    private bool canExchange = true; //可兑换

    private void Awake()
    {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        bagModule = ModuleManager.Instance.GetModule<BagModule>();
        equipsModule = ModuleManager.Instance.GetModule<EquipsModule>();
        UIManager.SetButtonEventHandler(Button_DuiHuan.gameObject,EnumButtonEvent.OnClick,ButtonOnClick_DuiHuan);
        UIManager.SetButtonEventHandler(Button_ShuaXin.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_ShuaXin);

    }



    public void SetData(int index, ExchangeItemData exchangeItemData)
    {
        Index = index;
        this.exchangeItemData = exchangeItemData;
        show();
    }

    private void show()
    {
        // Must be reset before the cells are drawn, since setWuPinCell can only clear it.
        canExchange = true;   //初始化兑换状态   
        for (int i = 0; i < exchangeItemData.WantList.Count; i++ )
        {
            // Required items fill slots from index 0; the last slot is kept for the gold cost.
            setWuPinCell(Go_DuiHuanTiaoJian[i],exchangeItemData.WantList[i],true);
        }
        // The gold cell shows only the cost, not gold owned against it, so the gold check below
        // decides.
        setWuPinCell(Go_DuiHuanTiaoJian[Go_DuiHuanTiaoJian.Length-1], (int)EnumBaseProperties.Gold,exchangeItemData.Gold,false);
        // The result item shows only its count and cannot affect canExchange.
        setWuPinCell(Go_DuiHuanWuPin,exchangeItemData.result,false);

        Label_CiShu.text = string.Empty + exchangeItemData.Num + "/" + exchangeItemData.MaxNum;
         
        if(exchangeItemData.RefrushNum == 0)
        {
            Sprite_MianFei.gameObject.SetActive(true);
            Label_Gold.gameObject.SetActive(false);
            Label_Gold_1.gameObject.SetActive(false);
        }
        else
        {
            Sprite_MianFei.gameObject.SetActive(false);
            Label_Gold.gameObject.SetActive(true);
            Label_Gold_1.gameObject.SetActive(true);
            // The refresh price is shown as the refresh count times 20, e.g. RefrushNum 3 shows
            // "60"; a count of 0 shows the free marker instead.
            Label_Gold_1.text = ""+exchangeItemData.RefrushNum*20 ;
        }
           
        // The player's gold is stored as a string property and parsed here.
        int gold = Int32.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
        if(gold < exchangeItemData.Gold)
        {
            canExchange = false; //该商店无法兑换
        }

        if (canExchange)  //满足兑换条件
        {
            Button_DuiHuan.isEnabled = true;
        }
        else
        {
            Button_DuiHuan.isEnabled = false;
        }
    }

    private void setWuPinCell(GameObject goCell, int pid,int num,bool showHadNum)
    {
        BasePrototype prototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(pid);
        // An unknown id leaves the cell as it was and does not change canExchange.
        if (prototype == null)
        {
            return;
        }
        goCell.transform.FindChild("Label_Name").GetComponent<UILabel>().text = Utilities.GetQualityColorStr(prototype.Quality) + prototype.Name;

        UISprite TemSprite_Icon = goCell.transform.FindChild("Sprite_Icon").GetComponent<UISprite>();
        AtlasManager.SetSpriteName(TemSprite_Icon, prototype.Icon);
        UISprite TemSprite_IconBackground = goCell.transform.FindChild("Sprite (bg_item_equip)").GetComponent<UISprite>();
        AtlasManager.SetSpriteName(TemSprite_IconBackground, prototype.BackIcon1);
        UILabel Temlabel_Num = goCell.transform.FindChild("Label_Num").GetComponent<UILabel>();
       
        // Gold and cells drawn without owned counts show just the number; other required items
        // show owned/needed, e.g. "2/5", and a shortfall blocks the exchange.
        if(pid == (int)EnumBaseProperties.Gold || !showHadNum)
        {
            Temlabel_Num.text = string.Empty + num;
        }
        else
        {
            int hadNum = getGoodsNum(pid);
            Temlabel_Num.text = hadNum + "/" + num;
            if (hadNum < num)
            {
                canExchange = false; //该商店无法兑换
            }
        }
         
         GameDebug.Log(prototype.PrototypeId + " " +prototype.Name);
    }

    private void setWuPinCell(GameObject goCell, GoodsBean goodsBean, bool showHadNum)
    {
        setWuPinCell(goCell, goodsBean.Pid,goodsBean.Num,showHadNum);
    }

    private void ButtonOnClick_DuiHuan(ButtonScript obj, object args, object param1, object param2)
    {
        officialEventsModule.SendEventExchangeMessage(exchangeItemData.Pid,Index);
    }

    private void ButtonOnClick_ShuaXin(ButtonScript obj, object args, object param1, object param2)
    {
        officialEventsModule.SendEventFreshExchangeMessage(exchangeItemData.Pid,Index);
    }

    private int getGoodsNum(int pid)
    {
        int num = 0;
        BasePrototype prototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(pid);
        // The owned count is read from a different module depending on the prototype's type.
        if (prototype is TalismanPrototype)
        {
            num = bagModule.GetTreasureSrcNum(pid);
        }
        else if (prototype is EquipmentPrototype)
        {
            num = equipsModule.GetSrcEquipNum(pid);
        }
        else
        {
            num = Utilities.GetUserGoodsNum(pid);
        }
        return num;
    }
}
