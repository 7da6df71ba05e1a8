/*
 * Shows a feature-open panel built from an icon, title, description, an openUI value and a target
 * scene id read from XML. Opening is held back until NewbieGuideModule reports the camera advance
 * complete; until then OnUpdate retries OnExecute each frame. The unit listens for the
 * ui_close_mutex notification from construction. It ends itself only when the closed types include
 * the feature panel, and Destroy removes that listener.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;


/// <summary>
/// 功能开放条
/// </summary>
public class GuideFrontEffectUnit : EffectUnit
{
    public string featureIcon;
    public string strFeature;
    public string strFeatureDesc;
    public int openUI;
    public int jumpSceneId;
    private bool executeSuspend;//前置条件（1.gxyd前置条件--镜头动画播完，2.主线前置条件--面板已经播完过渡动画，3.部分条件弹出后需要跳转到指定场景）
    private NewbieGuideModule newbieGuideModule;
    public GuideFrontEffectUnit()
    {
        newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
        MessageController.Instance.AddNotification("ui_close_mutex", CloseMutex);
    }

    public override void Init(XmlNode data)
    {
        if (data.Attributes["jumpSceneId"] != null)
        {
            jumpSceneId = int.Parse(data.Attributes["jumpSceneId"].Value);
        }
        if (data.Attributes["openUI"] != null)
        {
            openUI = int.Parse(data.Attributes["openUI"].Value);
        }
        if (data.Attributes["icon"] != null)
        {
            featureIcon = data.Attributes["icon"].Value;
        }
        if (data.Attributes["feature"] != null)
        {
            strFeature = data.Attributes["feature"].Value;
        }
        if (data.Attributes["featuredesc"] != null)
        {
            strFeatureDesc = data.Attributes["featuredesc"].Value;
        }
        base.Init(data);
    }

    /// <summary>
    /// OnUpdate does not count showTime down, so time alone never ends this unit.
    /// </summary>
    public override void OnUpdate(float ElapsedSeconds)
    {
        if (executeSuspend)
        {
            OnExecute();
        }
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        // The deferral calls base.OnExecute to register for updates so the retry can happen; the
        // successful path does not call it.
        if (!newbieGuideModule.CameraAdvanceComplete)
        {
            executeSuspend = true;
            base.OnExecute();
            return;
        }
        executeSuspend = false;
        // theGongGaoUI is closed before the feature panel opens.
        UIManager.Instance.CloseMutexUI(new EnumUIType[] { EnumUIType.theGongGaoUI });
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theFeatureOpenUI, jumpSceneId, openUI, featureIcon, strFeature, strFeatureDesc);      
    }

    //销毁
    public override void Destroy()
    {
        MessageController.Instance.RemoveNotification("ui_close_mutex", CloseMutex);
        base.Destroy();
    }

    //不知道是什么原因被影藏了，mask遮挡的话，需要监听消息销毁所有的东西
    public void CloseMutex(Notification notify)
    {
        if (notify != null && notify.Content != null && (notify.Content is List<EnumUIType>))
        {
            List<EnumUIType> types = (List<EnumUIType>)notify.Content;
            if (types.Contains(EnumUIType.theFeatureOpenUI))
            {
                Destroy();
                Finish();
            }
        }
    }
}
