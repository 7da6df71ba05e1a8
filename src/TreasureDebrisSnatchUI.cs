/*
 * Shows one treasure shard's icon, quality-coloured name and description, and lets the player
 * start a snatch for it. SetUI takes the shard prototype id and, optionally, a
 * TreasureDebrisItemData whose count makes the screen show how many are owned instead of the
 * snatch button. The snatch button checks bag space, then sends "NewPlayerPlunderTalisman" during
 * the snatch newbie guide or "PlunderTalisman" otherwise. Both replies reach
 * ResponsePlunderTalisman, which stores the opponent data in SnatchModule and opens the treasure
 * snatch screen for the shard.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 碎片夺宝
/// </summary>
public class TreasureDebrisSnatchUI : BaseUI
{
    /// <summary>
    /// 碎片
    /// </summary>
    public GameObject obj_AlreadyParent;
    public UILabel lable_AlreadNum;

    public UIButton button_Close;
    public UIButton button_Snatch;
    public UISprite sprite_Head;
    public UISprite sprite_HeadBack;
    public UILabel lable_Name;
    public UILabel lable_Desc;

    /// <summary>
    /// 拥有碎片数量
    /// </summary>
    int debrisNum = 0;

    SnatchModule snatchModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTreasureDebrisSnatchUI;
    }

    TalismanComposePrototype treasureDebrisData;
    BagCheckFull checkFull;
    protected override void OnLoad()
    {
        // The bag-full checker is added as a component at load so ButtonOnClick_Snatch can use it.
        checkFull = gameObject.AddComponent<BagCheckFull>();
        snatchModule = ModuleManager.Instance.GetModule<SnatchModule>();
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, true, null);
        UIManager.SetButtonEventHandler(button_Snatch.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Snatch, true, null);
        MessageController.Instance.AddNotification("PlunderTalisman", ResponsePlunderTalisman);
        // Both request names share one response handler.
        MessageController.Instance.AddNotification("NewPlayerPlunderTalisman", ResponsePlunderTalisman);
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("PlunderTalisman", ResponsePlunderTalisman);
        MessageController.Instance.RemoveNotification("NewPlayerPlunderTalisman", ResponsePlunderTalisman);
        base.OnRelease();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams == null || uiParams.Length == 0) return;
        if (uiParams.Length > 0)
        {
            // uiParams[0] must be a boxed int prototype id; if no prototype is found,
            // ShowTreasureDebrisInfo changes nothing.
            treasureDebrisData = PrototypeManager.Instance.GetPrototype<TalismanComposePrototype>((int)uiParams[0]);
        }
        if (uiParams.Length > 1)
        {
            if (uiParams[1] != null && uiParams[1] is TreasureDebrisItemData)
            {
                TreasureDebrisItemData itemData = (TreasureDebrisItemData)uiParams[1];
                debrisNum = itemData.DebrisNum;
            }
        }
        ShowTreasureDebrisInfo();
        base.SetUI(uiParams);
    }

    void ShowTreasureDebrisInfo()
    {
        if (treasureDebrisData != null)
        {
            // The defaults (count hidden, snatch button shown) are applied first on every call, so
            // a zero count always ends with the snatch button visible.
            obj_AlreadyParent.SetActive(false);
            button_Snatch.gameObject.SetActive(true);
            AtlasManager.SetSpriteName(sprite_Head, treasureDebrisData.Icon);
            AtlasManager.SetSpriteName(sprite_HeadBack, treasureDebrisData.BackIcon1);
            lable_Name.text = "" + Utilities.GetQualityColorStr(treasureDebrisData.Quality) + treasureDebrisData.Name;
            lable_Desc.text = treasureDebrisData.Desc;
            if (debrisNum != 0)
            {
                obj_AlreadyParent.SetActive(true);
                button_Snatch.gameObject.SetActive(false);
                lable_AlreadNum.text = "" + debrisNum;
            }
        }
    }

    void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(new EnumUIType[] { GetUIType() });
    }

    void ButtonOnClick_Snatch(ButtonScript obj, object args, object param1, object param2)
    {
        BagType[] checkType = new BagType[] { BagType.BagType_Props, BagType.BagType_Treasure, BagType.BagType_Equip, BagType.BagType_EquipDebris, BagType.BagType_Generals};
        // A full bag in any of these five bag types stops the snatch before any request is sent.
        if (checkFull.CheckBagFull(checkType)) return;
        NewbieGuideModule module = ModuleManager.Instance.GetModule<NewbieGuideModule>();
        if (module.GetNewbieType() == NewbieGuideType.NewbieGuide_Snatch)
        {
            Notification notification = new Notification("NewPlayerPlunderTalisman", this, null);
            notification["notification_connect_ui"] = true;
            notification["shardID"] = treasureDebrisData.PrototypeId;
            notification.Send(true, true, null);
        }
        else
        {
            Notification notification = new Notification("PlunderTalisman", this, null);
            notification["notification_connect_ui"] = true;
            notification["shardID"] = treasureDebrisData.PrototypeId;
            notification.Send(true, true, null);
        }
    }

    void ResponsePlunderTalisman(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        snatchModule.ResponsePlunderInfo(dict);
        // The shard id passed here is the same parameter SnatchWinUI passes when it reopens this
        // opponent screen.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theTreasureSnatchUI, treasureDebrisData.PrototypeId);
    }
}
