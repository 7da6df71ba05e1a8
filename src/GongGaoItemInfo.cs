/*
 * Fills one GongGao cell's title and content labels from its GongGaoItem, then sizes the cell's
 * BoxCollider to the laid-out widgets; GongGaoUI sets GongGao before calling InitData.
 */
using UnityEngine;

public class GongGaoItemInfo : MonoBehaviour 
{
    [HideInInspector]
    public GongGaoItem GongGao = null;

    public UILabel LblTitle;

    public UILabel LblContent;

    private BoxCollider boxCollider;

    private UITable table;

    /// <summary>
    /// 设置初始化数据
    /// </summary>
    public void InitData()
    {
        // The cell is left untouched if the item or either label is unset.
        if (GongGao == null || LblContent == null || LblTitle == null) return;

        this.boxCollider = this.gameObject.GetComponent<BoxCollider>();

        LblTitle.text = this.GongGao.Title;
        LblContent.text = this.GongGao.Content;

        // The trailing line break is added before layout, so the measured bounds include it.
        LblContent.text += "\n";

        table = this.gameObject.GetComponent<UITable>();

        table.Reposition();
        //这句之前必须有一次Mark Window as Changed的操作。才能保证得到正确的值
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(this.transform);
        // The collider takes the measured width and height with a fixed depth of 3, centred on the
        // widgets.
        this.boxCollider.size = new Vector3(bounds.size.x, bounds.size.y, 3);
        this.boxCollider.center = bounds.center;
    }
}
