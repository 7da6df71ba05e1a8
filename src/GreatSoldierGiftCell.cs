/*
 * Shows one gift item (icon, backing, likeability value and count) and, when clicked, asks the
 * owning GreatSoldierUI to give that item.
 */
using UnityEngine;
using System.Collections.Generic;
public class GreatSoldierGiftCell : MonoBehaviour
{
    public UISprite sprite_Head;
    public UISprite sprite_HeadBack;
    public UILabel lable_Likeability;
    public UILabel lable_ItemNUm;

    private PropsItemData source;
    private GreatSoldierUI curGreatSoldierUI;

    public void SetSoldierGiftCellData(PropsItemData propData,GreatSoldierUI soldierUI)
    {
        source = propData;
        curGreatSoldierUI = soldierUI;
        // With null data the labels and sprites keep whatever they showed before, and a click does
        // nothing.
        if (source != null)
        {            
            AtlasManager.SetSpriteName(sprite_Head, propData.propsItemPrototype.Icon);
            lable_Likeability.text = "" + propData.propsItemPrototype.GetUseTypeValue();
            AtlasManager.SetSpriteName(sprite_HeadBack, propData.propsItemPrototype.BackIcon1);
            lable_ItemNUm.text = "" + propData.ItemNum;
        }
    }

    void OnClick()
    {
        if (source != null)
        {
            // The gift is sent as a one-element list of the item's template id, with 0 as the
            // second argument.
            List<int> itemIdList = new List<int>();
            itemIdList.Add(source.TemplateID);
            curGreatSoldierUI.SendGivinggift(itemIdList, 0);
        }
    }
}
