/*
 * Shows a popup listing the gift rewards tied to a level tip value passed in when the UI opens.
 * OnLoad caches the welfare module and the goods cell prefab, and wires both buttons to close the
 * popup. SetUI stores the tip from the first parameter and calls ShowLevelGift. ShowLevelGift
 * looks the tip up in the level reward table, writes a level difference into the label and spawns
 * one goods cell per known reward item in a horizontal row.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelGiftTipsUI : BaseUI
{
    /// <summary>
    /// 物品面板
    /// </summary>
    public UIPanel panel_CellList;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public UIButton button_Close;

    /// <summary>
    /// 确认按钮
    /// </summary>
    public UIButton button_Confirm;

    /// <summary>
    /// 级别文本
    /// </summary>
    public UILabel lable_Level;

    /// <summary>
    /// 表现层等级换行提示
    /// </summary>
    private int levelTip;

    private GameObject goodsCellPrefab;

    private OfficialWelfareModule officialWelfareModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLevelGiftTipsUI;
    }

    protected override void OnLoad()
    {
        officialWelfareModule = ModuleManager.Instance.GetModule<OfficialWelfareModule>();
        goodsCellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell_High") as GameObject;

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        // Confirm has no action of its own, so both buttons just close the popup.
        UIManager.SetButtonEventHandler(button_Confirm.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);

        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            // The first parameter must be a boxed int because the cast unboxes it; with no
            // parameters nothing is shown and the label keeps its text.
            levelTip = (int)uiParams[0];
            ShowLevelGift();
        }
        base.SetUI(uiParams);
    }

    /// <summary>
    /// 展示等级礼包
    /// </summary>
    private void ShowLevelGift()
    {
        int levelCur = 0;

        // The module's flag is cleared every time the gift list is built.
        officialWelfareModule.isMajorHeroUpLevel = false;
        Dictionary<int, int> giftIDAndNum = null;
        Dictionary<int, LevelRewardPrototype> levelReward = PrototypeManager.Instance.GetPrototypeTable<LevelRewardPrototype>((int)EnumPrototypeTableIndex.LevelReward);
        // Every entry whose LevelTip matches updates levelCur. The loop stops at the first match
        // whose PrototypeId is not in the claimed RewardList, or at the first match when there is
        // no level data, so which entry wins follows the dictionary's enumeration order.
        foreach (var signItem in levelReward)
        {
            if (levelTip == signItem.Value.LevelTip)
            {
                levelCur = signItem.Value.Level;
                if (officialWelfareModule.officialWelfareLevelData == null ||
                    !officialWelfareModule.officialWelfareLevelData.RewardList.Contains(signItem.Value.PrototypeId))
                {
                    giftIDAndNum = signItem.Value.dicReward;
                    break;
                }
            }
        }
        if (levelCur != 0)
        {
            // For example, a matching entry at level 30 with tip 5 writes "25"; when no entry
            // matched, the label is left untouched.
            lable_Level.text = string.Empty + (levelCur - levelTip);
        }

        // No unclaimed matching entry means no cells are created.
        if (null == giftIDAndNum)
        {
            return;
        }
        int startPos = -108;
        int i = 0;
        BasePrototype item = null;
        foreach (var kv in giftIDAndNum)
        {
            item = PrototypeManager.Instance.GetPrototype<BasePrototype>(kv.Key);
            if (item != null)
            {
                // i counts only items whose prototype was found, so skipped ids leave no gaps: the
                // first shown cell sits at x -108 and the third at -108 + 140 = 32.
                startPos = -108 + 70 * i;
                GameObject Rewardbook = NGUITools.AddChild(panel_CellList.gameObject, goodsCellPrefab);
                GoodsCell itemInfro = Rewardbook.GetComponent<GoodsCell>();
                itemInfro.ClickSelf = false;
                itemInfro.SetGoodsCellData(kv.Key, item.BackIcon1, item.Icon, kv.Value.ToString(), Utilities.GetQualityColorStr(item.Quality) + item.Name, EnumGoodsCellNumPos.Center, false, false, -1, true);
                Rewardbook.transform.localPosition = new Vector3(startPos, 0, 0);
                ++i;
            }
        }
    }

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }
}
