/// <summary>
/// 场景触发器：TriggerManager 创建后每帧 Verify，条件满足时 Execute，场景通知经 HandleSceneNotify 进来。
/// </summary>
public interface ITrigger
{
	/// <summary>
	/// 条件满足时触发
	/// </summary>
	event TriggeredHandler triggeredHandler;

	BaseScene scene { get; }

	bool IsFinish { get; }

	/// <summary>
	/// 原型ID
	/// </summary>
	int PrototypeID { get; set; }

	/// <summary>
	/// 实例ID
	/// </summary>
	int ID { get; set; }

	/// <summary>
	/// 激活参数
	/// </summary>
	object[] TriggerParams { get; }

	/// <summary>
	/// 回调事件
	/// </summary>
	EventUnit CallEventUnit { get; set; }

	void Load(System.Xml.XmlNode date);

	bool Verify(float ElapsedSeconds);

	void Execute(float ElapsedSeconds);

	void Destroy();

	void Cancel();

	void HandleSceneNotify(BaseScene scene, EnumSceneNotifyType type, object content);

	void ChangeScene(BaseScene scene);

	void SetTriggerParam(params object[] triggerParams);
}
