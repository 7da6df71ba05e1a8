using UnityEngine;

/// <summary>
/// TableView 的一行：行号、位置和是否显示。
/// </summary>
public interface IListItem
{
    int ItemIndex { get; set; }

    Vector3 Position { get; }

    bool Visible { get; set; }
}
