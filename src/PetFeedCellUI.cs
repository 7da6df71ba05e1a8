/*
 * Pet feeding panel. SetFeedUIInfo stores the pet and PetUI, shows the level and exp progress, and
 * lists every bag item whose use type raises pet exp. Clicking an item sends a UseItem
 * notification for one unit tagged with the pet id, and the UseItem response is passed to
 * PetModule. The item list is also rebuilt on each ui_Bag_Fresh notification; both listeners are
 * added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 宠物喂养面板：列出背包里增加宠物经验的道具，点一个道具喂给当前宠物一个。
/// 喂养用道具的 UseItem 请求，带上宠物 ID；返回的 petInfo 交给 PetModule。
/// </summary>
public class PetFeedCellUI : MonoBehaviour
{
    public UIButton button_Back;
    public UIGrid grid_Props; //放置动态创建的道具列表
    public UILabel lable_Level;
    public UILabel lable_Exp;
    public UISlider slider_Exp;

    private PetUI petUI;
    private PetItemData curPetData;
    private PetModule petModule;
    private BagModule bagModule;
    private GameObject objPropCell;
    private List<GameObject> propCellList = new List<GameObject>();

    private void Awake()
    {
        petModule = ModuleManager.Instance.GetModule<PetModule>();
        bagModule = ModuleManager.Instance.GetModule<BagModule>();
        objPropCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ChongWuWeiYangCell") as GameObject;
        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_Back, null, null);
        MessageController.Instance.AddNotification("UseItem", ResponseFeedPet);
        MessageController.Instance.AddNotification("ui_Bag_Fresh", RefreshPropsList);
    }

    private void OnDestroy()
    {
        // Removes the same two handler delegates that Awake registered.
        MessageController.Instance.RemoveNotification("UseItem", ResponseFeedPet);
        MessageController.Instance.RemoveNotification("ui_Bag_Fresh", RefreshPropsList);
    }

    /// <summary>
    /// 设置宠物的信息
    /// </summary>
    /// <param name="data"></param>
    /// <param name="ui"></param>
    public void SetFeedUIInfo(PetItemData data, PetUI ui)
    {
        curPetData = data;
        petUI = ui;

        // curExp is the exp within the current level, and the PetLevelupPrototype row for that
        // level gives the requirement; for example, 30 of 120 shows "30/120" and puts the slider
        // at 0.25.
        int curExp = petModule.GetPetCurrentLevelExp(curPetData);
        List<PetLevelupPrototype> levelUp = PrototypeManager.Instance.GetPrototypeList<PetLevelupPrototype>((int)EnumPrototype.PetLevelupPrototype);
        // Find returns null when no row matches the pet's level, so the lines below need the table
        // to cover every level a pet can have.
        PetLevelupPrototype levelData = levelUp.Find(p => p.Level == curPetData.PetLevel);
        lable_Level.text = curPetData.PetLevel.ToString();
        lable_Exp.text = curExp + "/" + levelData.Exp;
        // Casting to float keeps the division from truncating to 0 whenever exp is below the
        // requirement.
        slider_Exp.sliderValue = (float)curExp / levelData.Exp;

        // RefreshPropsList ignores its argument, so null works for this direct call.
        RefreshPropsList(null);
    }

    private void RefreshPropsList(Notification notify)
    {
        for (int i = 0; i < propCellList.Count; i++)
        {
            DestroyImmediate(propCellList[i]);
        }
        propCellList.Clear();

        // Only props whose use type is IncreasePetExp are listed; when there are none, the grid
        // stays empty.
        List<PropsItemData> propsList = bagModule.GetPropsListByUseType(EnumUseType.IncreasePetExp);
        for (int i = 0; i < propsList.Count; i++)
        {
            PropsItemData propData = propsList[i];
            GameObject obj = NGUITools.AddChild(grid_Props.gameObject, objPropCell);
            AtlasManager.SetSpriteName(obj.transform.Find("SpriteIcon").GetComponent<UISprite>(), propData.propsItemPrototype.Icon);
            AtlasManager.SetSpriteName(obj.transform.Find("SpriteBg").GetComponent<UISprite>(), propData.propsItemPrototype.BackIcon1);
            // Shows the item's use value, which is the exp it gives here.
            obj.transform.Find("LabelExp").GetComponent<UILabel>().text = "" + propData.propsItemPrototype.GetUseTypeValue();
            obj.transform.Find("LabelNum").GetComponent<UILabel>().text = "" + propData.ItemNum;
            // The prop data is bound as param1 so that ButtonOnClick_Feed can read it.
            UIManager.SetButtonEventHandler(obj, EnumButtonEvent.OnClick, ButtonOnClick_Feed, propData);
            propCellList.Add(obj);
        }
        grid_Props.Reposition();
    }

    #region 按钮响应事件

    /// <summary>
    ///     喂养
    /// </summary>
    private void ButtonOnClick_Feed(ButtonScript obj, object args, object param1, object param2)
    {
        PropsItemData propData = (PropsItemData)param1;
        Notification notify = new Notification("UseItem", this);
        notify["notification_connect_ui"] = true;
        notify["pid"] = propData.TemplateID;
        // Each click feeds a single unit.
        notify["num"] = 1;
        // petID names the pet that receives the item.
        notify["petID"] = curPetData.PetItemID;
        notify["notification_context_parameter"] = propData.TemplateID;
        notify.Send(true);
    }

    /// <summary>
    ///     返回
    /// </summary>
    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        // Returns PetUI to its info state, just as the skill panel's back button does.
        petUI.ChagePetUIState(PetUIState.PetUI_Info);
    }

    #endregion

    private void ResponseFeedPet(Notification notify)
    {
        // The pet comes back under "petInfo"; PetModule updates it and sends ui_PetInfo_Fresh,
        // which brings PetUI back here through SetFeedUIInfo.
        petModule.ResponseGetPetFeed(notify.Content as Dictionary<string, object>);
    }
}
