/*
 * Shows the bag as two tabs, props and treasures, each a TableView whose rows come from lists
 * taken from BagModule. OnLoad wires the table delegates, buttons and listeners. SetUI may record
 * a tab in backState, and OnLoadData then calls SetCheckOnTabState, which swaps panels, resets
 * scrolling, reloads that list and updates the count label. Using a prop passes the checks in
 * ButtonOnClick_Use and is then spent through BagModule, either directly or through a number
 * picker. The UseItem reply is held in useDictMsg for a coroutine that shows the result, and a bag
 * expansion is confirmed, sent as a message and applied from its reply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BagUIManager : BaseUI
{
    /// <summary>
    /// Source of the bag lists, capacities and use calls; fetched once in OnLoad and needed by
    /// nearly every method below.
    /// </summary>
    private BagModule bagModule;
    public UIPanel panel_PropsList;

    public UIPanel panel_TreasureList;

    public ListItemBase propsItemTemplate;

    public TableView propstableView;

    public ListItemBase treasureItemTemplate;

    public TableView treasuretableView;

    public UICheckbox checkbox_PropList;

    public UICheckbox checkbox_TreasureList;

    public UIButton button_Expand;

    public UIButton button_Sell;

    public UILabel label_GuidNum; 

    private UIDraggablePanel dragPropsPanel;

    private UIDraggablePanel dragtreasurePanel;

    /// <summary>
    /// Tab currently shown. SetCheckOnTabState changes it only after switching panels, and
    /// SetGuidNum, selling and expanding all branch on it.
    /// </summary>
    private EnumBagUIListType mCurState;

    /// <summary>
    /// Tab asked for through SetUI; OnLoadData switches to it when it differs from mCurState.
    /// </summary>
    private EnumBagUIListType backState;

    /// <summary>
    /// Panel positions captured in OnLoad and restored on every tab switch, so a newly shown list
    /// starts from its loaded scroll position.
    /// </summary>
    private Vector3 dragPropssrcPos = Vector3.zero;

    private Vector3 dragTreasuresrcPos = Vector3.zero;

    /// <summary>
    /// Content of the latest UseItem reply. ComplateUseSucced reads it when it resumes, not when it
    /// starts, so a later reply arriving in between replaces it.
    /// </summary>
    private Dictionary<string, object> useDictMsg;

    /// <summary>
    /// Component added to this object in OnLoad; IsBagFull asks it about one bag type at a time.
    /// </summary>
    private BagCheckFull checkBagFull;

    private List<PropsItemData> propsItemList;

    private List<TreasureItemData> treasureItemList;

    /// <summary>
    /// Notice entries for the treasure bag. Rows whose ItemId matches an entry's templeteId are
    /// shown as new, and a null list sends every row down the plain SetItemCellData path.
    /// </summary>
    private List<NoticeData> newTreasureList;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theBagUI;
    }

    /// <summary>
    /// Must run before any tab is shown: it fetches bagModule, the drag panels and their start
    /// positions, and sets the row delegates that ReloadData calls back into. The checkboxes pass
    /// their tab as param1, which CheckOnFrameCheckbox casts back. Each AddNotification here has a
    /// matching RemoveNotification in OnRelease.
    /// </summary>
    protected override void OnLoad()
    {
        this.bagModule = ModuleManager.Instance.GetModule<BagModule>();
        this.dragPropsPanel = this.panel_PropsList.GetComponent<UIDraggablePanel>();
        this.dragtreasurePanel = this.panel_TreasureList.GetComponent<UIDraggablePanel>();
        this.checkBagFull = base.gameObject.AddComponent<BagCheckFull>();
        this.dragPropssrcPos = this.dragPropsPanel.transform.localPosition;
        this.dragTreasuresrcPos = this.dragtreasurePanel.transform.localPosition;
        this.propstableView.itemForRowAtIndexPath = new TableView.GetItem(this.GetPropsItem);
        this.propstableView.numOfRows = new TableView.NumOfRows(this.PropsNumOfRows);
        this.treasuretableView.itemForRowAtIndexPath = new TableView.GetItem(this.GetTreasureItem);
        this.treasuretableView.numOfRows = new TableView.NumOfRows(this.TreasureNumOfRows);
        UIManager.SetButtonEventHandler(this.button_Expand.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Expand), null, null);
        UIManager.SetButtonEventHandler(this.button_Sell.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Sell), null, null);
        UIManager.SetButtonEventHandler(this.checkbox_PropList.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.CheckOnFrameCheckbox), EnumBagUIListType.Bag_PropsList, null);
        UIManager.SetButtonEventHandler(this.checkbox_TreasureList.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.CheckOnFrameCheckbox), EnumBagUIListType.Bag_TreasureList, null);
        MessageController.Instance.AddNotification("ui_Bag_Fresh", new ControllerHandler(this.RefreshBagUI));
        MessageController.Instance.AddNotification("ExpandBag", new ControllerHandler(this.ResponseExpandBagPropsData));
        MessageController.Instance.AddNotification("ExpendTalismanBag", new ControllerHandler(this.ResponseExpandTreasureData));
        MessageController.Instance.AddNotification("UseItem", new ControllerHandler(this.ResponseUseItem));
        MessageController.Instance.AddNotification("SelectPropsNumberComplete", new ControllerHandler(this.ResponseUsePropsNumberComplete));
        base.OnLoad();
    }

    private void InitPropsList()
    {
        // Replaces the props rows with BagModule's sorted list; ReloadData then asks
        // PropsNumOfRows and GetPropsItem for each row.
        this.propsItemList = this.bagModule.GetSortList();
        this.propstableView.ReloadData();
    }

    private void InitTreasureList()
    {
        this.treasureItemList = this.bagModule.GetTreasureList();
        this.newTreasureList = UINoticeCentre.Instance.GetNoticeDataList(EnumNoticeUI.Notice_BagTreasure);
        this.treasuretableView.ReloadData();
    }

    /// <summary>
    /// Returns a queued cell when the table has one, otherwise a fresh copy of propsItemTemplate,
    /// and fills it with the props row at index.
    /// </summary>
    private IListItem GetPropsItem(TableView tableView, int index)
    {
        ListItemBase listItemBase = tableView.DequeueReusableItem() as ListItemBase;
        if (listItemBase == null)
        {
            listItemBase = (tableView.CreateNewItem(this.propsItemTemplate) as ListItemBase);
        }
        BagPropsCellUI component = listItemBase.GetComponent<BagPropsCellUI>();
        if (component != null)
        {
            // Cells are recycled, so the use button is rebound on every call with this row's
            // PropsItemData as param1, which ButtonOnClick_Use reads back. The sign is the
            // prototype id as a string, e.g. id 5 gives "5".
            UIManager.SetButtonEventHandler(component.button_Use.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Use), this.propsItemList[index], null);
            UIManager.SetButtonEventHandlerSign(string.Empty + this.propsItemList[index].propsItemPrototype.PrototypeId, component.button_Use.gameObject);
        }
        listItemBase.SetItemCellData(this.propsItemList[index]);
        return listItemBase;
    }

    /// <summary>
    /// Same reuse pattern as GetPropsItem. When the cell has a BagTreasureCellUI and notices were
    /// loaded, the new flag is worked out and passed in; otherwise only the cell data is set.
    /// </summary>
    private IListItem GetTreasureItem(TableView tableView, int index)
    {
        ListItemBase listItemBase = tableView.DequeueReusableItem() as ListItemBase;
        if (listItemBase == null)
        {
            listItemBase = (tableView.CreateNewItem(this.treasureItemTemplate) as ListItemBase);
        }
        BagTreasureCellUI component = listItemBase.GetComponent<BagTreasureCellUI>();
        if (component != null && this.newTreasureList != null)
        {
            // Linear scan: one notice with a matching templeteId marks the row new, and the loop
            // stops at the first match.
            bool isNewTreasure = false;
            for (int i = 0; i < this.newTreasureList.Count; i++)
            {
                if (this.treasureItemList[index].ItemId == this.newTreasureList[i].templeteId)
                {
                    isNewTreasure = true;
                    break;
                }
            }
            component.SetTreasureCellInfo(this.treasureItemList[index], isNewTreasure);
        }
        else
        {
            listItemBase.SetItemCellData(this.treasureItemList[index]);
        }
        return listItemBase;
    }

    /// <summary>
    /// Zero until the first InitPropsList fills the list, so a reload before that shows an empty
    /// table.
    /// </summary>
    private int PropsNumOfRows(TableView tablew)
    {
        return (propsItemList == null) ? 0 : this.propsItemList.Count;
    }

    private int TreasureNumOfRows(TableView tablew)
    {
        return (treasureItemList == null) ? 0 : this.treasureItemList.Count;
    }

    /// <summary>
    /// If SetUI recorded a tab that differs from the current one, switch to it. Otherwise the props
    /// tab is requested, which SetCheckOnTabState ignores when it is already current.
    /// </summary>
    protected override void OnLoadData()
    {
        if (this.backState != this.mCurState)
        {
            this.SetCheckOnTabState(this.backState);
        }
        else
        {
            this.SetCheckOnTabState(EnumBagUIListType.Bag_PropsList);
        }
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        // Removes the same name and handler pairs added in OnLoad, and drops the treasure notice
        // UI.
        MessageController.Instance.RemoveNotification("ui_Bag_Fresh", new ControllerHandler(this.RefreshBagUI));
        MessageController.Instance.RemoveNotification("ExpandBag", new ControllerHandler(this.ResponseExpandBagPropsData));
        MessageController.Instance.RemoveNotification("ExpendTalismanBag", new ControllerHandler(this.ResponseExpandTreasureData));
        MessageController.Instance.RemoveNotification("UseItem", new ControllerHandler(this.ResponseUseItem));
        MessageController.Instance.RemoveNotification("SelectPropsNumberComplete", new ControllerHandler(this.ResponseUsePropsNumberComplete));
        UINoticeCentre.Instance.RemoveNoticeUI(EnumNoticeUI.Notice_BagTreasure);
        base.OnRelease();
    }

    /// <summary>
    /// Writes the count label as used/capacity for the current tab, e.g. 12 props with
    /// maxPropsMaxNum 50 gives "12/50". The props count fetches GetSortList again rather than using
    /// propsItemList, and for any other tab value the label is left unchanged.
    /// </summary>
    private void SetGuidNum()
    {
        if (this.mCurState == EnumBagUIListType.Bag_PropsList)
        {
            this.label_GuidNum.text = this.bagModule.GetSortList().Count + "/" + this.bagModule.maxPropsMaxNum;
        }
        else if (this.mCurState == EnumBagUIListType.Bag_TreasureList)
        {
            this.label_GuidNum.text = this.bagModule.GetBagTreasureNum() + "/" + this.bagModule.maxTreasureMaxNum;
        }
    }

    /// <summary>
    /// Handler for ui_Bag_Fresh. It reloads only the props list, though the label follows whichever
    /// tab is current.
    /// </summary>
    private void RefreshBagUI(Notification notify)
    {
        this.InitPropsList();
        this.SetGuidNum();
    }

    /// <summary>
    /// param1 is the boxed tab value given when the checkbox handlers were set in OnLoad.
    /// </summary>
    private void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
    {
        this.SetCheckOnTabState((EnumBagUIListType)((int)param1));
    }

    /// <summary>
    /// Does nothing when the requested tab is already current. StopAllCoroutines first cancels any
    /// pending ComplateUseSucced on this object. The chosen panel is shown and the other hidden,
    /// its scroll is reset and its list reloaded. mCurState is set before SetGuidNum so that the
    /// label matches the new tab.
    /// </summary>
    private void SetCheckOnTabState(EnumBagUIListType param)
    {
        if (this.mCurState != param)
        {
            base.StopAllCoroutines();
            switch (param)
            {
                case EnumBagUIListType.Bag_PropsList:
                    {
                        this.panel_PropsList.gameObject.SetActive(true);
                        this.panel_TreasureList.gameObject.SetActive(false);
                        this.dragPropsPanel.SetDragPanelPos(this.dragPropssrcPos);
                        this.InitPropsList();
                        break;
                    }
                case EnumBagUIListType.Bag_TreasureList:
                    {
                        this.panel_TreasureList.gameObject.SetActive(true);
                        this.panel_PropsList.gameObject.SetActive(false);
                        this.dragtreasurePanel.SetDragPanelPos(this.dragTreasuresrcPos);
                        this.InitTreasureList();
                        break;
                    }
            }
            this.mCurState = param;
            this.SetGuidNum();
        }
    }

    /// <summary>
    /// Opens the sell UI only if the level gate allows it, selling props unless the treasure tab is
    /// current.
    /// </summary>
    private void ButtonOnClick_Sell(ButtonScript obj, object args, object param1, object param2)
    {
        if (LevelLimitManager.Instance.CheckOpenSellItem())
        {
            EnumItemSellType sellType = EnumItemSellType.prop;
            if (this.mCurState == EnumBagUIListType.Bag_TreasureList)
            {
                sellType = EnumItemSellType.Treasure;
            }
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theItemSellUI, new object[]
            {
            sellType
            });
        }
    }

    /// <summary>
    /// Only a first parameter of type EnumBagUIListType is used. It is stored in backState and, for
    /// the treasure tab, the checkboxes are set to match; the panel switch itself waits for
    /// OnLoadData.
    /// </summary>
    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            if (uiParams[0] is EnumBagUIListType)
            {
                this.backState = (EnumBagUIListType)((int)uiParams[0]);
                if (this.backState == EnumBagUIListType.Bag_TreasureList)
                {
                    this.checkbox_TreasureList.isChecked = true;
                    this.checkbox_PropList.isChecked = false;
                }
            }
        }
        base.SetUI(uiParams);
    }

    /// <summary>
    /// Reads gold from the player properties and compares it with the expansion cost of the current
    /// tab. For example, gold 80 against a cost of 100 opens the recharge UI, while gold 100 passes
    /// because the test is &gt;=, and a confirm box then shows the cost. With neither tab current
    /// the flag stays false and recharge opens.
    /// </summary>
    private void ButtonOnClick_Expand(ButtonScript obj, object args, object param1, object param2)
    {
        bool hasEnoughGold = false;
        string tips = string.Empty;
        int gold = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold));
        if (this.mCurState == EnumBagUIListType.Bag_PropsList)
        {
            tips = string.Format(LanguageManager.Instance.GetText(1000307), this.bagModule.PropsExpandCost);
            hasEnoughGold = (gold >= this.bagModule.PropsExpandCost);
        }
        else if (this.mCurState == EnumBagUIListType.Bag_TreasureList)
        {
            tips = string.Format(LanguageManager.Instance.GetText(1000307), this.bagModule.TreasureExpandCost);
            hasEnoughGold = (gold >= this.bagModule.TreasureExpandCost);
        }
        if (!hasEnoughGold)
        {
            RechargeModule.OpenRechargeUI();
            return;
        }
        UIManager.Instance.OpenDoubleMessageBox(tips, new OnTouchButtonHandler(this.ButtonOnClick_ExpandConfire), null);
    }

    /// <summary>
    /// Sends the expand request named after the current tab. These are the same names that
    /// ResponseExpandBagPropsData and ResponseExpandTreasureData listen on.
    /// </summary>
    private void ButtonOnClick_ExpandConfire(ButtonScript obj, object args, object param1, object param2)
    {
        if (this.mCurState == EnumBagUIListType.Bag_PropsList)
        {
            Notification notification = new Notification("ExpandBag", this, null);
            notification["notification_connect_ui"] = true;
            notification.Send(true, true, null);
        }
        else if (this.mCurState == EnumBagUIListType.Bag_TreasureList)
        {
            Notification notification = new Notification("ExpendTalismanBag", this, null);
            notification["notification_connect_ui"] = true;
            notification.Send(true, true, null);
        }
    }

    /// <summary>
    /// Takes the new props capacity from the reply's maxNum entry, parsed from its string form,
    /// stores it in BagModule and refreshes the label.
    /// </summary>
    private void ResponseExpandBagPropsData(Notification notify)
    {
        GameDebug.Log("扩充道具背包格子成功！！！！");
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        this.bagModule.maxPropsMaxNum = int.Parse(content["maxNum"].ToString());
        this.SetGuidNum();
        GameController.Instance.AddUIButtonSequence("2202");
    }

    /// <summary>
    /// Treasure counterpart of ResponseExpandBagPropsData, writing maxTreasureMaxNum instead.
    /// </summary>
    private void ResponseExpandTreasureData(Notification notify)
    {
        GameDebug.Log("扩充宝物背包格子成功！！！！");
        Dictionary<string, object> content = notify.Content as Dictionary<string, object>;
        this.bagModule.maxTreasureMaxNum = int.Parse(content["maxNum"].ToString());
        this.SetGuidNum();
        GameController.Instance.AddUIButtonSequence("2203");
    }

    /// <summary>
    /// param1 is the PropsItemData bound in GetPropsItem. Checks run in order, free bag space first
    /// and then the use limit, and any failing check returns before anything is used.
    /// </summary>
    private void ButtonOnClick_Use(ButtonScript obj, object args, object param1, object param2)
    {
        PropsItemData propsItemData = (PropsItemData)param1;
        PropsItemPrototype propsItemPrototype = propsItemData.propsItemPrototype;
        if (propsItemPrototype != null)
        {
            // The recover and increase use types, and props with SortId 1 or 2, skip the bag-space
            // check. Every other prop is refused when any bag listed in its prototype is full.
            bool needsBagSpace = true;
            EnumUseType useType = propsItemPrototype.GetUseType();
            if (useType == EnumUseType.RecoverStamina || useType == EnumUseType.RecoverVit || useType == EnumUseType.IncreaseSilverCoin || useType == EnumUseType.IncreaseGold || useType == EnumUseType.IncreasePetExp || useType == EnumUseType.IncreaseGeneralLike || propsItemPrototype.SortId == 1 || propsItemPrototype.SortId == 2)
            {
                needsBagSpace = false;
            }
            if (needsBagSpace && this.IsBagFull(propsItemPrototype))
            {
                return;
            }
            int limitValue = 0;
            // Fills limitValue with the limit's value: a required level, or the template id of a prop
            // that must be owned.
            UseTypeLimitConditions useTypeLimit = propsItemPrototype.GetUseTypeLimit(ref limitValue);
            if (useTypeLimit != UseTypeLimitConditions.UseTypeLimit_Level)
            {
                if (useTypeLimit != UseTypeLimitConditions.UseTypeLimit_Props)
                {
                }
                else
                {
                    // A limitValue of 0 skips this check. Otherwise, not owning the required prop
                    // shows a tip with its quality-coloured name, closed by the NGUI colour tag
                    // [-].
                    if (limitValue != 0 && this.bagModule.GetPropsData(limitValue) == null)
                    {
                        BasePrototype prototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(limitValue);
                        UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000794) + Utilities.GetQualityColorStr(prototype.Quality) + prototype.Name + "[-]");
                        return;
                    }
                }
            }
            else
            {
                // Level limit: a major level below limitValue shows the level tip and stops.
                HeroModule module = ModuleManager.Instance.GetModule<HeroModule>();
                string propertyData = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel);
                if (int.Parse(propertyData) < limitValue)
                {
                    string tips = string.Format(LanguageManager.Instance.GetText(30067), limitValue);
                    UIManager.Instance.OpenMessageTips(tips);
                    return;
                }
            }
            // IncreasePetExp and IncreaseGeneralLike props spend nothing here; they open the pet
            // or great-soldier UI when that one is level-unlocked.
            if (useType != EnumUseType.IncreasePetExp)
            {
                if (useType != EnumUseType.IncreaseGeneralLike)
                {
                    // A stack of one, or a prop that cannot be used in bulk, is used once right
                    // away.
                    if (propsItemData.ItemNum == 1 || !propsItemPrototype.IsUseMulit)
                    {
                        if (this.bagModule != null)
                        {
                            this.bagModule.UsePropItem(propsItemData, 1);
                        }
                    }
                    else if (propsItemPrototype.IsUseMulit)
                    {
                        // The picker's maximum is the stack size, capped by how many of the
                        // required prop are owned: 10 items with 3 of the required prop gives 3.
                        int maxCount = propsItemData.ItemNum;
                        if (useTypeLimit == UseTypeLimitConditions.UseTypeLimit_Props)
                        {
                            PropsItemData propsData = this.bagModule.GetPropsData(limitValue);
                            if (propsData != null && propsData.ItemNum < maxCount)
                            {
                                maxCount = propsData.ItemNum;
                            }
                        }
                        // The picker is opened first and then fetched, so that it can receive the
                        // template id, the coloured name and the maximum.
                        UIManager.Instance.OpenMutexUI(false, EnumUIType.theSelectNumberUI, new object[0]);
                        SelectNumberUI selectNumberUI = UIManager.Instance.GetUI<SelectNumberUI>(EnumUIType.theSelectNumberUI);
                        selectNumberUI.SetUsePropsSelectNumberData(propsItemData.TemplateID, Utilities.GetQualityColorStr(propsItemPrototype.Quality) + propsItemPrototype.Name, maxCount);
                    }
                }
                else if (LevelLimitManager.Instance.CheckOpenGreatSoliderLevel())
                {
                    UIManager.Instance.OpenMutexUI(true, EnumUIType.theGreatSoldierUI, new object[0]);
                }
            }
            else if (LevelLimitManager.Instance.CheckOpenPetLevel())
            {
                UIManager.Instance.OpenMutexUI(true, EnumUIType.thePetUI, new object[0]);
            }
        }
    }

    /// <summary>
    /// Returns true at the first listed bag type that CheckBagFull reports as full; an empty list,
    /// or entries matching no case, give false.
    /// </summary>
    public bool IsBagFull(PropsItemPrototype propPrototype)
    {
        List<int> bagSpaceTypeList = propPrototype.bagSpaceTypeList;
        for (int i = 0; i < bagSpaceTypeList.Count; i++)
        {
            switch ((NeedBagSpace)bagSpaceTypeList[i])
            {
                case NeedBagSpace.Bag_Prop:
                    if (this.checkBagFull.CheckBagFull(new BagType[]
                    {
                    BagType.BagType_Props
                    }))
                    {
                        return true;
                    }
                    break;
                case NeedBagSpace.Bag_Equip:
                    if (this.checkBagFull.CheckBagFull(new BagType[]
                    {
                    BagType.BagType_Equip
                    }))
                    {
                        return true;
                    }
                    break;
                case NeedBagSpace.Bag_General:
                    if (this.checkBagFull.CheckBagFull(new BagType[]
                    {
                    BagType.BagType_Generals
                    }))
                    {
                        return true;
                    }
                    break;
                case NeedBagSpace.Bag_Treasure:
                    if (this.checkBagFull.CheckBagFull(new BagType[]
                    {
                    BagType.BagType_Treasure
                    }))
                    {
                        return true;
                    }
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// param1 is the boxed UI type to open; null does nothing.
    /// </summary>
    private void ButtonOnClick_BagAlreadyFull(ButtonScript obj, object args, object param1, object param2)
    {
        if (param1 != null)
        {
            EnumUIType uIType = (EnumUIType)((int)param1);
            UIManager.Instance.OpenMutexUI(true, uIType, new object[0]);
        }
    }

    /// <summary>
    /// Reads the chosen template id and count from the notification, looks up the owned stack and
    /// uses that many.
    /// </summary>
    private void ResponseUsePropsNumberComplete(Notification notify)
    {
        int itemID = int.Parse(notify["id"].ToString());
        int useNum = int.Parse(notify["number"].ToString());
        PropsItemData propsData = this.bagModule.GetPropsData(itemID);
        this.bagModule.UsePropItem(propsData, useNum);
    }

    /// <summary>
    /// Keeps the reply content for ComplateUseSucced and finds the prop's prototype from the
    /// context parameter. Props with SortId 1 or 2 also send a ui_buttonRespond_Result
    /// notification. Treasure chests play a sound and particle effect and delay the result by one
    /// second. Everything else, including an unknown prototype left as BagNoUse, waits zero
    /// seconds.
    /// </summary>
    private void ResponseUseItem(Notification notify)
    {
        useDictMsg = notify.Content as Dictionary<string, object>;
        EnumUseType enumUseType = EnumUseType.BagNoUse;
        int propID = (int)notify["notification_context_parameter"];
        PropsItemPrototype prototype = PrototypeManager.Instance.GetPrototype<PropsItemPrototype>(propID);
        if (prototype != null)
        {
            enumUseType = prototype.GetUseType();
            if (prototype.SortId == 1 || prototype.SortId == 2)
            {
                Notification notification = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_UseTreasureChest);
                notification.Send(false);
            }
        }
        if (enumUseType == EnumUseType.TreasureChests)
        {
            AudioManager.Instance.PlayGameAudio(1031373);
            UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_TreasureChest, null);
            base.StartCoroutine(this.ComplateUseSucced(1f));
        }
        else
        {
            base.StartCoroutine(this.ComplateUseSucced(0f));
        }
    }

    /// <summary>
    /// After the wait, shows the decoded rewards in the show-item UI. When nothing decodes, it
    /// falls back to the prototype's own use tips for the id and count that BagModule recorded. A
    /// null useDictMsg shows nothing.
    /// </summary>
    private IEnumerator ComplateUseSucced(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        if (this.useDictMsg != null)
        {
            List<GoodsBean> showGoodsBeanList = Utilities.DecodeShowItemList(this.useDictMsg);
            if (showGoodsBeanList != null)
            {
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theShowItemUI, new object[]
                {
                showGoodsBeanList
                });
            }
            else
            {
                PropsItemPrototype prototype = PrototypeManager.Instance.GetPrototype<PropsItemPrototype>(this.bagModule.UsePropItemTemplateId);
                if (prototype != null)
                {
                    prototype.UsePropsTips(this.bagModule.UsePropItemNum);
                }
            }
        }
        yield break;
    }
}
