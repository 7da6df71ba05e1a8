/*
 * The flag-setting counterpart of the BTD scene-change condition: any SceneChangeComplete
 * notification marks it complete, and the flag stays set until Init or Reset clears it.
 */
using UnityEngine;
using System.Xml;

public class SceneChangeCompleteConditionUnit : ConditionUnit
{
    public SceneChangeCompleteConditionUnit() : base()
    {
        m_bIsComplete = false;
    }

    public override void Init(XmlNode data)
    {
        base.Init(data);
    }

    public override void Init()
    {
        base.Init();
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }

    public override void VerifyEvent(BaseScene scene, EnumSceneNotifyType type, System.Object content)
    {
        if (type == EnumSceneNotifyType.SceneChangeComplete)
        {
            m_bIsComplete = true;
        }
    }
}
