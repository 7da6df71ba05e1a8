/*
 * Opens a UI for a guide step, or pushes new parameters into it, using a UI id and string
 * parameters from XML. If the UI is already open, OnExecute hands the parameters to its BaseUI;
 * otherwise it opens the UI as a mutex UI. The step finishes in both cases. The constructor
 * subscribes to ui_open, so an open of the same UI after OnExecute also finishes the step, and
 * FinishEffect removes that subscription.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class GuideOpenUIEffectUnit : EffectUnit
{
    private bool isStart = false;
    private int needParamUIId;
    private List<string> needUIParamsList;
    private NewbieGuideModule newbieGuideModule = null;

    /// <summary>
    /// The subscription is made on construction, before Init or OnExecute. OpenUI ignores events
    /// until isStart is set.
    /// </summary>
    public GuideOpenUIEffectUnit()
    {
        MessageController.Instance.AddNotification("ui_open", OpenUI);
        newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
    }

    public override void Init(XmlNode data)
    {
        if (data.Attributes["needParamUI"] != null)
        {
            needParamUIId = int.Parse(data.Attributes["needParamUI"].Value);
        }

        // Always replaced, for example "a,b" becomes ["a","b"], and empty when the attribute is
        // missing.
        needUIParamsList = new List<string>();
        if (data.Attributes["needUIparam"] != null)
        {
            string[] param = data.Attributes["needUIparam"].Value.Split(',');
            needUIParamsList.AddRange(param);
        }
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
    
    }

    /// <summary>
    /// With needParamUIId 0 nothing happens and the unit does not finish here. Otherwise the
    /// module's isNewGuideOpenUI flag is set before the UI is updated or opened.
    /// </summary>
    protected override void OnExecute()
    {
        isStart = true;
        if (needParamUIId != 0)
        {
            newbieGuideModule.isNewGuideOpenUI = true;
            GameObject uiObject = UIManager.Instance.GetUIObject((EnumUIType)needParamUIId);
            if (uiObject != null)
            {
                BaseUI baseUI = uiObject.GetComponent<BaseUI>();
                if (baseUI != null)
                {
                    baseUI.SetUIparam(needUIParamsList.ToArray());
                }
                FinishEffect();
            }
            else
            {
                UIManager.Instance.OpenMutexUI(true, (EnumUIType)needParamUIId, needUIParamsList.ToArray());
                FinishEffect();
            }
        }
    }

    private void OpenUI(Notification notify)
    {
        if (!isStart)
            return;

        if (notify != null && notify.Content != null)
        {
            if (notify.Content is List<EnumUIType>)
            {
                List<EnumUIType> uiList = (List<EnumUIType>)notify.Content;
                for (int i = 0; i < uiList.Count; i++)
                {
                    if ((int)uiList[i] == needParamUIId)
                    {
                        FinishEffect();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unsubscribes first, then calls Destroy and Finish.
    /// </summary>
    private void FinishEffect()
    {
        MessageController.Instance.RemoveNotification("ui_open", OpenUI);
        Destroy();
        Finish();
    }
}
