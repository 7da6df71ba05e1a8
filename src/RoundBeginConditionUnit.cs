/*
 * Completes when the zero-based round index of a RoundBegin notification, plus one, equals the
 * configured one-based roundIndex.
 */
using UnityEngine;
using System.Xml;

public class RoundBeginConditionUnit : ConditionUnit
{
    /// <summary>
    /// Stays -1 when the attribute is absent.
    /// </summary>
    public int roundIndex = -1;
    public RoundBeginConditionUnit() : base()
    {
        m_bIsComplete = false;
    }

    public override void Init(XmlNode data)
    {
        /// 指定回合
        if (data.Attributes["roundIndex"] != null)
        {
            roundIndex = int.Parse(data.Attributes["roundIndex"].Value);
        }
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
        if (type == EnumSceneNotifyType.RoundBegin)
        {
            int currentRoundIndex = (int)content;
            // For example, roundIndex 3 in XML completes on content 2; left at -1, it would need
            // content -2.
            if (roundIndex == currentRoundIndex + 1)
            {
                m_bIsComplete = true;
            }
        }
    }
}
