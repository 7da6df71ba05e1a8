/*
 * Builds the campaign menu as five cells, one per entry of two parallel arrays. Each cell slides
 * in from the right with a staggered delay, and every cell is wired to one click handler that
 * branches on the cell index. When the last cell's tween ends, the list panel shifts by an offset
 * that SetUI may have stored from its first three parameters, and a flag then makes later SetUI
 * calls return early. The click handler checks level limits and other conditions for each activity
 * before it opens that activity's UI or sends a module request.
 */
using System;
using UnityEngine;

public class CampaignUI : BaseUI
{
    /// <summary>
    /// Display names for the cells. Entry i must match huodongSpriteName[i] and the CampaignType
    /// value i, because RefreshCampaignList casts the loop index to CampaignType.
    /// </summary>
    private string[] huodongName = new string[]
    {
        "夺宝",
        "竞技场",
        "试练塔",
        "打BOSS",
        "比武"
    };
    /// <summary>
    /// Atlas sprite names for the cell heads, in the same order as huodongName.
    /// </summary>
    private string[] huodongSpriteName = new string[]
    {
        "TheFuBenUI_NoAlpha|duobao",
        "TheFuBenUI_NoAlpha|jingjichang",
        "TheFuBenUI_NoAlpha|tongtianta",
        "TheFuBenUI_NoAlpha|BOSS",
        "TheFuBenUI_NoAlpha|biwu"
    };
    
    public UIPanel panel_List;
    public UILabel label_Silver;
    public UILabel label_Gold;
    public UILabel label_FightPower;
    
    private UnityEngine.GameObject objCell;
    
    private ArenaModule arenaModule;
    private HideLevelModule hideLevelModule;
    
    /// <summary>
    /// Offset added to the drag panel's position once the entry animation ends; zero means the
    /// panel is not moved.
    /// </summary>
    private UnityEngine.Vector3 initMovePos = UnityEngine.Vector3.zero;
    
    /// <summary>
    /// Set once MoveDragPanle runs. From then on SetUI ignores its parameters and skips base.SetUI
    /// as well.
    /// </summary>
    private bool isFinishMove = false;
    private UIDraggablePanel dragPanle;
    private BagCheckFull checkBagFull;
    
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theCampaignUI;
    }
    
    protected override void OnLoad()
    {
        this.checkBagFull = base.gameObject.AddComponent<BagCheckFull> ();
        this.dragPanle = this.panel_List.GetComponent<UIDraggablePanel>();
        this.objCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheHuoDongUICell") as UnityEngine.GameObject;
        
        //通模块初始化
        this.arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();
        this.hideLevelModule = ModuleManager.Instance.GetModule<HideLevelModule>();
        
        var towerModule = ModuleManager.Instance.GetModule<TowerModule>();
        // The tower cell built later in RefreshCampaignList reads towerModule.towerEntity to show
        // its free reset count.
        towerModule.GetTowerEntity(true);
        
        base.OnLoad();
    }
    
    protected override void SetUI(params object[] uiParams)
    {
        if (isFinishMove == true)
        {
            return;
        }
        
        // At least three parameters are needed, and each is parsed from its string form with
        // float.Parse, so a non-numeric value throws FormatException. Example: (0, 200, 0) makes
        // the panel end 200 units higher.
        if (uiParams != null && uiParams.Length > 2)
        {
            this.initMovePos.x = float.Parse(uiParams[0].ToString());
            this.initMovePos.y = float.Parse(uiParams[1].ToString());
            this.initMovePos.z = float.Parse(uiParams[2].ToString());
        }

        base.SetUI(uiParams);
    }
    
    private void MoveDragPanle()
    {
        this.isFinishMove = true;
        
        // Example: a panel at (0, -50, 0) with offset (0, 200, 0) tweens to (0, 150, 0) over 0.05
        // seconds.
        if (this.initMovePos != UnityEngine.Vector3.zero)
        {
            var pos = this.dragPanle.transform.localPosition;
            pos.x += initMovePos.x;
            pos.y += initMovePos.y;
            pos.z += initMovePos.z;
            
            this.dragPanle.MoveTo(0.05f, pos);
        }
    }
    
    protected override void OnLoadData()
    {
        this.label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        this.label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
        this.label_FightPower.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
        this.RefreshCampaignList(null);

        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    /// <summary>
    /// Rebuilds the list from scratch on each call. Old cells are destroyed and the drag amount is
    /// reset to the start before the new cells are added.
    /// </summary>
    private void RefreshCampaignList(Notification notify)
    {
        this.ClearCampaignListItem();
        
        this.dragPanle.SetDragAmount(0, 0, false);

        // Cells sit 100 units apart going down from y = 150, so the five entries land at 150, 50,
        // -50, -150 and -250.
        float y = 150;
        for (var i=0; i<this.huodongName.Length; i++)
        {
            var go = NGUITools.AddChild(this.panel_List.gameObject, this.objCell);
            var campaignUICell = go.GetComponent<CampaignUICell>();
            campaignUICell.Show((CampaignType)i, this.huodongName[i], this.huodongSpriteName[i]);
            
            // The index i travels as param1 and is unboxed in ButtonOnClick_Campaign.
            UIManager.SetButtonEventHandler(campaignUICell.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Campaign, i, null);
            UIManager.SetButtonEventHandlerSign(i.ToString(), campaignUICell.gameObject);
            
            // Each cell starts at x = 300 on its own row and tweens to x = 0.
            go.transform.localPosition = new UnityEngine.Vector3(300, y, 0);
            
            // Delays grow by 0.1 s per index, from 0.1 to 0.5, and each tween lasts 0.5 s. The
            // last cell therefore finishes at about 1.0 s, which is when MoveDragPanle is called.
            if (i == this.huodongName.Length-1)
            {
                iTween.CompleteMethod completeMethod = new iTween.CompleteMethod(this.MoveDragPanle);
                iTween.MoveTo(go.gameObject, iTween.Hash("position", new UnityEngine.Vector3(0, go.transform.localPosition.y, 0), 
			        "islocal", true, "delay", (0.1f + i * 0.1f), "time", 0.5f, "oncomplete", completeMethod));
            }
            else
            {
                iTween.MoveTo(go.gameObject, iTween.Hash("position", 
                    new UnityEngine.Vector3(0, go.transform.localPosition.y, 0), "islocal", true, "delay", (0.1f + i * 0.1f), "time", 0.5f));
            }
            
            y += -100;
        }
    }
    
    private void ClearCampaignListItem()
    {
        var list = this.panel_List.GetComponentsInChildren<CampaignUICell>();
        for (int i = 0; i < list.Length; i++)
        {
            // DestroyImmediate removes the old cells at once, before the new ones are created in
            // the same refresh.
            UnityEngine.Object.DestroyImmediate(list[i].gameObject);
        }
    }
    
    //活动图标按钮
    private void ButtonOnClick_Campaign(ButtonScript obj, object args, object param1, object param2)
    {
        // param1 is the boxed loop index set in RefreshCampaignList.
        int index = (int)param1;
        GameDebug.Log("ButtonOnClick_Campaign index = " + index);
        switch ((CampaignType)index)
        {
            // Snatch first asks the hide-level module; a true result drops the click before the
            // level check runs.
            case CampaignType.CampaignType_Snatch:
                
                //隐藏功能开启时，夺宝关闭
                if(this.hideLevelModule.TriggerSpecialHideDevelopersLevel(EnumSpecialHideDevelopersLevelType.button_DuoBao))
                {
                       return;
                }
                
                if (LevelLimitManager.Instance.CheckOpenSnatchLevel())
                {
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.theSnatchUI, this.GetUIType());
                }
                break;
            case CampaignType.CampaignType_Arena:
                if (LevelLimitManager.Instance.CheckOpenAreanLevel())
                {
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.theArenaUI, this.GetUIType());
                }
                break;
            case CampaignType.CampaignType_Tower:
                if (LevelLimitManager.Instance.CheckOpenTowerLevel())
                {
                    // When the bag check returns true, the tower UI is not opened.
                    if (this.checkBagFull.CheckBagFull(BagType.BagType_Props,BagType.BagType_EquipDebris,BagType.BagType_Equip,BagType.BagType_Generals))
                        return;

                    // Unlike the snatch and arena cases, no return UI type is passed here.
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.theTowerUI);
                }
                break;
            case CampaignType.CampaignType_Boss:
                
                // This case only asks the boss module for its info; this method opens no UI for
                // it.
                var bossModule = ModuleManager.Instance.GetModule<BossModule>();
                bossModule.GetBossInfo(true);
                
                break;
                
            case CampaignType.CampaignType_Tournament:
                
                // The weekday and hour come from getServerTimeMilliSecond, not from the device
                // clock.
                DateTime date = GameTimeManager.Instance.getDateTime(GameTimeManager.Instance.getServerTimeMilliSecond());
                
                // Sunday is blocked all day and Saturday from 23:00 on. A Saturday at 22:59 goes
                // on to the level check, while 23:00 shows tip 1000814 and stops.
                if (date.DayOfWeek == DayOfWeek.Sunday)
                {
                    //vs   不开放
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000814));
                    return;
                }
                else  if (date.DayOfWeek == DayOfWeek.Saturday)
                {
                    //vs  不开放
                    if (date.Hour >= 23)
                    {
                        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000814));
                        return;
                    }
                }
                
                // The level check and the PK info request run only after the day check has passed.
                if (LevelLimitManager.Instance.CheckOpenTournament(true))
                {
                    var tournamentModule = ModuleManager.Instance.GetModule<TournamentModule>();
                    tournamentModule.SendPlayerPKInfo(true);
                }
                
                break;
        }
    }
}
