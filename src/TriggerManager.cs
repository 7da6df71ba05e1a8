/// <summary>
/// Keeps every trigger created from trigger prototypes and drives them per scene. CreateTrigger
/// builds a trigger, gives it a sequential ID and its own callback unit, and subscribes it to the
/// scene's notifications and to the manager's fired-ID recorder. UpdateTrigger verifies and
/// executes each active trigger of a scene and moves finished ones to runningTriggerList, where
/// they no longer receive notifications but can still be found, cancelled or released. DoNotify
/// forwards a scene notification and returns the IDs of the triggers that fired during it. Access
/// goes through a lazily created singleton that Release resets.
/// </summary>
public class TriggerManager {

	/// <summary>
	/// Next instance ID; it counts up across all scenes until Release drops the instance.
	/// </summary>
	int globalID;
	
	private static TriggerManager instance;

	/// <summary>
	/// The trigger list.
	/// </summary>
	public System.Collections.Generic.List<ITrigger> triggerList;

	/// <summary>
	/// IDs collected by HandletriggeredHandler during the current DoNotify.
	/// </summary>
	public System.Collections.Generic.List<int> triggeredTriggerList;

	/// <summary>
	/// Triggers whose IsFinish became true in UpdateTrigger; they are already unsubscribed from
	/// their scene.
	/// </summary>
	public System.Collections.Generic.List<ITrigger> runningTriggerList;

	public TriggerManager()
	{
		globalID = 0;
		triggerList = new System.Collections.Generic.List<ITrigger>();
		triggeredTriggerList = new System.Collections.Generic.List<int>();
		runningTriggerList = new System.Collections.Generic.List<ITrigger>();
	}

	public static TriggerManager Instance
	{
		get {
			if(instance == null)
			{
				instance = new TriggerManager();
			}
			return instance;
		}
	}

	public static void Release()
	{
		if(instance != null)
		{
			instance.triggerList.Clear();
			instance.triggerList = null;
			
			instance.triggeredTriggerList.Clear();
			instance.triggeredTriggerList = null;
			
			instance.runningTriggerList.Clear();
			instance.runningTriggerList = null;
			
			// The instance is dropped, so the next Instance access creates a fresh manager with
			// empty lists and IDs counting from 0.
			instance = null;
		}
	}
			
	
	/// <summary>
	/// 注册所有触发器
	/// </summary>
	/// <param name="prototypeID"></param>
	/// <param name="scene"></param>
	public System.Collections.Generic.List<ITrigger> RegisterTrigger(string prototypeID, BaseScene scene, EventUnit eventUnit = null)
	{
		// The local list shadows the field; CreateTrigger still adds each created trigger to the
		// field.
		System.Collections.Generic.List<ITrigger> triggerList = new System.Collections.Generic.List<ITrigger>();
		if(prototypeID.Equals(string.Empty))
		{
			return triggerList;
		}
		// Positions are kept: "101, 0, 205" yields the trigger for 101, a null, then the trigger
		// for 205; a missing prototype also yields null, and a non-numeric entry makes
		// Convert.ToInt32 throw.
		string[] strArr = prototypeID.Split(',');
		for(int i = 0; i < strArr.Length;i++)
		{
			int triggerID = System.Convert.ToInt32(strArr[i].ToString().Trim());
			//一个为空值，注册一个空的原型对象
			if(triggerID == 0)
			{
				triggerList.Add(null);
			}
			else
			{
				ITrigger trigger = CreateTrigger(triggerID, scene, eventUnit);
				triggerList.Add(trigger);
			}
		}
		return triggerList;
	}

	/// <summary>
	/// 创建触发器
	/// </summary>
	/// <param name="prototypeID"></param>
	/// <param name="scene"></param>
	public ITrigger CreateTrigger(int prototypeID, BaseScene scene, EventUnit eventUnit = null)
	{
		TriggerPrototype prototype = PrototypeManager.Instance.GetPrototype<TriggerPrototype>(prototypeID);
		if(prototype == null)
		{
			GameDebug.LogError(prototypeID.ToString() + " 触发器缺少ID");
			return null;
		}
		// The prototype builds the trigger before the ID is assigned, so ID is not yet set while
		// CreateInstance runs.
		ITrigger trigger = prototype.CreateInstance(scene, null);
		triggerList.Add(trigger);
		trigger.ID = globalID ++;
		EventUnit unit = null;
		if(eventUnit != null)
		{
			// Each trigger wraps the caller's handler in its own EventUnit, so nulling
			// eventHandler in Destroy or Cancel leaves the caller's unit untouched.
			unit = new EventUnit(eventUnit.eventHandler);
		}
		trigger.CallEventUnit = unit;
		// Both subscriptions are undone by DestroyTrigger, MoveToRunningTrigger or ReleaseTrigger.
		scene.SceneNotify += trigger.HandleSceneNotify;
		trigger.triggeredHandler += HandletriggeredHandler;
		return trigger;
	}
	
	/// <summary>
	/// Creates the trigger.
	/// </summary>
	/// <returns>The trigger.</returns>
	/// <param name="prototypeID">Prototype ID.</param>
	/// <param name="scene">Scene.</param>
	/// <param name="eventUnit">Event unit.</param>
	/// <param name="triggerParam">Trigger param.</param>
	public ITrigger CreateTrigger(int prototypeID, BaseScene scene, EventUnit eventUnit, params object[] triggerParam)
	{
		TriggerPrototype prototype = PrototypeManager.Instance.GetPrototype<TriggerPrototype>(prototypeID);
		if(prototype == null)
		{
			GameDebug.LogError(prototypeID.ToString() + " 触发器缺少ID");
			return null;
		}
		// Same as the overload above, except that triggerParam reaches CreateInstance.
		ITrigger trigger = prototype.CreateInstance(scene, triggerParam);
		triggerList.Add(trigger);
		trigger.ID = globalID ++;
		EventUnit unit = null;
		if(eventUnit != null)
		{
			unit = new EventUnit(eventUnit.eventHandler);
		}
		trigger.CallEventUnit = unit;
		scene.SceneNotify += trigger.HandleSceneNotify;
		trigger.triggeredHandler += HandletriggeredHandler;
		return trigger;
	}

	/// <summary>
	/// Handletrigger handler.
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	void HandletriggeredHandler(ITrigger trigger)
	{
		triggeredTriggerList.Add(trigger.ID);
	}

	/// <summary>
	/// 释放一个触发器
	/// </summary>
	/// <param name="prototypeID"></param>
	/// <param name="scene"></param>
	public void DestroyTrigger(int prototypeID, BaseScene scene)
	{
		if(triggerList != null)
		{
			for(int i = 0; i < triggerList.Count; i++)
			{
				// Only the first trigger with this prototype in this scene is destroyed; running
				// triggers are not searched.
				if(triggerList[i].PrototypeID == prototypeID && triggerList[i].scene == scene)
				{
					scene.SceneNotify -= triggerList[i].HandleSceneNotify;
					triggerList[i].triggeredHandler -= HandletriggeredHandler;
					triggerList[i].Destroy();
					triggerList.RemoveAt(i);
					break;
				}
			}
		}
	}

	/// <summary>
	/// 释放所有触发器
	/// </summary>
	/// <param name="prototypeID"></param>
	/// <param name="scene"></param>
	public void DestroyTrigger(string prototypeID, BaseScene scene)
	{
		if(triggerList != null)
		{
			if(prototypeID.Equals(string.Empty))
			{
				return;
			}
			string[] strArr = prototypeID.Split(',');
			// Each listed ID destroys one matching trigger, so a repeated ID removes one more.
			for(int i = 0; i < strArr.Length;i++)
			{
				int triggerID = System.Convert.ToInt32(strArr[i].ToString().Trim());
				DestroyTrigger(triggerID, scene);
			}
		}
	}

	/// <summary>
	/// 释放一个触发器
	/// </summary>
	/// <param name="trigger"></param>
	/// <param name="scene"></param>
	public void DestroyTrigger(ITrigger trigger, BaseScene scene)
	{
		if(triggerList != null && trigger.scene == scene)
		{
			scene.SceneNotify -= trigger.HandleSceneNotify;
			trigger.triggeredHandler -= HandletriggeredHandler;
			trigger.Destroy();
			triggerList.Remove(trigger);
		}
	}

	/// <summary>
	/// 取消一个触发器
	/// </summary>
	public void CancelTrigger(int prototypeID, BaseScene scene)
	{
		if(triggerList != null)
		{
			for(int i = 0; i < triggerList.Count; i++)
			{
				// Cancels the first match in each list without checking the scene; a cancelled
				// active trigger reports IsFinish, so the next UpdateTrigger moves it to the
				// running list.
				if(triggerList[i].PrototypeID == prototypeID)
				{
					triggerList[i].Cancel();
					break;
				}
			}
		}

		if(runningTriggerList != null)
		{
			for(int i = 0; i < runningTriggerList.Count; i++)
			{
				if(runningTriggerList[i].PrototypeID == prototypeID)
				{
					runningTriggerList[i].Cancel();
					break;
				}
			}
		}
	}

	/// <summary>
	/// 通知场景级别的消息
	/// </summary>
	/// <param name="scene"></param>
	/// <param name="type"></param>
	public System.Collections.Generic.List<int> DoNotify(BaseScene scene, EnumSceneNotifyType type, object content)
	{
		// The same list instance is returned each time and cleared by the next call, so callers
		// must copy it to keep it.
		triggeredTriggerList.Clear();
		// Any trigger that fires while the scene handles this call adds its ID through
		// HandletriggeredHandler.
		scene.DoNotify(type, content);
		return triggeredTriggerList;
	}

	/// <summary>
	/// 更新触发器
	/// </summary>
	public void UpdateTrigger(float ElapsedSeconds, BaseScene scene)
	{
		ITrigger trigger = null;
		for(int i = 0; i < triggerList.Count; i++)
		{
			trigger = triggerList[i];
			if(trigger != null)
			{
				if(trigger.scene == scene)
				{
					bool flag = trigger.Verify(ElapsedSeconds);
					if(flag)
					{
						// Verify runs before Execute in the same update; a once trigger sets
						// IsFinish inside Execute and is moved in this same pass.
						trigger.Execute(ElapsedSeconds);
					}
					if(trigger.IsFinish)
					{
						MoveToRunningTrigger(trigger, scene);
						// The move removes the trigger from triggerList, so the index steps back
						// to reach the element that slid into its place.
						--i;
					}
				}
			}
		}
	}

	/// <summary>
	/// Moves to aftertrigger.
	/// </summary>
	/// <param name="trigger">Trigger.</param>
	/// <param name="scene">Scene.</param>
	void MoveToRunningTrigger(ITrigger trigger, BaseScene scene)
	{
		if(triggerList != null && trigger.scene == scene)
		{
			// Moved triggers stop receiving notifications and reporting fired IDs but are not
			// destroyed, so their effects keep running.
			scene.SceneNotify -= trigger.HandleSceneNotify;
			trigger.triggeredHandler -= HandletriggeredHandler;
			triggerList.Remove(trigger);
			runningTriggerList.Add(trigger);
		}
	}

	/// <summary>
	 /// 获取触发器列表
	 /// </summary>
	public System.Collections.Generic.List<ITrigger> GetTriggerByPrototypeID(int prototypeID)
	{
		// Collects matches from both the active and the running list, active ones first.
		System.Collections.Generic.List<ITrigger> triggerList = new System.Collections.Generic.List<ITrigger>();
		if(this.triggerList != null)
		{
			for(int i = 0; i < this.triggerList.Count; i++)
			{
				if(this.triggerList[i].PrototypeID == prototypeID)
				{
					triggerList.Add(this.triggerList[i]);
				}
			}
		}
		if(this.runningTriggerList != null)
		{
			for(int i = 0; i < this.runningTriggerList.Count; i++)
			{
				if(this.runningTriggerList[i].PrototypeID == prototypeID)
				{
					triggerList.Add(this.runningTriggerList[i]);
				}
			}
		}
		return triggerList;
	}

	/// <summary>
	/// 释放指定场景上的所有触发器
	/// </summary>
	/// <param name="scene"></param>
	public void ReleaseTrigger(BaseScene scene)
	{
		ITrigger trigger = null;
		for(int i = 0; i < triggerList.Count; i++)
		{
			trigger = triggerList[i];
			if(trigger != null)
			{
				if(trigger.scene == scene)
				{
					scene.SceneNotify -= trigger.HandleSceneNotify;
					trigger.triggeredHandler -= HandletriggeredHandler;
					trigger.Destroy();
					triggerList.Remove(trigger);
					// Steps back after each removal so no element is skipped.
					--i;
				}
			}
		}
		
		trigger = null;
		for(int i = 0; i < runningTriggerList.Count; i++)
		{
			trigger = runningTriggerList[i];
			if(trigger != null)
			{
				if(trigger.scene == scene)
				{
					// The scene's running triggers are destroyed and removed as well.
					scene.SceneNotify -= trigger.HandleSceneNotify;
					trigger.triggeredHandler -= HandletriggeredHandler;
					trigger.Destroy();
					runningTriggerList.Remove(trigger);
					--i;
				}
			}
		}
	}
}
