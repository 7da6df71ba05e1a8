/*
 * Shows the tower battle victory screen. OnLoad caches the hero and tower modules, loads the
 * reward cell prefab and starts a win particle effect. SetUI records whether the battle was a
 * normal or a hidden tower. OnLoadData then fills the labels, the level progress slider and a
 * three-column reward grid. OnDoDestroy removes the particle effect by the id saved when it
 * started, and Confirm returns to the tower UI in the home city.
 */
using UnityEngine;

public class TowerBattleOverWinUI : BaseUI
{
    public UIButton button_Share;
    public UIButton button_Confire;
    public UILabel label_TowerName;
    public UILabel label_Silver;
    public UILabel label_WillSoul;
    public UILabel label_Exp;
    public UILabel label_Level;
    public UISlider slider_Level;
    public UILabel label_FightPower;

    public UIPanel panel_RewardList;
    private GameObject objGoodsCell;
    private HeroModule heroModule;
    TowerModule towerModule;

    private EnumTowerBattleType currTowerType;
    /// <summary>
    /// Id returned when the win effect started in OnLoad; OnDoDestroy needs it to delete that
    /// effect.
    /// </summary>
    private int effectId;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTowerBattleOverWinUI;
    }

    protected override void OnLoad()
    {
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        towerModule = ModuleManager.Instance.GetModule<TowerModule>();

        objGoodsCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;

        UIManager.SetButtonEventHandler(button_Share.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Share, null, null);
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire, null, null);

        effectId = UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_PveFightWin);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        // With no parameters the method returns before base.SetUI, and currTowerType keeps its
        // earlier value.
        if (uiParams == null || uiParams.Length == 0)
        {
            return;
        }
        currTowerType = (EnumTowerBattleType)uiParams[0];
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        Init();
        ShowRewardItem();
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    protected override void OnDoDestroy()
    {
        UIParticleEffectManager.Instance.DelectEffect(effectId);
        base.OnDoDestroy();
    }

    private void Init()
    {
        // On the iOS App Store build the share button is hidden.
        if (GamePlatform.Instance.IsIosAppStore())
        {
            Utilities.SetObjIsActive(button_Share.gameObject, false);
        }
        // Only a normal tower shows silver and soul rewards from its prototype; a hidden tower
        // shows "0" for both.
        if (currTowerType == EnumTowerBattleType.normal)
        {
            label_TowerName.text = towerModule.towerPrototype.Name;
            label_Silver.text = towerModule.towerPrototype.CoinReward.ToString();
            label_WillSoul.text = towerModule.towerPrototype.SoulReward.ToString();
        }
        else
        {
            label_TowerName.text = towerModule.hideTowerPrototype.Name;
            label_Silver.text = "0";
            label_WillSoul.text = "0";
        }

        label_Exp.text = "0";
        label_Level.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel);
        label_FightPower.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
        // The slider shows progress within the current level: (next-has exp minus current-level
        // exp) divided by (next exp minus current-level exp). For example, 1000, 1300 and 2000
        // give 300 / 1000 = 0.3.
        float f1 = heroModule.GetMajorHeroItemData().GetCurLevelExp();
        float f2 = heroModule.GetMajorHeroItemData().GetNextHasExp() - f1;
        float f3 = heroModule.GetMajorHeroItemData().GetNextExp() - f1;
        slider_Level.sliderValue = (float)f2 / (float)f3;
    }

    /// <summary>
    /// Places one GoodsCell per reward on a grid three columns wide, starting at (-55, 19.5) with a
    /// 55-unit step. Items 1 to 3 go at x -55, 0 and 55, and item 4 starts a new row at (-55,
    /// -35.5). A null reward list adds nothing.
    /// </summary>
    private void ShowRewardItem()
    {
        float x = -55f;
        float y = 19.5f;
        int index = 1;
        if (towerModule.towerRewardList != null)
        {
            foreach (GoodsBean goods in towerModule.towerRewardList)
            {
                GameObject cellItem = NGUITools.AddChild(panel_RewardList.gameObject, objGoodsCell);
                GoodsCell cell = cellItem.GetComponent<GoodsCell>();
                // The name text is prefixed with the colour string for the item's quality.
                cell.SetGoodsCellData(goods.basePrototype.PrototypeId, goods.basePrototype.BackIcon1, goods.basePrototype.Icon, "" + goods.num, Utilities.GetQualityColorStr(goods.basePrototype.Quality) + goods.basePrototype.Name, EnumGoodsCellNumPos.Right, false, false);
                cellItem.transform.localPosition = new Vector3(x, y, 0);

                // After every third item, x resets and y drops one row; otherwise x moves one
                // column right.
                if ((index) % 3 != 0)
                {
                    x += 55f;
                }
                else
                {
                    y += -55f;
                    x = -55f;
                }
                index++;
            }
        }
    }

    private void ButtonOnClick_Share(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30122));
    }

    private void ButtonOnClick_Confire(ButtonScript obj, object args, object param1, object param2)
    {
        Game.Instance.ChangeScene(EnumSceneType.homeCity, EnumUIType.theTowerUI);
    }

    protected override void OnPlayOpenUIAudio()
    {
        AudioManager.Instance.PlayGameAudio(103191);
    }

    protected override void OnPlayOpenUIEffectAudio()
    {
        AudioManager.Instance.PlayGameAudio(1031368);
    }
}
