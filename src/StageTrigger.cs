/// <summary>
/// Implements a scene trigger built from XML: Load creates condition units and an effect Process,
/// and the manager then polls Verify and Execute on each update while scene notifications feed the
/// conditions through HandleSceneNotify. The operator attribute chooses whether all conditions or
/// any one of them must be complete. Once triggers start their effects a single time, destroy their
/// conditions and report IsFinish. Repeat triggers reset their conditions after each pass and
/// rebuild a fresh effect Process from the saved types and XML nodes before they can fire again.
/// Replaced Processes are kept in afterProcessList so Destroy and Cancel can stop them, and each
/// Process's completion invokes the optional callback.
/// </summary>
public class StageTrigger : ITrigger {

	/// <summary>
	/// 条件列表
	/// </summary>
	System.Collections.Generic.List<ConditionUnit> m_ConditionList;
	/// <summary>
	/// 效果列表
	/// </summary>
	System.Collections.Generic.List<System.Type> m_EffectUnitList;
	/// <summary>
	/// 效果数据列表
	/// </summary>
	System.Collections.Generic.List<System.Xml.XmlNode> m_EffectUnitDataList;
	/// <summary>
	/// 效果列表
	/// </summary>
	Process m_EffectList;
	/// <summary>
	/// 是否结束
	/// </summary>
	bool m_bIsFinish = false;
	
	/// <summary>
	/// Holds whatever SetTriggerParam last received; this class only stores and exposes it.
	/// </summary>
	object[] triggerParams;
	/// <summary>
	/// 是否已执行
	/// </summary>
	bool m_bIsExecute = false;
	/// <summary>
	/// 是否连续触发
	/// </summary>
	bool isContinuous = false;
	/// <summary>
	/// 原型ID
	/// </summary>
	int m_nPrototypeID = -1;
	/// <summary>
	/// 实例ID
	/// </summary>
	int id = -1;
	/// <summary>
	/// 是否只执行一次
	/// </summary>
	bool m_bIsOnce = true;
	/// <summary>
	/// 条件运算符
	/// </summary>
	string m_strOperator = "&";
	/// <summary>
	/// 效果列表是否执行完毕
	/// </summary>
	bool isEffectListFinish = true;
	/// <summary>
	/// 初始化触发器空
	/// </summary>
	public StageTrigger()
	{
		m_ConditionList = new System.Collections.Generic.List<ConditionUnit>();
		m_EffectList = new Process();
		m_EffectUnitList = new System.Collections.Generic.List<System.Type>();
		m_EffectUnitDataList = new System.Collections.Generic.List<System.Xml.XmlNode>();
	}

	#region ITrigger 成员

	/// <summary>
	/// Raised from HandleSceneNotify; TriggerManager subscribes to it to record the trigger's ID.
	/// </summary>
	public event TriggeredHandler triggeredHandler;

	/// <summary>
	/// 获取或设置场景
	/// </summary>
	public BaseScene scene
	{
		get;
		set;
	}

	/// <summary>
	/// 是否结束
	/// </summary>
	public bool IsFinish {
		get {
			return m_bIsFinish;
		}
	}

	/// <summary>
	/// 原型ID
	/// </summary>
	public int PrototypeID {
		get {
			return m_nPrototypeID;
		}
		set {
			m_nPrototypeID = value;
		}
	}
	/// <summary>
	/// 实例ID
	/// </summary>
	public int ID {
		get {
			return id;
		}
		set {
			id = value;
		}
	}

	/// <summary>
	/// 激活参数
	/// </summary>
	public object[] TriggerParams {
		get {
			return triggerParams;
		}
	}

	EventUnit callEventUnit;
	/// <summary>
	/// 回调事件
	/// </summary>
	public EventUnit CallEventUnit {
		get {
			return callEventUnit;
		}
		set {
			callEventUnit = value;
		}
	}
	/// <summary>
	/// 加载
	/// </summary>
	/// <param name="date"></param>
	public void Load(System.Xml.XmlNode date)
	{
		// Flags are read as integers and only 1 means true; a non-numeric value makes int.Parse
		// throw.
		if(date.Attributes["isOnce"] != null)
		{
			m_bIsOnce = (int.Parse(date.Attributes["isOnce"].Value) == 1);
		}
		if(date.Attributes["isContinuous"] != null)
		{
			isContinuous = (int.Parse(date.Attributes["isContinuous"].Value) == 1);
		}

		// Any value other than "&" makes Verify and HandleSceneNotify treat the conditions as
		// or-combined.
		if(date.Attributes["operator"] != null)
		{
			m_strOperator = date.Attributes["operator"].Value.ToString();
		}
		foreach(System.Xml.XmlNode node in date.ChildNodes)
		{
			// Children without a type attribute are skipped; nodes named condition become
			// conditions and every other name becomes an effect.
			if(node.Attributes["type"] != null)
			{
				string type = node.Attributes["type"].Value;
				if(node.Name == "condition")
				{
					//加载条件
					System.Type unitType = TriggerUnitTypeLoader.Instance.GetConditionUnitType(type);
					ConditionUnit unit = System.Activator.CreateInstance(unitType) as ConditionUnit;
					unit.fatherTrigger = this;
					unit.Init(node);
					// The scene passed here is whatever the scene property holds when Load runs.
					unit.ChangeScene(scene);
					m_ConditionList.Add(unit);
				}
				else
				{
					//加载效果
					System.Type unitType = TriggerUnitTypeLoader.Instance.GetEffectUnitType(type);
					EffectUnit unit = System.Activator.CreateInstance(unitType) as EffectUnit;
					unit.fatherTrigger = this;
					unit.Init(node);
					unit.ChangeScene(scene);
					m_EffectList.Add(unit);
					// The type and node are kept in parallel lists so the repeat operators can
					// build new effect units from the same data.
					m_EffectUnitList.Add(unitType);
					m_EffectUnitDataList.Add(node);
				}
			}
		}
		
		if(m_EffectList != null)
		{
			// Subscribed once here; the repeat operators subscribe each rebuilt Process
			// themselves.
			m_EffectList.ProcessCompleted += HandleProcessCompleted;
		}
	}
				   
	/// <summary>
	/// Effect Processes replaced by the repeat operators; they are not stopped when replaced, only
	/// by Destroy or Cancel.
	/// </summary>
	public System.Collections.Generic.List<Process> afterProcessList = new System.Collections.Generic.List<Process>();
	/// <summary>
	/// 是否取消
	/// </summary>
	public bool isCancel = false;
	
	void HandleProcessCompleted (IProcess sender, bool stoped)
	{
		// Reopens HandleSceneNotify for repeat triggers that are not continuous.
		isEffectListFinish = true;
		if (CallEventUnit != null)
		{
			CallEventUnit.DoHandler();
		}
	}
	/// <summary>
	/// 添加条件
	/// </summary>
	/// <param name="conditionUnit">条件</param>
	public ConditionUnit AddCondition(ConditionUnit conditionUnit)
	{
		m_ConditionList.Add(conditionUnit);
		return conditionUnit;
	}

	/// <summary>
	/// 添加效果
	/// </summary>
	/// <param name="effectUnit"></param>
	public EffectUnit AddEffect(EffectUnit effectUnit)
	{
		m_EffectList.Add(effectUnit);
		return effectUnit;
	}

	/// <summary>
	/// 预加载内容
	/// </summary>
	public void Init()
	{
	}

	/// <summary>
	/// 检查是否满足，满足则进入Execute阶段
	/// </summary>
	/// <param name="ElapsedSeconds"></param>
	/// <returns></returns>
	public bool Verify(float ElapsedSeconds)
	{
		if(isCancel)
		{
			return false;
		}
		//执行条件
		if(m_bIsOnce)
		{
			// Only the exact string "&" selects the and-rule; with no conditions the once and-rule
			// passes and the once or-rule fails.
			if(m_strOperator == "&")
			{
				//当运算符是"与"时
				if(!AndOnceOperator())
				{
					return false;
				}
			}
			else
			{
				//当运算符是"或"时
				if(!OrOnceOperator())
				{
					return false;
				}
			}
		}
		else
		{
			if(m_strOperator == "&")
			{
				//当运算符是"与"时
				if(!AndRepeatOperator())
				{
					return false;
				}
			}
			else
			{
				//当运算符是"或"时
				if(!OrRepeatOperator())
				{
					return false;
				}
			}
		}

		// Marks that effects are due, so the repeat operators know to rebuild the Process when the
		// conditions next stop passing.
		m_bIsExecute = true;
		if(!m_bIsOnce)
		{
			// Repeat triggers need their conditions to complete again before the next pass.
			for(int i = 0; i < m_ConditionList.Count; i++)
			{
				m_ConditionList[i].Reset();
			}
		}
		return true;
	}

	/// <summary>
	/// 执行效果
	/// </summary>
	/// <param name="ElapsedSeconds"></param>
	public void Execute(float ElapsedSeconds)
	{
		if(isCancel)
		{
			return;
		}
		if(m_bIsOnce)
		{
			// Stays false until HandleProcessCompleted runs, so non-continuous repeat triggers
			// ignore notifications while effects run.
			isEffectListFinish = false;
			//执行所有效果
			m_EffectList.Start();
			//销毁条件
			for(int i = 0; i < m_ConditionList.Count; i++)
			{
				// The conditions are destroyed right after the effects start, and IsFinish lets
				// TriggerManager move the trigger to its running list.
				m_ConditionList[i].Destroy();
			}
			m_bIsFinish = true;
		}
		else
		{
			isEffectListFinish = false;
			m_EffectList.Start();
		}
	}

	/// <summary>
	/// 销毁触发器
	/// </summary>
	public void Destroy()
	{
		for(int i = 0; i < m_ConditionList.Count; i++)
		{
			m_ConditionList[i].Destroy();
		}

		if(callEventUnit != null)
		{
			callEventUnit.eventHandler = null;
		}

		// Started effects are stopped and unsubscribed, so HandleProcessCompleted is no longer
		// called by them.
		if(m_EffectList != null)
		{
			m_EffectList.Stop();
			m_EffectList.ProcessCompleted -= HandleProcessCompleted;
			m_EffectList = null;
		}
		
		for(int i = 0; i < afterProcessList.Count; i++)
		{
			if(afterProcessList[i] != null)
			{
				afterProcessList[i].Stop();
				afterProcessList[i].ProcessCompleted -= HandleProcessCompleted;
				// Entries are nulled in place, so the list keeps its length.
				afterProcessList[i] = null;
			}
		}
		
	}

	/// <summary>
	/// 取消触发器余量
	/// </summary>
	public void Cancel()
	{
		// Unlike Destroy, Cancel also sets the flags that make Verify and Execute do nothing and
		// IsFinish true, and it clears each Process with Clear(true) before stopping it.
		isCancel = true;
		m_bIsFinish = true;
		for(int i = 0; i < m_ConditionList.Count; i++)
		{
			m_ConditionList[i].Destroy();
		}

		if(callEventUnit != null)
		{
			callEventUnit.eventHandler = null;
		}
		
		if(m_EffectList != null)
		{
			m_EffectList.Clear(true);
			m_EffectList.Stop();
			m_EffectList.ProcessCompleted -= HandleProcessCompleted;
			m_EffectList = null;
		}
		for(int i = 0; i < afterProcessList.Count; i++)
		{
			if(afterProcessList[i] != null)
			{
				afterProcessList[i].Clear(true);
				afterProcessList[i].Stop();
				afterProcessList[i].ProcessCompleted -= HandleProcessCompleted;
				afterProcessList[i] = null;
			}
		}
	}
	
	/// <summary>
	/// 执行一次类型的与条件
	/// </summary>
	/// <returns></returns>
	public bool AndOnceOperator()
	{
		//判断条件是否满足
		for(int i = 0; i < m_ConditionList.Count; i++)
		{
			ConditionUnit conditionUnit = m_ConditionList[i];
			if(!conditionUnit.IsComplete)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 执行一次类型的或条件
	/// </summary>
	/// <returns></returns>
	public bool OrOnceOperator()
	{
		//判断条件是否满足
		for(int i = 0; i < m_ConditionList.Count; i++)
		{
			ConditionUnit conditionUnit = m_ConditionList[i];
			if(conditionUnit.IsComplete)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 多次触发器的与条件
	/// </summary>
	/// <returns></returns>
	public bool AndRepeatOperator()
	{
		// Trace for a repeat trigger: a pass sets m_bIsExecute and resets the conditions; the next
		// call finds an incomplete one, parks the used Process in afterProcessList, builds a new
		// one, clears m_bIsExecute and returns false; only when all conditions are complete again
		// does this return true.
		bool result = false;

		//判断条件是否满足
		for(int i = 0; i < m_ConditionList.Count; i++)
		{
			ConditionUnit conditionUnit = m_ConditionList[i];

			if(!conditionUnit.IsComplete)
			{
				result = true;
				if(m_bIsExecute)
				{
					//当出发一个条件后，将效果置空，防止反复执行
					afterProcessList.Add(m_EffectList);
					m_EffectList = null;
					m_EffectList = new Process();
					
					for(int j = 0; j < m_EffectUnitList.Count; j++)
					{
						EffectUnit unit = System.Activator.CreateInstance(m_EffectUnitList[j]) as EffectUnit;
						unit.fatherTrigger = this;
						unit.Init(m_EffectUnitDataList[j]);
						m_EffectList.Add(unit);
					}
					m_EffectList.ProcessCompleted += HandleProcessCompleted;
				}
				m_bIsExecute = false;
				break;
			}
		}

		if(result)
		{
			return false;
		}
		// All conditions complete while m_bIsExecute is still set gives false; with an empty
		// condition list the trigger passes only once, because nothing ever clears the flag.
		if(m_bIsExecute)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// 多次触发器的或条件
	/// </summary>
	/// <returns></returns>
	public bool OrRepeatOperator()
	{
		bool isPass = false;

		//判断条件是否满足
		for(int i = 0; i < m_ConditionList.Count; i++)
		{
			ConditionUnit conditionUnit = m_ConditionList[i];
			if(conditionUnit.IsComplete)
			{
				isPass = true;
				break;
			}
		}
		
		// Any single complete condition passes; the Process is rebuilt only on a call where none
		// are complete after a pass.
		if(isPass)
		{
			return true;
		}
		else
		{
			if(m_bIsExecute)
			{
				//当出发一个条件后，将效果置空，防止反复执行
				afterProcessList.Add(m_EffectList);
				m_EffectList = null;
				m_EffectList = new Process();
				
				for(int j = 0; j < m_EffectUnitList.Count; j++)
				{
					EffectUnit unit = System.Activator.CreateInstance(m_EffectUnitList[j]) as EffectUnit;
					unit.fatherTrigger = this;
					unit.Init(m_EffectUnitDataList[j]);
					m_EffectList.Add(unit);
				}
				m_EffectList.ProcessCompleted += HandleProcessCompleted;
			}
			m_bIsExecute = false;
			return false;
		}
	}

	/// <summary>
	/// 处理场景通知
	/// </summary>
	/// <param name="scene"></param>
	/// <param name="type"></param>
	public void HandleSceneNotify(BaseScene scene, EnumSceneNotifyType type, object content)
	{
		// Repeat, non-continuous triggers drop notifications while their effects are still
		// running.
		if(!m_bIsOnce && !isContinuous)
		{
			if(!isEffectListFinish)
			{
				return;
			}
		}

		bool flag = true;

		// Only these notification types are passed to the conditions; any other type skips the
		// loop and leaves flag true.
		switch (type) {
		case EnumSceneNotifyType.InBigLevel:
		case EnumSceneNotifyType.InSmallLevel:
		case EnumSceneNotifyType.SceneChangeComplete:
		case EnumSceneNotifyType.RoundBegin:
		case EnumSceneNotifyType.TurnBegin:
		case EnumSceneNotifyType.BattleEnd:
		case EnumSceneNotifyType.TouchDownObject:
		case EnumSceneNotifyType.TouchUpObject:
		case EnumSceneNotifyType.NewbieGuide:
		case EnumSceneNotifyType.SpriteDead:
		case EnumSceneNotifyType.ActionBegin:
		{
			for(int i = 0; i < m_ConditionList.Count; i++)
			{
				m_ConditionList[i].VerifyEvent(scene, type, content);
				if(!m_ConditionList[i].IsComplete)
				{
					flag = false;
					// With "&" the loop stops at the first incomplete condition, so later
					// conditions do not see this event; otherwise every condition receives it.
					if(m_strOperator == "&")
					{
					     break;
					}
				}
			}
			break;
		}
		}
		

		// flag stays true unless some checked condition was incomplete.
		if(flag && triggeredHandler != null)
		{
			triggeredHandler(this);
		}
	}

	/// <summary>
	/// 场景切换
	/// </summary>
	/// <param name="scene"></param>
	public void ChangeScene(BaseScene scene)
	{
		this.scene = scene;
	}

	/// <summary>
	/// 设置触发器的运行参数
	/// </summary>
	/// <param name="triggerParams"></param>
	public void SetTriggerParam(params object[] triggerParams)
	{
		this.triggerParams = triggerParams;
	}
	
	#endregion
}
