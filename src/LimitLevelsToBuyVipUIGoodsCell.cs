/*
 * Shows one reward item. Setting Source fills the icon, the background, the count and a
 * quality-coloured name from the item's prototype. Equipment with a nonzero SetID also turns on
 * the suit frame animation, which Awake starts hidden and disabled. Show only ever switches that
 * animation on, so the hidden state comes from Awake.
 */
using UnityEngine;

public class LimitLevelsToBuyVipUIGoodsCell : MonoBehaviour
{
    public UISprite sprite_Icon;
    public UISprite sprite_BackIcon;
    public UILabel label_Num;
    public UILabel label_Name;
    public PlayFrameAnimation suitAnimation;

    GoodsBean source;
    public GoodsBean Source
    {
        get { return source; }
        set
        {
            source = value;
            Show();
        }
    }

    void Awake()
    {
        if (suitAnimation != null)
        {
            Utilities.SetObjIsActive(suitAnimation.sprite.gameObject, false);
            Utilities.SetObjIsActive(suitAnimation.gameObject, false);
            suitAnimation.enabled = false;
        }


    }

    void Show()
    {
        AtlasManager.SetSpriteName(sprite_Icon, Source.basePrototype.Icon);
        AtlasManager.SetSpriteName(sprite_BackIcon, Source.basePrototype.BackIcon1);
        label_Num.text = "" + Source.Num;
        // The quality colour string is put in front of the name so the label text is tinted by
        // item quality.
        label_Name.text = "" + Utilities.GetQualityColorStr(Source.basePrototype.Quality) + Source.basePrototype.Name;

        if (Source.basePrototype is EquipmentPrototype && suitAnimation != null)
        {
            EquipmentPrototype equipmentPrototype = Source.basePrototype as EquipmentPrototype;
            if (equipmentPrototype.SetID != 0)
            {
                suitAnimation.enabled = true;
                Utilities.SetObjIsActive(suitAnimation.sprite.gameObject, true);
                Utilities.SetObjIsActive(suitAnimation.gameObject, true);
            }
        }
    }
}
