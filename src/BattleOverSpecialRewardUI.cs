/*
 * Extra reward panel opened from the victory screen when a normal battle has entries in
 * PVEModule's special drop list. OnLoadData lays out one high-grade goods cell per entry, and
 * OnRelease clears that list. Both buttons close the panel and then change scene according to the
 * PVE kind that SetUI stored.
 */
using System;
using UnityEngine;

public class BattleOverSpecialRewardUI : BaseUI
{
    public UIButton button_Close;
    public UIButton button_QueDing;
    public UIDraggablePanel listPanel;

    private GameObject goodsCellPrefab;

    PVEModule pveModule;

    /// <summary>
    /// Stays normal when SetUI receives no parameters, which sends the player back to the level
    /// list on close.
    /// </summary>
    EnumPVEType currPVEType = EnumPVEType.normal;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theBattleOverSpecialRewardUI;
    }

    protected override void OnLoad()
    {
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();
        goodsCellPrefab = ResourcesManager.Instance.ResourcesLoad(UIPrefabPathManager.controlPrefabPath_HighGoodsCell) as GameObject;
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(button_QueDing.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_QueDing, null, null);
        base.OnLoad();
    }
    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams == null || uiParams.Length == 0)
        {
            return;
        }
        currPVEType = (EnumPVEType)(int)uiParams[0];
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        base.OnLoadData();
        int x = -108;
        GoodsBean goodsBean = null;
        for (int i = 0; i < pveModule.pveNormalSpecialDropList.Count; i++)
        {
            // Cells sit in one row 70 units apart starting at -108, so the first three land at
            // -108, -38 and 32.
            x = -108 + 70 * i;
            goodsBean = pveModule.pveNormalSpecialDropList[i];
            GameObject goodsCell = NGUITools.AddChild(listPanel.gameObject, goodsCellPrefab);
            GoodsCell cell = goodsCell.GetComponent<GoodsCell>();
            cell.SetGoodsCellData(goodsBean.pid, goodsBean.basePrototype.BackIcon1, goodsBean.basePrototype.Icon, string.Empty + goodsBean.num, 
                Utilities.GetQualityColorStr(goodsBean.basePrototype.Quality) + goodsBean.basePrototype.Name, EnumGoodsCellNumPos.Center, false, false, -1,true);
            goodsCell.transform.localPosition = new Vector3(x, 0, 0);
        }
    }

    protected override void OnRelease()
    {
        // The victory panel's confirm button opens this panel while this list has entries, so
        // emptying it here keeps stale entries from carrying over.
        pveModule.pveNormalSpecialDropList.Clear();
        base.OnRelease();
    }

    void ButtonOnClick_Close(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // Both buttons behave the same: close this panel first, then leave through CloseRewardUI.
        UIManager.Instance.CloseMutexUI(new EnumUIType[] { GetUIType() });
        CloseRewardUI();
    }

    void ButtonOnClick_QueDing(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        UIManager.Instance.CloseMutexUI(new EnumUIType[] { GetUIType() });
        CloseRewardUI();
    }

    void CloseRewardUI()
    {
        // Normal returns to the level list; elite and activity reopen the PVE screen on their own
        // tab.
        switch (currPVEType)
        {
            case EnumPVEType.normal:
                Game.Instance.ChangeScene((int)GameSceneTypeEnum.GameSceneType_BATTLE, EnumUIType.thePVELevelUI, new System.Object[] { });
                break;
            case EnumPVEType.elite:
                Game.Instance.ChangeScene((int)GameSceneTypeEnum.GameSceneType_BATTLE, EnumUIType.thePVEUI, new System.Object[] { EnumPVEType.elite });
                break;
            case EnumPVEType.activity:
                Game.Instance.ChangeScene((int)GameSceneTypeEnum.GameSceneType_BATTLE, EnumUIType.thePVEUI, new System.Object[] { EnumPVEType.activity});
                break;
        }
    }
}
