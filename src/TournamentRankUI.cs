/*
 * Tournament ranking window. OnLoad loads the rank cell prefab, caches the tournament module and
 * wires the close button. OnLoadData writes the player's own rank and score into the header and
 * adds one TournamentRankCell per RankList entry under the grid. The module's rank data is read
 * only at that point, so it must be filled before the window loads its data.
 */
using UnityEngine;

public class TournamentRankUI : BaseUI 
{
    public UIButton Btn_Close;
    public UILabel Lbl_Rank;
    public UILabel Lbl_Score;
    public UIGrid Gd_List;

    private GameObject objCell;
    private TournamentModule tournamentModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTournamentRankUI;
    }
    
    protected override void OnLoad()
    {
        objCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheBiWuPaiMingCell") as GameObject;
        tournamentModule = ModuleManager.Instance.GetModule<TournamentModule>();
        UIManager.SetButtonEventHandler(Btn_Close.gameObject, EnumButtonEvent.OnClick, Btn_Close_Click);

        base.OnLoad();
    }

    protected override void OnLoadData()
    {
        loadRankList();
        base.OnLoadData();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    private void Btn_Close_Click(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    private void loadRankList()
    {
        Lbl_Rank.text = tournamentModule.RankNum.ToString();
        Lbl_Score.text = tournamentModule.Score.ToString();
        for (int i = 0; i < tournamentModule.RankList.Count; i++)
        {
            // Each cell is instantiated from the prefab loaded in OnLoad, so OnLoad has to run
            // before this.
            GameObject go = NGUITools.AddChild(Gd_List.gameObject, objCell);
            TournamentRankCell cell = go.GetComponent<TournamentRankCell>();
            cell.InitData(tournamentModule.RankList[i]);
        }
        // Repositioning once, after all cells are added, lets the grid lay them out in list order.
        Gd_List.Reposition();
    }
}
