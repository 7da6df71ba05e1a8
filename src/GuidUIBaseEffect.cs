/*
 * Base for guide effects that pass UI parameters to NewbieGuideModule. StartEffect hands over the
 * effect id, UI id and parameter list and marks the effect as current in the guide scene.
 * ComplateEffect clears the parameters again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// 引导UI函数的基类
/// </summary>
public class GuidUIBaseEffect : EffectUnit, IGuideEffect
{
    public GuidUIBaseEffect()
    {

    }

    /// <summary>
    ///  引导特效开始的函数
    /// </summary>
    public void StartEffect()
    {
        // Nothing happens when the parameter list is null or empty.
        if (GuidUIParam != null && GuidUIParam.Count >= 1)
        {
            NewbieGuideModule newbieGuide = ModuleManager.Instance.GetModule<NewbieGuideModule>();
            newbieGuide.AddGuidUIParams(GuideEffectId, GuidUIId, GuidUIParam);
            //修改guideScene
            Game.Instance.GuideScene.SetCurEffectId(GuideEffectId);
        }
    }

    /// <summary>
    /// 引导特效结束的函数
    /// </summary>
    public void ComplateEffect()
    {
        NewbieGuideModule newbieGuide = ModuleManager.Instance.GetModule<NewbieGuideModule>();
        newbieGuide.ClearGuidParam();
    }

    //引导特效里的UI对应的ID
    public int GuideEffectId
    {
        set;
        get;
    }

    //引导特效里的参数 参数ID对应存储参数的数组
    public List<string> GuidUIParam
    {
        set;
        get;
    }

    //引导特效UI执行类型 uiWidgetDefs里的ID
    public int GuidUIId
    {
        set;
        get;
    }
    
}
