/*
 * Shows the totals earned from a run of repeated fights on the current PVE small level. The level
 * is fixed at load from pveModule.currBattleSmallLevel, and the run length arrives through SetUI.
 * Show multiplies the level's coin and soul rewards and an experience formula by that count, then
 * hands the totals to the slider animation. ShowRewardItem lays out one cell per entry in the
 * module's drop list. Closing the window may open the upgrade screen and then sends a
 * notification, which PVELevelUI uses to rebuild its level list.
 */
using UnityEngine;

public class PVEContinuousFIghtRewardUI : BaseUI
{
    public UIButton button_Close;

    public UILabel label_Silver;
    public UILabel label_WillSoul;
    public UILabel label_Exp;

    public UIPanel panel_RewardList;

    public ExpSliderAnimation expAnimation;

    private GameObject objGoodsCell;

    private PVEModule pveModule;

    private PlayerModule playerModule;

    private PVESmallItemData pveSmallItemData;

    /// <summary>
    /// Number of fights in the run. It defaults to 1 and is parsed from the string form of the
    /// first UI parameter.
    /// </summary>
    private int continuousCount = 1;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePVEContinuousFIghtRewardUI;
    }

    protected override void OnLoad()
    {
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();

        playerModule = ModuleManager.Instance.GetModule<PlayerModule>();

        pveSmallItemData = pveModule.GetPVESmallItemData(pveModule.currBattleSmallLevel);

        objGoodsCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell_High") as GameObject;

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);


        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            continuousCount = int.Parse(uiParams[0].ToString());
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
        base.OnRelease();
    }

    private void Show()
    {
        float silverPost = 0;
        float willSoulPost = 0;

        // Star level 1 pays the base rewards, and levels 2 and 3 pay 1.5 times as much; any other
        // value leaves both at 0. Example: CoinReward 100 at 3 stars over 5 fights gives 150 × 5 =
        // 750 after truncation to int.
        switch (pveModule.currBattleStarLevel)
        {
            case 1:
                silverPost = pveSmallItemData.dungeonPrototype.CoinReward;
                willSoulPost = pveSmallItemData.dungeonPrototype.SoulReward;
                break;
            case 2:
            case 3:
                silverPost = pveSmallItemData.dungeonPrototype.CoinReward * 1.5f;
                willSoulPost = pveSmallItemData.dungeonPrototype.SoulReward * 1.5f;
                break;
        }

        label_Silver.text = "0";
        label_WillSoul.text = "0";
        label_Exp.text = "0";

        // Experience is major level × 10 × fights × the player's experience multiplier, so level
        // 20, 3 fights and a multiplier of 2 give 1200.
        int expPos = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel)) * 10 * continuousCount * playerModule.playerStatusExpTimes;

        expAnimation.PlayEffect((int)(silverPost * continuousCount), (int)(willSoulPost * continuousCount), expPos, 0.7f);
    }

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.thePVEContinuousFIghtRewardUI);

        pveModule.SetShowMystery();

        //检查主角是否升级，如果是，打开升级界面
        HeroModule hm = ModuleManager.Instance.GetModule<HeroModule>();

        if (hm != null)
        {
            if (hm.isMajorHeroUpLevel)
            { 
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theUpgradeUI);
            }
        }

        // PVELevelUI listens for this to reload its big-level data and rebuild its level list.
        MessageController.Instance.SendNotification("PVERewardUIGetActRewardSuccess", this, null, false);
    }

    private void ShowRewardItem()
    {
        float x = -90;
        float y = 40;
        int i = 1;

        foreach (GoodsBean good in pveModule.pveNormalDropList)
        {
            GameObject go = NGUITools.AddChild(panel_RewardList.gameObject, objGoodsCell);
            GoodsCell goodsCell = go.GetComponent<GoodsCell>();
            goodsCell.SetGoodsCellData(good.basePrototype.PrototypeId,
                                      good.basePrototype.BackIcon1,
                                      good.basePrototype.Icon,
                                      "" + good.num,
                                      Utilities.GetQualityColorStr(good.basePrototype.Quality) + good.basePrototype.Name,
                                      EnumGoodsCellNumPos.Right,
                                      false, false, -1, false);
            go.transform.localPosition = new Vector3(x, y, 0);

            // Cells are placed four per row, 62 apart, starting at x = -90; after every fourth
            // cell the next row starts 55 lower. Items 1–4 sit at x -90, -28, 34 and 96 on y 40,
            // and item 5 goes to (-90, -15).
            if (i % 4 != 0)
            {
                x += 62;
            }
            else
            {
                y += -55;
                x = -90;
            }

            i++;
        }
    }
}
