/*
 * Shows a working pet's special skill icon with a countdown to its next reward, and sends a claim
 * request when the reward button is pressed after the countdown has ended. InitData sets the pet,
 * the visibility and the reward time, and Update redraws the countdown from server time every
 * frame.
 */
using UnityEngine;

public class PetSpecialSkillControl : MonoBehaviour
{
     public UISprite SpIcon;
     public UISprite SpBg;
     public UILabel LblTime;
     public UIButton BtnReward;
     private PetItemData petData;
     private PetSpecialSkillPrototype petSpecialSkillPro;
     /// <summary>
     /// Server time in milliseconds when the next reward may be claimed; it is left unchanged when
     /// the pet has no special skill.
     /// </summary>
     private long nextRewardTime;
     private PetModule petModule;

    #region Unity函数

    private void Start()
    {
        petModule = ModuleManager.Instance.GetModule<PetModule>();
        UIManager.SetButtonEventHandler(BtnReward.gameObject, EnumButtonEvent.OnClick, BtnReward_Click);
    }

    #endregion

    #region 按钮点击回调

    private void BtnReward_Click(ButtonScript obj, object args, object param1, object param2)
    {   
        // Before that time a tip text is shown and no request is sent.
        if (GameTimeManager.Instance.getServerTimeMilliSecond() < nextRewardTime)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(20052));
            return;
        }
        petModule.SendGetSpecialSkillItem(petData.PetItemID);
    }

    #endregion

    private void Update()
    {
        //显示倒计时
        if (GameTimeManager.Instance.getServerTimeMilliSecond() >= nextRewardTime)
        {
            LblTime.text = "00:00:00";
        }
        else
        {
            // Milliseconds left are divided by 1000 and truncated, so 5,999 ms shows as 5 seconds.
            var leaveTime = (nextRewardTime - GameTimeManager.Instance.getServerTimeMilliSecond())/1000;
            LblTime.text = GameTimeManager.Instance.getTimeClockText(leaveTime);
        }
    }

    public void InitData(PetItemData pet)
    {
        petData = pet;
        //如果宠物在工作显示对应的技能显示奖励
        if (petData.Worked)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }

        if (petData.SpecialSkillID == 0)
        {
            return;
        }
        petSpecialSkillPro = PrototypeManager.Instance.GetPrototype<PetSpecialSkillPrototype>(petData.SpecialSkillID);
        AtlasManager.SetSpriteName(SpIcon, petSpecialSkillPro.Icon);
        // RewareTime is multiplied by 1000 to match the millisecond SpecialSkillTime, so a value
        // of 3600 sets the reward one hour after that time.
        nextRewardTime = petSpecialSkillPro.RewareTime * 1000L + petData.SpecialSkillTime;
    }
}
