/*
 * Shows one hero as a row on a hero selection screen in sell, melt, rebirth or swallow mode, and
 * keeps its checkbox in step with the hero module's id list for that mode. SetHeroSellUICellType
 * stores the hero and the mode, then Show draws the hero's data, sets the checkbox from the list
 * and fills the price or experience label. A checkbox toggle or a click on the row runs
 * CheckOnFrameCheckbox, which adds or removes the hero id within each mode's cap and tells the
 * owning screen to update its totals. The id lists live on the shared HeroModule, so every cell on
 * a screen reads and writes the same selection.
 */
using UnityEngine;

public class HeroSellUICell : ListItemBase
{
    /// <summary>
    /// Set in Awake; Show and CheckOnFrameCheckbox read its lists, so Awake must run before
    /// SetHeroSellUICellType.
    /// </summary>
    HeroModule heroModule = null;

    HeroItemData Source;

    /// <summary>
    /// Chooses which module list backs the checkbox, what label_Silver shows, and which selection
    /// cap applies.
    /// </summary>
    EnumHeroSellUICellType currHeroSellType;
    public UIButton button_Head;
    public UIButton button_Self;

    public UISprite sprite_BackHead;
    public UISprite sprite_Head;
    public UILabel label_Level;
    public UILabel label_Name;
    public UILabel label_Silver;
    public UISprite sprite_Silver;

    public UISprite sprite_Kind;
    public UILabel label_Zizhi;

    public UILabel lable_RefineLevel;
    public UILabel lable_ExpSign;

    public UICheckbox checkBox_Select;

    public UISprite[] sprite_Star;

    public HeroSellUICell()
    {

    }
    /// <summary>
    /// Entry point for the owning list, and also how a reused cell is pointed at another hero; Show
    /// redraws every field from the new data.
    /// </summary>
    public void SetHeroSellUICellType(HeroItemData source, EnumHeroSellUICellType type)
    {
        Source = source;
        currHeroSellType = type;
        Show();
    }
    void Awake()
    {
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();

        UIManager.SetButtonEventHandler(button_Head.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Head, null, null);
        UIManager.SetButtonEventHandler(button_Self.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Self, null, null);

        // Assigning ButtonComplete routes a direct checkbox toggle to the same handler a row click
        // uses.
        checkBox_Select.ButtonComplete = CheckOnFrameCheckbox;
    }

    void Show()
    {
        AtlasManager.SetSpriteName(sprite_BackHead, Source.heroPrototype.BackIcon1);
        AtlasManager.SetSpriteName(sprite_Head, Source.heroPrototype.Icon);
        // Concatenating with an empty string turns the numeric level into label text.
        label_Level.text = "" + Source.Level;
        label_Name.text = Utilities.GetQualityColorStr(Source.heroPrototype.Quality) + Source.heroPrototype.Name;

        label_Zizhi.text = "" + Source.heroPrototype.Aptitude;

        // A class level of zero or less shows no refine number at all rather than "0".
        if (Source.ClassLevel <= 0)
        {
            lable_RefineLevel.text = string.Empty;
        }
        else
        {
            lable_RefineLevel.text = "" + Source.ClassLevel;
        }
        // Each star is shown or hidden by the current hero's quality, so a reused cell matches the
        // hero it now shows. Example: with 5 star sprites and quality 3, stars
        // 3 and 4 are hidden.
        for (int i = 0; i < sprite_Star.Length; i++)
        {
            if (i >= Source.heroPrototype.Quality)
            {
                sprite_Star[i].gameObject.SetActive(false);
            }
            else
            {
                sprite_Star[i].gameObject.SetActive(true);
            }
        }

        // The kind icon is shown only for entries of type Hero; it is hidden for other types.
        if (Source.Type == EnumHeroType.Hero)
        {
            sprite_Kind.gameObject.SetActive(true);
            AtlasManager.SetSpriteName(sprite_Kind, Source.heroPrototype.TypeIcon);
        }
        else
        {
            sprite_Kind.gameObject.SetActive(false);
        }

        // Both the silver icon and the experience marker are hidden first, so a reused cell starts
        // clean; only the sell and swallow branches turn one back on.
        Utilities.SetObjIsActive(sprite_Silver.gameObject, false);
        Utilities.SetObjIsActive(lable_ExpSign.gameObject, false);

        switch (currHeroSellType)
        {
            case EnumHeroSellUICellType.heroSell:
                // The checkbox reflects whether this hero id is already in the sell list, so
                // selections survive a rebuild of the list.
                if (heroModule.sellHeroList.Contains(Source.HeroId))
                {
                    SetShowCheck();
                }
                else
                {
                    SetDisableCheck();
                }

                Utilities.SetObjIsActive(sprite_Silver.gameObject, true);
                // Scans the sale price table for the entry keyed by the Silver property;
                // label_Silver is set only when such an entry exists.
                foreach (var keys in Source.heroPrototype.dicSalePrice)
                {
                    if (keys.Key == (int)EnumBaseProperties.Silver)
                    {
                        label_Silver.text = "" + keys.Value;
                    }
                }
                break;
            // Melt and rebirth share meltHeroList for their checked state and show no price.
            case EnumHeroSellUICellType.heroMelt:
            case EnumHeroSellUICellType.heroRebirth:
                if (heroModule.meltHeroList.Contains(Source.HeroId))
                {
                    SetShowCheck();
                }
                else
                {
                    SetDisableCheck();
                }
                label_Silver.text = "" ;
                break;
            case EnumHeroSellUICellType.heroSwallow:
                if (heroModule.swallowHeroList.Contains(Source.HeroId))
                {
                    SetShowCheck();
                }
                else
                {
                    SetDisableCheck();
                }
				// In swallow mode the label shows the hero's total experience, with the experience
				// marker beside it.
				label_Silver.text = "" + Source.AllExp;
				Utilities.SetObjIsActive(lable_ExpSign.gameObject, true);
                break;
        }
    }

    //--------------CheckFrame------------------
    void ButtonOnClick_Head(ButtonScript obj, object args, object param1, object param2)
    {

    }

    /// <summary>
    /// Toggles the checkbox, then calls the checkbox handler directly, so a click anywhere on the
    /// row updates the module list the same way as a click on the box.
    /// </summary>
    void ButtonOnClick_Self(ButtonScript obj, object args, object param1, object param2)
    {
        if(checkBox_Select.isChecked)
        {
            checkBox_Select.isChecked = false;
        }
        else
        {
            checkBox_Select.isChecked = true;
        }
        CheckOnFrameCheckbox(obj, args, param1, param2);
    }

    /// <summary>
    /// Applies the checkbox state to the current mode's list, then refreshes the screen that owns
    /// the selection. Adds skip ids already in the list, so repeated checks never add duplicates.
    /// </summary>
    private void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
    {
        GameDebug.Log("checkBox_Select = " + checkBox_Select.isChecked);
        switch (currHeroSellType)
        {
            case EnumHeroSellUICellType.heroSell:
                if (checkBox_Select.isChecked)
                {
                    if (!heroModule.sellHeroList.Contains(Source.HeroId))
                    {
                        heroModule.sellHeroList.Add(Source.HeroId);
                    }
                }
                else
                {
                    heroModule.sellHeroList.Remove(Source.HeroId);
                }
                TheItemSellUIManager ui = UIManager.Instance.GetUI<TheItemSellUIManager>(EnumUIType.theItemSellUI); 
                // The sell list has no cap; the sell screen recalculates its totals after each
                // change.
                ui.CalcSellList();
                break;
            case EnumHeroSellUICellType.heroMelt:
                if (checkBox_Select.isChecked)
                {
                    // Melt allows at most 5 picks. With 5 already listed, checking a sixth shows a
                    // message, unchecks the box, and leaves the list at 5, so the counter still
                    // reads 5 of 5.
                    if (heroModule.meltHeroList.Count >= 5)
                    {
                        UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30133));

                        checkBox_Select.isChecked = false;
                    }
                    else
                    {
                        if (!heroModule.meltHeroList.Contains(Source.HeroId))
                        {
                            heroModule.meltHeroList.Add(Source.HeroId);
                        }
                    }
                }
                else
                {
                    heroModule.meltHeroList.Remove(Source.HeroId);
                }
                // The counter is updated on both check and uncheck, including after a rejected
                // pick.
                UIManager.Instance.GetUI<MeltChoseUIManager>(EnumUIType.theMeltChoseUI).SetSelectNum(heroModule.meltHeroList.Count, 5);
                
                break;

            case EnumHeroSellUICellType.heroRebirth:
                if (checkBox_Select.isChecked)
                {
                    // Rebirth allows only one pick. With one hero listed, any further check is
                    // refused and unchecked.
                    if (heroModule.meltHeroList.Count >= 1)
                    {
                        UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30134));

                        checkBox_Select.isChecked = false;
                    }
                    else
                    {
                        if (!heroModule.meltHeroList.Contains(Source.HeroId))
                        {
                            heroModule.meltHeroList.Add(Source.HeroId);
                        }
                    }
                }
                else
                {
                    heroModule.meltHeroList.Remove(Source.HeroId);
                }
                UIManager.Instance.GetUI<MeltChoseUIManager>(EnumUIType.theMeltChoseUI).SetSelectNum(heroModule.meltHeroList.Count, 1);

                break;
            case EnumHeroSellUICellType.heroSwallow:
                if (checkBox_Select.isChecked)
                {
                    // Swallow uses the same cap of 5 as melt and the same message text id.
                    if (heroModule.swallowHeroList.Count >= 5)
                    {
                        UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(30133));
                        checkBox_Select.isChecked = false;
                        }
                    else
                    {
                        if (!heroModule.swallowHeroList.Contains(Source.HeroId))
                        {
                            heroModule.swallowHeroList.Add(Source.HeroId);
                        }
                    }
                }
                else
                {
                    heroModule.swallowHeroList.Remove(Source.HeroId);
                }
                TheItemSwallowUIManager ui2 = UIManager.Instance.GetUI<TheItemSwallowUIManager>(EnumUIType.theItemSwallowUI);
                // The swallow screen recalculates from swallowHeroList after each change.
                ui2.CalcSwallowList();
                break;
        }


      

    }

    /// <summary>
    /// Used by Show to reflect that the hero is not in the mode's list; it does not change the
    /// list.
    /// </summary>
    public void SetDisableCheck()
    {
        checkBox_Select.isChecked = false;
    }

    public void SetShowCheck()
    {
        checkBox_Select.isChecked = true;
    }

	//根据资质 选中星级英雄
	public bool SetStarCheck(int quality,out long heroId)
	{
		heroId = 0;
		if(Source.heroPrototype.Quality == quality)
		{
			heroId = Source.HeroId;
			checkBox_Select.isChecked = true;
			return true;
		}
		else
		{
			return false;
		}
	}
}
