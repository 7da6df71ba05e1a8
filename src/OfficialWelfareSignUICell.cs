/*
 * One row of the monthly sign-in reward list. Awake caches the welfare module, loads the goods
 * cell prefab and hooks up the claim button. Assigning Source then runs Show, which lists the
 * row's rewards, sets the claim state from the login count and the claimed list, and shows the VIP
 * badge. Clicking claim asks the open OfficialWelfareSignUI to send the request for this row's
 * prototype id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class OfficialWelfareSignUICell : MonoBehaviour
{
    public UIButton button_Get;//按钮
    public UISprite sprite_Get;//已领取
    public UILabel label_Days;//签到天数
    public UISprite sprite_Vip;//Vip额外可以领取
    public GameObject object_Vip;

    public GameObject objRewardList;
    private GameObject objRewardCell;

    private OfficialWelfareModule officialWelfareModule;

    private MonthRewardPrototype source;

    /// <summary>
    /// Setting this redraws the row, so Awake must already have run, because Show relies on the
    /// module and prefab it loads.
    /// </summary>
    public MonthRewardPrototype Source
    {
        set
        {
            source = value;
            Show();
        }
        get
        {
            return source;
        }
    }
    private void Awake()
    {
        officialWelfareModule = ModuleManager.Instance.GetModule<OfficialWelfareModule>();
        objRewardCell = ResourcesManager.Instance.ResourcesLoad(UIPrefabPathManager.controlPrefabPath_GoodsCell) as GameObject;
        UIManager.SetButtonEventHandler(button_Get.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Get, null, null);
    }
    private void Show()
    {
        label_Days.text = string.Empty + Source.Days;
        RefreshRewardList(null);
        // With month data, the row is claimable once LoginNum reaches Days, unless its id is
        // already in RewardList; then the button is swapped for the claimed sprite. Below Days the
        // button is disabled. Without month data, only the day-1 row stays enabled.
        if (officialWelfareModule.officialWelfareMonthData != null)
        {
            if (officialWelfareModule.officialWelfareMonthData.LoginNum >= Source.Days)
            {
                if (officialWelfareModule.officialWelfareMonthData.RewardList.Contains(Source.PrototypeId))
                {
                    button_Get.gameObject.SetActive(false);
                    sprite_Get.gameObject.SetActive(true);
                }
            }
            else
            {
                button_Get.isEnabled = false;
            }
        }
        else//首日默认可领取
        {
            if (Source.Days != 1)
            {
                button_Get.isEnabled = false;
            }
        }

        // A VIPlevel of -1 hides the VIP badge; otherwise the sprite name is VIP_ plus the level,
        // such as VIP_3.
        if (Source.VIPlevel != -1)
        {
            object_Vip.SetActive(true);
            AtlasManager.SetSpriteName(sprite_Vip, "VIP_" + Source.VIPlevel);
        }
        else
        {
            object_Vip.SetActive(false);
        }
    }

    private void ButtonOnClick_Get(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        OfficialWelfareSignUI officialWelfareSignUI = UIManager.Instance.GetUI<OfficialWelfareSignUI>(EnumUIType.theOfficialWelfareSignUI);
        officialWelfareSignUI.SendGetOfficialWelfareMonthDataMessage(string.Empty + Source.PrototypeId);
    }

    /// <summary>
    /// 刷新物品列表
    /// </summary>
    private void RefreshRewardList(Notification notify)
    {
        float x = 0;
        int i = 0;
        foreach (KeyValuePair<int, int> kvp in Source.dicReward)
        {
            // Each entry of dicReward gets a cell, placed left to right 46 units apart at y 5.
            GameObject goodsCell = NGUITools.AddChild(objRewardList.gameObject, objRewardCell);

            GoodsBean goodsBean = new GoodsBean(kvp.Key, kvp.Value);

            GoodsCell goodscell = goodsCell.GetComponent<GoodsCell>();
            goodscell.SetGoodsCellData(goodsBean.basePrototype.PrototypeId, goodsBean.basePrototype.BackIcon1, goodsBean.basePrototype.Icon, string.Empty + goodsBean.Num, Utilities.GetQualityColorStr(goodsBean.basePrototype.Quality) + goodsBean.basePrototype.Name, EnumGoodsCellNumPos.Right, false, false,-1,true);

            goodsCell.transform.localPosition = new Vector3(x, 5, 0);

            // The collider keeps its x and y size but gets a depth of 20.
            goodsCell.GetComponent<BoxCollider>().size = new Vector3(goodsCell.GetComponent<BoxCollider>().size.x, goodsCell.GetComponent<BoxCollider>().size.y, 20);
            x = x + 46;
            i++;
        }
    }
}
