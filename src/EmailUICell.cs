using System;
using UnityEngine;

/// <summary>
/// One mailbox row; show() picks which widgets are visible from MailType and, for friend mail, from
/// Status.
/// </summary>
public class EmailUICell : MonoBehaviour
{
    public UILabel Label_NeiRong;
    public UILabel Label_NeiRong_Full;
    public UILabel Label_NeiRong_System;
    public UILabel Label_Time;
    public UILabel Label_Name;
    public UILabel Label_TongYi;
    public UILabel Label_Nick;
    public UIButton Button_HuiFu;
    public UIButton Button_No;
    public UIButton Button_Yes;
    public UIButton Button_Jingji;
    public UIButton Button_More;
    public UIButton Button_Nick;
    public UIButton Button_ChaKan;
    public GameObject Sprite_NeiRongBg;
    public GameObject Sprite_NeiRongBgSystem;

    public EmailData emailData;

    private String[] friendTitle;

    private EmailModule emailModule;

    private void Awake()
    {
        // Indexed directly by emailData.Status, so a friend status must be 0..9 or showFriendCell
        // throws IndexOutOfRange. Several statuses share one title text.
        this.friendTitle = new String[10];
        this.friendTitle[0] =  LanguageManager.Instance.GetText(1000807);
        this.friendTitle[1] = LanguageManager.Instance.GetText(1000807);
        this.friendTitle[2] = LanguageManager.Instance.GetText(1000808);
        this.friendTitle[3] = LanguageManager.Instance.GetText(1000808);
        this.friendTitle[4] = LanguageManager.Instance.GetText(1000809);
        this.friendTitle[5] = LanguageManager.Instance.GetText(1000810);
        this.friendTitle[6] = LanguageManager.Instance.GetText(1000811);
        this.friendTitle[7] = LanguageManager.Instance.GetText(1000812);
        this.friendTitle[8] = LanguageManager.Instance.GetText(1000812);
        this.friendTitle[9] = LanguageManager.Instance.GetText(1000812);
        emailModule = ModuleManager.Instance.GetModule<EmailModule>();
        // Each button is optional on the prefab; a missing one just gets no handler, though the
        // show methods assume the ones they touch exist.
        if (Button_HuiFu != null)
        {
            UIManager.SetButtonEventHandler(Button_HuiFu.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HuiFu);
        }
        if (Button_No!=null)
        {
            UIManager.SetButtonEventHandler(Button_No.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_No);
        }
        if (Button_Yes!=null)
        {
            UIManager.SetButtonEventHandler(Button_Yes.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Yes);
        }
        if (Button_Jingji!=null)
        {
            UIManager.SetButtonEventHandler(Button_Jingji.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Jingji);
        }
        if (Button_More!=null)
        {
            UIManager.SetButtonEventHandler(Button_More.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_More);
        }
        if (Button_Nick!=null)
        {
            UIManager.SetButtonEventHandler(Button_Nick.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Nick);
        }
        if (Button_ChaKan!=null)
        {
            UIManager.SetButtonEventHandler(Button_ChaKan.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_ChaKan);
        }
    }

    private void ButtonOnClick_HuiFu(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theFriendJiaoLiuLiuYanUI, emailData.SendPlayerID);
    }

    private void ButtonOnClick_No(ButtonScript obj, object args, object param1, object param2)
    {
        // The second argument is the answer code: 1 refuses the request here, 0 accepts it below.
        emailModule.SendFriendHandlerMessage(emailData.Index, 1, emailData.SendPlayerID);
    }

    private void ButtonOnClick_Yes(ButtonScript obj, object args, object param1, object param2)
    {
        emailModule.SendFriendHandlerMessage(emailData.Index, 0, emailData.SendPlayerID);
    }

    private void ButtonOnClick_Jingji(ButtonScript obj, object args, object param1, object param2)
    {
    }

    private void ButtonOnClick_Nick(ButtonScript obj, object args, object param1, object param2)
    {
    }

    private void ButtonOnClick_More(ButtonScript obj, object args, object param1, object param2)
    {
        MessageController.Instance.SendNotification("ui_More_Email_List", this, this.gameObject);
    }

    private void ButtonOnClick_ChaKan(ButtonScript obj, object args, object param1, object param2)
    {
        // A report id of zero or less means there is no battle to fetch, so nothing is sent.
        if (emailData.ReportID <= 0)
        {
            return;
        }
        emailModule.SendGetBattleReport(emailData.ReportID);
    }

    /// <summary>
    /// Stores the data before show() because every show path reads this.emailData.
    /// </summary>
    public void setData(EmailData emailData)
    {
        this.emailData = emailData;
        show();
    }

    public void show()
    {
        // An empty or null title keeps whatever text the label already had; for friend mail
        // showFriendCell overwrites it anyway.
        if (emailData.Title != null && !String.Empty.Equals(emailData.Title))
        {
            Label_Name.text = emailData.Title;
        }

        if (Label_Time !=null)
        {
            // A zero or negative time leaves the previous text in place, which on a reused cell
            // can belong to an earlier mail.
            if (emailData.CreateTime > 0)
            {
                Label_Time.text = GameTimeManager.Instance.GetDiffDayToChinese(emailData.CreateTime);
            }
        }

        // Unknown mail types fall through and leave the widgets in their previous state.
        switch ((EmailType)emailData.MailType)
        {
            case EmailType.Friend:
                showFriendCell();
                break;
            case EmailType.Battle:
                showBattleCell();
                break;
            case EmailType.System:
                showSystemCell();
                break;
            default:break;
        }
    }

    private void showSystemCell()
    {
        // Each show method first hides the widgets of the other layouts, so one cell object can
        // switch type between calls.
        Button_ChaKan.gameObject.SetActive(false);
        
        Button_No.gameObject.SetActive(false);
        Button_Yes.gameObject.SetActive(false);
        Label_TongYi.gameObject.SetActive(false);
        Label_NeiRong.gameObject.SetActive(false);
        Label_NeiRong_Full.gameObject.SetActive(false);
        Button_Nick.gameObject.SetActive(false);
        Sprite_NeiRongBg.gameObject.SetActive(false);

        Sprite_NeiRongBgSystem.gameObject.SetActive(true);
        Label_NeiRong_System.gameObject.SetActive(true);

        Label_NeiRong_System.text = emailData.Message;
    }

    private void showBattleCell()
    {
        Button_No.gameObject.SetActive(false);
        Button_Yes.gameObject.SetActive(false);
        Label_TongYi.gameObject.SetActive(false);
        Label_NeiRong.gameObject.SetActive(false);
        Label_NeiRong_System.gameObject.SetActive(false);
        Sprite_NeiRongBgSystem.gameObject.SetActive(false);
        Button_Nick.gameObject.SetActive(false);


        Label_NeiRong_Full.gameObject.SetActive(true);

        Label_NeiRong_Full.text = emailData.Message;


        // The view button is only turned on here, never off, so it relies on the other layouts
        // having hidden it.
        if (emailData.ReportID > 0)
        {
            Button_ChaKan.gameObject.SetActive(true);
        }
    }

    private void showFriendCell()
    {
        Button_ChaKan.gameObject.SetActive(false);

        Button_No.gameObject.SetActive(false);
        Button_Yes.gameObject.SetActive(false);
        Label_TongYi.gameObject.SetActive(false);
        Label_NeiRong_System.gameObject.SetActive(false);
        Sprite_NeiRongBgSystem.gameObject.SetActive(false);
        String text = String.Empty;

        // Status is used as an array index before any check; see the size of friendTitle in Awake.
        Label_Name.text = friendTitle[emailData.Status];

        GameDebug.Log("emailData.Status:" + emailData.Status);
        // Statuses 1, 2, 3 and 9 use the short label that leaves room for the buttons or the
        // agreed/refused tag; the rest use the full-width label.
        if (emailData.Status == 1 || emailData.Status == 2 || emailData.Status == 3 || emailData.Status == 9)
        {
            Label_NeiRong.gameObject.SetActive(true);
            Label_NeiRong_Full.gameObject.SetActive(false);
        }
        else
        {
            Label_NeiRong.gameObject.SetActive(false);
            Label_NeiRong_Full.gameObject.SetActive(true);
        }

        if (emailData.Status == 1)//好友申请
        {
            Button_No.gameObject.SetActive(true);
            Button_Yes.gameObject.SetActive(true);
            text = "玩家" + emailModule.GetStringColor(emailData.Name) + "想与你举酒结义，共同实现自己人生的美好理想。附言：" + emailData.Message;
        }
        else if (emailData.Status == 2)
        {
            Label_TongYi.gameObject.SetActive(true);
            text = "玩家" + emailModule.GetStringColor(emailData.Name) + "想与你举酒结义，共同实现自己人生的美好理想。附言：" + emailData.Message;
        }
        else if (emailData.Status == 3)
        {
            // Status 3 overwrites the tag text; status 2 shows whatever text the label held, so a
            // cell reused after status 3 keeps the refused text.
            Label_TongYi.text = "已拒绝".ToString();
            Label_TongYi.gameObject.SetActive(true);
            text = "玩家" + emailModule.GetStringColor(emailData.Name) + "想与你举酒结义，共同实现自己人生的美好理想。附言：" + emailData.Message;
        }
        else if (emailData.Status == 4)
        {
            text = "玩家" + emailModule.GetStringColor(emailData.Name) + "同意了你的好友申请，与你举酒结义，从此有福同享，有难同当";
        }
        else if (emailData.Status == 5)
        {
            text = "玩家" + emailModule.GetStringColor(emailData.Name) + "拒绝了你的好友申请";
        }
        else if (emailData.Status == 6)
        {
            text = "玩家" + emailModule.GetStringColor(emailData.Name) + "断绝了与你的好友关系";
        }
        else if (emailData.Status == 9)
        {
            // Status 9 is a message that can be replied to, and only this branch shows the reply
            // button; it is never hidden again in this method.
            Button_HuiFu.gameObject.SetActive(true);
            text = string.Empty + emailData.Name + "：" + emailData.Message;
        }


        // Both labels get the same text since only one of them is visible for a given status.
        Label_NeiRong.text = text;
        Label_NeiRong_Full.text = text;

        // The nickname button's collider is resized to the printed name so only the name itself is
        // clickable.
        if (emailData.Name != null && !String.Empty.Equals(emailData.Name))
        {
            Button_Nick.gameObject.SetActive(true);
            Label_Nick.text = emailData.Name;
            Vector2 size = getUILabelShowSize(Label_Nick);
            BoxCollider box = Button_Nick.gameObject.GetComponent<BoxCollider>();
            box.size = new Vector3(size.x, box.size.y, box.size.z);
            // Centre at half the width assumes the label is left-pivoted; e.g. a 120-wide name
            // gives size.x 120 and centre.x 60.
            box.center = new Vector3(size.x/2, box.center.y, box.center.z);
        }
        else
        {
            Button_Nick.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Estimates the on-screen size of a label's text, scaled by its transform and clamped to its
    /// line width, line count and height limits.
    /// </summary>
    public Vector2 getUILabelShowSize(UILabel label)
	{
        Vector2 v2 = label.font.CalculatePrintedSize(label.text, true, label.symbolStyle);
        v2.x *= label.transform.localScale.x;
        v2.y *= label.transform.localScale.y;
		if (label.lineWidth > 0)
		{
			if (label.lineHeight > 0 || label.maxLineCount >= 2)
			{
                // Line count from how many times the width fits; e.g. printed width 250 with
                // lineWidth 100 gives 3 lines.
                int count = (int)(v2.x / label.lineWidth) + 1;
                v2.y = count * label.transform.localScale.y;

                if (label.maxLineCount >= 2 && count > label.maxLineCount)
                {
                    count = label.maxLineCount;
                    v2.y = count * label.transform.localScale.y;
                }

                if (label.lineHeight > 0 && v2.y > label.lineHeight) v2.y = label.lineHeight;
			}
			if (v2.x > label.lineWidth) v2.x = label.lineWidth;
    }
        return v2;
    }
}
