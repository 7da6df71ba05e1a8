/*
 * Shows the current online-time reward: its goods icons and either a countdown or a claim button.
 * OnLoadData looks up the prototype named by the module's next-reward id, draws its icons and tags
 * the claim button. OnUpdate then refreshes the countdown text every frame. Claiming sends an
 * "eventOnline" request, whose handler resets the stored online-time value and loads the reply
 * into OfficialWelfareModule. It then shows the next reward, or closes the window when the next id
 * is 0.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 在线领取忠诚度
/// </summary>
public class OfficialWelfareOnLineUI : BaseUI
{
    public UIButton button_Close;
    public UIButton button_Get;

    public UILabel label_Time;
    public UILabel lable_desc;
    public UIPanel panel_List;
    private GameObject objRewardCell = null;
    private OfficialWelfareModule officialWelfareModule = null;
    /// <summary>
    /// Null when the next-reward id matches no prototype. Show then leaves the labels and button
    /// untouched, and RefreshRewardList leaves the panel empty.
    /// </summary>
    private OnlineTimeRewardPrototype onlineTimeRewardPrototype;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialWelfareOnLineUI;
    }
    protected override void OnLoad()
    {
        officialWelfareModule = ModuleManager.Instance.GetModule<OfficialWelfareModule>();
        objRewardCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell_High") as GameObject;

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(button_Get.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Get, null, null);

        MessageController.Instance.AddNotification("eventOnline", ResponseGetOfficialWelfareOnLineData);

        base.OnLoad();
    }
    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }
    protected override void OnLoadData()
    {
        Show();
        RefreshRewardList(null);
        base.OnLoadData();
        // Tagged only after Show has picked the prototype, so the sign carries the current reward
        // id.
        if (onlineTimeRewardPrototype != null)
        {
            UIManager.SetButtonEventHandlerSign(onlineTimeRewardPrototype.PrototypeId + "", button_Get.gameObject);
        }
    }

    protected override void OnUpdate(float deltaTime)
    {
        // A countdown id of -1 is treated as no timer running, so the reward shows as claimable.
        // The running branch only updates text and relies on Show having hidden the button and
        // shown the time label.
        if (officialWelfareModule.officialWelfareOnLineCountDownId != -1)
        {
            lable_desc.text = LanguageManager.Instance.GetText(30179);
            label_Time.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(officialWelfareModule.officialWelfareOnLineCountDownId);
        }
        else
        {
            lable_desc.text = LanguageManager.Instance.GetText(30180);
            button_Get.gameObject.SetActive(true);
            label_Time.gameObject.SetActive(false);
        }

        base.OnUpdate(deltaTime);
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("eventOnline", ResponseGetOfficialWelfareOnLineData);
        base.OnRelease();
    }
    private void Show()
    {
        // Runs again after each successful claim, once the module holds the next reward id.
        onlineTimeRewardPrototype = PrototypeManager.Instance.GetPrototype<OnlineTimeRewardPrototype>(officialWelfareModule.officialWelfareOnLineNextId);

        if (onlineTimeRewardPrototype != null)
        {
            if (officialWelfareModule.officialWelfareOnLineCountDownId != -1)
            {
                lable_desc.text = LanguageManager.Instance.GetText(30179);
                button_Get.gameObject.SetActive(false);
                label_Time.gameObject.SetActive(true);
                label_Time.text = CountDownTimeModule.Instance.GetRemainingTimeClockText(officialWelfareModule.officialWelfareOnLineCountDownId);
            }
            else
            {
                lable_desc.text = LanguageManager.Instance.GetText(30180);
                button_Get.gameObject.SetActive(true);
                label_Time.gameObject.SetActive(false);
            }
        }
    }
    #region Button触发
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    private void ButtonOnClick_Get(ButtonScript obj, object args, object param1, object param2)
    {
        SendGetOfficialWelfareOnLineDataMessage(onlineTimeRewardPrototype.PrototypeId + "");
    }
    #endregion

    #region/////////////////////     InputRespond     //////////////////////

    #endregion
    #region/////////////////////    MessageHandler    //////////////////////
    /// <summary>
    /// Old icons are removed before the null check, so a missing prototype leaves an empty panel
    /// rather than the previous reward's goods.
    /// </summary>
    private void RefreshRewardList(Notification notify)
    {
        //清空
        foreach (Transform temp in panel_List.transform)
        {
            Destroy(temp.gameObject);
        }

        if (onlineTimeRewardPrototype == null)
        {
            return;
        }

        float positionX = 0;
        int loop = 0;
        foreach (KeyValuePair<int, int> pair in onlineTimeRewardPrototype.dicReward)
        {
            GameObject objItem = NGUITools.AddChild(panel_List.gameObject, objRewardCell);
            GoodsBean goodsBean = new GoodsBean(pair.Key, pair.Value);
            GoodsCell cell = objItem.GetComponent<GoodsCell>();
            cell.SetGoodsCellData(goodsBean.basePrototype.PrototypeId, goodsBean.basePrototype.BackIcon1, goodsBean.basePrototype.Icon, "" + goodsBean.Num, Utilities.GetQualityColorStr(goodsBean.basePrototype.Quality) + goodsBean.basePrototype.Name, EnumGoodsCellNumPos.Right, false, false, -1, true);
            // Icons sit at y = 10 and step right by 55 (0, 55, 110 for three goods). Only the
            // collider depth is then set to 20; its width and height keep the prefab values.
            objItem.transform.localPosition = new Vector3(positionX, 10, 0);
            // 先修改边框显示问题
            objItem.GetComponent<BoxCollider>().size = new Vector3(objItem.GetComponent<BoxCollider>().size.x, objItem.GetComponent<BoxCollider>().size.y, 20);

            positionX += 55;
            loop++;
        }
    }

    public void SendGetOfficialWelfareOnLineDataMessage(string rewardId)
    {
        Notification notify = new Notification("eventOnline", this);
        notify["notification_connect_ui"] = true;
        notify["rewardID"] = rewardId;
        notify.Send();
    }

    private void ResponseGetOfficialWelfareOnLineData(Notification notify)
    {
        // The stored online-time value under the module's key is set to 0 before the new reward
        // data is loaded.
        PlayerPrefs.SetInt(officialWelfareModule.officialWelfareOnLineTimeKey, 0);
        Dictionary<string, object> session = notify.Content as Dictionary<string, object>;
        officialWelfareModule.LoadOfficialWelfareOnLineData(session);

        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30119));
        //下一次 不为 0
        if (officialWelfareModule.officialWelfareOnLineNextId != 0)
        {
            Show();
            RefreshRewardList(null);
        }
        else
        {
            // A next id of 0 means no further online reward, so the window closes instead of
            // redrawing.
            UIManager.Instance.CloseMutexUI(GetUIType());
        }
    }

    #endregion
}
