/*
 * Deactivates the GameObject of the configured UI when executed, but only if uiId is nonzero and
 * that UI object exists. OnUpdate is empty, and OnExecute does not call the base execute.
 */
using System.Xml;
using UnityEngine;

public class HideUIEffectUnit : EffectUnit
{
    private int uiId;
    public HideUIEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        if (data.Attributes["uiId"] != null)
        {
            uiId = int.Parse(data.Attributes["uiId"].Value);
        }
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
    }

    protected override void OnExecute()
    {
        if (uiId != 0)
        {
            GameObject UIObj = UIManager.Instance.GetUIObject((EnumUIType)uiId);
            if (UIObj != null)
            {
                UIObj.SetActive(false);
            }
        }
    }

    private void FinishEffect()
    {
        Destroy();
        Finish();
    }
}
