/*
 * Shows one of a pet's skills: the owner's name, the skill level, icons, remaining lock count and
 * lock cost, and each attribute with its value at the current level. SetUI takes the PetSkillData
 * from the first parameter and finds the owning pet in PetModule.PetList by MasterID. OnLoadData
 * then calls initData to fill the labels. The lock and unlock buttons both send the lock request
 * with the pet and skill ids, then close the window.
 */
using UnityEngine;

public class PetSkillViewUI : BaseUI
{
     public UIButton BtnLock;
     public UIButton BtnUnLock;
     public UIButton BtnClose;
     public UIButton BtnCancel;
     public UILabel LblPetName;
     public UILabel LblLockSkillNum;
     public UILabel LblLockCost;
     public UILabel LbPetSkillLevel;
     public UILabel[] LblSkillPro;
     public UILabel[] LblSkillValue;
     public UISprite SpSkillIcon;
     public UISprite SpSkillBg;
     public GameObject GoLockTips;
     private PetSkillData skillData;
     private PetItemData petData;
     private PetModule petModule;


    #region 基类实现

    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePetSkillView;
    }

    protected override void OnLoad()
    {
        petModule = ModuleManager.Instance.GetModule<PetModule>();
        UIManager.SetButtonEventHandler(BtnClose.gameObject, EnumButtonEvent.OnClick, BtnClose_Click);
        UIManager.SetButtonEventHandler(BtnCancel.gameObject, EnumButtonEvent.OnClick, BtnClose_Click);
        UIManager.SetButtonEventHandler(BtnLock.gameObject, EnumButtonEvent.OnClick, BtnLock_Click);
        UIManager.SetButtonEventHandler(BtnUnLock.gameObject, EnumButtonEvent.OnClick, BtnLock_Click);
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null)
        {
            skillData = (PetSkillData) uiParams[0];
            // List.Find returns null when no pet has a PetItemID equal to MasterID.
            petData = petModule.PetList.Find(p => p.PetItemID == skillData.MasterID);
            
        }
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        initData();
        base.OnLoadData();
    }

    #endregion

    #region 成员方法

    private void initData()
    {
        // All attribute labels are hidden first so rows from an earlier skill do not stay visible.
        // LblSkillValue uses the same index, so both arrays need the same length.
        for (var i = 0; i < LblSkillPro.Length; i++)
        {
            LblSkillPro[i].gameObject.SetActive(false);
            LblSkillValue[i].gameObject.SetActive(false);
        }
        // A locked skill shows the unlock button and hides the lock tips; an unlocked skill shows
        // the lock button and the tips.
        if (skillData.SkillLock)
        {
            BtnUnLock.gameObject.SetActive(true);
            BtnLock.gameObject.SetActive(false);
            GoLockTips.SetActive(false);
        }
        else
        {
            BtnUnLock.gameObject.SetActive(false);
            BtnLock.gameObject.SetActive(true);
            GoLockTips.SetActive(true);
        }
        // The name is wrapped in the quality colour code and closed with [-], which ends an NGUI
        // colour tag.
        LblPetName.text = Utilities.GetQualityColorStr(petData.PetProData.Quality) + petData.PetProData.Name + "[-]";
        // Remaining lock slots are the pet's LockNum minus the skills already locked, for example
        // 3 - 1 = 2.
        LblLockSkillNum.text = (petData.PetProData.LockNum - petModule.GetLockSkillsNum(petData)).ToString();
        LblLockCost.text = petModule.GetLockSkillCost(petData).ToString();
        LbPetSkillLevel.text = skillData.SkillLevel.ToString();
        
        AtlasManager.SetSpriteName(SpSkillIcon, skillData.PetSkillPrototype.Icon);
        AtlasManager.SetSpriteName(SpSkillBg, skillData.PetSkillPrototype.BackIcon1);
        var proSkill = skillData.PetSkillPrototype as PetSkillPrototype;
        var index = 0;
        // One label pair is filled for each attribute key, in dictionary order.
        foreach (var item in proSkill.dictPrototype)
        {
            LblSkillPro[index].text = LanguageManager.Instance.GetText(item.Key);
            LblSkillPro[index].gameObject.SetActive(true);
            var pvalue = item.Value;
            if (proSkill.dictIntensify.ContainsKey(item.Key))
            {
                // Each level adds the intensify amount, so a base of 10 with intensify 2 at level
                // 3 shows +16.
                pvalue += proSkill.dictIntensify[item.Key]*skillData.SkillLevel;
            }
            LblSkillValue[index].text = "+" + pvalue.ToString();
            LblSkillValue[index].gameObject.SetActive(true);
            index++;
        }
    }

    #endregion

    #region 按钮点击回调

    private void BtnClose_Click(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    /// <summary>
    /// 锁定技能
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void BtnLock_Click(ButtonScript obj, object args, object param1, object param2)
    {
        // Both the lock and the unlock button come here, so the same request is sent whatever
        // state the skill is in.
        petModule.SendLockSkill(petData.PetItemID,  skillData.SkillID);
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    #endregion
}
