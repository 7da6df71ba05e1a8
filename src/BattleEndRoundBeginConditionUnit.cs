/*
 * Completes when a RoundBegin notification announces the last round, judged by the count of the
 * scene's pveData.
 */
using UnityEngine;
using System.Xml;

public class BattleEndRoundBeginConditionUnit : ConditionUnit
{
    public BattleEndRoundBeginConditionUnit()
        : base()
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
        if (type == EnumSceneNotifyType.RoundBegin)
        {
            // Content is a boxed zero-based round index; with 5 entries in pveData, index 4
            // completes the condition.
            int roundIndex = (int)content;
            BattleSceneData data = scene.sceneData as BattleSceneData;
            if (data.pveData.Count == roundIndex + 1)
            {
                m_bIsComplete = true;
            }
        }
    }
}
