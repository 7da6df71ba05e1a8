/*
 * Row in the item sell list. Its checkbox adds or removes the item's template id in
 * BagModule.sellPropList, the selection shared by all rows, and then asks the sell screen to
 * recalculate. Assigning PropsSource redraws the row, including the checkbox state taken from that
 * shared list, so selections survive when rows are rebuilt.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BagPropsSellCellUI : ListItemBase
{
    public UIButton button_Head;
    public UIButton button_Self;
    public UICheckbox checkbox_Check;
    public UILabel lable_Name;
    public UILabel lable_Num;
    public UILabel lable_Desc;
    public UILabel lable_Cost;
    public UISprite sprite_HeadBack;
    public UISprite sprite_Head;
    public UISprite sprite_Type;
    BagModule bagModule;
    PropsItemData source;

    void Awake()
    {
        bagModule = ModuleManager.Instance.GetModule<BagModule>();
        UIManager.SetButtonEventHandler(button_Head.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Head, null);
        UIManager.SetButtonEventHandler(button_Self.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Self, null);
        UIManager.SetButtonEventHandler(checkbox_Check.gameObject, EnumButtonEvent.OnClick, CheckOnFrameCheckbox, null);
        // The checkbox's ButtonComplete callback runs the same handler; because the handler only
        // reads isChecked, repeated calls leave sellPropList unchanged.
        checkbox_Check.ButtonComplete = CheckOnFrameCheckbox;
    }

    public PropsItemData PropsSource
    {
        get
        {
            return source;
        }
        set
        {
            source = value;
            Show();
        }
    }
    public int PropsCost
    {
        get;
        set;
    }
    private void Show()
    {
        PropsItemPrototype prototype = source.propsItemPrototype;
        if (prototype != null)
        {

            lable_Name.text = Utilities.GetQualityColorStr(prototype.Quality) + prototype.Name;
            lable_Num.text = "" + source.ItemNum;
            lable_Desc.text = prototype.Desc;
            int cost = 0;
            if (prototype.dicSalePrice.TryGetValue((int)EnumBaseProperties.Silver, out cost))
            {
                // PropsCost is the silver sale price times the stack size, for example 5 × 12 =
                // 60; when the prototype has no silver price, PropsCost keeps its previous value.
                PropsCost = cost * source.ItemNum;
            }
            lable_Cost.text = "" + PropsCost;
            AtlasManager.SetSpriteName(sprite_Head, prototype.Icon);
            AtlasManager.SetSpriteName(sprite_HeadBack, prototype.BackIcon1);
            AtlasManager.SetSpriteName(sprite_Type, prototype.TypeIcon);
        }
        // The checkbox shows whether this template id is already in the shared sell list, so a
        // redrawn row keeps its selection.
        if (bagModule.sellPropList.Contains(source.TemplateID))
            checkbox_Check.isChecked = true;
        else
            checkbox_Check.isChecked = false;
    }

    private void ButtonOnClick_Head(ButtonScript obj, object args, object param1, object param2)
    {
    }

    private void ButtonOnClick_Self(ButtonScript obj, object args, object param1, object param2)
    {
        // Tapping the row body flips the checkbox, then runs the same handler as a direct checkbox
        // tap.
        checkbox_Check.isChecked = checkbox_Check.isChecked ? false : true;
        CheckOnFrameCheckbox(obj, args, param1, param2);
    }

    private void CheckOnFrameCheckbox(ButtonScript obj, object args, object param1, object param2)
    {
        if (checkbox_Check.isChecked)
        {
            // The Contains check keeps each template id in the shared list at most once.
            if (!bagModule.sellPropList.Contains(source.TemplateID))
                bagModule.sellPropList.Add(source.TemplateID);
        }
        else
            bagModule.sellPropList.Remove(source.TemplateID);

        // The sell screen recomputes its totals from sellPropList after every change.
        TheItemSellUIManager itemSell = UIManager.Instance.GetUI<TheItemSellUIManager>(EnumUIType.theItemSellUI);
        itemSell.CalcSellList();
    }
}
