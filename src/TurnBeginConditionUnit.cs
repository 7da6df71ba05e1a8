/*
 * The flag-setting form of the BTD turn-begin check: a TurnBegin notification whose zero-based
 * round and turn, each plus one, equal the configured one-based values marks the condition
 * complete.
 */
using System.Xml;

public class TurnBeginConditionUnit : ConditionUnit
{
	public int turnIndex = -1;
	public int roundIndex = -1;
	public TurnBeginConditionUnit()
        : base()
	{
        m_bIsComplete = false;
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

    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }

    public override void VerifyEvent(BaseScene scene, EnumSceneNotifyType type, System.Object content)
    {
        if (type == EnumSceneNotifyType.TurnBegin)
        {
			// Content must be a string "round,turn"; with roundIndex 1 and turnIndex 3 in XML,
			// content "0,2" completes the condition while "0,3" does not.
			string tempTurnData = (string)content;
			string[] tempTurnStr = tempTurnData.Split(',');
			// These locals shadow the fields, so the comparison uses the this. prefix to reach the
			// configured values.
			int roundIndex = int.Parse(tempTurnStr[0]);
			int turnIndex = int.Parse(tempTurnStr[1]);
			if (this.turnIndex == turnIndex + 1 && this.roundIndex == roundIndex + 1)
			{
				m_bIsComplete = true;
			}
        }
    }
}
