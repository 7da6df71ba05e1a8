/*
 * Drives the hero limited-time draw window: free and paid draw buttons, a free-draw countdown, the
 * event's remaining time, rank and score, four rank-reward names, a row of hero models and a score
 * leaderboard. OnLoad caches the module's OfficialEventsTimeLimitData, subscribes to three
 * notifications and converts the event dates once. OnLoadData fills the labels, builds the hero
 * models and then asks the module for the score list, whose arrival triggers ShowList through
 * ui_fresh_time_limit_rank. OnUpdate re-reads the shared data object every frame for both
 * countdowns, and OnRelease removes the particle effects and the subscriptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 英雄限时抢购UI
/// </summary>
public class OfficialEventsTimeLimitUI : BaseUI
{
    /// <summary>
    /// Period that show uses to turn BuyNums into the count shown in Label_CiShu.
    /// </summary>
    private const int zk_num = 11;

    public UILabel Label_MianFei;
    public UILabel Label_DaoJiShi;
    public UILabel Label_CiShu;
    public UILabel Label_PaiMing;
    public UILabel Label_JiFen;
    public UILabel Label_YuanBao;
    public UILabel Label_FromDate;
    public UILabel Label_ToDate;
    public UILabel Label_RemainTime;

    public UILabel Label_Name_01;
    public UILabel Label_Name_02;
    public UILabel Label_Name_03;
    public UILabel Label_Name_04;
    public UILabel Label_HeroName;

    public UIButton Button_Free;
    public UIButton Button_Money;
    public UIButton Button_ShuoMing;
    public UISprite[] Sprite_Star;

    public UIDraggablePanel JiFenPanel;
    public Transform ShenJiangPanel;

    public GameObject GO_BuyFree;
    public GameObject GO_BuyMoney;

    public GameObject GO_CiShu;
    public GameObject GO_WuXing;
    private OfficialEventsModule officialEventsModule;
    private BattleTeamModule battleTeamModule;
    public OfficialEventsTimeLimitData officialEventsTimeLimitData;
    GameObject cellPrefab;

    /// <summary>
    /// Scroll position and clip range of the leaderboard as captured in OnLoad; ClearCellPanelChild
    /// restores them whenever rows are cleared.
    /// </summary>
    private Vector3 offsetDraggablePanelPosition = new Vector3();
    private Vector4 offsetDraggablePanelClipRange = new Vector4();

    //时间
    private DateTime startTime;
    /// <summary>
    /// Converted once in OnLoad; show only formats these copies, so a later change to StartTime or
    /// EndTime in the data does not reach the date labels.
    /// </summary>
    private DateTime endTime;

    //特效
    private List<int> effectList = null;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theOfficialEventsTimeLimitUI;
    }

    protected override void OnLoad()
    {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
        officialEventsTimeLimitData = officialEventsModule.officialEventsTimeLimitData;

        UIManager.SetButtonEventHandler(Button_Free.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Free);
        UIManager.SetButtonEventHandler(Button_Money.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Money);
        UIManager.SetButtonEventHandler(Button_ShuoMing.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_ShuoMing);
        MessageController.Instance.AddNotification("ui_fresh_time_limit", freshUI);
        MessageController.Instance.AddNotification("ui_fresh_time_limit_rank", freshRankList);
        MessageController.Instance.AddNotification("ui_fresh_time_limit_name", freshName);

        // Created here, before any call to ClearUIeEffect, which both InitListRoleItem and
        // OnRelease make.
        effectList = new List<int>();
        offsetDraggablePanelPosition = JiFenPanel.transform.localPosition;
        offsetDraggablePanelClipRange = JiFenPanel.transform.GetComponent<UIPanel>().clipRange;

        cellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheXianShiWuJiangUICell") as GameObject;

        startTime = GameTimeManager.Instance.getDateTime(officialEventsTimeLimitData.StartTime);
        endTime = GameTimeManager.Instance.getDateTime(officialEventsTimeLimitData.EndTime);
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        show();
        InitListRoleItem();
        base.OnLoadData();

        // The score list is requested only after the labels and models are built; its reply
        // arrives as ui_fresh_time_limit_rank and is drawn by ShowList.
        officialEventsModule.SendEventTimeLimitScoreListMessage();
    }

    protected override void OnRelease()
    {
        ClearUIeEffect();
        MessageController.Instance.RemoveNotification("ui_fresh_time_limit", freshUI);
        MessageController.Instance.RemoveNotification("ui_fresh_time_limit_rank", freshRankList);
        MessageController.Instance.RemoveNotification("ui_fresh_time_limit_name", freshName);
        base.OnRelease();
    }

    private void freshUI(Notification notify)
    {
        GameDebug.Log("UI_FRESH_TIME_LIMIT freshUI");
        show();
    }

    private void freshRankList(Notification notify)
    {
        GameDebug.Log("UI_FRESH_TIME_LIMIT_RANK freshUI");
        ShowList(true);
    }

    private void freshName(Notification notify)
    {
        // Content is read as a 1-based position, since Contects is indexed with index-1; this
        // matches the i+1 that InitListRoleItem passes to each model cell, so 1 names the first
        // hero.
        int index = (int)notify.Content;
        int id = officialEventsTimeLimitData.GetLimitHeroPrototype().Contects[index-1];        
        HeroPrototype CurrentHeroPrototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(id);
        // An id with no hero prototype leaves the current name label unchanged.
        if (CurrentHeroPrototype != null)
        {
           Label_HeroName.text =  CurrentHeroPrototype.Name;
        }
    }

    protected override void OnUpdate(float deltaTime)
    {
        // EndTime and server time are both in milliseconds, and the difference is divided by 1000
        // for the clock text, so 90500 ms left shows as 90 seconds; the label hides once the end
        // time has passed.
        if (GameTimeManager.Instance.getServerTimeMilliSecond() <= officialEventsTimeLimitData.EndTime)
        {
            Label_RemainTime.gameObject.SetActive(true);
            Label_RemainTime.text = GameTimeManager.Instance.getTimeClockText((officialEventsTimeLimitData.EndTime - GameTimeManager.Instance.getServerTimeMilliSecond()) / 1000);
        }
        else
        {
            Label_RemainTime.gameObject.SetActive(false);
        }

        // While a free draw is available, the free-draw countdown needs no update and the rest of
        // the frame is skipped.
        if (officialEventsTimeLimitData.Free > 0)
        {
            return;
        }

        // Milliseconds remaining until NextFreeTime.
        long leftTime = officialEventsTimeLimitData.NextFreeTime - GameTimeManager.Instance.getServerTimeMilliSecond();

        if (leftTime > 0)
        {            
            Label_DaoJiShi.text = GameTimeManager.Instance.getTimeClockText(leftTime / 1000);
            Label_MianFei.gameObject.SetActive(false);
            Label_DaoJiShi.gameObject.SetActive(true);
        }
        else
        {
            Label_MianFei.gameObject.SetActive(true);
            Label_DaoJiShi.gameObject.SetActive(false);

            // When the wait reaches zero the local data is marked free, so the free label shows
            // and later frames return at the Free check above.
            officialEventsTimeLimitData.Free = 1;

            Label_DaoJiShi.text = "00:00:00";
        }

        base.OnUpdate(deltaTime);
    }

    public void show()
    {
        if (officialEventsTimeLimitData.Free > 0)
        {
            Label_MianFei.gameObject.SetActive(true);
            Label_DaoJiShi.gameObject.SetActive(false);
        }
        else
        {
            Label_MianFei.gameObject.SetActive(false);
            Label_DaoJiShi.gameObject.SetActive(true);
        }
       
        // Count left in the current cycle of zk_num: BuyNums 0 gives 11-1 = 10, BuyNums 9 gives
        // 11-10 = 1, and BuyNums 10 gives 11-0 = 11.
        int cishu = zk_num-(officialEventsTimeLimitData.BuyNums+1)%zk_num;


        // The 11 that appears whenever BuyNums+1 is a multiple of zk_num, as for BuyNums 10 or 21,
        // is shown as 0 instead.
        if (officialEventsTimeLimitData.BuyNums > 0 && cishu == zk_num)
        {
            cishu = 0;
        }

        // A BuyFree of 0 shows the paid-draw group; any other value shows the free-draw group.
        if (officialEventsTimeLimitData.BuyFree == 0)
        {
            GO_BuyFree.SetActive(false);
            GO_BuyMoney.SetActive(true);
        }
        else
        {
            GO_BuyFree.SetActive(true);
            GO_BuyMoney.SetActive(false);
        }

        // A count of 0 replaces the count display with GO_WuXing.
        if (cishu == 0)
        {
            GO_CiShu.SetActive(false);
            GO_WuXing.SetActive(true);
        }
        else
        {
            GO_CiShu.SetActive(true);
            GO_WuXing.SetActive(false);
        }

        Label_CiShu.text = "" + cishu;

        Label_PaiMing.text = "" + officialEventsTimeLimitData.Rank;
        Label_JiFen.text = "" + officialEventsTimeLimitData.Score;
        // Gold is shown as the raw property string.
        Label_YuanBao.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);

        Label_Name_01.text = officialEventsTimeLimitData.GetLimitHeroPrototype().GetRank1RewardName();
        Label_Name_02.text = officialEventsTimeLimitData.GetLimitHeroPrototype().GetRank2RewardName();
        Label_Name_03.text = officialEventsTimeLimitData.GetLimitHeroPrototype().GetRank3RewardName();
        Label_Name_04.text = officialEventsTimeLimitData.GetLimitHeroPrototype().GetRank4RewardName();

        Label_FromDate.text = string.Format("{0:yyyy-MM-dd}", this.startTime);
        Label_ToDate.text = string.Format("{0:yyyy-MM-dd}", this.endTime);
    }

    private void ButtonOnClick_Free(ButtonScript obj, object args, object param1, object param2)
    {
        // Clicks are ignored unless a free draw is available; this request passes 0 as its first
        // argument, where the paid button passes 1.
        if (officialEventsTimeLimitData.Free > 0)
        {
            officialEventsModule.SendEventTimeLimitDrawHeroMessage(0, 0);
        }
    }

    private void ButtonOnClick_Money(ButtonScript obj, object args, object param1, object param2)
    {
        officialEventsModule.SendEventTimeLimitDrawHeroMessage(1, 0);
    }

    private void ButtonOnClick_ShuoMing(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(false,EnumUIType.theShuoMingUI,new System.Object[]{LanguageManager.Instance.GetText(100076)});
    }

    private void InitListRoleItem()
    {
        ClearUIeEffect();
        // One model is built for each id in the limit hero prototype's Contects, in list order;
        // the first hero's name becomes the initial name label.
        for (int i = 0; i < officialEventsTimeLimitData.GetLimitHeroPrototype().Contects.Count; i++)
        {
            int id = officialEventsTimeLimitData.GetLimitHeroPrototype().Contects[i];
            HeroPrototype CurrentHeroPrototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(id);

            if (i == 0)
            {
                Label_HeroName.text = CurrentHeroPrototype.Name;
            }

            // Width and height are reduced to 75% of the prototype's UI scale while depth is kept,
            // so a scale of (1,1,1) becomes (0.75,0.75,1).
            Vector3 scal = new Vector3(CurrentHeroPrototype.UIScal.x, CurrentHeroPrototype.UIScal.y, CurrentHeroPrototype.UIScal.z);
            scal.x = scal.x * 0.75f;
            scal.y = scal.y * 0.75f;

            string Path = string.Empty;

            // Falls back to the prototype's own PrefabPath when no path is found for the character
            // id.
            if (!Utilities.GetHeroPrefabPath(CurrentHeroPrototype.CharactorID, out Path))
            {
                Path = CurrentHeroPrototype.PrefabPath;
            }

            GameObject hero = Utilities.CreateUIModel(8, ShenJiangPanel.gameObject, Path, scal, false);
            
            // Models sit 300 units apart on x starting at 0, and each is turned 180 degrees about
            // y.
            hero.transform.localPosition = new Vector3(i * 300, -70, -0.5f);
            hero.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));

            OfficialEventTimeLimitUIControlCell cell = hero.AddComponent<OfficialEventTimeLimitUIControlCell>();
            // Passes the hero id, its 1-based position and the total number of heroes.
            cell.setSource(id,i+1,officialEventsTimeLimitData.GetLimitHeroPrototype().Contects.Count);

            float scalX = hero.transform.localScale.x;
            float scalY = hero.transform.localScale.y;
            BoxCollider box = hero.AddComponent<BoxCollider>();
            // The sizes are divided by the model's scale so the collider keeps a 111.03 by 166.54
            // extent after scaling; a scale of 0.75 gives a size of about 148 by 222.
            box.size = new Vector3(111.03f / scalX, 166.54f / scalY, 1);
            // The centre sits at half the height (83.27 of 166.54), so the box extends upward from
            // the model's origin.
            box.center = new Vector3(0, 83.27f / scalY, 0);

            //抽奖
            effectList.Add(UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_TimeLimitChouJian, hero.transform));
        }
    }


    private void ShowList(bool isClear)
    {
        if (isClear)
        {
            ClearCellPanelChild();
        }

        List<OfficialEventsTimeLimitData> list = officialEventsModule.officialEventsTimeLimitDataRankList;

        if (list != null && list.Count > 0)
        {
            int offsetY = -5;

            for (int i = 0; i < list.Count; i++)
            {
                // Rows step down 20 units from -5: row 0 sits at -5, row 1 at -25 and row 2 at
                // -45; the value set before the loop is always overwritten.
                offsetY = -20 * i - 5;
                GameObject item = NGUITools.AddChild(JiFenPanel.gameObject, cellPrefab);

                // The cell receives the 0-based row index and displays it as index+1.
                item.GetComponent<OfficialEventsTimeLimitUICell>().setData(i, list[i]);
                item.transform.localPosition = new Vector3(0, offsetY, 0.3f);
            }
        }

        // Runs even when the list is empty, resetting the panel's scroll.
        JiFenPanel.ResetPosition();
    }

    private void ClearCellPanelChild()
    {
        // The reset is skipped when there are no rows, so an empty panel keeps its current
        // position and clip range.
        if (JiFenPanel != null && JiFenPanel.transform.childCount > 0)
        {
            // Destroy is deferred, so the old rows still exist until the end of the frame while
            // ShowList adds the new ones.
            foreach (Transform t in JiFenPanel.transform)
            {
                GameObject.Destroy(t.gameObject);
            }
            // The scroll state goes back to the values captured in OnLoad, so the new rows start
            // from the original view.
            JiFenPanel.SetDragAmount(0, 0, false);
            JiFenPanel.transform.localPosition = offsetDraggablePanelPosition;
            JiFenPanel.transform.GetComponent<UIPanel>().clipRange = offsetDraggablePanelClipRange;
        }
    }

    private void ClearUIeEffect()
    {
        for (int i = 0; i < effectList.Count; i++)
        {
            // Each stored id is deleted from the particle manager before the list is emptied, so a
            // rebuild or a release leaves no effects behind.
            UIParticleEffectManager.Instance.DelectEffect(effectList[i]);
        }

        effectList.Clear();
    }
}
