using UnityEngine;

/// <summary>
/// Serializable inspector group: a parent object and the labels for one added attribute.
/// </summary>
[System.Serializable]
public class AddPropertyInfo
{
    /// <summary>
    /// 父对象
    /// </summary>
    public GameObject obj_Parent;
    /// <summary>
    /// 属性ID
    /// </summary>
    public UILabel lable_ProId;
    /// <summary>
    /// 属性值
    /// </summary>
    public UILabel lable_ProValue;
}
