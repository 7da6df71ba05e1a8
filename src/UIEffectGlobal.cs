/*
 * Shared constants for UI tween effects: the spacing of unopened grid cells, a slide-in start
 * point, and the delay, duration and start and end scale for each of several scale animations. It
 * also holds three string keys. The scale vectors are static fields, not constants, because
 * Vector3 cannot be const. Code that writes to them changes them for every user.
 */
using UnityEngine;

public class UIEffectGlobal
{
    //未开启格子间距
    public const float ItemCellGap = 98;

    //移动
    //移动开始点
    public const float MoveInitPosX = 300;
    /// <summary>
    /// The Move constants go with the slide-in that starts at MoveInitPosX.
    /// </summary>
    public const float MoveDeleteTime = 0.1f;
    public const float MoveTime = 0.5f;

    //缩放
    public static Vector3 StartScal = new Vector3(0.6F, 0.6F, 0.6F);//缩放开始时大小
    public static Vector3 EndScal = new Vector3(1, 1, 1);//缩放结束时大小
    /// <summary>
    /// Each group below pairs a delay (DelTime) with a duration (Time), both in seconds, for the
    /// scale animation it belongs to.
    /// </summary>
    public const float ScalDelTime = 0.05f;
    public const float ScalTime = 0.3f;

    //图钉飞入
    public static Vector3 ThumbtackStartScal = new Vector3(2, 2, 2);//缩放开始时大小
    public static Vector3 ThumbtackEndScal = new Vector3(1, 1, 1);//缩放结束时大小
    public const float ThumbtackScalDelTime = 0.05f;
    public const float ThumbtackScalTime = 0.1f;

    //字体缩小
    public static Vector3 FontShrinkStartScal = new Vector3(4, 4, 4);//缩放开始时大小
    public static Vector3 FontShrinkEndScal = new Vector3(1, 1, 1);//缩放结束时大小
    public const float FontShrinkScalDelTime = 0.1f;
    public const float FontShrinkScalTime = 0.5f;

    //字体放大
    public static Vector3 FontMagnifyStartScal = new Vector3(0.6F, 0.6F, 0.6F);
    public static Vector3 FontMagnifyEndScal = new Vector3(1, 1, 1);
    public const float FontMagnifyScalDelTime = 0.05f;
    public const float FontMagnifyScalTime = 0.3f;

    //字符相关
    public const string StrengthenCritical = "lebel_182";
    /// <summary>
    /// These are string constants used as keys.
    /// </summary>
    public const string AdvancedSucced = "lebel_178";
    public const string RefineSucced = "lebel_180";
}
