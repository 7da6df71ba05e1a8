/*
 * Shows an idle-hang dungeon window: per-hour coin and soul rewards, the possible drops, and a
 * start/claim button with a running timer. SetUI stores the dungeon's id and sets the button state
 * from HangModule. OnLoadData then finds the matching FarmPrototype and fills the reward grid.
 * While hanging, the per-second timer notification updates the time label and enables the button
 * after a minute. The button starts or stops hanging, or claims rewards once time is complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 显示挂机内容（掉落物、挂机时间）
/// </summary>
public class TheGuaJiUI : BaseUI
{
    #region ConstValue
    private const string TEXT_GUAJI = "lebel_572";
    private const string TEXT_REWARD = "lebel_571";
    #endregion

    public  UIButton BtnGuaJi;
    public UIButton BtnShuoMing;
    public UIButton BtnClose;
    public UILabel LblNeidan;
    public UILabel LblMoney;
    public UILabel LblTime;
    public UILabel LblTitle;
    public UIGrid GridList;
    public UIDraggablePanel DpContainer;
    public UISprite SpBtnGuaJi;
    
    private GameObject goodsCellPrefab;
    private HangModule hangModule;
    private  BagCheckFull checkBagFull;

    private int hangDungeonPid = -1;

    #region 窗体方法
    /// <summary>
    /// 获取窗体类型
    /// </summary>
    /// <returns></returns>
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theGuaJiFuBenUI;
    }

    /// <summary>
    /// 加载
    /// </summary>
    protected override void OnLoad()
    {
        // BagCheckFull is added as a component and used before claiming or stopping, so a full
        // props bag blocks the action.
        checkBagFull = base.gameObject.AddComponent<BagCheckFull>();
        hangModule = ModuleManager.Instance.GetModule<HangModule>();
        goodsCellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;
        UIManager.SetButtonEventHandler(BtnGuaJi.gameObject, EnumButtonEvent.OnClick, BtnGuaJi_Click);
        UIManager.SetButtonEventHandler(BtnClose.gameObject, EnumButtonEvent.OnClick, BtnClose_Click);
        UIManager.SetButtonEventHandler(BtnShuoMing.gameObject, EnumButtonEvent.OnClick, BtnShuoMing_Click);

        MessageController.Instance.AddNotification("GameTimerCount_OneSecond", TimeCountOneSecondBack);
        MessageController.Instance.AddNotification("guajiUIComplate", onGuaJiComplate);
        base.OnLoad();
    }

    /// <summary>
    /// 加载数据
    /// </summary>
    protected override void OnLoadData()
    {			
        loadShowList();
        base.OnLoadData();
    }

    /// <summary>
    /// 打开窗体
    /// </summary>
    /// <param name="uiParams"></param>
    protected override void SetUI(params object[] uiParams)
    {
        // The first parameter is parsed as the dungeon id; the rest of the window keys off it.
        hangDungeonPid = int.Parse(uiParams[0].ToString());
        initUI();
        base.SetUI(uiParams);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    protected override void OnRelease()
    {
        //移除消息监听
        MessageController.Instance.RemoveNotification("GameTimerCount_OneSecond", TimeCountOneSecondBack);
        MessageController.Instance.RemoveNotification("guajiUIComplate", onGuaJiComplate);
        base.OnRelease();
    }
    #endregion

    #region 点击事件
    /// <summary>
    /// 初始化界面
    /// </summary>
    private void initUI() {
        
        // While hanging, the button shows the reward sprite and the timer labels are filled at
        // once rather than waiting a second. When idle, the sprite depends on whether time has
        // completed, and the timer is hidden and reset.
        if (hangModule.IsHang)
        {
            AtlasManager.SetSpriteName(SpBtnGuaJi, TEXT_REWARD);
            LblTime.gameObject.SetActive(true);
            LblTitle.gameObject.SetActive(true);
            
			TimeCountOneSecondBack (null);
        }
        else
        {
            if (hangModule.isTimeComplete)
            {
                AtlasManager.SetSpriteName(SpBtnGuaJi, TEXT_REWARD);
            }
            else
            {
                AtlasManager.SetSpriteName(SpBtnGuaJi, TEXT_GUAJI);
            }

            LblTime.gameObject.SetActive(false);
            LblTitle.gameObject.SetActive(false);
            LblTime.text = "00:00:00";
        }
    }

    void BtnShuoMing_Click(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theShuoMingUI, LanguageManager.Instance.GetText(30168));
    }

    void BtnClose_Click(ButtonScript obj, object args, object param1, object param2)
    {
        //关闭窗体
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    void BtnGuaJi_Click(ButtonScript obj, object args, object param1, object param2)
    {
        //挂机 设置开始时间 暂停
        if (hangModule.IsHang || (!hangModule.IsHang && hangModule.isTimeComplete))
        {
            if (checkBagFull.CheckBagFull(BagType.BagType_Props))
            {
                return;
            }
        }
        // Idle with completed time means claiming: the hang state is requested and the window
        // closes without toggling.
        if (!hangModule.IsHang && hangModule.isTimeComplete) {
            hangModule.SendGetHangStateMsg();
            UIManager.Instance.CloseMutexUI(GetUIType());
            return;
        }

        // The toggle only happens with a positive dungeon id, so the default -1 leaves the hang
        // state unchanged.
        if (hangDungeonPid > 0)
        {
            hangModule.HangDungeonPid = hangDungeonPid;
            hangModule.IsHang = !hangModule.IsHang;
            initUI();
        }

		if (hangModule.IsHang) {
            int vipLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vip));
            // The tip shows the VIP level and the hours from getGuaijiTime; stopping shows a
            // different tip and closes the window.
            int gjTime = getGuaijiTime(vipLevel);
			UIManager.Instance.OpenMessageTips(string.Format(LanguageManager.Instance.GetText(30169), vipLevel, gjTime) );
		} else {
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30170));
			//关闭窗体
            UIManager.Instance.CloseMutexUI(GetUIType());
		}
    }

    private void TimeCountOneSecondBack(Notification notify)
    {
        if (hangModule.IsHang)
        {
            LblTime.text = hangModule.GetHangTimeString();
            checkButtonState();
        }
    }
    private void checkButtonState() {
        if(hangModule.FarmEntity != null)
        {
            // The button turns on once server time minus (endTime - farmTime) exceeds 60000.
            // Example: endTime 100000, farmTime 30000, now 131000 gives 61000, so the button is
            // enabled.
            if (GameTimeManager.Instance.getServerTimeMilliSecond() - hangModule.FarmEntity.endTime + hangModule.FarmEntity.farmTime > 60000)
            {
                BtnGuaJi.isEnabled = true;
            }
            else 
            {
                BtnGuaJi.isEnabled = false;
            }
        }
    }
    /// <summary>
    /// 加载物品列表
    /// </summary>
    private void loadShowList()
    {
        Dictionary<int, FarmPrototype> farmProtoList = PrototypeManager.Instance.GetPrototypeTable<FarmPrototype>(1103);
        FarmPrototype framPrototype = null;
        // The first prototype whose StageID equals the dungeon id is used; with no match no labels
        // or drops are filled.
        foreach (KeyValuePair<int, FarmPrototype> kv in farmProtoList)
        {
            if (kv.Value.StageID == hangDungeonPid)
            {
                framPrototype = kv.Value;
                break;
            }
        }
        if (framPrototype != null) {
            // Rewards are multiplied by 60 for the per-hour labels, so a CoinReward of 5 shows
            // "300/小时".
            LblMoney.text = (framPrototype.CoinReward * 60 )+ "/小时";
            LblNeidan.text = (framPrototype.SoulReward * 60) + "/小时";

            StartCoroutine(updateRewardList(framPrototype));
        }
        
    }

    private IEnumerator updateRewardList(FarmPrototype framPrototype) {
        foreach (Transform tran in GridList.transform)
        {
            UnityEngine.Object.Destroy(tran.gameObject);
        }

        foreach (var item in framPrototype.ShowList)
        {
            BasePrototype bp = PrototypeManager.Instance.GetPrototype<BasePrototype>(item);
            GameObject cell = NGUITools.AddChild(GridList.gameObject, goodsCellPrefab);
            cell.GetComponent<GoodsCell>().SetGoodsCellData(item, bp.BackIcon1, bp.Icon, string.Empty, Utilities.GetQualityColorStr(bp.Quality) + bp.Name, EnumGoodsCellNumPos.Right, false);
        }

        // Waiting for a fixed update lets the destroyed cells go and the new ones register before
        // the grid is repositioned and the scroll position reset.
        yield return new WaitForFixedUpdate();
        GridList.Reposition();
        DpContainer.ResetPosition();
    }

    private void onGuaJiComplate(Notification notify)
    {
        initUI();
    }

    /// <summary>
    /// 获取VIP等级对应的挂机时间
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    private int getGuaijiTime(int level) {
        // VIP below 5 gives 8, VIP 5 to 7 gives 12, and VIP 8 or more gives 24; for example VIP 6
        // gives 12.
        if (level < 5)
        {
            return 8;
        }
        else if (level < 8)
        {
            return 12;
        }
        else {
            return 24;
        }
    }
    #endregion
}
