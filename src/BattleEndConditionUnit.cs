/*
 * A condition that sets its completion flag on any BattleEnd notification and ignores content and
 * scene; the flag stays set until Init or Reset clears it.
 */
using UnityEngine;
using System.Xml;

public class BattleEndConditionUnit : ConditionUnit
{
	public BattleEndConditionUnit()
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
		if (type == EnumSceneNotifyType.BattleEnd)
		{
			m_bIsComplete = true;
		}
	}
}
