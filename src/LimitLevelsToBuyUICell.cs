/*
 * One row of the limited-purchase reward list. Assigning Source stores a GoodsBean and immediately
 * draws its icon, background, description, count and quality-colored name. The suit animation is
 * shown only for equipment with a nonzero SetID.
 */
using UnityEngine;

/// <summary>
/// 限时购买界面Item
/// </summary>
public class LimitLevelsToBuyUICell : MonoBehaviour
{
    /// <summary>
    /// 对应的物品
    /// </summary>
    public UISprite sprite_Head;
    //头像背景
    public UISprite sprite_HeadBack;
    /// <summary> 
    /// 物品描述
    /// </summary>
    public UILabel label_Desc;
    //头像数量
    public UILabel label_Num;
    /// <summary>
    /// 名字
    /// </summary>
    public UILabel label_Name;

    /// <summary>
    /// 套装动效
    /// </summary>
    public PlayFrameAnimation suitAnimation;

    #region DATA
    //数据源
    private GoodsBean source;
    /// <summary>
    /// Each assignment redraws the row. Show dereferences Source, so the value must not be null.
    /// </summary>
    public GoodsBean Source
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
    #endregion

    #region 显示
    /// <summary>
    /// 显示所有
    /// </summary>
    private void Show()
    {
        AtlasManager.SetSpriteName(sprite_Head, Source.basePrototype.Icon);
        AtlasManager.SetSpriteName(sprite_HeadBack, Source.basePrototype.BackIcon1);
        label_Desc.text = Source.basePrototype.Desc;
        label_Num.text = "" + Source.Num;
        // The quality color string is prepended to the name.
        label_Name.text = Utilities.GetQualityColorStr(Source.basePrototype.Quality) + Source.basePrototype.Name;

        // Every branch sets the animation's visibility explicitly, so its state always follows the
        // current Source, not what the prefab or an earlier assignment left.
        if (Source.basePrototype is EquipmentPrototype)
        {
            EquipmentPrototype ep = (EquipmentPrototype)Source.basePrototype;
            if (ep.SetID != 0)
            {
                suitAnimation.gameObject.SetActive(true);
            }
            else
            {
                suitAnimation.gameObject.SetActive(false);
            }
        }
        else
        {
            suitAnimation.gameObject.SetActive(false);
        }


    }
    #endregion
}
