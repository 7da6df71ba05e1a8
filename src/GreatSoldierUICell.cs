/*
 * Fills one soldier list cell with level, quality-coloured name, head icon and background sprite
 * from a GreatSoldierItemData.
 */
using UnityEngine;

public class GreatSoldierUICell : MonoBehaviour 
{
    public UIButton button_Self;
    public UILabel lable_Level;
    public UILabel lable_Name;
    public UISprite sprite_Head;
    public UISprite sprite_BackGround;

    public void SetGreatSoldierCellData(GreatSoldierItemData itemData)
    {
        lable_Level.text = string.Empty + itemData.Level;

        lable_Name.text = Utilities.GetQualityColorStr(itemData.GreatSoldierPro.Quality) + itemData.GreatSoldierPro.Name;

        AtlasManager.SetSpriteName(sprite_Head, itemData.GreatSoldierPro.Icon);
        AtlasManager.SetSpriteName(sprite_BackGround, itemData.GreatSoldierPro.BackIcon1);
    }
}
