/*
 * Fills one row of the treasure swap list from a TreasureItemData: name, levels, icons, the hero
 * it is on and up to three stat lines. The equip button hands the row's item id to the open
 * theTreasureChangeUI, which sends the equip request, and the head button does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TreasureChangeCellUI : ListItemBase
{
    public UIButton button_Head;

    public UIButton button_Equip;

    public UILabel lable_Strengthen;

    public UILabel label_Name;

    public UILabel label_Zizhi;

    public UILabel label_Pingzhi;

    public UILabel label_equipHero;

    public UILabel[] lable_ProId = new UILabel[3];

    public UILabel[] lable_ProValue = new UILabel[3];

    public UILabel lable_RefineLevel;

    public UISprite sprite_HeadBack;

    public UISprite sprite_Head;

    private TreasureItemData treasureData;

    private HeroModule heroModule;

    /// <summary>
    /// Handlers are bound once in Awake. The equip handler reads treasureData at click time, so
    /// refilling the cell needs no rebinding.
    /// </summary>
    private void Awake()
    {
        UIManager.SetButtonEventHandler(this.button_Head.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Head), null, null);
        UIManager.SetButtonEventHandler(this.button_Equip.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Equip), null, null);
    }

    /// <summary>
    /// When the prototype is null, nothing is written and the labels keep what an earlier fill set.
    /// </summary>
    public override void SetItemCellData(object data)
    {
        this.treasureData = (TreasureItemData)data;
        this.heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        TalismanPrototype talismanPrototype = this.treasureData.talismanPrototype;
        if (talismanPrototype != null)
        {
            this.lable_Strengthen.text = string.Empty + this.treasureData.StrengLevel;
            this.label_Name.text = Utilities.GetQualityColorStr(talismanPrototype.Quality) + talismanPrototype.Name;
            this.label_Zizhi.text = string.Empty + talismanPrototype.Quality;
            this.label_Pingzhi.text = string.Empty + talismanPrototype.Aptitude;
            this.lable_RefineLevel.text = string.Empty + this.treasureData.RefineLevel;
            // An EquipHeroId of 0 hides the hero label. For heroFemale and heroMale types the
            // player's name is shown instead of the prototype name.
            if (this.treasureData.EquipHeroId != 0L)
            {
                this.label_equipHero.gameObject.SetActive(true);
                HeroItemData heroItemData = this.heroModule.GetHeroItemData(this.treasureData.EquipHeroId);
                if (heroItemData.Type == EnumHeroType.heroFemale || heroItemData.Type == EnumHeroType.heroMale)
                {
                    this.label_equipHero.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
                }
                else
                {
                    this.label_equipHero.text = heroItemData.heroPrototype.Name;
                }
            }
            else
            {
                this.label_equipHero.gameObject.SetActive(false);
            }
            AtlasManager.SetSpriteName(this.sprite_Head, talismanPrototype.Icon);
            AtlasManager.SetSpriteName(this.sprite_HeadBack, talismanPrototype.BackIcon1);
            // All three stat slots are hidden first, so slots beyond the prototype's property
            // count stay hidden.
            for (int i = 0; i < this.lable_ProId.Length; i++)
            {
                lable_ProId[i].gameObject.SetActive(false);
                lable_ProValue[i].gameObject.SetActive(false);
            }
            int num = 0;
            foreach (KeyValuePair<int, float> current in talismanPrototype.dicProperty)
            {
                lable_ProId[num].gameObject.SetActive(true);
                lable_ProValue[num].gameObject.SetActive(true);
                lable_ProId[num].text = LanguageManager.Instance.GetText(current.Key);
                // Values below 1 are shown as percentages, e.g. 0.5 gives "  +50%", and larger
                // ones as plain numbers, e.g. 20 gives "  +20".
                if (current.Value < 1f)
                {
                    lable_ProValue[num].text = "  +" + current.Value * 100f + "%";
                }
                else
                {
                    lable_ProValue[num].text = "  +" + current.Value;
                }
                num++;
            }
        }
    }

    private void ButtonOnClick_Head(ButtonScript obj, object args, object param1, object param2)
    {
    }

    /// <summary>
    /// Looks up the UI registered as theTreasureChangeUI as a TreasureChangeUIManager and asks it
    /// to send the equip request for this row.
    /// </summary>
    private void ButtonOnClick_Equip(ButtonScript obj, object args, object param1, object param2)
    {
        GameDebug.Log(" 加宝物 equipId = " + this.treasureData.ItemId);
        TreasureChangeUIManager uI = UIManager.Instance.GetUI<TreasureChangeUIManager>(EnumUIType.theTreasureChangeUI);
        uI.SendEquipTalismanMessage(this.treasureData.ItemId);
    }
}
