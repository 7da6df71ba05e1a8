/*
 * Displays one VIP prototype in the VIP reward list: assigning Source redraws the level sprite and
 * the description right away.
 */
using UnityEngine;

public class VIPRewardViewUICell : MonoBehaviour {
    public UISprite sprite_Vip;
    public UILabel label_Desc;
    /// <summary>
    /// 当前cell的数据
    /// </summary>
    private VIPPrototype source;

    public VIPPrototype Source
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
        // The sprite name is built from the level; for example, level 3 gives "VIP_3".
        AtlasManager.SetSpriteName(sprite_Vip, "VIP_"+Source.level);
        label_Desc.text = Source.Desc;
    }
}
