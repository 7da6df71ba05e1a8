/*
 * Binds one owned hero to a reusable list row in the hero screen. Awake looks up the hero and
 * battle-team modules and wires the head, advance and strengthen buttons. SetItemCellData then
 * fills every widget from a HeroItemData, using player properties for the main character's level
 * and name. SetHeroCellInfo binds the row and then sets the new-hero marker. Each button handler
 * opens another screen for the bound hero, so a row must be bound before any of its buttons can be
 * clicked.
 */
using UnityEngine;
using System;

public class HeroUICell : ListItemBase
{
    public UIButton button_Head;
    public UIButton button_JinJie;
	public UIButton button_QiangHua;
	
	public UILabel label_JinjieLevel;
    public UILabel label_Name;
    public UILabel label_Zizhi;

    public UISprite sprite_Kind;
    public UISprite sprite_BackHead;
    public UISprite sprite_Head;
    public UISprite[] sprite_Star;
    public UISprite sprite_Battle;
    public UISprite[] sprite_Level;
    public UISprite sprite_KindBack;
    public UISprite sprite_NewObtain;

    public PlayFrameAnimation vipEffect;

	private HeroItemData source;
	private HeroModule heroModule;
    private BattleTeamModule battleTeamModule;

    /// <summary>
    /// The module references are cached once here and reused on every rebind and click.
    /// </summary>
    void Awake()
    {
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();

        UIManager.SetButtonEventHandler(this.button_Head.gameObject,
                                                   EnumButtonEvent.OnClick,
                                                   ButtonOnClick_Head);
		UIManager.SetButtonEventHandler(this.button_JinJie.gameObject,
                                                   EnumButtonEvent.OnClick,
                                                   ButtonOnClick_JinJie);
		UIManager.SetButtonEventHandler(this.button_QiangHua.gameObject,
                                                   EnumButtonEvent.OnClick,
                                                   ButtonOnClick_QiangHua);
    }

    /// <summary>
    /// Binds the row before setting the marker, because SetItemCellData always hides
    /// sprite_NewObtain; reversing the two calls would wipe the flag.
    /// </summary>
    public void SetHeroCellInfo( object data ,bool isNewObtain)
    {
		SetItemCellData(data);
        Utilities.SetObjIsActive(this.sprite_NewObtain.gameObject, isNewObtain);
    }

    public override void SetItemCellData( object data )
	{
        // The row is filled as a HeroItemData; any other type of data leaves source null, and the
        // next line that reads it throws.
        source = data as HeroItemData;
        Utilities.SetObjIsActive(this.sprite_NewObtain.gameObject, false);

        // The rows are recycled by the table view, so the prototype id, as a string, is passed to
        // all three buttons again on every bind.
        UIManager.SetButtonEventHandlerSign(System.String.Empty + source.heroPrototype.PrototypeId, this.button_Head.gameObject);
		UIManager.SetButtonEventHandlerSign(System.String.Empty + source.heroPrototype.PrototypeId, this.button_JinJie.gameObject);
	
		UIManager.SetButtonEventHandlerSign(System.String.Empty + source.heroPrototype.PrototypeId, this.button_QiangHua.gameObject);

		var level = source.Level;
        // Male and female main-character heroes take their level from the player's MajorLevel
        // property instead of from the hero record.
        if (source.Type == EnumHeroType.heroMale || source.Type == EnumHeroType.heroFemale)
        {
            level = System.Int32.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
        }
        // The level is drawn as one, two or three digit sprites, starting at sprite_Level[0]; any
        // unused digit sprites are hidden. A level of 1000 or more matches no branch and leaves
        // the digit sprites as they were.
        if (level < 10)
        {
            AtlasManager.SetSpriteName(this.sprite_Level[0], System.String.Empty + level);

            this.sprite_Level[0].gameObject.SetActive(true);
            this.sprite_Level[1].gameObject.SetActive(false);
            this.sprite_Level[2].gameObject.SetActive(false);
        }
        else if (level < 100)
        {
            // Two digits, for example level 57: 57 / 10 = 5 goes to sprite_Level[0] and 57 % 10 =
            // 7 goes to sprite_Level[1].
            int gewei = level / 10;
            int shiwei = level % 10;

            AtlasManager.SetSpriteName(this.sprite_Level[0], System.String.Empty + gewei);
            AtlasManager.SetSpriteName(this.sprite_Level[1], System.String.Empty + shiwei);

            this.sprite_Level[0].gameObject.SetActive(true);
            this.sprite_Level[1].gameObject.SetActive(true);
            this.sprite_Level[2].gameObject.SetActive(false);
        }
        else if (level < 1000)
        {
            // Three digits, for example level 345: 345 / 100 = 3, (345 % 100) / 10 = 4 and 45 % 10
            // = 5 fill sprites 0, 1 and 2.
            int gewei = level / 100;
            int shiwei = (level % 100) / 10;
            int baiwei = (level % 100) % 10;

            AtlasManager.SetSpriteName(this.sprite_Level[0], System.String.Empty + gewei);
            AtlasManager.SetSpriteName(this.sprite_Level[1], System.String.Empty + shiwei);
            AtlasManager.SetSpriteName(this.sprite_Level[2], System.String.Empty + baiwei);

            this.sprite_Level[0].gameObject.SetActive(true);
            this.sprite_Level[1].gameObject.SetActive(true);
            this.sprite_Level[2].gameObject.SetActive(true);
        }
		
		// The class level is shown as a "+N" suffix and cleared at zero, so a reused row doesn't
		// keep the previous hero's value.
		if (source.ClassLevel != 0)
		{
	        label_JinjieLevel.text = "+" + source.ClassLevel;
		}
		else {
	        label_JinjieLevel.text = System.String.Empty ;
		 }

        // Only general heroes show their prototype name and the strengthen button; main-character
        // heroes show the player's name and hide the button.
        if (source.Type == EnumHeroType.generalHero)
        {
            label_Name.text = Utilities.GetQualityColorStr(source.heroPrototype.Quality) + source.heroPrototype.Name;

            this.button_QiangHua.gameObject.SetActive(true);
        }
        else
        {
            label_Name.text = Utilities.GetQualityColorStr(source.heroPrototype.Quality) + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName); ;

            this.button_QiangHua.gameObject.SetActive(false);
        }

        label_Zizhi.text = System.String.Empty + source.heroPrototype.Aptitude;

        sprite_KindBack.gameObject.SetActive(true);

        // The race icon and its backing appear only for general heroes whose Race is not zero.
        if (source.Type == EnumHeroType.generalHero)
        {
            AtlasManager.SetSpriteName(sprite_KindBack, source.heroPrototype.BackIcon2);

            if (source.heroPrototype.Race != 0)
            {
                sprite_Kind.gameObject.SetActive(true);
                AtlasManager.SetSpriteName(sprite_Kind, source.heroPrototype.TypeIcon);
            }
            else {
                sprite_Kind.gameObject.SetActive(false);
            }
        }
        else { 
            sprite_KindBack.gameObject.SetActive(false);
            sprite_Kind.gameObject.SetActive(false);
        }

        AtlasManager.SetSpriteName(this.sprite_BackHead, source.heroPrototype.BackIcon1);
        AtlasManager.SetSpriteName(this.sprite_Head, source.heroPrototype.Icon);
        
        // Stars with an index below Quality are shown and the rest are hidden; for example,
        // quality 3 with five star sprites shows indices 0 to 2.
        for (int i = 0; i < this.sprite_Star.Length; i++)
        {
            if (i >= source.heroPrototype.Quality)
            {
                this.sprite_Star[i].gameObject.SetActive(false);
            }
            else
            {
                this.sprite_Star[i].gameObject.SetActive(true);
            }
        }

        // The battle badge appears when this hero's id is in the battle team's hero list.
        if (!this.battleTeamModule.GetTeamHeroList().Contains(this.source.HeroId))
        {
            this.sprite_Battle.gameObject.SetActive(false);
        }
        else
        {
            this.sprite_Battle.gameObject.SetActive(true);
        }

        VipModule vipModule = ModuleManager.Instance.GetModule<VipModule>();
        // The VIP effect plays only on the major hero, and only when the VIP level is 5 or higher.
        if (vipModule.GetVipLevel() >= 5 && heroModule.majorHeroId == source.HeroId)
        {
            vipEffect.gameObject.SetActive(true);
        }
        else
        {
            vipEffect.gameObject.SetActive(false);
        }
    }

    private void ButtonOnClick_Head( ButtonScript obj ,System.Object args ,System.Object param1 ,System.Object param2 )
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroInfoUI);
        HeroInfoUI heroInfoUI = UIManager.Instance.GetUI<HeroInfoUI>(EnumUIType.theHeroInfoUI);
		// Tells the info screen that it was opened from the hero list of the hero screen.
		heroInfoUI.SetHeroInfoUIData(source , EnumUIType.theHeroUI , EnumHeroUIListType.heroList,0);
	}
		private void ButtonOnClick_QiangHua( ButtonScript obj ,System.Object args ,System.Object param1 ,System.Object param2 )
	{
        // The strengthen screen receives the origin screen and the bound hero as extra open
        // parameters.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroUpUI, EnumUIType.theHeroUI, source, true);
    }
	private void ButtonOnClick_JinJie( ButtonScript obj ,System.Object args ,System.Object param1 ,System.Object param2 )
	{
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroAdvanceUI);
		HeroAdvanceUI heroAdvanceUI  = UIManager.Instance.GetUI<HeroAdvanceUI>(EnumUIType.theHeroAdvanceUI);
        heroAdvanceUI.SetHeroAdvanceUIData(source, EnumUIType.theHeroUI);
	}
}
