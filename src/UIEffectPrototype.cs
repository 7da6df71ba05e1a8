/*
 * Reads one UI effect row from its XML node. Each scalar attribute is parsed only when present, so
 * a missing one leaves its default: null path, zero time and depth, and no pause. Position and
 * rotation come from GetPrototypeList and are filled only when the list holds at least three
 * entries; otherwise they stay Vector3.zero. The base OnLoadData runs last, after these fields are
 * set.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// 界面特效原型 (表1094, 编号为 UIParticleEnum 的值)
/// </summary>
public class UIEffectPrototype : BasePrototype
{
    /// <summary>
    /// 特效资源路径
    /// </summary>
    public string EffectPath { get; private set; }

    /// <summary>
    /// 显示时间(秒)
    /// </summary>
    public float ShowTime { get; private set; }

    /// <summary>
    /// 特效深度
    /// </summary>
    public int EffectDepth { get; private set; }

    /// <summary>
    /// 播放结束后是否停在最后一帧
    /// </summary>
    public bool EndPause { get; private set; }

    /// <summary>
    /// Kept as a plain field so OnLoadData can assign x, y and z one at a time; the components of a
    /// struct returned by a property can't be assigned.
    /// </summary>
    Vector3 localPos = Vector3.zero;
    /// <summary>
    /// 相对位置
    /// </summary>
    public Vector3 LocalPos
    {
        get { return localPos; }
    }

    Vector3 localRotation = Vector3.zero;
    /// <summary>
    /// 相对旋转
    /// </summary>
    public Vector3 LocalRotation
    {
        get { return localRotation; }
    }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["effectPath"] != null)
        {
            EffectPath = data.Attributes["effectPath"].Value;
        }
        if (data.Attributes["showTime"] != null)
        {
            ShowTime = float.Parse(data.Attributes["showTime"].Value);
        }
        if (data.Attributes["effectDepth"] != null)
        {
            EffectDepth = int.Parse(data.Attributes["effectDepth"].Value);
        }
        if (data.Attributes["endPause"] != null)
        {
            // Only the integer 1 gives true; 0, 2 or any other integer gives false, and a
            // non-integer such as "true" throws.
            EndPause = int.Parse(data.Attributes["endPause"].Value) == 1;
        }
        List<string> listPos = GetPrototypeList(data, "localPos");
        // Needs three or more parts: parts past the third are ignored, and one or two parts leave
        // the zero vector.
        if (listPos.Count > 2)
        {
            localPos.x = float.Parse(listPos[0]);
            localPos.y = float.Parse(listPos[1]);
            localPos.z = float.Parse(listPos[2]);
        }
        List<string> listRotation = GetPrototypeList(data, "localRotation");
        if (listRotation.Count > 2)
        {
            localRotation.x = float.Parse(listRotation[0]);
            localRotation.y = float.Parse(listRotation[1]);
            localRotation.z = float.Parse(listRotation[2]);
        }

        base.OnLoadData(data);
    }
}
