/*
 * A condition that matches a TurnBegin notification against a round and a turn read from XML
 * attributes, stored one-based, while the notification carries zero-based indices.
 */
using System.Xml;

public class BTDTurnBeginConditionUnit : BTDConditionUnit
{
	/// <summary>
	/// Stays -1 when the attribute is absent, so it never matches a content index of zero or more.
	/// </summary>
	public int turnIndex = -1;
	public int roundIndex = -1;
	public BTDTurnBeginConditionUnit()
        : base()
	{
	}

	public override void Init(XmlNode data)
	{
		/// 指定回合
		if (data.Attributes["roundIndex"] != null)
		{
			roundIndex = int.Parse(data.Attributes["roundIndex"].Value);
		}
		/// 指定行动
		if (data.Attributes["turnIndex"] != null)
		{
			turnIndex = int.Parse(data.Attributes["turnIndex"].Value);
		}

		base.Init(data);
	}

	public override void Init()
	{
		base.Init();
	}

	public override bool VerifyEvent(BaseScene scene, EnumSceneNotifyType type, System.Object content)
	{
		if (type == EnumSceneNotifyType.TurnBegin)
		{
			// Content must be a string "round,turn"; for example "1,0" matches roundIndex 2 and
			// turnIndex 1.
			string tempTurnData = (string)content;
			string[] tempTurnStr = tempTurnData.Split(',');
			int roundIndex = int.Parse(tempTurnStr[0]);
			int turnIndex = int.Parse(tempTurnStr[1]);
			if (this.turnIndex == turnIndex + 1 && this.roundIndex == roundIndex + 1)
			{
				return true;
			}
		}
		return false;
	}
}
