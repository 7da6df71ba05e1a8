/*
 * A condition that completes once the player's major level, read as a string from
 * PlayerPropertyData and parsed, reaches the configured level. It is checked each frame in
 * OnUpdate and again when a scene change finishes. Each completing path sends a NewbieGuide
 * notification to the guide scene and sets isComplate, which stops the OnUpdate checks.
 */
using UnityEngine;
using System.Xml;

public class GuideLevelConditionUnit : ConditionUnit
{
	public int level;
	private bool isUpgrade;
	private bool isDirectly;
	private bool isComplate;
	private bool isMeetcondition;

	private NewbieGuideModule guideModule;
	private HeroModule heroModule;
	public GuideLevelConditionUnit()
		: base()
	{
		m_bIsComplete = false;
		guideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
		heroModule = ModuleManager.Instance.GetModule<HeroModule>();
		MessageController.Instance.AddNotification("gamescene_changecomplete", ChangeSceneComplate);
	}

	public override void Init(XmlNode data)
	{
		/// 指定等级
		#region
		if (data.Attributes["level"] != null)
		{
			level = int.Parse(data.Attributes["level"].Value);
		}
		#endregion
		/// 直接触发
		#region
		if (data.Attributes["directly"] != null)
		{
			// bool.Parse accepts only "true" or "false", in any case and with surrounding
			// whitespace; anything else throws.
			isDirectly = bool.Parse(data.Attributes["directly"].Value);
		}
		#endregion
		base.Init(data);
	}

	public override void OnUpdate(float ElapsedSeconds)
	{
		// The first path runs only with directly set and only after the guide module reports both
		// scene and camera advance complete; a level at or above the target completes it, for
		// example level 7 against target 5.
		if (guideModule.CompleteScene && guideModule.CameraAdvanceComplete && isDirectly && !isComplate)
		{
			int propertyVlaue = 0;
			string heroUpgrade = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel);
			// If the property string does not parse, isUpgrade keeps its previous value, which is
			// false until some path sets it.
			if (int.TryParse(heroUpgrade, out propertyVlaue))
			{
				isUpgrade = propertyVlaue >= level;
			}
			m_bIsComplete = isUpgrade;
			if (m_bIsComplete)
			{
				Game.Instance.GuideScene.DoNotify(EnumSceneNotifyType.NewbieGuide, null);
				isComplate = true;
			}
		}
		else if (heroModule.isMajorHeroUpLevel && !guideModule.FightLevelUp && !isComplate)
		{
			int propertyVlaue = 0;
			string heroUpgrade = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel);
			if (int.TryParse(heroUpgrade, out propertyVlaue))
			{
				isUpgrade = propertyVlaue == level;
			}
			m_bIsComplete = isUpgrade;
			if (m_bIsComplete)
			{
				Game.Instance.GuideScene.DoNotify(EnumSceneNotifyType.NewbieGuide, null);
				isComplate = true;
			}
		}

		//下一关直接升级强化
		if (!isComplate && !isMeetcondition && guideModule.CompleteScene && guideModule.CameraAdvanceComplete)
		{
			int propertyVlaue = 0;
			string heroUpgrade = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel);
			if (int.TryParse(heroUpgrade, out propertyVlaue))
			{
				isMeetcondition = propertyVlaue >= level;
				isUpgrade = isMeetcondition;
			}
		}

		if (!isComplate && isMeetcondition && guideModule.CompleteScene && guideModule.CameraAdvanceComplete)
		{
			m_bIsComplete = isUpgrade;
			if (m_bIsComplete)
			{
				Game.Instance.GuideScene.DoNotify(EnumSceneNotifyType.NewbieGuide, null);
				isComplate = true;
			}
		}
		base.OnUpdate(ElapsedSeconds);
	}

	public override void VerifyEvent(BaseScene scene, EnumSceneNotifyType type, System.Object content)
	{
		base.VerifyEvent(scene, type, content);
	}

	public override void Destroy()
	{
		MessageController.Instance.RemoveNotification("gamescene_changecomplete", ChangeSceneComplate);
		base.Destroy();
	}

	protected void ChangeSceneComplate(Notification notify)
	{
		if (Game.Instance.ChangeSceneId == 3 && guideModule.CameraAdvanceComplete)
		{
			int propertyVlaue = 0;
			string heroUpgrade = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel);
			if (int.TryParse(heroUpgrade, out propertyVlaue))
			{
				isUpgrade = propertyVlaue >= level;
			}
			m_bIsComplete = isUpgrade;
			if (m_bIsComplete)
			{
				Game.Instance.GuideScene.DoNotify(EnumSceneNotifyType.NewbieGuide, null);
				isComplate = true;
			}
		}
	}
}
