/*
 * Opens the configured UI as a mutex UI with a comma-separated string parameter list when
 * executed. A uiId of 0, or a missing one, opens nothing. OnUpdate is empty, and OnExecute does
 * not call the base execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

public class OpenUIEffectUnit : EffectUnit
{
    private int uiId;
    private List<string> paramList;
    public OpenUIEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        if (data.Attributes["uiId"] != null)
        {
            uiId = int.Parse(data.Attributes["uiId"].Value);
        }
        // Always replaced, for example "3,5" becomes ["3","5"], and empty when the attribute is
        // missing.
        paramList = new List<string>();
        if (data.Attributes["paramList"] != null)
        {
            string[] param = data.Attributes["paramList"].Value.Split(',');
            paramList.AddRange(param);
        }
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
    }

    protected override void OnExecute()
    {
        if (uiId != 0)
        {
            UIManager.Instance.OpenMutexUI(false, (EnumUIType)uiId, paramList.ToArray());
        }
    }

    private void FinishEffect()
    {
        Destroy();
        Finish();
    }
}
