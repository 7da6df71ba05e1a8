/*
 * Shows one VIP tier of a limited-level package offer. Setting Source fills in the VIP icon and
 * the gold price and old price. It hides the buy button when that tier is in the activity's bought
 * list, or when no reward data exists for the activity. It also places one goods cell per reward
 * entry in a horizontal row. Clicking buy passes the tier and its gold price to the open
 * LimitLevelsToBuyVipUI. Dragging on the cell slides the reward row sideways, and releasing it
 * tweens the row back toward the first item or toward the last three. Awake loads the goods
 * prefab, so it has to run before Source is assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LimitLevelsToBuyVipUICell : MonoBehaviour
{
    public UIButton button_Buy;
    public UISprite sprite_Vip;

    public UILabel label_price;
    public UILabel label_oldPrice;
    public UISprite sprite_HasBuy;


    public GameObject objRewardList;


    private GameObject objRewardCell;
    private bool isDragLeft;     //对于拖拽物品列表时判断 物品列表的回弹
    /// <summary>
    /// Number of reward entries, set in Show; OnPress uses it with a spacing of 50 and three
    /// visible items to work out where the row snaps back to.
    /// </summary>
    private int goodsCount;
    private LimitLevelsToBuyVipModule limitLevelsToBuyVipModule;

    LimitLevelsToBuyVipUICellData source;
    /// <summary>
    /// Assigning the data rebuilds the whole display at once through Show, so the reward cells are
    /// spawned at the moment of assignment.
    /// </summary>
    public LimitLevelsToBuyVipUICellData Source
    {
        get { return source; }
        set
        {
            source = value;
            Show();
        }
    }

    void Awake()
    {
        objRewardCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheXianGouLiBaoUIGoodsCell") as GameObject;

        UIManager.SetButtonEventHandler(button_Buy.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Buy, null, null);
    }

    void Show()
    {
        // The sign is built as the package prototype id and the VIP level joined by a bar, for
        // example 1001|3 for prototype 1001 at VIP 3.
        UIManager.SetButtonEventHandlerSign(Source.limitDungeonVipPackagePrototype.PrototypeId + "|" + Source.vip, button_Buy.gameObject);
        limitLevelsToBuyVipModule = ModuleManager.Instance.GetModule<LimitLevelsToBuyVipModule>();
        goodsCount = Source.dicRewardList.Count;

        AtlasManager.SetSpriteName(sprite_Vip, "VIP_" + Source.vip);
        // Only the gold entry is shown; when the price list has no gold key, both the price and
        // the old price read 0.
        if (source.dicPriceList.ContainsKey((int)EnumBaseProperties.Gold))
        {
            label_price.text = "" + Source.dicPriceList[(int)EnumBaseProperties.Gold];
            label_oldPrice.text = "" + Source.dicOldPriceList[(int)EnumBaseProperties.Gold];
        }
        else
        {
            label_price.text = "0";
            label_oldPrice.text = "0";
        }
        // The button is swapped for the bought sprite in two cases: when this VIP level is in the
        // activity's bought list, and when no reward data exists for the activity. Otherwise the
        // visibility is left as it already was.
        LimitLevelsVipRewardData limitLevelsVipRewardData = limitLevelsToBuyVipModule.GetLimitLevelsVipRewardData(Source.actId);
        if (limitLevelsVipRewardData != null)
        {
            if (limitLevelsVipRewardData.buyRewardList.Contains(Source.vip))
            {
                button_Buy.gameObject.SetActive(false);
                sprite_HasBuy.gameObject.SetActive(true);
            }
        }
        else
        {
            button_Buy.gameObject.SetActive(false);
            sprite_HasBuy.gameObject.SetActive(true);
        }
        RefreshRewardList();
    }

    /// <summary>
    /// Each reward pair becomes a GoodsBean and is added as a child of objRewardList. The first
    /// sits at x = -60 and each later one 50 further right at y = 3, so four rewards land at -60,
    /// -10, 40 and 90.
    /// </summary>
    private void RefreshRewardList(Notification notify = null)
    {
        List<GoodsBean> list = new List<GoodsBean>();
        foreach (KeyValuePair<int, int> kvp in Source.dicRewardList)
        {
            list.Add(new GoodsBean(kvp.Key, kvp.Value));
        }

        float positionX = -60;
        int index = 0;
        foreach (GoodsBean val in list)
        {
            GameObject go = NGUITools.AddChild(objRewardList.gameObject, objRewardCell);
            LimitLevelsToBuyVipUIGoodsCell script = go.GetComponent<LimitLevelsToBuyVipUIGoodsCell>();
            script.Source = val;
            go.transform.localPosition = new Vector3(positionX, 3, 0);
            positionX += 50;
            index++;
        }
    }
    /// <summary>
    /// The gold price falls back to 0 when the price list has no gold entry, and it is sent
    /// together with the VIP level.
    /// </summary>
    private void ButtonOnClick_Buy(ButtonScript obj, object args, object param1, object param2)
    {
        GameDebug.Log("ButtonOnClick_Buy " + Source.vip);
        LimitLevelsToBuyVipUI ui = UIManager.Instance.GetUI<LimitLevelsToBuyVipUI>(EnumUIType.theLimitLevelsToBuyVipUI);
        int goldNum = 0;
        if (Source.dicPriceList.ContainsKey((int)EnumBaseProperties.Gold))
        {
            goldNum = Source.dicPriceList[(int)EnumBaseProperties.Gold];
        }
        ui.SendBuyActLimitReward(Source.vip, goldNum);
    }
    void OnClick()
    {
    }

    /// <summary>
    /// The delta is scaled by Game.Instance.dragDeltaOff. A scaled horizontal move between -1 and 1
    /// moves nothing and leaves isDragLeft as it was; larger moves shift the row and record the
    /// direction.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        Vector2 tempDelta = delta * Game.Instance.dragDeltaOff;
        if (tempDelta.x > 1)
        {
            isDragLeft = false;
            float positionx = objRewardList.transform.localPosition.x + tempDelta.x;
            objRewardList.transform.localPosition = new Vector3(positionx, objRewardList.transform.localPosition.y, objRewardList.transform.localPosition.z);
        }
        else if (tempDelta.x < -1)
        {
            isDragLeft = true;
            float positionx = objRewardList.transform.localPosition.x + tempDelta.x;
            objRewardList.transform.localPosition = new Vector3(positionx, objRewardList.transform.localPosition.y, objRewardList.transform.localPosition.z);
        }
    }
    /// <summary>
    /// Pressing stops any running tween so the finger takes over. On release, a row at x &gt;= 0,
    /// or one holding three items or fewer, tweens back to 0 over one second. Past that point v.x
    /// is negative, so the outcome rests on isDragLeft: a last leftward drag snaps to -(count - 3)
    /// * 50 (five items gives -100, even from -20), and a rightward one leaves the row where it is.
    /// </summary>
    void OnPress(bool isPressed)
    {
        Vector3 v = objRewardList.transform.localPosition;
        if (isPressed)
        {
            iTween.Stop(objRewardList.gameObject);
        }
        else
        {
            if (v.x >= 0)
            {
                iTween.MoveTo(objRewardList.gameObject, iTween.Hash("position", new Vector3(0, 0, 0), "islocal", true, "delay", 0, "time", 1.0f));
            }
            else
            {
                if (goodsCount <= 3)
                {
                    iTween.MoveTo(objRewardList.gameObject, iTween.Hash("position", new Vector3(0, 0, 0), "islocal", true, "delay", 0, "time", 1.0f));
                }
                else
                {
                    if (v.x <= goodsCount * 50 && isDragLeft)
                    {
                        iTween.MoveTo(objRewardList.gameObject, iTween.Hash("position", new Vector3(-(goodsCount - 3) * 50, 0, 0), "islocal", true, "delay", 0, "time", 1.0f));
                    }
                }
            }
        }
    }
}
