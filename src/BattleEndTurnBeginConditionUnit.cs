/*
 * Completes when a TurnBegin notification announces the last turn of the current round, judged by
 * the turn count that BattleDataManager reports.
 */
using UnityEngine;
using System.Xml;

public class BattleEndTurnBeginConditionUnit : ConditionUnit
{
    public BattleEndTurnBeginConditionUnit()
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
        if (type == EnumSceneNotifyType.TurnBegin)
        {
            // Content is "round,turn". The round part must still parse but is not compared, so
            // only the turn matters: with 3 turns per round, both "0,2" and "5,2" complete the
            // condition.
            string tempTurnData = (string)content;
            string[] tempTurnStr = tempTurnData.Split(',');
            int roundIndex = int.Parse(tempTurnStr[0]);
            int turnIndex = int.Parse(tempTurnStr[1]);
            BattleDataManager battleDataManager = ModuleManager.Instance.GetModule<BattleDataManager>();            
            if (battleDataManager.GetCurrentRoundTurnCount() == turnIndex + 1)
            {
                m_bIsComplete = true;
            }
        }
    }
}
