/*
 * Shows one hero row in the swap list and forwards its two buttons. SetItemCellData fills the
 * labels and sprites from a HeroItemData and keeps it as source. SetAddTeamPos stores the slot
 * index. The head button opens the hero info screen for this hero and slot. The other button asks
 * the UI registered as theHeroChangeUI to send the add-to-team request for this hero's id.
 */
using UnityEngine;
using System;

public class HeroChangeUICell : ListItemBase
{

    /// <summary>
    /// wujiang
    /// </summary>
    public UIButton button_Head;
    public UIButton button_Shangzhen;
    public UILabel label_Level;
    public UILabel label_JinjieLevel;
    public UILabel label_Name;
    public UILabel label_Zizhi;
    public UISprite sprite_Kind;
    public UISprite sprite_Head;
    public UISprite sprite_BackHead;
    /// <summary>
    /// The first Quality entries are shown and the rest are hidden.
    /// </summary>
    public UISprite[] sprite_Star;
    /// <summary>
    /// Up to three level digit sprites, filled from the left.
    /// </summary>
    public UISprite[] sprite_Level;
    public UISprite sprite_KindBack;

    private BattleTeamModule battleTeamModule;

    /// <summary>
    /// Copied from the list screen and passed on to the hero info screen.
    /// </summary>
    int addTeamPos = 0;
    public void SetAddTeamPos(int addTeamPos)
    {
        this.addTeamPos = addTeamPos;
    }

    HeroItemData source;

    void Awake()
    {
        battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
        // Both handlers read source, so they depend on SetItemCellData having run.
        UIManager.SetButtonEventHandler(button_Head.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Head, null, null);
        UIManager.SetButtonEventHandler(button_Shangzhen.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Shangzhen, null, null);
    }

    public override void SetItemCellData(object data)
    {
        source = (HeroItemData)data;


        // The level is split into decimal digits, one per sprite, and unused sprites are hidden.
        // Level 7 shows "7", level 47 shows "4","7", and level 235 shows "2","3","5". Levels of
        // 1000 or more leave the sprites unchanged.
        if (source.Level < 10)
        {
            AtlasManager.SetSpriteName(sprite_Level[0], "" + source.Level);
            sprite_Level[0].gameObject.SetActive(true);
            sprite_Level[1].gameObject.SetActive(false);
            sprite_Level[2].gameObject.SetActive(false);
        }
        else if (source.Level < 100)
        {
            int gewei = source.Level / 10;
            int shiwei = source.Level % 10;
            AtlasManager.SetSpriteName(sprite_Level[0], "" + gewei);
            AtlasManager.SetSpriteName(sprite_Level[1], "" + shiwei);
            sprite_Level[0].gameObject.SetActive(true);
            sprite_Level[1].gameObject.SetActive(true);
            sprite_Level[2].gameObject.SetActive(false);
        }
        else if (source.Level < 1000)
        {
            int baiwei = source.Level / 100;
            int gewei = source.Level % 100 / 10;
            int shiwei = source.Level % 100 % 10;
            AtlasManager.SetSpriteName(sprite_Level[0], "" + baiwei);
            AtlasManager.SetSpriteName(sprite_Level[1], "" + gewei);
            AtlasManager.SetSpriteName(sprite_Level[2], "" + shiwei);
            sprite_Level[0].gameObject.SetActive(true);
            sprite_Level[1].gameObject.SetActive(true);
            sprite_Level[2].gameObject.SetActive(true);
        }

        // A zero advancement level shows an empty label instead of "+0".
        if (source.ClassLevel != 0)
            label_JinjieLevel.text = "+" + source.ClassLevel;
        else
            label_JinjieLevel.text = string.Empty;

        // The quality colour prefix goes before the name.
        label_Name.text = Utilities.GetQualityColorStr(source.heroPrototype.Quality) + source.heroPrototype.Name;
        label_Zizhi.text = "" + source.heroPrototype.Aptitude;

        // Only the machiner type sets the kind icon and its backing.
        if (source.Type == EnumHeroType.machiner)
        {
            sprite_Kind.gameObject.SetActive(true);
            AtlasManager.SetSpriteName(sprite_KindBack, source.heroPrototype.BackIcon2);
            AtlasManager.SetSpriteName(sprite_Kind, source.heroPrototype.TypeIcon);
        }
        else
        {
            sprite_KindBack.gameObject.SetActive(false);
            sprite_Kind.gameObject.SetActive(false);
        }

        AtlasManager.SetSpriteName(sprite_BackHead, source.heroPrototype.BackIcon1);
        AtlasManager.SetSpriteName(sprite_Head, source.heroPrototype.Icon);

        for (int i = 0; i < sprite_Star.Length; i++)
        {
            // With Quality 3, stars 0 to 2 are shown and any later ones are hidden.
            if (i >= source.heroPrototype.Quality)
            {
                sprite_Star[i].gameObject.SetActive(false);
            }
            else
            {
                sprite_Star[i].gameObject.SetActive(true);
            }
        }
    }


    private void ButtonOnClick_Head(ButtonScript obj, object args, object param1, object param2)
    {
        // Opens the info screen, then passes it this hero, this screen's type, the hero-list type
        // and the slot index.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroInfoUI);
        HeroInfoUI heroInfo = UIManager.Instance.GetUI<HeroInfoUI>(EnumUIType.theHeroInfoUI);
        heroInfo.SetHeroInfoUIData(source, EnumUIType.theHeroChangeUI, EnumHeroUIListType.heroList, addTeamPos);
    }


    private void ButtonOnClick_Shangzhen(ButtonScript obj, object args, object param1, object param2)
    {
        GameDebug.Log(" 上阵 heroid = " + source.HeroId);
        // Looks up the UI registered under theHeroChangeUI as HeroChangeManagerUI and sends this
        // hero's id through it.
        HeroChangeManagerUI heroChange = UIManager.Instance.GetUI<HeroChangeManagerUI>(EnumUIType.theHeroChangeUI);
        heroChange.SendHeroAddToTeamMessage(source.HeroId);
    }
}
