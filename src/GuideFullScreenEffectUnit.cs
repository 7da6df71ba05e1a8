/*
 * Shows the full-screen newbie guide UI, with an optional dialogue box, and ends it on the next
 * left mouse click. Init packs the mask, box and dialogue settings into a
 * NewbieGuideFullscreenData. Like the other guide unit, OnExecute waits until the camera advance
 * is complete, then reopens the guide UI with that data and reports effectId to the module's
 * statistics. OnUpdate retries a deferred start; once the UI is started, a click calls
 * FinishEffect, which closes the UI and ends the unit.
 */
using System;
using System.Xml;
using UnityEngine;

public class GuideFullScreenEffectUnit : EffectUnit
{
    private NewbieGuideModule newbieGuideModule;
    private NewbieGuideFullscreenData fullscreenData;
    private int effectId = 0;
    private bool isStart = false;
    private bool isFinish = false;
    private bool executeSuspend;//前置条件（1.gxyd前置条件--镜头动画播完，2.主线前置条件--面板已经播完过渡动画，3.部分条件弹出后需要跳转到指定场景）
    public GuideFullScreenEffectUnit()
    {
        newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
    }

    public override void Init(XmlNode data)
    {
        // showMask defaults to true. showMask, haveBox and left are parsed with bool.Parse, so
        // they must read true or false in any letter case.
        bool showMask = true;
        if (data.Attributes["showMask"] != null)
        {
            showMask = bool.Parse(data.Attributes["showMask"].Value);
        }

        bool isBox = false;
        if (data.Attributes["haveBox"] != null)
        {
            isBox = bool.Parse(data.Attributes["haveBox"].Value);
        }
        if (data.Attributes["effectId"] != null)
        {
            effectId = int.Parse(data.Attributes["effectId"].Value);
        }
        // The box settings are read only when haveBox is true; otherwise these defaults (left
        // side, empty dialogue, height 100, zero positions) are passed on.
        bool isLeft = true;
        string dialogue = string.Empty;
        float boxHeight = 100;
        Vector2 boxPosition = Vector2.zero;
        Vector2 iconPosition = Vector2.zero;
        //如果是文字光效
        if (isBox)
        {
            if (data.Attributes["left"] != null)
            {
                isLeft = bool.Parse(data.Attributes["left"].Value);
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
                string pos = data.Attributes["boxPos"].Value;
                string[] temppos = pos.Split(new char[] { ',' });
                // Box and icon positions are written as x,y.
                boxPosition.x = float.Parse(temppos[0]);
                boxPosition.y = float.Parse(temppos[1]);
            }
            if (data.Attributes["envoyPos"] != null)
            {
                string pos = data.Attributes["envoyPos"].Value;
                string[] temppos = pos.Split(new char[] { ',' });
                iconPosition.x = float.Parse(temppos[0]);
                iconPosition.y = float.Parse(temppos[1]);
            }
        }
        fullscreenData = new NewbieGuideFullscreenData(showMask, isBox, isLeft, boxHeight, dialogue, boxPosition, iconPosition);
        base.Init(data);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        if (executeSuspend)
        {
            OnExecute();
        }
        // isStart stops clicks made before the UI opens from ending the unit, and isFinish stops a
        // later click from closing it a second time.
        if (!isFinish && isStart && Input.GetMouseButtonDown(0))
        {
            FinishEffect();
        }
    }

    protected override void OnExecute()
    {
        if (!newbieGuideModule.CameraAdvanceComplete)
        {
            executeSuspend = true;
            base.OnExecute();
            return;
        }
        isStart = true;
        executeSuspend = false;
        UIManager.Instance.CloseMutexUI(new EnumUIType[] { EnumUIType.theGongGaoUI });
        // The guide UI is closed first and then opened again before it is configured.
        UIManager.Instance.CloseMutexUI(new EnumUIType[] { EnumUIType.theNewbieGuideUI });
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theNewbieGuideUI);
        NewbieGuideUI guideUI = UIManager.Instance.GetUI<NewbieGuideUI>(EnumUIType.theNewbieGuideUI);
        if (guideUI != null && fullscreenData != null)
        {
            guideUI.SetFullScreenGuideUI(fullscreenData);
        }
        //光效开始
        newbieGuideModule.SendStatisticalMsg(effectId);
        base.OnExecute();
    }

    //光效结束
    private void FinishEffect()
    {
        isFinish = true;
        UIManager.Instance.CloseMutexUI(new EnumUIType[] { EnumUIType.theNewbieGuideUI });
        Destroy();
        Finish();
    }
}
