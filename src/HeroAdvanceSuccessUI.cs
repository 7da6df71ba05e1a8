/*
 * Shows the result screen after a hero advances. It displays the stats before and after, the gain
 * on each stat, any talent unlocked at the new class level, and a model of the hero. SetUI takes
 * six positional parameters from the screen that opened it, and OnLoadData then fills the labels
 * and adds the model. A particle effect starts at load and is removed on destroy. The close button
 * returns the player to the screen named in lastOpenUI.
 */
using UnityEngine;

public class HeroAdvanceSuccessUI : BaseUI
{
    public UIButton button_Close;
    public UILabel[] label_Level;
    public UILabel[] label_HP;
    public UILabel[] label_Attack;
    public UILabel[] label_PhysicalDefense;
    public UILabel[] label_MagicDefense;
    public UILabel lable_UnlockTalent;
    public UISprite sprite_UnlockTalent;

    HeroItemData OldSource;
    HeroItemData NewSource;

    HeroAdvanceData oldHeroAdvanceData;
    HeroAdvanceData newHeroAdvanceData;

    EnumUIType openType = EnumUIType.none;
    EnumUIType lastOpenUI = EnumUIType.none;

    /// <summary>
    /// Holds the id returned for the effect started in OnLoad. It stays -1 until then, and
    /// OnDoDestroy only deletes ids above zero.
    /// </summary>
    int effectId = -1;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theHeroAdvanceSuccessUI;
    }

    protected override void OnLoad ()
    {   
        UIManager.SetButtonEventHandler (button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);

        effectId = UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_AdvancedSuccedSigns, null);

        base.OnLoad ();
    }

    protected override void SetUI (params object[] uiParams)
    {
        // With no parameters the fields keep their previous values. Otherwise indexes 0 to 5 are
        // read in the same order HeroAdvanceUI passes them to OpenMutexUI.
        if (uiParams == null || uiParams.Length == 0) { return; }

        OldSource = (HeroItemData)uiParams [0];
        NewSource = (HeroItemData)uiParams [1];
        oldHeroAdvanceData = (HeroAdvanceData)uiParams [2];
        newHeroAdvanceData = (HeroAdvanceData)uiParams [3];
        openType = (EnumUIType)(int)uiParams [4];
        lastOpenUI = (EnumUIType)(int)uiParams [5];

        base.SetUI (uiParams);
    }
    
    protected override void OnLoadData ()
    {
        Show();
        AddHeroModules();
        
        base.OnLoadData ();
    }
    
    protected override void OnRelease ()
    {   
        base.OnRelease ();
    }

    protected override void OnDoDestroy()
    {
        if (effectId > 0)
        {
            UIParticleEffectManager.Instance.DelectEffect(effectId);
        }

        base.OnDoDestroy();
    }

    void Show()
    {
        // When returning to theDestinyUI, the unlocked-talent label and sprite are hidden.
        if (lastOpenUI == EnumUIType.theDestinyUI) 
        {
            Utilities.SetObjIsActive(lable_UnlockTalent.gameObject, false);
            Utilities.SetObjIsActive(sprite_UnlockTalent.gameObject, false);
        }

        label_Level[0].text = "" + oldHeroAdvanceData.Level; 
        label_HP[0].text = "" + (int)oldHeroAdvanceData.HP;
        label_Attack[0].text = "" + (int)oldHeroAdvanceData.Attack;
        label_PhysicalDefense[0].text = "" + (int)oldHeroAdvanceData.PhysicalDefense;
        label_MagicDefense[0].text = "" + (int)oldHeroAdvanceData.MagicDefense;

        label_Level[1].text = "" + newHeroAdvanceData.Level; 
        // Each after-value is followed by its gain, and both sides are truncated to int before
        // subtracting. For example, old HP 1200.7 and new HP 1500.2 give "1500(300)".
        label_HP[1].text = "" + (int)newHeroAdvanceData.HP + "(" + ((int)newHeroAdvanceData.HP - (int)oldHeroAdvanceData.HP) + ")";
        label_Attack[1].text = "" + (int)newHeroAdvanceData.Attack + "(" + ((int)newHeroAdvanceData.Attack - (int)oldHeroAdvanceData.Attack) + ")";
        label_PhysicalDefense[1].text = "" + (int)newHeroAdvanceData.PhysicalDefense + "(" + ((int)newHeroAdvanceData.PhysicalDefense - (int)oldHeroAdvanceData.PhysicalDefense) + ")";
        label_MagicDefense[1].text = "" + (int)newHeroAdvanceData.MagicDefense + "(" + ((int)newHeroAdvanceData.MagicDefense - (int)oldHeroAdvanceData.MagicDefense) + ")";

        if (NewSource != null)
        {
            TalentPrototype tp = null;
            // Picks the first talent whose activateClassLevel equals the new ClassLevel. If none
            // matches, the label keeps its existing text.
            for (int i = 0; i < NewSource.Talents.Count; i++)
            {
                if (NewSource.Talents[i].activateClassLevel == NewSource.ClassLevel)
                {
                    tp = NewSource.Talents[i].talentPrototype;
                    break;
                }
            }

            if (tp != null)
            {
                lable_UnlockTalent.text = tp.Name;
            }
        }
    }

    void AddHeroModules()
    {
        // Only x and y are scaled to 80%, so a UIScal of (2, 2, 2) becomes (1.6, 1.6, 2).
        Vector3 scaler = NewSource.heroPrototype.UIScal;
        scaler.x = scaler.x * 0.8f;
        scaler.y = scaler.y * 0.8f;
        GameObject obj = Utilities.CreateUIModel(9, MainPanel.gameObject, NewSource.HeroPrefabPath, scaler, true);
        obj.transform.localPosition = new Vector3(-30, -30, -1);
        obj.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
    }

    void ButtonOnClick_Close (ButtonScript obj, object args, object param1, object param2)
    {
        // Disabled before switching screens so the handler cannot fire again. For any lastOpenUI
        // other than the two cases below, no screen opens and the button stays disabled.
        button_Close.isEnabled = false;

        switch (lastOpenUI)
        {
            case EnumUIType.theHeroAdvanceUI:
                UIManager.Instance.OpenMutexUI (true, EnumUIType.theHeroAdvanceUI);
                HeroAdvanceUI heroAdvanceUI = UIManager.Instance.GetUI<HeroAdvanceUI>(EnumUIType.theHeroAdvanceUI);
                // Hands the advanced hero back so the advance screen redraws with the new stats.
                // It passes on openType so that screen's own close button still returns to its
                // opener.
                heroAdvanceUI.SetHeroAdvanceUIData(NewSource, openType);
                break;

            case EnumUIType.theDestinyUI:
                UIManager.Instance.OpenMutexUI (true, EnumUIType.theDestinyUI);
                break;
        }
    }
}
