/*
 * Drives one row of the daily-login reward list, in either its login form or its recharge form.
 * IntiData must run before Unity calls Start, because Start wires the button and calls show, which
 * reads the item data. Refresh reruns show after the module's officialLoginRewardData changes.
 * show picks the matching reward dictionary and claimed-id list, toggles the button against the
 * already-claimed sprite and fills up to four icon slots. A click sends GetLoginReward or
 * GetPayReward for this row's id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfficialEventsLoginItem : MonoBehaviour
{
    private OfficialEventsLoginItemData itemData;
    /// <summary>
    /// Set once by IntiData: true makes this the recharge row, and false makes it the login row.
    /// </summary>
    private bool isNeedRecharge;

    public UIButton BtnReward;
    public UILabel[] LblNum;
    public UISprite[] SpIcon;
    public UISprite[] SpBg;
    public UILabel LblTips;
    public UISprite SpAlreadyReward;

    // Use this for initialization
    void Start()
    {
        UIManager.SetButtonEventHandler(BtnReward.gameObject, EnumButtonEvent.OnClick, BtnReward_Click);
        show();
    }

    private void BtnReward_Click(ButtonScript obj, object args, object param1, object param2)
    {
        var eventModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        var rewardData = eventModule.officialLoginRewardData;

        Notification notification = null;

        if (isNeedRecharge)
        {
            notification = new Notification("GetPayReward", this, null);
            // A recharge claim needs PayNum above 0. Otherwise the tip appears and the
            // notification already built is never sent.
            if (rewardData.PayNum <= 0)
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000825));
                return;
            }
        }
        else
        {
            notification = new Notification("GetLoginReward", this, null);
        }

        // pid names the entry to claim. OfficialEventsLoginUI listens for both notification names
        // and tells every row to Refresh.
        notification["pid"] = this.itemData.Id;

        //代表连接界面
        notification["notification_connect_ui"] = true;
        notification.Send();
    }


    public void IntiData(OfficialEventsLoginItemData data, bool isNeedRecharge)
    {
        this.itemData = data;
        this.isNeedRecharge = isNeedRecharge;
    }


    public void Refresh()
    {
        show();
    }


    private void show()
    {
        var eventModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        var rewardData = eventModule.officialLoginRewardData;


        Dictionary<int, int> reward = null;

        if (isNeedRecharge)
        {
            reward = itemData.RechargeReward;

            LblTips.gameObject.SetActive(true);

            // An id already in RechargeList, or in LoginList for the login row, counts as claimed:
            // the button hides and SpAlreadyReward shows.
            if (rewardData.RechargeList.Contains(itemData.Id))
            {
                BtnReward.gameObject.SetActive(false);
                SpAlreadyReward.gameObject.SetActive(true);
            }
            else
            {
                BtnReward.gameObject.SetActive(true);
                SpAlreadyReward.gameObject.SetActive(false);
            }
        }
        else
        {
            reward = itemData.LoginReward;

            LblTips.gameObject.SetActive(false);
            if (rewardData.LoginList.Contains(itemData.Id))
            {
                BtnReward.gameObject.SetActive(false);
                SpAlreadyReward.gameObject.SetActive(true);
            }
            else
            {
                BtnReward.gameObject.SetActive(true);
                SpAlreadyReward.gameObject.SetActive(false);
            }
        }

        int index = 0;
        foreach (var temp in reward)
        {
            // Slots fill in dictionary order and only four are used. Once index reaches 4 the
            // method returns, so a fifth reward is never drawn.
            if (index > 3)
                return;
            BasePrototype basePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(temp.Key);
            AtlasManager.SetSpriteName(SpIcon[index], basePrototype.Icon);
            AtlasManager.SetSpriteName(SpBg[index], basePrototype.BackIcon1);
            LblNum[index].text = temp.Value.ToString();

            index++;
        }
    }
}
