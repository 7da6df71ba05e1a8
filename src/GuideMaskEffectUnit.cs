/*
 * Runs one step of the newbie guide. Init reads the step's layout and its completion rule from an
 * XML node. OnExecute shows or refreshes the guide mask UI and subscribes to UI-open, UI-close or
 * button notifications, and a matching notification finishes the step. While the camera module has
 * not reported its advance complete, OnExecute only marks itself suspended, and OnUpdate keeps
 * retrying it until a forced pass after 0.5 seconds. FinishEffect closes the mask, sets isFinish,
 * unsubscribes through Destroy and calls Finish.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class GuideMaskEffectUnit : GuidUIBaseEffect
{
    /// <summary>
    /// When set, finishing the step also sends the save-next-guide message, unless the guide scene
    /// state is already NewbieGuide_End.
    /// </summary>
    private bool isSkip;
    /// <summary>
    /// When set, OnExecute sends the save-next-guide message as soon as the step actually starts.
    /// </summary>
    private bool isNext;
    /// <summary>
    /// If nonzero and that UI is already open when a non-button step starts, the step finishes at
    /// once without showing the mask.
    /// </summary>
    private int openUIId;
    /// <summary>
    /// Holds a GuidMaskRespondType value that picks which notification completes the step.
    /// respondResult is the UI id or button value that notification must carry.
    /// </summary>
    private int respondType;
    private int respondResult;
    private bool isCloseMaskUI;
    /// <summary>
    /// isStart and isFinish gate every notification handler, so events arriving before OnExecute
    /// subscribes, or after the step finished, are ignored.
    /// </summary>
    private bool isStart = false;
    private bool isFinish = false;
    /// <summary>
    /// behaviorId selects a GuideMaskBehavior check in IsCompleted, and behaviorIndex is the team
    /// slot that check inspects.
    /// </summary>
    private int behaviorId = 0;
    private int behaviorIndex = 0;
    private NewbieGuideNormalData guideNormalData = null;
    private NewbieGuideModule newbieGuideModule = null;

    //拿到camera给的执行指令
    private bool executeSuspendSkip = false;
    /// <summary>
    /// executeSuspend is true while OnExecute waits for the camera. executeSuspendTime adds up
    /// frame time during the wait, and executeSuspendSkip ends the wait once that time passes 0.5
    /// seconds.
    /// </summary>
    private bool executeSuspend = false;
    private float executeSuspendTime = 0f;
     //镜头移动的处理

    public GuideMaskEffectUnit()
    {


        // Cached once and used for camera state, statistics and save messages.
        newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
    }

    /// <summary>
    /// Every attribute is optional, and a missing one keeps the default shown. Values go through
    /// bool.Parse, int.Parse or float.Parse, so a malformed value throws instead of falling back.
    /// </summary>
    public override void Init(XmlNode data)
    {
       
        if (data.Attributes["skip"] != null)
        {
            isSkip = bool.Parse(data.Attributes["skip"].Value);
        }
        if (data.Attributes["next"] != null)
        {
            isNext = bool.Parse(data.Attributes["next"].Value);
        }
        bool skipTrigger = false;
        if (data.Attributes["skipTrigger"] != null)
        {
            skipTrigger = bool.Parse(data.Attributes["skipTrigger"].Value);
        }

        int skipTriggerId = 0;
        // skipTriggerId is read only when skipTrigger is true, and otherwise stays 0.
        if (skipTrigger)
        {
            if (data.Attributes["skipTriggerId"] != null)
            {
                skipTriggerId = int.Parse(data.Attributes["skipTriggerId"].Value);
            }
        }

        Vector3 localPos = Vector3.zero;
        if (data.Attributes["localPos"] != null)
        {
            // Expects "x,y,z", for example "10,-20,0" gives (10,-20,0). Fewer than three parts
            // throws IndexOutOfRangeException.
            string[] temp = data.Attributes["localPos"].Value.Split(',');
            localPos.x = float.Parse(temp[0]);
            localPos.y = float.Parse(temp[1]);
            localPos.z = float.Parse(temp[2]);
        }

        Vector2 maskSize = Vector2.zero;
        if (data.Attributes["maskSize"] != null)
        {
            string[] temp = data.Attributes["maskSize"].Value.Split(',');
            maskSize.x = float.Parse(temp[0]);
            maskSize.y = float.Parse(temp[1]);
        }
        if (data.Attributes["respondType"] != null)
        {
            respondType = int.Parse(data.Attributes["respondType"].Value);
        }

        if (data.Attributes["respond"] != null)
        {
            respondResult = int.Parse(data.Attributes["respond"].Value);
            // The respond value is also stored as the base GuidUIId.
            GuidUIId = respondResult;
        }

        if (data.Attributes["behaviorId"] != null)
        {
            behaviorId = int.Parse(data.Attributes["behaviorId"].Value);
        }

        if (data.Attributes["behaviorIndex"] != null)
        {
            behaviorIndex = int.Parse(data.Attributes["behaviorIndex"].Value);
        }

        // The parameter list is always replaced and stays empty when there is no param attribute.
        GuidUIParam = new List<string>();
        if (data.Attributes["param"] != null)
        {
            string[] param = data.Attributes["param"].Value.Split(',');
            GuidUIParam.AddRange(param);
        }

        if (data.Attributes["effectId"] != null)
        {
            GuideEffectId = int.Parse(data.Attributes["effectId"].Value);
        }

        if (data.Attributes["openUIId"] != null)
        {
            openUIId = int.Parse(data.Attributes["openUIId"].Value);
        }

        bool haveBox = false;
        if (data.Attributes["haveBox"] != null)
        {
            haveBox = bool.Parse(data.Attributes["haveBox"].Value);
        }

        bool showMask = true;
        if (data.Attributes["showMask"] != null)
        {
            showMask = bool.Parse(data.Attributes["showMask"].Value);
        }

        // Defaults to 2 when the attribute is absent.
        int iosAdaptive = 2;
        if (data.Attributes["iosAdaptive"] != null)
        {
            iosAdaptive = int.Parse(data.Attributes["iosAdaptive"].Value);
        }

        Vector4 iosOffsetPos = Vector4.zero;
        if (data.Attributes["iosOffsetPos"] != null)
        {
            string[] temp = data.Attributes["iosOffsetPos"].Value.Split(',');
            iosOffsetPos.x = float.Parse(temp[0]);
            iosOffsetPos.y = float.Parse(temp[1]);
            iosOffsetPos.z = float.Parse(temp[2]);
            iosOffsetPos.w = float.Parse(temp[3]);
        }

        bool needEffect = true;
        if (data.Attributes["needEffect"] != null)
        {
            needEffect = bool.Parse(data.Attributes["needEffect"].Value);
        }

        bool left = true;
        string dialogue = string.Empty;
        float boxHeight = 100f;
        Vector2 boxPos = Vector2.zero;
        Vector2 envoyPos = Vector2.zero;
        // Dialogue box attributes are read only when haveBox is true. Otherwise the defaults (left
        // true, empty dialogue, height 100, zero positions) are passed on.
        if (haveBox)
        {
            if (data.Attributes["left"] != null)
            {
                left = bool.Parse(data.Attributes["left"].Value);
            }

            if (data.Attributes["dialogue"] != null)
            {
                dialogue = data.Attributes["dialogue"].Value;
            }
            if (data.Attributes["boxHeight"] != null)
            {
                boxHeight = float.Parse(data.Attributes["boxHeight"].Value);
            }
            if (data.Attributes["boxPos"] != null)
            {
                string[] temp = data.Attributes["boxPos"].Value.Split(',');
                boxPos.x = float.Parse(temp[0]);
                boxPos.y = float.Parse(temp[1]);
            }
            if (data.Attributes["envoyPos"] != null)
            {
                string[] temp = data.Attributes["envoyPos"].Value.Split(',');
                envoyPos.x = float.Parse(temp[0]);
                envoyPos.y = float.Parse(temp[1]);
            }
        }

        // Bundles all parsed layout values; OnExecute later hands this object to the mask UI.
        guideNormalData = new NewbieGuideNormalData(
            showMask, localPos, maskSize, haveBox, left, boxHeight, dialogue, boxPos, envoyPos,
            iosAdaptive, iosOffsetPos, skipTrigger, skipTriggerId, needEffect);
        // base.Init runs last, after every field is set.
        base.Init(data);
    }

    /// <summary>
    /// Does anything only while OnExecute is suspended. Each frame it retries OnExecute and adds
    /// Time.deltaTime, not ElapsedSeconds. Once more than 0.5 s has built up, it sets
    /// executeSuspendSkip, tells the module the camera advance is done and runs OnExecute once
    /// more, which now gets past the camera check. At 30 fps this forced pass comes on about the
    /// 16th frame.
    /// </summary>
    public override void OnUpdate(float ElapsedSeconds)
    {
        if (executeSuspend == true && executeSuspendSkip == false)
        {
            OnExecute();
            executeSuspendTime += Time.deltaTime;
            if (executeSuspendTime > 0.5f)
            {
                executeSuspendSkip = true;
                newbieGuideModule.SetCameraAdvance(true);
                OnExecute();
            }
        }
    }

    /// <summary>
    /// Closes the mask UI before the base cancel.
    /// </summary>
    protected override void OnCancel()
    {
        UIManager.Instance.CloseMutexUI(EnumUIType.theNewbieGuideUI);
        base.OnCancel();
    }

    /// <summary>
    /// Unsubscribes every handler that OnExecute may have registered.
    /// </summary>
    public override void Destroy()
    {
        RemoveNotification();
        base.Destroy();
    }
    //开始新手引导了
    protected override void OnExecute()
    {
        // IsCompleted can call FinishEffect itself, so a step whose condition already holds ends
        // here without showing anything.
        if (IsCompleted())
            return;

        //得到相机给的执行指令
        if(newbieGuideModule.CameraAdvanceComplete==false && executeSuspendSkip == false)
        {
            executeSuspend = true;
            base.OnExecute();
            return;
        }
        executeSuspend = false;

       
        // Only the OpenUI and Button types add a type-specific listener. The ui_close listener
        // below is added for every type, because CloseUI is what handles MaskRespond_CloseUI.
        switch ((GuidMaskRespondType)respondType)
        {
            case GuidMaskRespondType.MaskRespond_OpenUI:
                MessageController.Instance.AddNotification("ui_open", OpenUI);
                MessageController.Instance.AddNotification("ui_open_mutex", OpenUI);
                break;
            case GuidMaskRespondType.MaskRespond_Button:
                MessageController.Instance.AddNotification("ui_buttonRespond_Result", Button_RespondResult);
                break;
        }

        // Set before any early finish, so the handlers accept events from this point.
        isStart = true;
        MessageController.Instance.AddNotification("ui_close", CloseUI);

        if (isNext)
        {
            NewbieGuideModule newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
            newbieGuideModule.SendSaveNextNewbieGuideMsg();
        }

        // Button steps skip this check. For other types, an openUIId UI that is already open
        // counts as the step being satisfied.
        if (openUIId != 0 && respondType != (int)GuidMaskRespondType.MaskRespond_Button )
        {
            GameObject UIObj = UIManager.Instance.GetUIObject((EnumUIType)openUIId);
            if (UIObj != null)
            {
                FinishEffect();
                return;
            }
        }

        // Closes these popups before the mask is shown.
        UIManager.Instance.CloseMutexUI(EnumUIType.theGongGaoUI);
        UIManager.Instance.CloseMutexUI(EnumUIType.theLimitLevelsToBuyShowUI);
        UIManager.Instance.CloseMutexUI(EnumUIType.theLimitLevelsToBuyVipShowUI);
        NewbieGuideUI ui = UIManager.Instance.GetUI<NewbieGuideUI>(EnumUIType.theNewbieGuideUI);
        // If a NewbieGuideUI instance exists, it is reused by pushing the new data into it.
        // Otherwise the UI is opened with the data as its parameter.
        if (guideNormalData != null)
        {
            if (ui != null)
            {
                ui.SetNewbieGuideUI(guideNormalData);
            }
            else
            {
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theNewbieGuideUI, guideNormalData);
            }
        }
        StartEffect();
        // Input is locked for 0.5 s after the mask is shown.
        Game.Instance.LockScreenMouseAndTouch(0.5f);
        //发送该接口  通知服务器 该学员已经学习了引导
        newbieGuideModule.SendStatisticalMsg(GuideEffectId);
    }

    /// <summary>
    /// Expects the notification content to be a List&lt;EnumUIType&gt; and ignores any other
    /// content. The step finishes when the respond type is OpenUI and any listed id equals
    /// respondResult.
    /// </summary>
    private void OpenUI(Notification notify)
    {
        if (!isStart || isFinish)
            return;

        if (notify != null && notify.Content != null)
        {
            if (notify.Content is List<EnumUIType>)
            {
                List<EnumUIType> uiList = (List<EnumUIType>)notify.Content;
                for (int i = 0; i < uiList.Count; i++)
                {
                    if (respondType == (int)GuidMaskRespondType.MaskRespond_OpenUI && (int)uiList[i] == respondResult)
                    {
                        FinishEffect();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Has the same shape as OpenUI, but for MaskRespond_CloseUI. isCloseMaskUI keeps whether the
    /// last entry checked was the guide UI itself.
    /// </summary>
    private void CloseUI(Notification notify)
    {
        if (!isStart || isFinish)
            return;

        if (notify != null && notify.Content != null)
        {
            if (notify.Content is List<EnumUIType>)
            {
                List<EnumUIType> uiList = (List<EnumUIType>)notify.Content;
                for (int i = 0; i < uiList.Count; i++)
                {
                    if (respondType == (int)GuidMaskRespondType.MaskRespond_CloseUI &&
                        (int)uiList[i] == respondResult)
                    {
                        FinishEffect();
                        return;
                    }

                    isCloseMaskUI = uiList[i] == EnumUIType.theNewbieGuideUI;
                }
            }
        }
    }

    /// <summary>
    /// Finishes when the content's integer value equals the configured respondResult. The local
    /// variable shadows the field, which is why the field is read through this.
    /// </summary>
    private void Button_RespondResult(Notification notify)
    {
        if (!isStart || isFinish)
            return;

        if (notify != null && notify.Content != null)
        {
            if (notify.Content is GuidMaskButtonRespond)
            {
                int respondResult = (int)notify.Content;
                if (respondResult == this.respondResult)
                {
                    FinishEffect();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the subscriptions made in OnExecute, chosen by respondType. It runs even when
    /// OnExecute never subscribed.
    /// </summary>
    private void RemoveNotification()
    {
        switch ((GuidMaskRespondType)respondType)
        {
            case GuidMaskRespondType.MaskRespond_OpenUI:
                MessageController.Instance.RemoveNotification("ui_open", OpenUI);
                MessageController.Instance.RemoveNotification("ui_open_mutex", OpenUI);
                break;
            case GuidMaskRespondType.MaskRespond_Button:
                MessageController.Instance.RemoveNotification("ui_buttonRespond_Result", Button_RespondResult);
                break;
        }

        MessageController.Instance.RemoveNotification("ui_close", CloseUI);
    }

    /// <summary>
    /// Only GuidMaskButton_Battle is checked: the step finishes if the team hero list holds a
    /// nonzero id at behaviorIndex. That index must be above 0 and below the count. For example,
    /// index 2 with [a,b,0] does not finish, while [a,b,7] does. The method returns isFinish, which
    /// may already be true.
    /// </summary>
    private bool IsCompleted()
    {
        if (!isFinish)
        {
            GuideMaskBehavior behavior = (GuideMaskBehavior)behaviorId;
            switch (behavior)
            {
                case GuideMaskBehavior.GuidMaskButton_Battle:
                    {
                        BattleTeamModule battleModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
                        List<long> heroList = battleModule.GetTeamHeroList();
                        if (behaviorIndex > 0 && heroList != null && behaviorIndex < heroList.Count && heroList[behaviorIndex] != 0)
                        {
                            FinishEffect();
                        }
                    }
                    break;
            }
        }

        return isFinish;
    }

    /// <summary>
    /// isFinish is set before Destroy and Finish, so any late notification is dropped by the
    /// handler guards.
    /// </summary>
    private void FinishEffect()
    {
        if (isSkip && Game.Instance.GuideScene.guidState != NewbieGuideState.NewbieGuide_End)
        {
            NewbieGuideModule newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
            newbieGuideModule.SendSaveNextNewbieGuideMsg();
        }

        UIManager.Instance.CloseMutexUI(EnumUIType.theNewbieGuideUI);

        isFinish = true;
        Destroy();
        Finish();
    }
}
