/*
 * Fills one goods entry inside a reward-center row: assigning Source stores the GoodsBean and at
 * once redraws the icon, background, count and quality-coloured name from its basePrototype.
 */
using System;
using UnityEngine;

/// <summary>
/// 奖励中心物品UI子类.
/// </summary>
public class RewardCenterGoodsCell : MonoBehaviour
{
    public UISprite sprite_Icon;
    public UISprite sprite_BackIcon;
    public UILabel label_Num;
    public UILabel label_Name;

    /// <summary>
    /// 当前cell的数据
    /// </summary>
    private GoodsBean source;


    /// <summary>
    /// 当前cell的数据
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
            // Every assignment redraws, so Source must be non-null and the serialized widgets
            // wired before it is set.
            Show();
        }
    }

    /// <summary>
    /// 这个cell第一次加载时调用，只会调用一次
    /// 一般是用来进行一些初始化的工作
    /// </summary>
    private void Awake()
    {
    }

    /// <summary>
    /// 展示.
    /// </summary>
    private void Show()
    {
        AtlasManager.SetSpriteName(sprite_Icon, Source.basePrototype.Icon);
        AtlasManager.SetSpriteName(sprite_BackIcon, Source.basePrototype.BackIcon1);
        label_Num.text = String.Empty+Source.Num;
        // Puts the string returned for the prototype's Quality in front of the name.
        label_Name.text = String.Empty + Utilities.GetQualityColorStr(Source.basePrototype.Quality ) + Source.basePrototype.Name;
    }





}
