/*
 * Feedback form: the player picks one of four categories with checkboxes, types text, and Send
 * posts both as a "postSuggestHandler" notification. serviceType alone holds the chosen category.
 * Each checkbox handler sets it and calls setCheckBoxState, which rewrites all four boxes so only
 * the matching one stays checked. SetUI clears the input and redraws the boxes from serviceType
 * each time the window is set up, and a successful send resets the form to no category.
 */
using System;
using UnityEngine;

/// <summary>
/// 反馈UI.
/// </summary>
/// 

public class ServiceUI : BaseUI
{
    public UICheckbox CB_Consult; // 复选框咨询
    public UICheckbox CB_Bug;  // 复选框BUG
    public UICheckbox CB_Complaint; // 复选框投诉
    public UICheckbox CB_Suggest;  // 复选框建议
    public UIButton Btn_Close; // 关闭按钮
    public UIButton Btn_Send; // 发送按钮
    public UIInput Ip_Content; // 输入框


    /// <summary>
    /// Send refuses None, and setCheckBoxState maps None, or any value it does not list, to all
    /// boxes unchecked.
    /// </summary>
    private EnumServiveType serviceType;  // 服务类型.

    /// <summary>
    /// 界面类型.
    /// </summary>
    /// <returns>The user interface type.</returns>
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theServiceUI;
    }

    /// <summary>
    /// 设置UI.
    /// </summary>
    /// <param name="uiParams">Ti params.</param>
    protected override void SetUI(params object[] uiParams)
    {
        // Boxes are redrawn from serviceType, so a reopened window shows the category kept from an
        // earlier visit unless a send reset it.
        setCheckBoxState();
        Ip_Content.text = string.Empty;
        // defaultText is emptied too, so no placeholder shows in the box.
        Ip_Content.defaultText = string.Empty;
        base.SetUI(uiParams);
    }

    /// <summary>
    /// 加载UI.
    /// </summary>
    protected override void OnLoad()
    {
        // Handlers act only when state is true, so any false callback, whether from the player or
        // from setCheckBoxState unchecking the others, leaves serviceType as it is.
        CB_Consult.onStateChange = onCheckBoxConsultStateChage;
        CB_Bug.onStateChange = onCheckBoxBugStateChage;
        CB_Complaint.onStateChange = onCheckBoxComplaintStateChage;
        CB_Suggest.onStateChange = onCheckBoxSuggestStateChage;

        UIManager.SetButtonEventHandler(Btn_Close.gameObject, EnumButtonEvent.OnClick, Btn_Close_Click, null);
        UIManager.SetButtonEventHandler(Btn_Send.gameObject, EnumButtonEvent.OnClick, Btn_Send_Click, null);

        base.OnLoad();
    }

    /// <summary>
    /// 发送按钮事件.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="args">Arguments.</param>
    /// <param name="param1">Param1.</param>
    /// <param name="param2">Param2.</param>
    private void Btn_Send_Click(ButtonScript obj, object args, object param1, object param2)
    {
        // The category is checked before the text, so when both are missing only the category tip
        // is shown.
        if (serviceType == EnumServiveType.None)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30117));
            return;
        }
        // IsNullOrEmpty lets text made only of spaces through.
        if (string.IsNullOrEmpty(Ip_Content.text))
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30116));
            return;
        }

        Notification notification = new Notification("postSuggestHandler", this);
        notification["message"] = Ip_Content.text;
        // Sent as the enum's integer value, so changing EnumServiveType's member values changes
        // what is posted.
        notification["suggestType"] = (int)serviceType;
        notification.Send();
        // The form is cleared right after Send, without waiting for any reply, and the window
        // stays open.
        Ip_Content.text = string.Empty;
        Ip_Content.defaultText = string.Empty;
        serviceType = EnumServiveType.None;
        setCheckBoxState();
    }

    /// <summary>
    /// 关闭按钮事件.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="args">Arguments.</param>
    /// <param name="param1">Param1.</param>
    /// <param name="param2">Param2.</param>
    private void Btn_Close_Click(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(new EnumUIType[] { GetUIType() });
    }

    /// <summary>
    /// 设置反馈类型.
    /// </summary>
    /// <param name="state"></param>
    private void onCheckBoxSuggestStateChage(bool state)
    {
        if (state)
        {
            serviceType = EnumServiveType.Suggest;
            setCheckBoxState();
        }
    }

    /// <summary>
    /// 设置反馈类型.
    /// </summary>
    /// <param name="state"></param>
    private void onCheckBoxComplaintStateChage(bool state)
    {
        if (state)
        {
            serviceType = EnumServiveType.Complaint;
            setCheckBoxState();
        }
    }

    /// <summary>
    /// 设置反馈类型.
    /// </summary>
    /// <param name="state"></param>
    private void onCheckBoxBugStateChage(bool state)
    {
        if (state)
        {
            serviceType = EnumServiveType.Bug;
            setCheckBoxState();
        }
    }

    /// <summary>
    /// 设置反馈类型.
    /// </summary>
    /// <param name="state"></param>
    private void onCheckBoxConsultStateChage(bool state)
    {
        if (state)
        {
            serviceType = EnumServiveType.Consult;
            setCheckBoxState();
        }
    }


    /// <summary>
    /// 设置checkbox状态.
    /// </summary>
    private void setCheckBoxState()
    {
        // Each case writes all four boxes, so one box or none ends up checked whatever the earlier
        // state; the default case matches None.
        switch (serviceType)
        {
            case EnumServiveType.None:
                //都为否
                CB_Consult.isChecked = false;
                CB_Bug.isChecked = false;
                CB_Complaint.isChecked = false;
                CB_Suggest.isChecked = false;
                break;
            case EnumServiveType.Consult:
                CB_Consult.isChecked = true;
                CB_Bug.isChecked = false;
                CB_Complaint.isChecked = false;
                CB_Suggest.isChecked = false;
                break;
            case EnumServiveType.Bug:
                CB_Consult.isChecked = false;
                CB_Bug.isChecked = true;
                CB_Complaint.isChecked = false;
                CB_Suggest.isChecked = false;
                break;
            case EnumServiveType.Complaint:
                CB_Consult.isChecked = false;
                CB_Bug.isChecked = false;
                CB_Complaint.isChecked = true;
                CB_Suggest.isChecked = false;
                break;
            case EnumServiveType.Suggest:
                CB_Consult.isChecked = false;
                CB_Bug.isChecked = false;
                CB_Complaint.isChecked = false;
                CB_Suggest.isChecked = true;
                break;
            default:
                CB_Consult.isChecked = false;
                CB_Bug.isChecked = false;
                CB_Complaint.isChecked = false;
                CB_Suggest.isChecked = false;
                break;
        }
    }
}
