/*
 * Popup listing the rewards of a VIPDailyRewardPrototype passed as its first UI parameter, one
 * GoodsCell_High cell per reward entry laid out by a UITable. The close button closes this popup
 * by its own UI type.
 */
using System.Collections.Generic;
using UnityEngine;

public class OfficialEventsVIPRewardView : BaseUI
{
    public UITable TableContainer;
    public UIButton Button_Close;
    private VIPDailyRewardPrototype vipDailyRewardPrototype;

	/// <summary>
	/// 物品格子预设
	/// </summary>
	private GameObject objGoodsCell;

    public OfficialEventsVIPRewardView() : base() {}

    #region 系统函数

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theVIPBagRewardView;
    }

    protected override void OnLoad()
    {
		objGoodsCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell_High") as GameObject;

        UIManager.SetButtonEventHandler(Button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
	}

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2) {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    protected override void SetUI(params object[] uiParams) {
        // The prototype must be supplied before showRewardList runs, because the list is built
        // straight from it.
        if (uiParams.Length > 0) {
            vipDailyRewardPrototype = (VIPDailyRewardPrototype)uiParams[0];
        }
        showRewardList();
        base.SetUI(uiParams);
    }

    private void showRewardList() {
        // Each entry's key and value go into a GoodsBean, whose base prototype supplies icon,
        // quality and name and whose Num is shown as the count.
        foreach (KeyValuePair<int, int> pair in vipDailyRewardPrototype.dicReward) {
            GameObject itemGo = NGUITools.AddChild(TableContainer.gameObject, objGoodsCell);
            GoodsCell cellScript = itemGo.GetComponent<GoodsCell>();
            GoodsBean goodsbean = new GoodsBean(pair.Key, pair.Value);
            cellScript.SetGoodsCellData(goodsbean.basePrototype.PrototypeId, goodsbean.basePrototype.BackIcon1, goodsbean.basePrototype.Icon,
                string.Empty + goodsbean.Num, Utilities.GetQualityColorStr(goodsbean.basePrototype.Quality) + goodsbean.basePrototype.Name, EnumGoodsCellNumPos.Right, false,false, -1, true);
        }
        // Lays out the newly added cells in the table.
        TableContainer.Reposition();
    }
    #endregion
}
