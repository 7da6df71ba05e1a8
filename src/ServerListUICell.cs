/*
 * Displays one ServerInfo as a button showing its id, name and a status badge, and turns a click
 * into a server selection. Assigning Source redraws the cell immediately through Show.
 */
using UnityEngine;
using System;

public class ServerListUICell : MonoBehaviour
{
    //按钮本身
    public UIButton button_Self;     


    public UILabel label_Id;

    public UILabel label_Name;

    /// <summary>
    /// 按钮上的新旧满状态
    /// </summary>
    public GameObject obj_Re, obj_Man, obj_Xin, obj_Stop;

    private ServerInfo source;
    public ServerInfo Source
    {
        get
        {
            return source;
        }
        set
        {
            source = value;
            Show();
        }
    }

    void Awake()
    {
        UIManager.SetButtonEventHandler(button_Self.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Self, null, null);
    }
    void OnDestroy()
    {
		
    }

    /// <summary>
    /// 进行数据源的显示
    /// </summary>
    private void Show()
    {
        // For example, ServerId 5 shows as "5区".
        label_Id.text = source.ServerId + "区";
        label_Name.text = source.ServerName;

        // All four badges are hidden first, then at most one is shown; a status outside these four
        // cases shows none.
        obj_Re.SetActive(false);
        obj_Man.SetActive(false);
        obj_Xin.SetActive(false);
        obj_Stop.SetActive(false);

        switch (source.Status)
        {
            case EnumServerInfoStatus.ServerStatus_New:
                obj_Xin.SetActive(true);
                break;
            case EnumServerInfoStatus.ServerStatus_Hot:
                obj_Re.SetActive(true);
                break;
            case EnumServerInfoStatus.ServerStatus_Full:
                obj_Man.SetActive(true);
                break;
            case EnumServerInfoStatus.ServerStatus_Stop:
                obj_Stop.SetActive(true);
                break;
        }

    }

    private void ButtonOnClick_Self(ButtonScript obj, object args, object param1, object param2)
    {
        GameDebug.Log("当前选择  ServerInfo = " + source);

        // New, Hot and Full servers can be selected. Stop only shows a message box with
        // StatusTips, or a default text when StatusTips is null or empty. Any other status does
        // nothing.
        bool isMyAreaServerBeSelect = false;
        switch (source.Status)
        {
            case EnumServerInfoStatus.ServerStatus_New:
                isMyAreaServerBeSelect = true;
                break;
            case EnumServerInfoStatus.ServerStatus_Hot:
                isMyAreaServerBeSelect = true;
                break;
            case EnumServerInfoStatus.ServerStatus_Full:
                isMyAreaServerBeSelect = true;
                break;
            case EnumServerInfoStatus.ServerStatus_Stop:
                if ((source.StatusTips == null) || source.StatusTips.Equals(string.Empty))
                {
                    UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(1000750));
                }
                else
                {
                    UIManager.Instance.OpenMessageBox(source.StatusTips);
                }
                break;

        }


        //如果选中的是开放的服务器
        if (isMyAreaServerBeSelect)
        {
            // 刷新服务器数据
            LoginData.Instance.currSelectServerId = source.ServerId;
            // The id is stored before the panel closes and before the "login_ServerList_Ok"
            // notification goes out with this cell as sender, so listeners see the new selection.
            UIManager.Instance.CloseMutexUI(EnumUIType.theServerListUI);

            MessageController.Instance.SendNotification("login_ServerList_Ok", this, null, false);
        }

    }

}
