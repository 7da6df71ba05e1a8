/*
 * A popup showing the details of one battle soul: its name, type, level, icon, property and a row
 * of quality stars. SetBattleSoulInfo stores the soul and the UI it was opened from, and
 * ShowBattleInfo uses that origin to choose which button set to show. The close and change buttons
 * only hide the popup, while the upgrade button hides it and opens the upgrade screen with the
 * same soul.
 */
using UnityEngine;

//战魂的详细信息
public class BattleSouleInfo : UIScalEffect
{
    public UIButton button_BattleSoulUIClose;
    public UIButton button_BattleSoulUIUpgrade;

    public UIButton button_EquipUIClose;
    public UIButton button_EquipUIUpgrade;
    public UIButton button_ChangeBattleSoul;

    public UILabel lable_Name;
    public UILabel lable_BattleSoulType;
    public UILabel lable_Level;
    public UILabel lable_ProId;
    public UILabel lable_ProValue;
    public UISprite sprite_Head;
    private BattleSoulItemData curBattleSoulData;
    /// <summary>
    /// Defaults to five slots; SetStarNum works with whatever length the array actually holds.
    /// </summary>
    public UISprite[] sprite_Star = new UISprite[5];

    /// <summary>
    /// Home position of the star row's parent, taken in Awake. Each SetStarNum computes its offset
    /// from here, so the offsets never add up.
    /// </summary>
    Vector3 srcPos = Vector3.zero;
    void Awake() 
    {
        if(sprite_Star.Length > 0)
        {
            Transform partTrans = sprite_Star[0].transform.parent;
            if(partTrans != null)
            {
                srcPos = partTrans.localPosition;
            }
           
        }
        UIManager.SetButtonEventHandler(button_BattleSoulUIClose.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, true, null);
        UIManager.SetButtonEventHandler(button_BattleSoulUIUpgrade.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Upgrade, true, null);

        UIManager.SetButtonEventHandler(button_EquipUIClose.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, true, null);
        UIManager.SetButtonEventHandler(button_EquipUIUpgrade.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Upgrade, true, null);
        UIManager.SetButtonEventHandler(button_ChangeBattleSoul.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_ChangeBattleSoul, true, null);
    }
    EnumUIType backUItype = EnumUIType.none;
    /// <summary>
    /// 设置战魂的数据
    /// </summary>
    /// <param name="battleSoulData"></param>
    public void SetBattleSoulInfo(EnumUIType uiType,BattleSoulItemData battleSoulData) 
    {
        this.backUItype = uiType;
        this.curBattleSoulData = battleSoulData;
        ShowBattleInfo();
    }

    /// <summary>
    /// 显示战魂数据
    /// </summary>
    private void ShowBattleInfo() 
    {
        // When opened from the battle soul screen, only its close and upgrade buttons show.
        // Otherwise, an equipped soul (EquipHeroId not 0) gets the equipment close, upgrade and
        // change buttons. In any other case the buttons keep whatever states they already had.
        if (backUItype == EnumUIType.theBattleSoulUI)
        {
            button_EquipUIClose.gameObject.SetActive(false);
            button_EquipUIUpgrade.gameObject.SetActive(false);
            button_ChangeBattleSoul.gameObject.SetActive(false);
            button_BattleSoulUIClose.gameObject.SetActive(true);
            button_BattleSoulUIUpgrade.gameObject.SetActive(true);
        }
        else if (curBattleSoulData != null && curBattleSoulData.EquipHeroId != 0)
        {
            button_BattleSoulUIClose.gameObject.SetActive(false);
            button_BattleSoulUIUpgrade.gameObject.SetActive(false);
            button_EquipUIClose.gameObject.SetActive(true);
            button_EquipUIUpgrade.gameObject.SetActive(true);
            button_ChangeBattleSoul.gameObject.SetActive(true);
        }
        if(curBattleSoulData != null)
        {
            lable_Name.text = curBattleSoulData.BattleSoulProInfo.Name;
            lable_BattleSoulType.text = curBattleSoulData.BattleSoulProInfo.GetStrType();
            lable_Level.text = string.Empty + curBattleSoulData.Level;
            AtlasManager.SetSpriteName(sprite_Head, curBattleSoulData.BattleSoulProInfo.Icon);
            int proId = 0;
            int proValue = 0;
            // The property labels are only updated when GetProperty reports a property.
            if (curBattleSoulData.BattleSoulProInfo.GetProperty(out proId, out proValue))
            {
                lable_ProId.text = LanguageManager.Instance.GetText(proId);
                lable_ProValue.text = string.Empty + proValue;
            }
            // The soul's quality is used as the star count.
            SetStarNum(curBattleSoulData.BattleSoulProInfo.Quality);
        }
    }

    private void SetStarNum(int starNum) 
    {
        for(int i = 0;i < sprite_Star.Length;++i)
        {
            sprite_Star[i].gameObject.SetActive(false);
            if(i < starNum)
            {
                sprite_Star[i].gameObject.SetActive(true);
            }
        }
        if (sprite_Star.Length > 0)
        {
            // Recentres the visible stars by half the hidden slots. With 5 slots, x scale 20 and
            // quality 3, the row moves (5 - 3) * 0.5 * 20 = 20 to the right of its home position.
            float offset = (sprite_Star.Length - starNum) * 0.5f * sprite_Star[0].transform.localScale.x;
            Vector3 partTransPos = new Vector3(srcPos.x,srcPos.y,srcPos.z);
            partTransPos.x = srcPos.x + offset;
            Transform partTrans = sprite_Star[0].transform.parent;
            if (partTrans != null)
            {
                partTrans.localPosition = partTransPos;
            }
        }
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    public void ButtonOnClick_Close(ButtonScript  obj,object  args,object param1 ,object param2 ) 
    {
        this.gameObject.SetActive(false);        
    }

    /// <summary>
    /// 点击强化按钮
    /// </summary>
    public void ButtonOnClick_Upgrade(ButtonScript obj, object args, object param1, object param2) 
    {
        this.gameObject.SetActive(false);
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theBattleSoulUpgradeUI, new object[0]);
        // The upgrade UI is looked up only after OpenMutexUI has opened it. It is then given this
        // soul, with theBattleSoulUI as the screen its back button returns to, no matter which UI
        // opened this popup.
        BattleSoulUpgradeUI upgradeUI =  UIManager.Instance.GetUI<BattleSoulUpgradeUI>(EnumUIType.theBattleSoulUpgradeUI);
        upgradeUI.SetUpgradeUIData(EnumUIType.theBattleSoulUI,curBattleSoulData);
    }
    public void ButtonOnClick_ChangeBattleSoul(ButtonScript obj, object args, object param1, object param2) 
    {
        this.gameObject.SetActive(false);
    }
}
