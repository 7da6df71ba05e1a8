/*
 * A stateless condition that answers true only for a SceneChangeComplete notification and ignores
 * scene and content.
 */
using UnityEngine;
using System.Xml;

public class BTDSceneChangeCompleteConditionUnit : BTDConditionUnit
{
	public BTDSceneChangeCompleteConditionUnit()
		: base()
	{
	}

	public override void Init(XmlNode data)
	{
		base.Init(data);
	}

	public override void Init()
	{
		base.Init();
	}

	/// <summary>
	/// The result is returned directly; no completion flag is stored.
	/// </summary>
	public override bool VerifyEvent(BaseScene scene, EnumSceneNotifyType type, System.Object content)
	{
		if (type == EnumSceneNotifyType.SceneChangeComplete)
			return true;

		return false;
	}
}
