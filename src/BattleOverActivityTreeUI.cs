/*
 * Result panel for the activity tree battle. On data load it writes the tree damage held by
 * PVEModule and the count of the first activity drop into two labels. Its close button leaves for
 * the PVE screen, opened on the activity tab.
 */
using System;
using UnityEngine;

public class BattleOverActivityTreeUI : BaseUI
{
    public UIButton button_Close;
    public UILabel label_Demage;
    public UILabel label_Reward;

    PVEModule pveModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theBattleOverActivityTreeUI;
    }

    protected override void OnLoad()
    {
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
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

    void Show()
    {
        label_Demage.text = string.Empty + pveModule.treeDamage;
        // Only the first drop is shown. With an empty drop list the reward label keeps its prefab
        // text.
        if (pveModule.pveActivityDropList.Count > 0)
        {
            GoodsBean goodsBean= pveModule.pveActivityDropList[0];
            label_Reward.text = string.Empty + goodsBean.num;
        }
    }

    void ButtonOnClick_Close(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    { 
        Game.Instance.ChangeScene((int)GameSceneTypeEnum.GameSceneType_BATTLE, EnumUIType.thePVEUI, new System.Object[] { EnumPVEType.activity });
    }
}
