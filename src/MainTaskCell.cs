/*
 * Shows one main-task entry and turns its buttons into actions. Start adds a BagCheckFull
 * component, fetches the modules, wires the Go and Reward buttons and calls show, so TaskInfo must
 * be assigned before Start runs; MainTaskUI does this right after instantiating the cell. show
 * chooses between the Go and Reward buttons based on the task's progress and fills in the labels.
 * A Go click dispatches on the prototype's TaskType, parses TaskParam into enum values, and either
 * opens the target UI or sends a module request once the relevant level checks pass. A Reward
 * click asks MainTaskModule for the reward.
 */
using UnityEngine;
using System.Text;

public class MainTaskCell : MonoBehaviour
{
    public UIButton Btn_Go;
    public UIButton Btn_Reward;
    public UISprite Sp_Icon;
    public UISprite Sp_Background;
    public UILabel Lbl_Title;
    public UILabel Lbl_Score;
    public UILabel Lbl_Desc;
    public UILabel Lbl_Reward;

    private MainTaskModule mainTaskModule;
    private HideLevelModule hideLevelModule;
    /// <summary>
    /// Added to this cell's own GameObject in Start and used for the tower check before that UI is
    /// opened.
    /// </summary>
    private BagCheckFull checkBagFull;

    /// <summary>
    /// 按钮为前往的情况设置图片
    /// </summary>
    private string atlasTaskNotComplete = "zhuxian_02";

    /// <summary>
    /// 按钮完成情况设置图片
    /// </summary>
    private string atlasTask_Complete = "zhuxian_01";


    void Start()
    {
        checkBagFull = gameObject.AddComponent<BagCheckFull>();
        mainTaskModule = ModuleManager.Instance.GetModule<MainTaskModule>();
        hideLevelModule = ModuleManager.Instance.GetModule<HideLevelModule>();

        UIManager.SetButtonEventHandler(Btn_Go.gameObject, EnumButtonEvent.OnClick, Btn_Go_Click, null, null);
        UIManager.SetButtonEventHandler(Btn_Reward.gameObject, EnumButtonEvent.OnClick, Btn_Reward_Click, null, null);
        show();
    }


    /// <summary>
    /// Set by the list before Start runs; show and both click handlers read it.
    /// </summary>
    public MainTaskInfo TaskInfo { get; set; }

    private void Btn_Go_Click(ButtonScript obj, object args, object param1, object param2)
    {
        switch(TaskInfo.TaskPrototype.TaskType)
        {
            case EnumMainTaskType.Pve:
                // For Pve tasks the param has the form "type=bigLevel", with both parts integers.
                // For example, "2=5" gives the PVE type with value 2 and big level 5. A part that
                // is not an integer makes int.Parse throw, and taskInfo[1] is read only in the
                // NormalPve case.
                string[] taskInfo = TaskInfo.TaskPrototype.TaskParam.Split('=');
                EnumMainTaskPveType pveID = (EnumMainTaskPveType)int.Parse(taskInfo[0]);
                switch(pveID)
                {
                    case EnumMainTaskPveType.NormalPve:
                        int bigLevel = int.Parse(taskInfo[1]);
                        PVEModule module = ModuleManager.Instance.GetModule<PVEModule>();
                        // The big level is stored in PVEModule and the target UI opened only when
                        // that level is open for battle; otherwise a tip is shown.
                        if (module.IsCanBattleThisBigLevel(bigLevel))
                        {
                            module.SetBigLevelData(bigLevel);
                            UIManager.Instance.OpenMutexUI(true, TaskInfo.TaskPrototype.TargetUI);
                        }
                        else
                        {
                            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(20219));
                        }
                        break;
                    // Hang and ElitePveGeneral both open the target UI with EnumPVEType.elite, but
                    // Hang first needs the hang level check to pass.
                    case EnumMainTaskPveType.Hang:
                        if (!LevelLimitManager.Instance.CheckOpenHangLevel(true))
                        {
                            return;
                        }
                        UIManager.Instance.OpenMutexUI(true, TaskInfo.TaskPrototype.TargetUI, EnumPVEType.elite);
                        break;
                    case EnumMainTaskPveType.ElitePveGeneral:
                        UIManager.Instance.OpenMutexUI(true, TaskInfo.TaskPrototype.TargetUI, EnumPVEType.elite);
                        break;
                    case EnumMainTaskPveType.NormalPveGeneral:
                        UIManager.Instance.OpenMutexUI(true, TaskInfo.TaskPrototype.TargetUI);
                        break;
                    case EnumMainTaskPveType.ActivityPveGeneral:
                        if (!LevelLimitManager.Instance.CheckOpenActivityLevel())
                        {
                            return;
                        }
                        UIManager.Instance.OpenMutexUI(true, TaskInfo.TaskPrototype.TargetUI, EnumPVEType.activity);
                        break;
                    default:
                        break;
                }
                break;
            case EnumMainTaskType.Shop:
                if (LevelLimitManager.Instance.CheckOpenShopLevel())
                {
                    ShopModule shopModule = ModuleManager.Instance.GetModule<ShopModule>();
                    // The param is a single integer cast to the shop list type, and the request is
                    // sent only when the shop level check passes.
                    shopModule.SendShopInfoDataMessage((EnumShopUIListType)int.Parse(TaskInfo.TaskPrototype.TaskParam));
                }
                break;
            case EnumMainTaskType.Activity:
                OfficialEventsModule officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
                // Activity tasks send the event data request without any level check.
                officialEventsModule.SendGetOfficialEventsDataMessage((EnumOfficialEventsType)int.Parse(TaskInfo.TaskPrototype.TaskParam));
                break;
            case EnumMainTaskType.LevelLimit:
                // MeltLevel and LegionLevel leave the switch early with their own action.
                // GreatSoliderLevel (after its check passes) and any unknown value fall through to
                // the plain TargetUI open after the switch.
                EnumMainTaskLevelLimitType levelType = (EnumMainTaskLevelLimitType)int.Parse(TaskInfo.TaskPrototype.TaskParam);
                switch (levelType)
                {
                    case EnumMainTaskLevelLimitType.GreatSoliderLevel:
                        if (!LevelLimitManager.Instance.CheckOpenGreatSoliderLevel())
                        {
                            return;
                        }
                        break;
                    case EnumMainTaskLevelLimitType.MeltLevel:
                        if (!LevelLimitManager.Instance.CheckOpenMeltLevel())
                        {
                            return;
                        }
                        // Melt opens the target UI with an extra true argument, then returns so
                        // the plain open below is skipped.
                        UIManager.Instance.OpenMutexUI(true, TaskInfo.TaskPrototype.TargetUI, true);
                        return;
                    case EnumMainTaskLevelLimitType.LegionLevel:
                        if (!LevelLimitManager.Instance.CheckOpenLegionLevel())
                        {
                            return;
                        }
                        LegionModule legionModule = ModuleManager.Instance.GetModule<LegionModule>();
                        // Legion sends a legion id request naming theLegionUI instead of opening
                        // TargetUI.
                        legionModule.SendGetLegionIDMessage(EnumUIType.theLegionUI);
                        return;
                    default:
                        break;
                }
                UIManager.Instance.OpenMutexUI(true, TaskInfo.TaskPrototype.TargetUI);
                break;
            case EnumMainTaskType.XiuXing:
                // XiuXing params have the form "campaignType=uiType". The second part is passed on
                // only to the snatch and arena UIs.
                string[] taskParam = TaskInfo.TaskPrototype.TaskParam.Split('=');
                CampaignType campaignType = (CampaignType)int.Parse(taskParam[0]);
                EnumUIType nextUIType = (EnumUIType)int.Parse(taskParam[1]);
                switch(campaignType)
                {
                    case CampaignType.CampaignType_Snatch:
                        // When this returns true, the click stops before the snatch level check is
                        // reached.
                        if (hideLevelModule.TriggerSpecialHideDevelopersLevel(EnumSpecialHideDevelopersLevelType.button_DuoBao))
                        {
                            return;
                        }
                        if (LevelLimitManager.Instance.CheckOpenSnatchLevel())
                        {
                            UIManager.Instance.OpenMutexUI(true, TaskInfo.TaskPrototype.TargetUI, nextUIType);
                        }
                        break;
                    case CampaignType.CampaignType_Arena:
                        if (LevelLimitManager.Instance.CheckOpenAreanLevel())
                        {
                            UIManager.Instance.OpenMutexUI(true, TaskInfo.TaskPrototype.TargetUI, nextUIType);
                        }
                        break;
                    case CampaignType.CampaignType_Tower:
                        if (LevelLimitManager.Instance.CheckOpenTowerLevel())
                        {
                            // When CheckBagFull returns true for the four listed bag types, the
                            // tower UI is not opened.
                            if (checkBagFull.CheckBagFull(BagType.BagType_Props, BagType.BagType_EquipDebris, BagType.BagType_Equip, BagType.BagType_Generals))
                            {
                                return;
                            }
                            UIManager.Instance.OpenMutexUI(true, TaskInfo.TaskPrototype.TargetUI);
                        }
                        break;
                    case CampaignType.CampaignType_Boss:
                        BossModule module = ModuleManager.Instance.GetModule<BossModule>();
                        // Boss needs no level check here; it asks BossModule for boss info instead
                        // of opening TargetUI.
                        module.GetBossInfo(true);
                        break;
                    default:
                        break;
                }
                break;
            case EnumMainTaskType.Bag:
                // For Bag tasks the param is the bag tab index, which is passed to the target UI.
                EnumBagUIListType tabIndex = (EnumBagUIListType)int.Parse(TaskInfo.TaskPrototype.TaskParam);
                UIManager.Instance.OpenMutexUI(true, TaskInfo.TaskPrototype.TargetUI, tabIndex);
                break;
            case EnumMainTaskType.Gift:
                // For Gift tasks the param is cast to WelfareDataType and sent as a welfare data
                // request.
                OfficialWelfareModule.WelfareDataType welfareType = (OfficialWelfareModule.WelfareDataType)int.Parse(TaskInfo.TaskPrototype.TaskParam);
                OfficialWelfareModule officialWelfareModule = ModuleManager.Instance.GetModule<OfficialWelfareModule>();
                officialWelfareModule.SendGetOfficialWelfareDataMessage(welfareType);
                break;
            case EnumMainTaskType.None:
            default:
                // None and any unknown type open TargetUI; only the team UI gets the extra false
                // and 0 arguments.
                if (TaskInfo.TaskPrototype.TargetUI == EnumUIType.theTeamUI)
                {
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false, 0);
                }
                else
                {
                    UIManager.Instance.OpenMutexUI(true, TaskInfo.TaskPrototype.TargetUI);
                }
                break;
        }
    }





    private void Btn_Reward_Click(ButtonScript obj, object args, object param1, object param2)
    {
        // Only sends the reward request by PrototypeId; this cell does not change its own buttons
        // afterwards.
        mainTaskModule.SendGetTaskReward(TaskInfo.TaskPrototype.PrototypeId);
    }

    /// <summary>
    /// 显示相应信息
    /// </summary>
    private void show()
    {
        // For the task whose first Quest entry is "103935", the test is inverted: Go shows while
        // CurrentPoint exceeds EndPoint, and Reward shows otherwise. For every other task, Reward
        // shows once CurrentPoint reaches EndPoint. For example, 3 of 5 shows Go and 5 of 5 shows
        // Reward, while for that one task 3 of 5 shows Reward.
        if (TaskInfo.TaskPrototype.Quest[0] == "103935")
        {
            if (TaskInfo.CurrentPoint > TaskInfo.TaskPrototype.EndPoint)
            {
                Btn_Reward.gameObject.SetActive(false);
                Btn_Go.gameObject.SetActive(true);
                AtlasManager.SetSpriteName(Sp_Background, atlasTaskNotComplete);

            }
            else
            {
                Btn_Go.gameObject.SetActive(false);
                Btn_Reward.gameObject.SetActive(true);
                AtlasManager.SetSpriteName(Sp_Background, atlasTask_Complete);
            }
        }
        else
        {
            if (TaskInfo.CurrentPoint >= TaskInfo.TaskPrototype.EndPoint)
            {
                Btn_Go.gameObject.SetActive(false);
                Btn_Reward.gameObject.SetActive(true);

                AtlasManager.SetSpriteName(Sp_Background, atlasTask_Complete);
            }
            else
            {
                Btn_Reward.gameObject.SetActive(false);
                Btn_Go.gameObject.SetActive(true);
                AtlasManager.SetSpriteName(Sp_Background, atlasTaskNotComplete);
            }
        }
        Lbl_Title.text = TaskInfo.TaskPrototype.Name;
        Lbl_Desc.text = TaskInfo.TaskPrototype.Desc;
        // For example, CurrentPoint 3 and EndPoint 5 display "3/5".
        Lbl_Score.text = TaskInfo.CurrentPoint + "/" + TaskInfo.TaskPrototype.EndPoint;
        StringBuilder reward = new StringBuilder();
        // Builds "name:count " for each reward. For example, rewards A x100 and B x5 give "A:100
        // B:5 ", with a trailing space; an empty reward list leaves the label empty.
        for (int i = 0; i < TaskInfo.TaskPrototype.RewardList.Count; i++)
        {
            reward.Append(TaskInfo.TaskPrototype.RewardList[i].RewardItem.Name);
            reward.Append(":");
            reward.Append(TaskInfo.TaskPrototype.RewardList[i].Num);
            reward.Append(" ");
        }
        Lbl_Reward.text = reward.ToString();
        AtlasManager.SetSpriteName(Sp_Icon, TaskInfo.TaskPrototype.Icon);
    }

}
