/*
 * Completes on an InBigLevel notification whose content, unboxed as an int, equals the bigLevelID
 * read from XML.
 */
using UnityEngine;
using System.Xml;

public class InBigLevelConditionUnit : ConditionUnit
{
	/// <summary>
	/// Stays -1 when the attribute is absent, so only a notification carrying -1 would complete it.
	/// </summary>
	private int bigLevelID = -1;
	public InBigLevelConditionUnit()
		: base()
    {
        m_bIsComplete = false;
    }

	public override void Init(XmlNode data)
	{
		if (data.Attributes["bigLevelID"] != null)
		{
			bigLevelID = int.Parse(data.Attributes["bigLevelID"].Value);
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
		if (type == EnumSceneNotifyType.InBigLevel && bigLevelID == (int)content)
        {
            m_bIsComplete = true;
        }
    }
}
