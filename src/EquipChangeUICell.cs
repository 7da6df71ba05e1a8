/*
 * Fills one list row with an equipment item's icons, level, name, quality, aptitude, wearer and up
 * to two property values. The row's equip button forwards the item's id to the
 * EquipChangeUIManager screen, which sends the DoEquip request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipChangeUICell : ListItemBase
{
    public UIButton button_Head;
    public UIButton button_Equiped;
    public UILabel label_Level;
    public UILabel label_Name;
    public UILabel label_Zizhi;
    public UILabel label_Pingzhi;
    public UILabel label_equipHero;
    public UISprite sprite_Head;
    public UISprite sprite_BackHead;
    public PlayFrameAnimation suitAnimation;

    public GameObject[] panel_Prop;
    public UILabel[] label_PropName;
    public UILabel[] label_PropValue;

    private HeroModule heroModule;
    EquipItemData source;

    private void Awake()
    {
        // SetItemCellData needs heroModule to name the wearer, so it relies on Awake having run.
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        UIManager.SetButtonEventHandler(button_Head.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Head);
        UIManager.SetButtonEventHandler(button_Equiped.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Equiped);
    }

    public override void SetItemCellData(object data)
    {
        source = (EquipItemData)data;
        AtlasManager.SetSpriteName(sprite_BackHead, source.equipmentPrototype.BackIcon1);
        AtlasManager.SetSpriteName(sprite_Head, source.equipmentPrototype.Icon);
        label_Level.text = String.Empty + source.StrengLevel;
        label_Name.text = Utilities.GetQualityColorStr(source.equipmentPrototype.Quality) + source.equipmentPrototype.Name;
        label_Zizhi.text = String.Empty + source.equipmentPrototype.Quality;
        label_Pingzhi.text = String.Empty + source.equipmentPrototype.Aptitude;
        // A nonzero EquipHeroId means a hero wears the item: an NPC shows its prototype name, and
        // any other hero type shows the player's name.
        if (source.EquipHeroId != 0)
        {
            HeroItemData equipHero = heroModule.GetHeroItemData(source.EquipHeroId);
            if (equipHero.Type==EnumHeroType.NPC)
            {
                label_equipHero.text = equipHero.heroPrototype.Name;
            }
            else
            {
                label_equipHero.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
            }
        }
        else
        {
            label_equipHero.text = String.Empty;
        }

        // The prototype's property keys also serve as language text ids for the property names;
        // only the first two in the dictionary's enumeration order are shown.
        List<int> list = new List<int>(source.equipmentPrototype.dicProperty.Keys);

        int count = list.Count;
        // panel_Prop, label_PropName and label_PropValue each need at least two entries; a slot
        // with no key is hidden.
        for (int i = 0; i < 2; i++)
        {
            if (i >= count)
            {
                panel_Prop[i].SetActive(false);
            }
            else
            {
                panel_Prop[i].SetActive(true);
                int keyLanguage = list[i];
                label_PropName[i].text = LanguageManager.Instance.GetText(keyLanguage);
                if (source.dicRefine.ContainsKey(keyLanguage))
                {
                    // Shows the item's own property plus its refine bonus, truncated to int; for
                    // example, 120.6 + 30 shows 150.
                    label_PropValue[i].text = String.Empty + (int)(source.dicProperty[keyLanguage] + source.dicRefine[keyLanguage]);
                }
                else
                {
                    label_PropValue[i].text = String.Empty + (int)source.dicProperty[keyLanguage];
                }
            }
        }

        // A nonzero SetID turns the set animation on; zero hides it.
        if (source.equipmentPrototype.SetID != 0)
        {
            suitAnimation.gameObject.SetActive(true);
        }
        else
        {
            suitAnimation.gameObject.SetActive(false);
        }
    }

    #region 按钮回调
    void ButtonOnClick_Head(ButtonScript obj, object args, object param1, object param2)
    {
    }

    void ButtonOnClick_Equiped(ButtonScript obj, object args, object param1, object param2)
    {
        GameDebug.Log(" 加装备 equipId = " + source.EquipId);
        // The click goes to the EquipChangeUIManager registered under theEquipChangeUI, which
        // sends DoEquip for this item's EquipId.
        EquipChangeUIManager equipChangeUIManager = UIManager.Instance.GetUI<EquipChangeUIManager>(EnumUIType.theEquipChangeUI);
        equipChangeUIManager.SendDoEquipMessage(source.EquipId);
    }
    #endregion
}
