/*
 * Shows the entry window for an elite dungeon. On load it looks up the elite level currently
 * chosen in PVEModule, shows its name and lays out its drop list as a grid of item cells.
 * Confirming checks that elite attempts remain and that none of the checked bags are full, then
 * switches to the level's scene. Closing only shuts the window.
 */
using UnityEngine;

public class PVEBeginEliteUI : BaseUI
{
    public UIButton button_Close;
    public UIButton button_Confire;
    public UILabel label_Name;
    public UIPanel panel_List;

    GameObject objGoodsCell;
    PVEModule pveModule;
    PVEEliteItemData Source;
    /// <summary>
    /// Added as a component in OnLoad. A true result from its CheckBagFull stops the confirm before
    /// any scene change.
    /// </summary>
    BagCheckFull checkFull;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePVEBeginEliteUI;
    }

    protected override void OnLoad()
    {
        checkFull = gameObject.AddComponent<BagCheckFull>();

        pveModule = ModuleManager.Instance.GetModule<PVEModule>();

        // Source is fixed once per load from CurrBattleEliteLevel, so that level must be set
        // before the window opens. Both Show and ShowRewardItem read it.
        Source = pveModule.GetPVEEliteItemData(pveModule.CurrBattleEliteLevel);

        objGoodsCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell_High") as GameObject;

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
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
        base.OnRelease();
    }

    private void Show()
    {
        label_Name.text = Source.dungeonElitePrototype.Name;
    }

    /// <summary>
    /// Places cells five to a row, 55 units apart, starting at (-110, 70). After every fifth cell,
    /// x returns to -110 and y drops by 55. Example: cells 1 to 5 sit at x -110, -55, 0, 55 and 110
    /// on y 70, and cell 6 sits at (-110, 15).
    /// </summary>
    private void ShowRewardItem()
    {
        float startX = -110;
        float startY = 70;

        int j = 1;

        foreach (int itemId in Source.dungeonElitePrototype.ShowDropList)
        {
            GameObject objGoodsCellItem = NGUITools.AddChild(panel_List.gameObject, objGoodsCell);
            GoodsCell goodsCell = objGoodsCellItem.GetComponent<GoodsCell>();
            GoodsBean goodsBean = new GoodsBean(itemId);

            goodsCell.SetGoodsCellData(goodsBean.basePrototype.PrototypeId
                , goodsBean.basePrototype.BackIcon1
                , goodsBean.basePrototype.Icon
                , string.Empty
                , Utilities.GetQualityColorStr(goodsBean.basePrototype.Quality) + goodsBean.basePrototype.Name
                , EnumGoodsCellNumPos.NULL, false, false);

            objGoodsCellItem.transform.localPosition = new Vector3(startX, startY, 0);

            if (j % 5 != 0)
            {
                startX += 55;
            }
            else
            {
                startY += -55;
                startX = -110;
            }

            j++;
        }
    }

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.thePVEBeginEliteUI);
    }

    private void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
    {
        // A zero count shows a tip and returns before any bag check or scene change.
        if (pveModule.pveEliteAttackNum == 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000802));
            return;
        }

        if (checkFull.CheckBagFull(BagType.BagType_Props, BagType.BagType_Treasure, BagType.BagType_Equip, BagType.BagType_EquipDebris, BagType.BagType_Generals))
        {
            return;
        }

        // The scene is chosen by the elite entry's TemplateID, not by the prototype id.
        Game.Instance.ChangeScene(Source.TemplateID);
    }
}
