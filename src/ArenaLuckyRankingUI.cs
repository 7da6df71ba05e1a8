/*
 * Shows two lucky-ranking tables in one window. The Lasttime rows are filled from the arena
 * module's GetThisTimeLuckRanking list, and the Curtime rows from GetNextLuckRanking. OnLoad looks
 * up the module and wires the close button, and OnLoadData then fills both tables once through
 * RefreshUI, so the module lookup has to happen first. Closing asks the UI manager to close this
 * window as a mutex UI.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ArenaLuckyRankingUI : BaseUI
{
    /// <summary>
    /// Each array has ten rows, and RefreshUI fills at most that many, ignoring the rest of a
    /// longer list.
    /// </summary>
    public RankingCellInfo[] Lasttime = new RankingCellInfo[10];
    public RankingCellInfo[] Curtime = new RankingCellInfo[10];
    
    
    public UIButton button_Close;

    private ArenaModule arenaModule;
    
    
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theLuckyRankingUI;
    }

    protected override void OnLoad()
    {
        arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();

        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, true);

        base.OnLoad();
    }

    protected override void OnLoadData()
    {
        RefreshUI(null);
        
        base.OnLoadData();
    }

    protected override void OnRelease()
    {

        base.OnRelease();
    }

  

    /// <summary>
    /// Every Lasttime label is hidden first, so rows past the end of the list stay blank; then one
    /// row is shown and filled per entry. Nothing at all happens when the module lookup returned
    /// null.
    /// </summary>
    private void RefreshUI(Notification notification)
    {
        if(arenaModule != null)
        {
            for(int i = 0;i < Lasttime.Length;i++)
            {
                Lasttime[i].lable_Ranking.gameObject.SetActive(false);
                Lasttime[i].lable_Name.gameObject.SetActive(false);
                Lasttime[i].lable_Reward.gameObject.SetActive(false);
            }
            LuckRankingItemData luckCell = null;

            List<LuckRankingItemData> luckLasttime = arenaModule.GetThisTimeLuckRanking();
            // LINQ ordering is stable, so the second sort decides the order and this one only
            // breaks ties. For example, rewards 100, 50, 100 with rankings 3, 1, 2 come out as
            // (3,100), (2,100), (1,50).
            luckLasttime = luckLasttime.OrderByDescending(p => p.Ranking).ToList();
            luckLasttime = luckLasttime.OrderByDescending(p => p.RewardGold).ToList();
            for (int i = 0; i < luckLasttime.Count; i++)
            {
                if (i < Lasttime.Length)
                {
                    Lasttime[i].lable_Ranking.gameObject.SetActive(true);
                    Lasttime[i].lable_Name.gameObject.SetActive(true);
                    Lasttime[i].lable_Reward.gameObject.SetActive(true);
                    luckCell = luckLasttime[i];
                    Lasttime[i].lable_Ranking.text = string.Empty + luckCell.Ranking;
                    Lasttime[i].lable_Name.text = string.Empty + luckCell.Name;
                    Lasttime[i].lable_Reward.text = string.Empty + luckCell.RewardGold;
                }
            }

            //下次排行
            List<LuckRankingItemData> luckCurtimelist = arenaModule.GetNextLuckRanking();
            List<LuckRankingItemData> luckCurtime = luckCurtimelist.OrderByDescending(p => p.Ranking).ToList();
            luckCurtime = luckCurtime.OrderByDescending(p => p.RewardGold).ToList();
            // Curtime rows only get their ranking and reward text; their visibility and name label
            // are not changed here.
            for (int i = 0; i < luckCurtime.Count; i++)
            {
                if (i < Curtime.Length)
                {
                    luckCell = luckCurtime[i];
                    Curtime[i].lable_Ranking.text = string.Empty + luckCell.Ranking;
                    Curtime[i].lable_Reward.text = string.Empty + luckCell.RewardGold;
                }
            }

        }
    }

    private void ButtonOnClick_Close(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

}
