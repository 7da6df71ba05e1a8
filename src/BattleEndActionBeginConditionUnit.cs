/*
 * Completes on an ActionBegin notification that marks the last action of the last turn of the last
 * round of a won battle.
 */
using UnityEngine;
using System.Xml;

public class BattleEndActionBeginConditionUnit : ConditionUnit
{
	public BattleEndActionBeginConditionUnit()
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
		if (type == EnumSceneNotifyType.ActionBegin)
		{
			/// 根据条件判断
			BattleDataManager battleDataManager = ModuleManager.Instance.GetModule<BattleDataManager>();
			/// 获取回合行动次数
			int turnActionCout = battleDataManager.GetCurrentTurnActionCount();
			/// 获取回合数
			int roundTurnCout = battleDataManager.GetCurrentRoundTurnCount();
			BattleSceneData data = scene.sceneData as BattleSceneData;
			int roundCount = data.pveData.Count;
			// Content is "round,turn,action" with zero-based indices, and each index plus one is
			// compared with its count. With 3 pveData rounds, 2 turns and 4 actions, "2,1,3"
			// completes the condition if IsVictory is set.
			string tempTurnData = (string)content;
			string[] tempTurnStr = tempTurnData.Split(',');
			int roundIndex = int.Parse(tempTurnStr[0]);
			int turnIndex = int.Parse(tempTurnStr[1]);
			int actionIndex = int.Parse(tempTurnStr[2]);
			BattleScene battleScene = scene as BattleScene;
			if (roundIndex + 1 == roundCount && roundTurnCout == turnIndex + 1 && turnActionCout == actionIndex + 1 
				&& battleScene.IsVictory)
			{
				m_bIsComplete = true;
			}
		}
	}
}
