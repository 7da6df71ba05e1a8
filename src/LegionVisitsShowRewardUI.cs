/*
 * Shows what a legion visit gave: silver and prestige in the first two goods slots, and energy as
 * before and after values. Show reads the reward entry for the current visit level from
 * LegionModule. Both buttons only close the dialog.
 */
using UnityEngine;

/// <summary>
/// 军团拜访领取奖励界面
/// </summary>
public class LegionVisitsShowRewardUI : BaseUI
{
    #region Private variable
  
    //按钮
    public UIButton button_Close;
    public UIButton button_Confire;

    public UILabel label_OldEnergy;
    public UILabel label_NewEnergy;

    /// <summary>
    /// Four goods slots; Show always hides the last two.
    /// </summary>
    public GameObject[] panel_Goods;

    //各种货币数值标签
    public UISprite[] sprite_GoodsIcon;
    public UISprite[] sprite_GoodsBackIcon;
    public UILabel[] label_GoodsName;
    public UILabel[] label_GoodsNum;

    LegionModule legionModule;
    #endregion

    #region Override and virtual function
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLegionVisitsShowRewardUI;
    }

    protected override void OnLoad()
    {
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();
        
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Confire, null, null);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        Show();

        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }
    #endregion

    #region Membership function
    private void Show()
    {
        // Rewards are placed by key. Silver goes to slot 0 and prestige to slot 1, and energy goes
        // to the two energy labels. Any other key is skipped.
        foreach (var item in legionModule.legionVisiterData.legionVisitRewardPrototype.dicReward)
        {
            GoodsBean goodsBean = new GoodsBean(item.Key, item.Value);

            switch (item.Key)
            {
                case (int)EnumBaseProperties.Silver:
                    AtlasManager.SetSpriteName(sprite_GoodsIcon[0], goodsBean.basePrototype.Icon);
                    AtlasManager.SetSpriteName(sprite_GoodsBackIcon[0], goodsBean.basePrototype.BackIcon1);
                    label_GoodsName[0].text = goodsBean.basePrototype.Name;
                    label_GoodsNum[0].text = "" + goodsBean.num;
                    break;
                case (int)EnumBaseProperties.Vitatly:
                    // The player's energy already includes the reward, so the old value is worked
                    // back. For example, 120 now and a reward of 20 show 100, then 120.
                    label_OldEnergy.text = "" + (float.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vitatly)) - item.Value);
                    label_NewEnergy.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vitatly);
                    break;
                case (int)EnumBaseProperties.Prestige:
                    AtlasManager.SetSpriteName(sprite_GoodsIcon[1], goodsBean.basePrototype.Icon);
                    AtlasManager.SetSpriteName(sprite_GoodsBackIcon[1], goodsBean.basePrototype.BackIcon1);
                    label_GoodsName[1].text = goodsBean.basePrototype.Name;
                    label_GoodsNum[1].text = "" + goodsBean.num;
                    break;
            }   
        }
        panel_Goods[2].gameObject.SetActive(false);
        panel_Goods[3].gameObject.SetActive(false);
    }

    private void ButtonOnClick_Close(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionVisitsShowRewardUI);
    }

    private void ButtonOnClick_Confire(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // Confirm does the same as close; nothing is sent.
        UIManager.Instance.CloseMutexUI(EnumUIType.theLegionVisitsShowRewardUI);
    }
    #endregion
}
