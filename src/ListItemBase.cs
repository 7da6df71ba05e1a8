/*
 * A base list item component that stores bound data and an index, and maps position, visibility
 * and size onto its own GameObject and transform through virtual members that subclasses can
 * override.
 */
using UnityEngine;

public class ListItemBase : MonoBehaviour, IListItem
{
    public virtual object Data { get; set; }

    public virtual int ItemIndex { get; set; }

    public virtual Vector3 Position
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    public virtual bool Visible
    {
        // Reading uses activeInHierarchy, so an item under an inactive parent reports false even
        // right after Visible was set to true.
        get { return gameObject.activeInHierarchy; }
        set { gameObject.SetActive(value); }
    }

    // bounds.size already included scale
    public virtual float Width
    {
        // Bounds are measured relative to the item's own transform, so the width and height are in
        // the item's local space.
        get { return NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, gameObject.transform).size.x; }
    }

    public virtual float Height
    {
        get { return NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform, gameObject.transform).size.y; }
    }

    /// <summary>
    /// Sets the item cell data.
    /// </summary>
    /// <param name="data">Data.</param>
    public virtual void SetItemCellData(object data)
    {
        this.Data = data;
    }
}
