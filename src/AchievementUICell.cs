/*
 * One row of the achievement list: it shows an achievement's name, description, progress or claim
 * button, reward count and icons, and its claim button sends a reward request for the stored Pid.
 */
using UnityEngine;
using DataCenter;
public class AchievementUICell : MonoBehaviour {

	public UIButton		button_LingQu;
	public UILabel		label_Name;
	public UILabel		label_Desc;
	public UILabel		lable_Jiangli_Num;
	public UILabel		lable_JinDu_Cur;
	public UILabel		lable_JinDu_Total;
	public GameObject	gameObject_JinDu;
	public UISprite		sprite_Icon;
	public UISprite		sprite_Jinagli;
	
	private	AchievementInfo	achievementInfo;
	private	AchievementModule	achievementModule;
	
	// Use this for initialization
	void Awake ()
	{
		achievementModule = ModuleManager.Instance.GetModule<AchievementModule>();
		// The claim handler reads achievementInfo, so setData must run before the button can be
		// clicked.
		UIManager.SetButtonEventHandler(button_LingQu.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_LingQu, null);
	}	
	
	void ButtonOnClick_LingQu(ButtonScript obj, object args, object param1, object param2)
	{		
		achievementModule.SendGetAchievementRewardMessage(achievementInfo.Pid);
	}	
	
	public int getAchievementId()
	{
		return achievementInfo.Pid;
	}
	
	public void setData(AchievementInfo achievementInfo)
	{		
		// The first call keeps the given object; later calls pass the new data to
		// updateAchievementInfo on the stored one instead of swapping the reference.
		if(this.achievementInfo == null)
		{
			this.achievementInfo	= achievementInfo;
		}
		else
		{
			this.achievementInfo.updateAchievementInfo(achievementInfo);	
		}		
		show();
	}
	
	private void show()
	{
		label_Name.text	= achievementInfo.getAchievementPrototype().Name;
		label_Desc.text	= achievementInfo.getAchievementPrototype().Desc;
		int value	= achievementInfo.getAchievementPrototype().getAchievementValue();
		// When Num reaches the prototype's target value, the claim button replaces the progress
		// group; otherwise progress shows, for example, 3 and 10 for Num 3 and target 10.
		if(achievementInfo.Num >= value)
		{
			button_LingQu.gameObject.SetActive(true);
			gameObject_JinDu.gameObject.SetActive(false);
		}
		else
		{
			button_LingQu.gameObject.SetActive(false);
			gameObject_JinDu.gameObject.SetActive(true);	
			lable_JinDu_Cur.text	= ""+achievementInfo.Num;
			lable_JinDu_Total.text	= ""+value;
		}
		lable_Jiangli_Num.text	= ""+achievementInfo.getAchievementPrototype().getRewardNum();
		int jiangliPid	= achievementInfo.getAchievementPrototype().getRewardPid();
		BasePrototype tempPrototype	= PrototypeManager.Instance.GetPrototype<BasePrototype>(jiangliPid);
		// The reward sprite is hidden when the reward Pid has no prototype.
		if(tempPrototype != null)
		{
			sprite_Jinagli.gameObject.SetActive(true);
			AtlasManager.SetSpriteName(sprite_Jinagli, tempPrototype.Icon);	
		}
		else
		{
			sprite_Jinagli.gameObject.SetActive(false);
		}
		AtlasManager.SetSpriteName(sprite_Icon, achievementInfo.getAchievementPrototype().Icon);
	}
}
