/*
 * Shows the result screen of a boss battle from values already stored in BossModule: prestige and
 * silver rewards, rank, the name of the finishing skill and total damage. Win or lose is chosen by
 * whether that name is empty, and an event line is built from the damage and the event id. The
 * back button opens the campaign UI through OpenMutexUI.
 */
using UnityEngine;
using System;

/// <summary>
/// 讨伐龙体结算界面
/// </summary>
public class BossAccountUI : BaseUI
{
#region  UI

	//返回按钮
	public UIButton button_Back = null;
	
	//最后攻击技能名
	public UILabel label_LastSkillName = null;

	//总计伤害
	public UILabel label_Damage = null;

	//排名
	public UILabel label_Rank = null;

	//声望
	public UILabel label_Prestige = null;

	//银钱
	public UILabel label_Silver = null;
	
	public UILabel label_Win = null;
	public UILabel label_Lose = null;

	//活动内容显示
	public UILabel label_ActivityContent = null;

    //显示无活动内容
    public UILabel label_Content = null;
#endregion


	BossModule bossModule;
	
	public BossAccountUI()
	{
	}
	
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theBossAccountUI;
	}

	protected override void SetUI(params object[] uiParams)
	{
		base.SetUI(uiParams);
	}
	
	protected override void OnLoad()
	{
		UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, 
			ButtonOnClick_Back, null, null);

        bossModule = ModuleManager.Instance.GetModule<BossModule>();

		// goodsList is keyed by the integer value of the property enum; a missing reward shows "0"
		// and is not treated as an error.
		if (bossModule.goodsList.ContainsKey((int)EnumBaseProperties.Prestige))
		{
			label_Prestige.text = bossModule.goodsList[(int)EnumBaseProperties.Prestige].num.ToString();
		}
		else
		{
			label_Prestige.text = "0";
		}

		if (bossModule.goodsList.ContainsKey((int)EnumBaseProperties.Silver))
		{
			label_Silver.text = bossModule.goodsList[(int)EnumBaseProperties.Silver].num.ToString();
		}
		else
		{
			label_Silver.text = "0";
		}

		label_Rank.text = bossModule.rank.ToString();
		// An empty killName means nobody landed the last hit, so the lose label is shown.
		if (bossModule.killName == String.Empty)
		{
			label_Win.gameObject.SetActive(false);
			label_Lose.gameObject.SetActive(true);
		}
		else
		{
			label_Win.gameObject.SetActive(true);
			label_Lose.gameObject.SetActive(false);
		}

		label_LastSkillName.text = bossModule.killName;
		label_Damage.text = bossModule.damage.ToString();

        label_ActivityContent.gameObject.SetActive(false);
        label_Content.gameObject.SetActive(false);
		//确定显示文本
		if (bossModule.eventID != 0)
		{
			label_ActivityContent.gameObject.SetActive(true);
			// The float casts avoid integer division. The value is damage as a percentage of
			// (bossLevel + 1) × 1,000,000, floored; e.g. level 2 and 1,500,000 damage give
			// 1,500,000 / 3,000,000 × 100 = 50.
			int value = Mathf.FloorToInt((float)bossModule.damage / (float)(bossModule.bossLevel * 1000000 + 1000000) * 100f);
			int prestige = 0;
            // Events 109912, 109913 and 109914 give prestige 2, 4 and 8 with text 30184, and -1
            // uses text 30185 with the percentage only. Any other nonzero id shows the label
            // without setting new text.
            if (bossModule.eventID == 109912)
            {
                prestige = 2;
                label_ActivityContent.text = string.Format(LanguageManager.Instance.GetText(30184), value, prestige);
            }
            else if (bossModule.eventID == 109913)
            {
                prestige = 4;
                label_ActivityContent.text = string.Format(LanguageManager.Instance.GetText(30184), value, prestige);
            }
            else if (bossModule.eventID == 109914)
            {
                prestige = 8;
                label_ActivityContent.text = string.Format(LanguageManager.Instance.GetText(30184), value, prestige);
            }
            else if (bossModule.eventID == -1)
            {
                //特判战斗-1，结束结算界面
                label_ActivityContent.text = string.Format(LanguageManager.Instance.GetText(30185), value);
            }
        }
        else
        {
            // With eventID 0 only the no-activity label is shown.
            label_Content.gameObject.SetActive(true);
        }
		
		base.OnLoad();
	}

	protected override void OnLoadData()
    {
        base.OnLoadData();
    }

    protected override void OnStart()
    {
    }

	protected override void OnRelease()
	{
        base.OnRelease();
	}
	
    protected override void OnUpdate(float deltaTime)
	{
	}

	void ButtonOnClick_Rank(ButtonScript obj, object args, object param1, object param2)
	{
	}

	void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
	{
		// Opened as a mutex UI with true, the campaign screen takes over from this result screen.
		UIManager.Instance.OpenMutexUI(true, EnumUIType.theCampaignUI);
	}
}
