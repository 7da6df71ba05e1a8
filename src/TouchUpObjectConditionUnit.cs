/*
 * The touch-up mirror of the touch-down condition: completes on a TouchUpObject notification whose
 * content text parses to the configured spriteID.
 */
using System.Xml;

public class TouchUpObjectConditionUnit : ConditionUnit
{
	public TouchUpObjectConditionUnit()
		: base()
	{
		m_bIsComplete = false;
	}

	public override void Init()
	{
		base.Init();
	}

	public override void Init(XmlNode data)
	{
		/// 指定精灵ID
		if (data.Attributes["spriteID"] != null)
		{
			spriteID = int.Parse(data.Attributes["spriteID"].Value);
		}

		base.Init(data);
	}

	public override void OnUpdate(float ElapsedSeconds)
	{
		base.OnUpdate(ElapsedSeconds);
	}
	
	public override void OnFixedUpdate(float ElapsedSeconds)
	{
		base.OnFixedUpdate(ElapsedSeconds);
	}

	public override void OnLateUpdate(float ElapsedSeconds)
	{
		base.OnLateUpdate(ElapsedSeconds);
	}

	public override void VerifyEvent(BaseScene scene, EnumSceneNotifyType type, System.Object content)
	{
		if (type == EnumSceneNotifyType.TouchUpObject)
		{
			/// 根据条件判断
			if(spriteID == int.Parse(content.ToString()))
			{
				m_bIsComplete = true;
			}
		}
	}
	/// <summary>
	/// Defaults to zero without the attribute, so content 0 would match.
	/// </summary>
	private int spriteID;
}
