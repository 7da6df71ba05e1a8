/*
 * Runs the hero screen, which has two tabs: owned heroes and hero souls, each shown in its own
 * TableView. OnLoad links the table views to row and count callbacks, caches each drag panel's
 * starting position and subscribes to server and notice notifications, which OnRelease removes
 * again. SetUI can preselect the soul tab through currListType, and OnLoadData applies whatever
 * tab that field holds. Switching tabs reloads that tab's list from HeroModule and resets the
 * scroll. Rows are HeroUICell and HeroUISoulCell instances, and a soul row's compose button sends
 * its request through this screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HeroUIManager : BaseUI
{
	private HeroModule heroModule;
    private BattleTeamModule battleTeamModule;
    public ListItemBase heroitemTemplate;
    public TableView herotableView;

    public ListItemBase herosoulitemTemplate;
    public TableView herosoultableView;

    public UICheckbox checkbox_HeroList;
    public UICheckbox checkbox_SoulList;

    public UIButton button_Expand;
    public UIButton button_Sell;

    public GameObject obj_GuidNum;
    public UILabel label_GuidNum;

    public UISprite sprite_Sign;

    public UILabel lable_Num;

	/// <summary>
	/// Selects the tab that SetCheckOnTabState shows; it starts on the owned-hero list unless SetUI
	/// picks another.
	/// </summary>
	private EnumHeroUIListType currListType = EnumHeroUIListType.heroList;
    private UIDraggablePanel dragHeroPanel=null;
    private UIDraggablePanel dragHeroSoulPanel=null;

    /// <summary>
    /// Local positions of the drag panels when they were loaded, reapplied on each tab switch so
    /// that a list opens scrolled to the top.
    /// </summary>
    Vector3 dragHeroSrcPos = Vector3.zero;
    Vector3 dragHeroSoulSrcPos = Vector3.zero;

    private List<HeroItemData> herolist;
    private List<HeroShardItemData> heroShardList;
    private List<NoticeData> newHeroList;

    public override EnumUIType GetUIType()
	{
		return EnumUIType.theHeroUI;
	}

	protected override void	OnLoad()
	{	
        this.dragHeroPanel = this.herotableView.dragPanel;
        this.dragHeroSoulPanel = this.herosoultableView.dragPanel;
        // The positions must be captured here, before any dragging has moved the panels.
        this.dragHeroSrcPos = this.dragHeroPanel.transform.localPosition;
        this.dragHeroSoulSrcPos = this.dragHeroSoulPanel.transform.localPosition;

        this.herotableView.itemForRowAtIndexPath = this.GetHeroItem;
        this.herotableView.numOfRows = this.HeroNumOfRows;

        this.herosoultableView.itemForRowAtIndexPath = this.GetHeroSoulItem;
        this.herosoultableView.numOfRows = this.HeroSoulNumOfRows;

        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();

        UIManager.SetButtonEventHandler(this.button_Expand.gameObject,
                                                   EnumButtonEvent.OnClick,
                                                   ButtonOnClick_Expand);

        UIManager.SetButtonEventHandler(this.button_Sell.gameObject,
                                                   EnumButtonEvent.OnClick,
                                                   ButtonOnClick_Sell);

        UIManager.SetButtonEventHandler(this.checkbox_HeroList.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumHeroUIListType.heroList);
        UIManager.SetButtonEventHandler(this.checkbox_SoulList.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, EnumHeroUIListType.heroSoulList);

        // Each subscription made here is removed in OnRelease.
        MessageController.Instance.AddNotification("ExpandHeroBag", ResponseExpandHeroData);
        MessageController.Instance.AddNotification("CompoundHero", ResponseCompoundHeroData);

        MessageController.Instance.AddNotification("ui_newItem_acquire", ItemRefresh);
        // Sets the soul-tab badge from the notices already pending when the screen loads.
        RefreshSign();

        base.OnLoad();
    }

    private void InitHeroListData()
    {
        herolist = heroModule.GetHeroList();
        // Notices of general heroes that were acquired recently; GetHeroItem marks matching rows
        // as new.
        newHeroList = UINoticeCentre.Instance.GetNoticeDataList( EnumNoticeUI.Notice_General);
        this.herotableView.ReloadData();
    }

    private void InitHeroSoulListData()
    {
        heroShardList = heroModule.GetHeroShardSortList();
        this.herosoultableView.ReloadData();
    }

	/// <summary>
	/// The row callback for the hero table. It reuses a dequeued row or makes one from
	/// heroitemTemplate. When the row has a HeroUICell and the notice list exists, it binds through
	/// SetHeroCellInfo with a new-hero flag; otherwise it binds plainly, with no marker.
	/// </summary>
	private IListItem GetHeroItem(TableView tableView,int index)
	{
        ListItemBase itemSource = tableView.DequeueReusableItem() as ListItemBase;

        if (itemSource == null)
        {
            itemSource = tableView.CreateNewItem(heroitemTemplate) as ListItemBase;
        }

        HeroUICell cell =  itemSource.GetComponent<HeroUICell>();

        if (cell != null && null != newHeroList) 
        {

            var heroData = herolist[index];
            bool isNewObtain = false;
            for (int i = 0; i < newHeroList.Count; i++)
            {
                // A row counts as new when its HeroId equals any notice's templeteId; the first
                // match ends the search.
                if (heroData.HeroId == newHeroList[i].templeteId)
                {
                    isNewObtain = true;
                    break;
                }
            }

            cell.SetHeroCellInfo(herolist[index], isNewObtain);
            return itemSource;
        }

        itemSource.SetItemCellData(herolist[index]);
        return itemSource;
	}

    private IListItem GetHeroSoulItem(TableView tableView, int index)
    {
        ListItemBase itemSource = tableView.DequeueReusableItem() as ListItemBase;

        if (itemSource == null)
        {
            itemSource = tableView.CreateNewItem(herosoulitemTemplate) as ListItemBase;
        }

        itemSource.SetItemCellData(heroShardList[index]);
        return itemSource;
    }

    /// <summary>
    /// Returns zero rows while the list has not been loaded, so the table can ask before
    /// InitHeroListData runs.
    /// </summary>
    private int HeroNumOfRows(TableView tablew)
    {
        return (herolist == null) ? 0 : herolist.Count;
    }

    private int HeroSoulNumOfRows(TableView tablew)
    {
        return (heroShardList==null)?0:heroShardList.Count;
    }

	protected override void SetUI(params object[] uiParams)
	{
        // Only an EnumHeroUIListType in the first parameter is used. When it is the soul tab, the
        // checkboxes and the hero-only controls are set at once, before OnLoadData finishes the
        // switch.
        if (null != uiParams && uiParams.Length>0)
        {
            if (uiParams[0] is EnumHeroUIListType)
            {
                this.currListType = (EnumHeroUIListType)uiParams[0];

                if (this.currListType == EnumHeroUIListType.heroSoulList)
                {
                    checkbox_HeroList.isChecked = false;
                    checkbox_SoulList.isChecked = true;
                    
                    this.button_Expand.gameObject.SetActive(false);
                    this.button_Sell.gameObject.SetActive(false);
                    this.obj_GuidNum.gameObject.SetActive(false);

                }
            }
        }

		base.SetUI(uiParams);
	}

	protected override void OnLoadData()
	{
        SetCheckOnTabState(this.currListType);
		base.OnLoadData();
	}

    /// <summary>
    /// Clears the general-hero notices when the screen is released, so heroes marked new are not
    /// marked again next time.
    /// </summary>
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("ExpandHeroBag", ResponseExpandHeroData);
        MessageController.Instance.RemoveNotification("CompoundHero", ResponseCompoundHeroData);
        MessageController.Instance.RemoveNotification("ui_newItem_acquire", ItemRefresh);
        UINoticeCentre.Instance.RemoveNoticeUI(EnumNoticeUI.Notice_General); 
        base.OnRelease();
    }

    /// <summary>
    /// Only the hero tab has a count label, shown as owned over the maximum, for example "12/50";
    /// other tabs leave it unchanged.
    /// </summary>
    private void SetGuidNum()
    {
        switch (currListType)
        { 
            case EnumHeroUIListType.heroList:
                label_GuidNum.text = heroModule.GetHeroListGuidNum() + "/" + heroModule.heroMaxGuidNum;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// param1 is the tab value bound to each checkbox in OnLoad. Clicking the tab that is already
    /// open returns early, so its list is not reloaded.
    /// </summary>
    private void CheckOnFrameCheckbox(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {    
        if (this.currListType == (EnumHeroUIListType)param1) {
            return;
        }
        SetCheckOnTabState((EnumHeroUIListType)param1);
    }

    /// <summary>
    /// Shows the controls and panel for the chosen tab and hides the other tab's, resets that
    /// panel's scroll position and reloads its data. The hero tab also refreshes the count label.
    /// </summary>
    private void SetCheckOnTabState(EnumHeroUIListType param)
    { 
        this.currListType = param;
        switch (param)
        { 
            case EnumHeroUIListType.heroList:
                this.button_Expand.gameObject.SetActive(true);
                this.button_Sell.gameObject.SetActive(true);
                this.dragHeroPanel.gameObject.SetActive(true);
                this.dragHeroSoulPanel.gameObject.SetActive(false);
                this.obj_GuidNum.gameObject.SetActive(true);
                this.dragHeroPanel.SetDragPanelPos(this.dragHeroSrcPos);
                InitHeroListData();
                SetGuidNum();

                break;
            case EnumHeroUIListType.heroSoulList:
                this.button_Expand.gameObject.SetActive(false);
                this.button_Sell.gameObject.SetActive(false);
                this.dragHeroSoulPanel.gameObject.SetActive(true);
                this.dragHeroPanel.gameObject.SetActive(false);
                this.obj_GuidNum.gameObject.SetActive(false);
                this.dragHeroSoulPanel.SetDragPanelPos(this.dragHeroSoulSrcPos);
                InitHeroSoulListData();

                break;
        }
    }

    #region expand
    void ButtonOnClick_Expand(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // Gold is stored as a string property and is parsed here; a value that is not numeric
        // throws.
        int playerGold = System.Int32.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));

        // With enough gold, the player confirms the cost in a dialog; without enough, the recharge
        // screen opens instead.
        if (playerGold >= heroModule.HeroBagExpandCost)
        {
            string warning = string.Format(LanguageManager.Instance.GetText(1000307),heroModule.HeroBagExpandCost);
            UIManager.Instance.OpenDoubleMessageBox(warning, ButtonOnClick_ExpandConfire, null);
        }
        else
        {
            RechargeModule.OpenRechargeUI();
        }
    }

    void ButtonOnClick_ExpandConfire(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // Asks the server to expand the hero bag. ResponseExpandHeroData handles the reply.
        Notification notif = new Notification("ExpandHeroBag", this);
        notif["notification_connect_ui"] = true;
        notif.Send( true, true, null );
    }

    void ResponseExpandHeroData(Notification notify)
    {
        Dictionary<string, object> getDict = notify.Content as Dictionary<string, object>;

        // Takes the new capacity from the reply's "maxSellNum" entry and shows it at once in the
        // count label.
        heroModule.heroMaxGuidNum = int.Parse(getDict["maxSellNum"].ToString());
        SetGuidNum();
        GameController.Instance.AddUIButtonSequence("1102");
    }
    #endregion

    void ButtonOnClick_Sell(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // The sell screen opens only if the level limit allows selling, and it opens in hero mode.
        if (LevelLimitManager.Instance.CheckOpenSellItem())
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theItemSellUI, EnumItemSellType.hero);
        }
    }

    #region CompoundHero
    /// <summary>
    /// Called by HeroUISoulCell when a shard has enough pieces. The shard id goes into the
    /// "shardID" field of the request.
    /// </summary>
    public void SendCompoundHeroMessage(int shardId)
    {
        Notification notif = new Notification("CompoundHero", this);
        notif["notification_connect_ui"] = true;
        notif["shardID"] = shardId;
        notif.Send( true, true, null );
    }

    void ResponseCompoundHeroData(Notification notify)
    {
        Dictionary<string, object> getDict = notify.Content as Dictionary<string, object>;

        // The module records the composed hero, and then the soul list reloads so the counts and
        // compose buttons update.
        heroModule.GotCompoundHeroData(getDict);

        InitHeroSoulListData();
    }
    #endregion

    /// <summary>
    /// Hides the badge and count first and shows them only when general-debris notices are pending,
    /// so a count of zero leaves both hidden.
    /// </summary>
    private void RefreshSign()
    { 
        Utilities.SetObjIsActive(this.sprite_Sign.gameObject,false);
        Utilities.SetObjIsActive(this.lable_Num.gameObject,false);
        List<NoticeData> noticeDataList = UINoticeCentre.Instance.GetNoticeDataList(EnumNoticeUI.Notice_GeneralDebris);
        if (null != noticeDataList && noticeDataList.Count>0)
        {
            Utilities.SetObjIsActive(this.sprite_Sign.gameObject, true);
            Utilities.SetObjIsActive(this.lable_Num.gameObject, true);
            this.lable_Num.text = System.String.Empty + noticeDataList.Count;
        }    
    }

    private void ItemRefresh(Notification notify)
    {
        if (null != notify && null != notify.Content)
        {
            // The notification content must be a boxed int, because unboxing it as int throws for
            // any other type. Only general-debris notices refresh the badge.
            EnumNoticeUI noticeType = (EnumNoticeUI)((int)(notify.Content));
            if (EnumNoticeUI.Notice_GeneralDebris == noticeType)
            {
                RefreshSign();
            }        
        }

    }
}
