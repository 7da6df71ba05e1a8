/*
 * Shows the mailbox in four tabs, all, friend, battle and system, each with its own draggable
 * panel of mail cells. OnLoad requests the mailbox, and the ui_Open_Email_List notification resets
 * the tab flags and rebuilds the current tab. The all tab is paged by curPage and pageSize and
 * ends with a more button; ui_More_Email_List removes that button and appends the next page. The
 * other tabs show their whole lists from EmailModule. ui_Fresh_Email_Cell redraws the cell of the
 * changed mail in every panel that holds it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class EmailUI : BaseUI
{
    public UIDraggablePanel draggablePanel_All;
    public UIDraggablePanel draggablePanel_Battle;
    public UIDraggablePanel draggablePanel_Friend;
    public UIDraggablePanel draggablePanel_System;
    public UICheckbox checkbox_All;
    public UICheckbox checkbox_Battle;
    public UICheckbox checkbox_Friend;
    public UICheckbox checkbox_System;

    public UIButton button_Close;

    /// <summary>
    /// Index of the visible tab: 0 all, 1 friend, 2 battle, 3 system.
    /// </summary>
    private int curCard;
    private EmailModule emailModule;

    private GameObject emailUICellMorePrefab;
    private GameObject emailUICellPrefab;

    /// <summary>
    /// Per tab, whether its list has been built since the last reset; indexed like curCard.
    /// </summary>
    private bool[] isOpenCard = new bool[4];

    /// <summary>
    /// pageSize is the fixed number of mails per page; MoreEmailList advances curPage instead.
    /// </summary>
    private int pageSize = 10;
    /// <summary>
    /// Page shown last on the all tab, starting at 1; the other tabs ignore it.
    /// </summary>
    private int curPage = 1;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theEmailUI;
    }

    protected override void OnLoad()
    {
        emailModule = ModuleManager.Instance.GetModule<EmailModule>();
        MessageController.Instance.AddNotification("ui_Open_Email_List", StartShowEmailList);
        MessageController.Instance.AddNotification("ui_Fresh_Email_Cell", FreshEmailCell);
        MessageController.Instance.AddNotification("ui_More_Email_List", MoreEmailList);
        //预制
        emailUICellMorePrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheEmailBTCell") as GameObject;
        emailUICellPrefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheEmailCell") as GameObject;
        //事件
        UIManager.SetButtonEventHandler(checkbox_All.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_All);
        UIManager.SetButtonEventHandler(checkbox_Battle.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Battle);
        UIManager.SetButtonEventHandler(checkbox_Friend.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Friend);
        UIManager.SetButtonEventHandler(checkbox_System.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_System);
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        base.OnLoad();
        // The page is reset before the mailbox request, so the first reply shows page 1 of the all
        // tab.
        curPage = 1;
        emailModule.SendGetMailBoxMessage();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    /// <summary>
    /// 销毁
    /// </summary>
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("ui_Open_Email_List", StartShowEmailList);
        MessageController.Instance.RemoveNotification("ui_Fresh_Email_Cell", FreshEmailCell);
        MessageController.Instance.RemoveNotification("ui_More_Email_List", MoreEmailList);
        base.OnRelease();
    }

    #region Button event

    private void ButtonOnClick_All(ButtonScript obj, object args, object param1, object param2)
    {
        // Tab numbers do not follow field order: battle is 2 and friend is 1.
        clickCard(0);
    }

    private void ButtonOnClick_Battle(ButtonScript obj, object args, object param1, object param2)
    {
        clickCard(2);
    }

    private void ButtonOnClick_Friend(ButtonScript obj, object args, object param1, object param2)
    {
        clickCard(1);
    }

    private void ButtonOnClick_System(ButtonScript obj, object args, object param1, object param2)
    {
        clickCard(3);
    }

    //关闭
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    #endregion

    #region 具体逻辑

    private void clickCard(int card)
    {
        // The first click on a tab builds its list with clearing; later clicks only switch panels
        // and keep the existing cells.
        openCardUI(card, !isOpenCard[card]);
        if (!isOpenCard[card])
        {
            isOpenCard[card] = true;
        }
    }

    /// <summary>
    /// 当前要显示的选项卡
    /// </summary>
    public void openCardUI(int card, bool isFreshList)
    {
        // Only the chosen tab's panel parent is shown and only its checkbox checked; a card
        // outside 0 to 3 changes neither.
        curCard = card;
        switch (card)
        {
            case 0://全部
                draggablePanel_All.transform.parent.gameObject.SetActive(true);
                draggablePanel_Battle.transform.parent.gameObject.SetActive(false);
                draggablePanel_Friend.transform.parent.gameObject.SetActive(false);
                draggablePanel_System.transform.parent.gameObject.SetActive(false);
                checkbox_All.isChecked = true;
                checkbox_Battle.isChecked = false;
                checkbox_Friend.isChecked = false;
                checkbox_System.isChecked = false;
                break;
            case 1:
                draggablePanel_All.transform.parent.gameObject.SetActive(false);
                draggablePanel_Battle.transform.parent.gameObject.SetActive(false);
                draggablePanel_Friend.transform.parent.gameObject.SetActive(true);
                draggablePanel_System.transform.parent.gameObject.SetActive(false);
                checkbox_All.isChecked = false;
                checkbox_Battle.isChecked = false;
                checkbox_Friend.isChecked = true;
                checkbox_System.isChecked = false;
                break;
            case 2:
                draggablePanel_All.transform.parent.gameObject.SetActive(false);
                draggablePanel_Battle.transform.parent.gameObject.SetActive(true);
                draggablePanel_Friend.transform.parent.gameObject.SetActive(false);
                draggablePanel_System.transform.parent.gameObject.SetActive(false);
                checkbox_All.isChecked = false;
                checkbox_Battle.isChecked = true;
                checkbox_Friend.isChecked = false;
                checkbox_System.isChecked = false;
                break;
            case 3:
                draggablePanel_All.transform.parent.gameObject.SetActive(false);
                draggablePanel_Battle.transform.parent.gameObject.SetActive(false);
                draggablePanel_Friend.transform.parent.gameObject.SetActive(false);
                draggablePanel_System.transform.parent.gameObject.SetActive(true);
                checkbox_All.isChecked = false;
                checkbox_Battle.isChecked = false;
                checkbox_Friend.isChecked = false;
                checkbox_System.isChecked = true;
                break;
        }
        //开始显示邮件
        if (isFreshList)
        {
            ShowEmailList(card, true);
        }
        else
        {

        }
    }

    /// <summary>
    /// 查看更多全部面板上面的邮件
    /// </summary>
    /// <param name="notify"></param>
    private void MoreEmailList(Notification notify)
    {
        if (curCard == 0)
        {//当前选项卡为 全部
            // Only the all tab pages; on the last page text 30087 is shown instead.
            if (emailModule.hasNextPageForAllEmailList(curPage, pageSize))
            {//还有下一页数据
                GameObject tempObj = notify.Content as GameObject;
                if (tempObj != null)
                {
                    // The notification content is the more button itself, removed before the next
                    // page adds a new one below.
                    Destroy(tempObj);
                }// 然后 移除该对象
                // Advancing curPage by 1 loads the next page; ShowEmailList then adds it after
                // the existing cells without clearing them.
                curPage += 1;
                ShowEmailList(curCard, false);
            }
            else
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30087));
            }
        }
    }

    /// <summary>
    /// 开始显示邮件列表
    /// </summary>
    private void StartShowEmailList(Notification notify)
    {
        // Clearing every flag makes each tab rebuild on its next click; the current tab is rebuilt
        // at once.
        for (int i = isOpenCard.Length - 1; i >= 0; i--)
        {
            isOpenCard[i] = false;
        }
        clickCard(curCard);
    }

    /// <summary>
    /// 刷新邮件Cell
    /// </summary>
    /// <param name="notify"></param>
    private void FreshEmailCell(Notification notify)
    {
        EmailData emailData = notify.Content as EmailData;
        if (emailData != null)
        {
            // The same mail can appear both in the all tab and in its category tab, so every panel
            // is searched.
            FreshPanelCell(0, emailData);
            FreshPanelCell(1, emailData);
            FreshPanelCell(2, emailData);
            FreshPanelCell(3, emailData);
        }
    }

    /// <summary>
    /// 刷新某个card下的panel里对应邮件的cell.
    /// </summary>
    private void FreshPanelCell(int card, EmailData emailData)
    {
        UIDraggablePanel draggablePanel = getUIDraggablePanelCard(card);
        EmailUICell emailUICell = null;
        if (draggablePanel != null && draggablePanel.transform.childCount > 0)
        {
            foreach (Transform child in draggablePanel.transform)
            {
                emailUICell = child.GetComponent<EmailUICell>();
                // Cells are matched by mail Index, and every matching cell redraws itself.
                if (emailUICell.emailData != null && emailUICell.emailData.Index == emailData.Index)
                {
                    emailUICell.show();
                }
            }
        }
    }

    //获取card的panel
    private UIDraggablePanel getUIDraggablePanelCard(int card)
    {
        UIDraggablePanel draggablePanel = null;
        switch (card)
        {
            case 1:
                draggablePanel = draggablePanel_Friend;
                break;
            case 2:
                draggablePanel = draggablePanel_Battle;
                break;
            case 3:
                draggablePanel = draggablePanel_System;
                break;
            default:
                // Any card other than 1, 2 or 3 falls back to the all panel.
                draggablePanel = draggablePanel_All;
                break;
        }
        return draggablePanel;
    }
    //清除cell面板上的子类
    private void ClearCellPanelChild(int card)
    {
        UIDraggablePanel draggablePanel = getUIDraggablePanelCard(card);
        if (draggablePanel != null && draggablePanel.transform.childCount > 0)
        {
            foreach (Transform child in draggablePanel.transform)
            {
                // Destroy takes effect at the end of the frame; the drag position is then reset to
                // the start.
                Destroy(child.gameObject);
            }
            draggablePanel.SetDragAmount(0f, 0f, false);
        }
    }

    /// <summary>
    /// 根据页码和页的大小显示 邮件
    /// </summary>
    private void ShowEmailList(int card, bool isClear)
    {
        UIDraggablePanel draggablePanel = getUIDraggablePanelCard(card);
        if (isClear)
            ClearCellPanelChild(card);
        //显示当前显示的那一页
        List<EmailData> emailList = null;
        switch (card)
        {
            case 0:
                // Only the all tab is paged; the other tabs take their whole lists.
                emailList = emailModule.getAllEmailList(curPage, pageSize);
                break;
            case 1:
                emailList = emailModule.friendEmailList;
                break;
            case 2:
                emailList = emailModule.battleEmailList;
                break;
            case 3:
                emailList = emailModule.systemEmailList;
                break;
        }
        if (emailList != null && emailList.Count > 0)
        {
            float posY = 135f;
            float oriPosY = 135f;
            //开始显示数据
            for (int i = 0; i < emailList.Count; i++)
            {
                if (card == 0)
                {
                    // Rows are 85 apart from y 135, and the all tab counts earlier pages. E.g.
                    // page 2 with pageSize 10, i 0 gives 135 - 85 * 10 = -715; a category row i 3
                    // gives 135 - 255 = -120.
                    posY = oriPosY - 85 * ((curPage - 1) * pageSize + i);
                }
                else
                {
                    posY = oriPosY - 85 * i;
                }
                GameObject cell = NGUITools.AddChild(draggablePanel.gameObject, emailUICellPrefab);
                cell.GetComponent<EmailUICell>().setData(emailList[i]);
                cell.transform.localPosition = new Vector3(0f, posY, -50f);
            }
            //显示 查看更多按钮 
            if (card == 0 && emailModule.hasNextPageForAllEmailList(curPage, pageSize))
            {//还有下一页数据
                GameObject cell = NGUITools.AddChild(draggablePanel.gameObject, emailUICellMorePrefab);
                // The more button sits one row below the last cell. E.g. 10 mails on page 1 end at
                // -630, so the button is at -715, the row where page 2 begins once it is removed.
                cell.transform.localPosition = new Vector3(0f, posY - 85, 0.3f);
            }
        }
    }

    #endregion
}
