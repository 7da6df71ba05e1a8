/*
 * A condition driven by the "gamescene_changecomplete" message rather than by VerifyEvent. When a
 * scene change finishes with ChangeSceneId 3 and the guide module's gameLevelID equals the
 * configured checkPointId, the condition completes and sends a NewbieGuide notification to the
 * guide scene. It subscribes in the constructor and unsubscribes in Destroy, so Destroy must be
 * called to stop receiving the message.
 */
using UnityEngine;
using System.Xml;

public class CheckPointConditionUnit : ConditionUnit
{
	public int checkPointId;
    public CheckPointConditionUnit() : base()
    {
        m_bIsComplete = false;
		MessageController.Instance.AddNotification("gamescene_changecomplete", ChangeSceneComplate);
    }

    public override void Init(XmlNode data)
    {
		/// 指定关卡
		if (data.Attributes["checkPointId"] != null)
		{
			checkPointId = int.Parse(data.Attributes["checkPointId"].Value);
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
	public override void Destroy()
	{
		MessageController.Instance.RemoveNotification("gamescene_changecomplete", ChangeSceneComplate);
		base.Destroy();
	}
    public override void VerifyEvent(BaseScene scene, EnumSceneNotifyType type, System.Object content)
    {
        base.VerifyEvent(scene, type, content);
    }
	
	protected void ChangeSceneComplate(Notification notify)
	{	
		if (Game.Instance.ChangeSceneId == 3)
		{
			var  guideManager= ModuleManager.Instance.GetModule<NewbieGuideModule>();
			if (checkPointId == guideManager.gameLevelID)
			{
				m_bIsComplete = true;
			}

			if (m_bIsComplete)
				Game.Instance.GuideScene.DoNotify(EnumSceneNotifyType.NewbieGuide, null);
		}	
	}
}
