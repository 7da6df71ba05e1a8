/*
 * Fills one reward row the moment Source is assigned. The icon, background, quality-coloured name,
 * count and description all come from the GoodsBean. The suit animation shows only for equipment
 * whose SetID is nonzero.
 */
using UnityEngine;

public class ShopGiftBagViewUICell : MonoBehaviour
{
    public UISprite sprite_Icon = null;
    public UISprite sprite_BackIcon = null;
    public PlayFrameAnimation suitAnimation = null;
    public UILabel label_Name = null;
    public UILabel label_Num = null;
    public UILabel label_Desc = null;
    private GoodsBean source = null;

    public GoodsBean Source
    {
        set
        {
            // Assigning redraws at once. Show reads Source.basePrototype, so the value must not be
            // null.
            source = value;
            Show();
        }

        get { return source; }
    }

    private void Awake()
    {
    }

    private void Show()
    {
        AtlasManager.SetSpriteName(sprite_Icon, Source.basePrototype.Icon);
        AtlasManager.SetSpriteName(sprite_BackIcon, Source.basePrototype.BackIcon1);

        label_Name.text = Utilities.GetQualityColorStr(Source.basePrototype.Quality) + Source.basePrototype.Name;
        // Concatenating with "" turns the numeric count into label text.
        label_Num.text = "" + Source.Num;
        label_Desc.text = Source.basePrototype.Desc;

        // Hidden first on every Show, so the animation is off unless the current item is equipment
        // that belongs to a set.
        suitAnimation.gameObject.SetActive(false);
        if (Source.basePrototype is EquipmentPrototype)
        {
            EquipmentPrototype tmpEquip = (EquipmentPrototype) Source.basePrototype;

            if (tmpEquip.SetID != 0)
            {
                suitAnimation.gameObject.SetActive(true);
            }
        }
    }
}
