/*
 * Decides whether taps on scene objects with a Trigger3DUI are accepted and whether the main
 * camera keeps rendering, driven by UI notifications. Opening any mutex UI blocks taps; the camera
 * is reset only when the opened list holds one of a fixed set of UI types, and otherwise its
 * clipping planes are collapsed. "ui_close_mutex_all" lifts the block and resets the camera, while
 * message boxes block taps until a close notification carries an empty list. In Update, a left
 * press that passes the NGUI and UIManager checks raycasts layer 12, sends TouchDownObject and
 * queues a button sequence, and the release sends TouchUpObject.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MainUIInit : MonoBehaviour
{
    private bool mIsTriggerUI;              // 是否触发到UI
    private Trigger3DUI mCurrTriggerUI;     // 当前触发到的UI

    private bool IsCloseMainUICamear = false;//是否关闭Mainui摄像头

    private Vector3 mLastMousePos = Vector3.zero;   // 上次鼠标按下的位置

    /// <summary>
    /// Static, so every instance shares the flag and each notification handler here changes it for
    /// all of them.
    /// </summary>
    public static bool IsClickMainUI = true;//是否可以点击场景ui

    /// <summary>
    /// Records that the last press was taken by the hide-level module, so the matching release
    /// sends no TouchUpObject.
    /// </summary>
    private bool isOpenSpecialLevel;

    private HideLevelModule hideLevelModule;

    void Awake()
    {
        // Each subscription made here is removed in OnDestroy with the same handler, so a
        // destroyed instance gets no further notifications.
        MessageController.Instance.AddNotification("ui_open_mutex", OpenMutexUI);
        MessageController.Instance.AddNotification("ui_close_mutex_all", CloseAllMutexUI);
        MessageController.Instance.AddNotification("ui_open_messagebox", OpenMessageBoxUI);
        MessageController.Instance.AddNotification("ui_close_messagebox", CloseMessageBoxUI);

        hideLevelModule = ModuleManager.Instance.GetModule<HideLevelModule>();
    }

    void OnDestroy()
    {
        MessageController.Instance.RemoveNotification("ui_open_mutex", OpenMutexUI);
        MessageController.Instance.RemoveNotification("ui_close_mutex_all", CloseAllMutexUI);
        MessageController.Instance.RemoveNotification("ui_open_messagebox", OpenMessageBoxUI);
        MessageController.Instance.RemoveNotification("ui_close_messagebox", CloseMessageBoxUI);
    }

    private void OpenMutexUI(Notification notify)
    {
        // Taps are blocked for every mutex UI, whatever the content; only the camera choice below
        // depends on the list.
        IsClickMainUI = false;
        bool isClose = true;
        // Content that is null or not a List<EnumUIType> leaves isClose true, so the camera planes
        // are collapsed.
        if (notify.Content != null && notify.Content is List<EnumUIType>)
        {
            List<EnumUIType> list = notify.Content as List<EnumUIType>;
            // For example, a list holding theChatUI resets the camera, while a list holding only
            // thePlayerInfoUI collapses it.
            if (list.Contains(EnumUIType.theOfficialWelfareOnLineUI) ||
                list.Contains(EnumUIType.theNewbieGuideUI) ||
                list.Contains(EnumUIType.theFeatureOpenUI) ||
                list.Contains(EnumUIType.theGongGaoUI) ||
                list.Contains(EnumUIType.theGameQuitUI) ||
                list.Contains(EnumUIType.theUpgradeUI) ||
                list.Contains(EnumUIType.theShowItemUI) ||
                list.Contains(EnumUIType.theChatUI) ||
                list.Contains(EnumUIType.theOfficialWelfareJinDouYunUI) ||
                list.Contains(EnumUIType.theMainTaskUI)
                )
            {
                isClose = false;
            }
        }
        if (isClose)
        {
            // Sets both the near and far clipping planes to zero through CameraManager;
            // OpenMainUICamera undoes this with ResetCameraData.
            CloseMinaUICamera();
        }
        else
        {
            OpenMainUICamera();
        }
    }

    private void CloseAllMutexUI(Notification notify)
    {
        // This class does not subscribe to "ui_close_mutex", so after a mutex UI opens, taps come
        // back only through this handler.
        IsClickMainUI = true;
        OpenMainUICamera();
    }

    private void OpenMessageBoxUI(Notification notify)
    {
        IsClickMainUI = false;
    }

    private void CloseMessageBoxUI(Notification notify)
    {
        // Only an empty list re-enables taps; a non-empty list or any other content leaves them
        // blocked.
        if (notify.Content != null && notify.Content is List<EnumUIType>)
        {
            List<EnumUIType> list = notify.Content as List<EnumUIType>;
            if (list.Count == 0)
            {
                IsClickMainUI = true;
            }
        }
    }

    public void CloseMinaUICamera()
    {
        CameraManager.Instance.SetCameraNearClippingPlanes(0.0f);
        CameraManager.Instance.SetCameraFarClippingPlanes(0.0f);
    }

    public void OpenMainUICamera()
    {
        CameraManager.Instance.ResetCameraData();
    }

    void Update()
    {
        if (!IsClickMainUI)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            // A press over an NGUI widget is dropped so a tap on 2D UI does not also reach a scene
            // object behind it.
            if (IsClickNGUI())
                return;

            if (!UIManager.Instance.CheckButtonOnClieck())
                return;

            mLastMousePos = Input.mousePosition;
            // The result is true for any hit on layer 12, even one without a Trigger3DUI, so both
            // values are checked below.
            mIsTriggerUI = IsTriggerUI(mLastMousePos, out mCurrTriggerUI);

            //表示点击到mainui
            if (mIsTriggerUI && mCurrTriggerUI != null)
            {

                // When the hide-level module takes the tap, neither the touch notification nor the
                // button sequence is sent.
                if(hideLevelModule.TriggerSpecialHideNormalLevel(EnumSpecialHideNormalLevelType.mainInit))
                {
                    isOpenSpecialLevel = true;
                }else
                {
                    isOpenSpecialLevel = false;

                    int id = mCurrTriggerUI.Id;
                    TriggerManager.Instance.DoNotify(Game.Instance.CurrentScene, EnumSceneNotifyType.TouchDownObject, id);
                    AddClickTrigger(id);
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            // The release is acted on only when the press hit a Trigger3DUI; it sends nothing when
            // the hide-level module took the press.
            if (mIsTriggerUI && mCurrTriggerUI != null)
            {
                if(!isOpenSpecialLevel)
                {
                    mIsTriggerUI = false;
                    int id = mCurrTriggerUI.Id;
                    TriggerManager.Instance.DoNotify(Game.Instance.CurrentScene, EnumSceneNotifyType.TouchUpObject, id);  
                }

                return;
            }
        }
    }

    private bool IsTriggerUI(Vector3 rayPos, out Trigger3DUI triggerui)
    {
        triggerui = null;

        Ray ray = Camera.main.ScreenPointToRay(rayPos);

        RaycastHit hit;
        // Layer 12 is the layer Trigger3DUI puts its object on in Start, so only such objects are
        // hit.
        int mask = 1 << 12;

        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, mask))
        {
            triggerui = hit.collider.gameObject.GetComponent<Trigger3DUI>();

            return true;
        }

        return false;
    }

    /// <summary>
    /// 是否点击到UI
    /// </summary>
    /// <returns></returns>
    private bool IsClickNGUI()
    {
        // UICamera.hoveredObject is the NGUI object under the pointer, or null when there is none.
        if (UICamera.hoveredObject != null)
        {
            return true;
        }

        return false;
    }

    private void AddClickTrigger(int id)
    {
        // Ids 0 to 3 each queue one button sequence code; any other id queues nothing.
        switch (id)
        {
            //坐骑
            case 0:
            {
                GameController.Instance.AddUIButtonSequence("1011");   
            }
            break;

            //英雄界面
            case 1:
            {
                GameController.Instance.AddUIButtonSequence("1008");
            }
            break;

            //神仙界面
            case 2:
            {
                GameController.Instance.AddUIButtonSequence("1010");   
            }
            break;

            //神装界面
            case 3:
            {
                GameController.Instance.AddUIButtonSequence("1009");
            }
            break;
        }
    }
}
