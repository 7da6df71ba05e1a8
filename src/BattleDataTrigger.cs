/*
 * Builds a trigger from an XML node. Each child with a type attribute becomes a condition unit if
 * the node is named condition, or an effect unit for any other name, and the class is found by
 * prefixing "BTD" to that attribute. RunDataTrigger then checks every condition against a scene
 * notification and, when all of them pass, executes every effect and marks the trigger finished.
 * ChangeScene should run before Load, because Load hands the currently stored scene to each unit
 * it creates.
 */
using System.Xml;

/// <summary>
/// /逻辑
/// </summary>
public class BattleDataTrigger
{
	public BattleDataTrigger()
	{
		/// 战斗数据表条件触发器结构
		#region
		m_ConditionList = new System.Collections.Generic.List<BTDConditionUnit>();
		/// 战斗数据表效果触发器结构
		m_EffectUnitList = new System.Collections.Generic.List<BTDEffectUnit>();
		#endregion
	}

	public bool IsFinish
	{
		get
		{
			return m_bIsFinish;
		}
	}

	protected int m_nPrototypeID = -1;
	public int PrototypeID
	{
		get
		{
			return m_nPrototypeID;
		}
		set
		{
			m_nPrototypeID = value;
		}
	}

	public void Load(XmlNode date)
	{
		bool isConditionHaveType = false;
		bool isEffectHaveType = false;
		foreach (XmlNode node in date.ChildNodes)
		{
			/// 获取具体的unittype
			if (node.Attributes["type"] != null)
			{
				string typeStr = node.Attributes["type"].Value;
				if (node.Name == "condition")
				{
					/// 根据具体的unit type获得unittype类型
					System.Type unitType = BTDUnitTypeLoader.Instance.GetConditionUnitType("BTD" + typeStr);
					if (unitType != null)
					{
						isConditionHaveType = true;
						//根据unit类型创建unit
						BTDConditionUnit unit = System.Activator.CreateInstance(unitType) as BTDConditionUnit;
						unit.Init(node);
						unit.ChangeScene(scene);
						m_ConditionList.Add(unit);
					}
				}
				else
				{
					System.Type unitType = BTDUnitTypeLoader.Instance.GetEffectUnitType("BTD" + typeStr);
					if (unitType != null)
					{
						isEffectHaveType = true;
						//根据unit类型创建unit
						BTDEffectUnit unit = System.Activator.CreateInstance(unitType) as BTDEffectUnit;
						unit.Init(node);
						unit.ChangeScene(scene);
						m_EffectUnitList.Add(unit);
					}
				}
			}
		}

		// True only when at least one condition and at least one effect were created.
		isBattleDataTrigger = isConditionHaveType && isEffectHaveType;
	}

	public void Destroy()
	{
		for (int i = 0; i < m_ConditionList.Count; i++)
		{
			m_ConditionList[i].Destroy();
		}

		for (int i = 0; i < m_EffectUnitList.Count; i++)
		{
			m_EffectUnitList[i].Destroy();
		}
	}

	public void RunDataTrigger(BaseScene scene, EnumSceneNotifyType type, System.Object content)
	{
		bool isFinish = false;

		switch (type)
		{
			case EnumSceneNotifyType.SceneChangeComplete:
			case EnumSceneNotifyType.RoundBegin:
			case EnumSceneNotifyType.TurnBegin:
			case EnumSceneNotifyType.BattleEnd:
				{
					// Starts true, so a trigger with no conditions passes on any of these four
					// notification types; the loop stops at the first failing condition.
					bool completeAllCondition = true;
					for (int i = 0; i < m_ConditionList.Count; i++)
					{
						if (!m_ConditionList[i].VerifyEvent(scene, type, content))
						{
							completeAllCondition = false;
							break;
						}
					}
					isFinish = completeAllCondition;
				}
				break;
		}

		// After all effects have run, IsFinish reports true.
		if (isFinish)
		{
			for (int i = 0; i < m_EffectUnitList.Count; i++)
			{
				m_EffectUnitList[i].Execute();
			}
			m_bIsFinish = true;
		}
	}

	public void ChangeScene(BaseScene scene)
	{
		this.scene = scene;
	}

	BaseScene scene;
	/// <summary>
	/// / 条件元
	/// </summary>
	System.Collections.Generic.List<BTDConditionUnit> m_ConditionList;
	/// <summary>
	/// / 效果元
	/// </summary>
	System.Collections.Generic.List<BTDEffectUnit> m_EffectUnitList;
	public bool isBattleDataTrigger;
	/// <summary>
	/// / 是否完成
	/// </summary>
	bool m_bIsFinish = false;
}
