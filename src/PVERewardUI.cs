/*
 * Popup for one star reward box, showing its star threshold, the goods it holds and a claim button
 * whose look follows the box state. The PVERewardUIData arrives as the first UI parameter in
 * SetUI, and OnLoadData draws it. The confirm button sends a getActReward request for the current
 * chapter and that star value. The response handler, registered in OnLoad and removed in
 * OnRelease, stores the returned chapter data in PVEModule, announces the claim and closes the
 * popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVERewardUI : BaseUI
{
    public UIButton button_Close;
    public UIButton button_Confire;
    public UISprite sprite_Get;

    public UILabel label_StarNum;
    public UIPanel panel_List;

    GameObject objGoodsCell;
    PVEModule pveModule;
    PVEBigItemData Source;
    PVERewardUIData uiData;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePVERewardUI;
    }

    protected override void OnLoad()
    {
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        // Source is the chapter the module marks as current, the same id the confirm request sends
        // as actID.
        Source =pveModule.GetPVEBigItemData(pveModule.currBattleBigLevel);
        objGoodsCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire);


        // Subscribed here and removed in OnRelease, so a released popup no longer handles claim
        // responses.
        MessageController.Instance.AddNotification("getActReward", ResponseGetActRewardData);
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            // uiData is the PVERewardUIData the reward cell passes when it opens this UI; Show and
            // ShowRewardItem both read it.
            uiData = (PVERewardUIData)uiParams[0];
        }
        base.SetUI(uiParams);
    }


    protected override void OnLoadData()
    {
        Show();
        ShowRewardItem();
        base.OnLoadData();
    }



    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("getActReward", ResponseGetActRewardData);

        base.OnRelease();
    }

    void Show()
    {
        label_StarNum.text = "" + uiData.Star;
        // State 0 (stars not reached) leaves the confirm button in place but disabled. State 1
        // shows the button and hides the claimed mark, and state 2 does the reverse. Other values
        // change nothing.
        switch (uiData.State)
        {
            case 0:
                button_Confire.isEnabled = false;
                break;
            case 1:
                sprite_Get.gameObject.SetActive(false);
                button_Confire.gameObject.SetActive(true);
                break;
            case 2:
                sprite_Get.gameObject.SetActive(true);
                button_Confire.gameObject.SetActive(false);
                break;
        }
    }

    #region RewardItemShow
    void ShowRewardItem()
    {
        // Goods cells go in one row starting at x -100 with a step of 55, so three goods sit at
        // -100, -45 and 10.
        float off = -100f;
        foreach (var item in uiData.dicRewardGoods)
        {
            GameObject _obj = NGUITools.AddChild(panel_List.gameObject, objGoodsCell);
            GoodsCell _goodsCell = _obj.GetComponent<GoodsCell>();
            GoodsBean _goods = new GoodsBean(item.Key, item.Value);

            _goodsCell.SetGoodsCellData(_goods.basePrototype.PrototypeId, _goods.basePrototype.BackIcon1, _goods.basePrototype.Icon, "" + _goods.num, Utilities.GetQualityColorStr(_goods.basePrototype.Quality) + _goods.basePrototype.Name, EnumGoodsCellNumPos.Right);

            _obj.transform.localPosition = new Vector3(off, 0, 0);
            off += 55;
        }
    }
    #endregion

    void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
    {
        // The request names the chapter by currBattleBigLevel and the box by its star threshold.
        // The popup stays open until ResponseGetActRewardData arrives.
        Notification _notification = new Notification("getActReward", this);
        _notification["notification_connect_ui"] = true;
        _notification["actID"] = pveModule.currBattleBigLevel;
        _notification["point"] = uiData.Star;
        _notification.Send(true);
    }

    void ResponseGetActRewardData(Notification notify)
    {
        Dictionary<string, object> dicMsg = notify.Content as Dictionary<string, object>;

        //更新数据
        Dictionary<string, object> dicDungeonAct = dicMsg["nowDungeonAct"] as Dictionary<string, object>;

        // The reply's nowDungeonAct entry is parsed into a new PVEBigItemData, which replaces the
        // module's copy under its TemplateID.
        PVEBigItemData _pveBigItemData = PVEBigItemData.GetPVEBigItemData(dicDungeonAct);
        pveModule.SetPVEBigItemData(_pveBigItemData.TemplateID, _pveBigItemData);

        // The popup reports the reward button response to the guide mask, then broadcasts
        // PVERewardUIGetActRewardSuccess to other views, and closes itself last.
        Notification _notificaction1 = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_PveGetReward);
        _notificaction1.Send(false);
        MessageController.Instance.SendNotification("PVERewardUIGetActRewardSuccess", this);
        UIManager.Instance.CloseMutexUI(GetUIType());
    }


}
