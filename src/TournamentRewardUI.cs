/*
 * Reward preview window. When it loads its data, it reads every prototype from the
 * TheBiWuJiangLiYuLan table and adds one TournamentRewardCell per entry under the grid, in list
 * order. The cells come from the prefab loaded in OnLoad, and the close button only closes the
 * window.
 */
using System.Collections.Generic;
using UnityEngine;

public class TournamentRewardUI : BaseUI 
{
    public UIButton Btn_Close;
    public UIGrid Gd_List;

    private GameObject objCell;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTournamentRewardUI;
    }

    protected override void OnLoad()
    {
        objCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheBiWuJiangLiYuLanCell") as GameObject;

        UIManager.SetButtonEventHandler(Btn_Close.gameObject, EnumButtonEvent.OnClick, Btn_Close_Click);

        base.OnLoad();
    }

    protected override void OnLoadData()
    {
        initRewardList();
        base.OnLoadData();
    }

    private void Btn_Close_Click(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    private void initRewardList()
    {
        List<TournamentRewardPrototype> list = PrototypeManager.Instance.GetPrototypeList<TournamentRewardPrototype>((int)EnumPrototypeTableIndex.TheBiWuJiangLiYuLan);
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = NGUITools.AddChild(Gd_List.gameObject, objCell);
            TournamentRewardCell cell = go.GetComponent<TournamentRewardCell>();
            cell.InitData(list[i]);
        }
        // Repositioning after all cells exist lets the grid place them in order.
        Gd_List.Reposition();
    }
}
