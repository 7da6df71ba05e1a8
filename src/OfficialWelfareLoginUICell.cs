/*
 * Displays one login-reward row: its day number, a strip of goods icons and its claim state, all
 * redrawn whenever Source is assigned. A claim goes through the open OfficialWelfareLoginUI, which
 * sends the request and rebuilds the rows once the reply is stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class OfficialWelfareLoginUICell : MonoBehaviour
{
    public UIButton button_Get;
    public UISprite sprite_Get;
    public UILabel label_Days;
    public GameObject objRewardList;
    private GameObject objRewardCell = null;
    private OfficialWelfareModule officialWelfareModule = null;
    private LoginRewardPrototype source;

    public LoginRewardPrototype Source
    {
        get { return source; }
        set
        {
            // Show uses the module and prefab resolved in Awake, which Unity runs when the list
            // instantiates the prefab, before it assigns Source. The button is tagged with the
            // prototype id after the redraw.
            source = value;
            Show();
            UIManager.SetButtonEventHandlerSign("" + Source.PrototypeId, button_Get.gameObject);
        }
    }


    void Awake()
    {
        officialWelfareModule = ModuleManager.Instance.GetModule<OfficialWelfareModule>();
        objRewardCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;
        UIManager.SetButtonEventHandler(button_Get.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Get, null, null);
    }

    private void Show()
    {
        label_Days.text = "" + Source.Days;
        RefreshRewardList(null);

        // Follows the same rules as the list's IsReceive. A claimed reward shows the stamp sprite
        // and hides the button, and a day not yet reached disables the button. With no login data
        // only the day-1 row stays enabled, and a claimable row leaves the button as the prefab
        // set it.
        if (officialWelfareModule.officialWelfareLoginData != null)
        {
            if (officialWelfareModule.officialWelfareLoginData.LoginNum >= Source.Days)
            {
                if (officialWelfareModule.officialWelfareLoginData.RewardList.Contains(Source.PrototypeId))
                {
                    sprite_Get.gameObject.SetActive(true);
                    button_Get.gameObject.SetActive(false);
                }
            }
            else
            {
                button_Get.isEnabled = false;
            }
        }
        else
        {
            if (Source.Days != 1)
            {
                button_Get.isEnabled = false;
            }
        }
    }

    #region Button触发
    private void ButtonOnClick_Get(ButtonScript obj, object args, object param1, object param2)
    {
        // Goes through the open login window rather than sending directly, so the reply reaches
        // the handler that rebuilds these rows.
        OfficialWelfareLoginUI ui = UIManager.Instance.GetUI<OfficialWelfareLoginUI>(EnumUIType.theOfficialWelfareLoginUI);
        ui.SendGetOfficialWelfareLoginDataMessage("" + Source.PrototypeId);
    }
    #endregion
    #region/////////////////////     InputRespond     //////////////////////

    #endregion

    #region/////////////////////    MessageHandler    //////////////////////
    private void RefreshRewardList(Notification notify)
    {
        // Icons sit at y = 5 and step right by 46, so three goods land at x = 0, 46 and 92.
        float positionX = 0;
        int loop = 0;
        foreach (KeyValuePair<int, int> pair in Source.dicReward)
        {
            GameObject objItem = NGUITools.AddChild(objRewardList.gameObject, objRewardCell);
            GoodsBean goodsBean = new GoodsBean(pair.Key, pair.Value);
            GoodsCell cell = objItem.GetComponent<GoodsCell>();
            cell.SetGoodsCellData(goodsBean.basePrototype.PrototypeId, goodsBean.basePrototype.BackIcon1, goodsBean.basePrototype.Icon, "" + goodsBean.Num, Utilities.GetQualityColorStr(goodsBean.basePrototype.Quality) + goodsBean.basePrototype.Name, EnumGoodsCellNumPos.Right, false, false, -1, true);
            objItem.transform.localPosition = new Vector3(positionX, 5, 0);
            positionX += 46;
            loop++;
        }
    }
    #endregion
}
