/*
 * Fills one fetter info row with a hero's icon and background, quality-coloured name, and a
 * FriendShipPrototype's name and description.
 */
using UnityEngine;

public class TreasureFetterInfoCell : MonoBehaviour
{
    public UISprite sprite_HeroHead;

    public UISprite sprite_BackHead;

    public UILabel lable_HeroName;

    public UILabel lable_Fetter;

    public UILabel lable_FetterInfo;

    /// <summary>
    /// Both prototypes are read directly, and every label is overwritten on each call.
    /// </summary>
    public void SetFetterInfo(FriendShipPrototype friendShip, HeroPrototype heropro)
    {
        AtlasManager.SetSpriteName(this.sprite_BackHead, heropro.BackIcon1);
        AtlasManager.SetSpriteName(this.sprite_HeroHead, heropro.Icon);
        this.lable_HeroName.text = Utilities.GetQualityColorStr(heropro.Quality) + heropro.Name;
        this.lable_Fetter.text = friendShip.Name;
        this.lable_FetterInfo.text = friendShip.Desc;
    }
}
