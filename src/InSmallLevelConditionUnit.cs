/*
 * Completes on an InSmallLevel notification whose boxed int content equals the smallLevelID
 * attribute.
 */
using UnityEngine;
using System.Xml;

public class InSmallLevelConditionUnit : ConditionUnit
{
	private int smallLevelID = -1;
	public InSmallLevelConditionUnit()
            : base()
    {
        m_bIsComplete = false;
    }

	public override void Init(XmlNode data)
	{
		/// 指定小关卡
		if (data.Attributes["smallLevelID"] != null)
		{
			smallLevelID = int.Parse(data.Attributes["smallLevelID"].Value);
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
        // The type is tested first, so the cast to int runs only for InSmallLevel notifications
        // and other kinds of content are never unboxed.
        if (type == EnumSceneNotifyType.InSmallLevel && smallLevelID == (int)content)
        {
			m_bIsComplete = true;
        }
    }
}
