/*
 * A single row of the tower reward list: it shows a tower level's number and a line of goods icons
 * for that level's special rewards. The row is filled by calling InitCell with the level's
 * prototype and the goods cell prefab to copy.
 */
using UnityEngine;

public class TowerRewardCell : MonoBehaviour {
    #region 组件

    public UILabel label_Num;

    #endregion 组件

    private TowerPrototype towerPrototype;

    /// <summary>
    ///     显示cell的内容
    /// </summary>
    public void InitCell(TowerPrototype towerPrototype, GameObject objGoodsCell)
    {
        this.towerPrototype = towerPrototype;
        // The first and last characters of the name are removed. For example, a four-character
        // name such as "[12]" becomes "12". The name must therefore have at least two characters,
        // or Remove throws.
        string temp = towerPrototype.Name.Remove(0, 1);
        temp = temp.Remove(temp.Length - 1, 1);
        label_Num.text = temp;
        // Goods cells left from an earlier InitCell call are destroyed before new ones are added,
        // so the row can be filled again.
        ClearGoodsListItem();
        float pos = -95f;
        for (int i = 0; i < this.towerPrototype.specialRewards.Count; i++)
        {
            GameObject goodsObject = NGUITools.AddChild(gameObject, objGoodsCell);
            GoodsCell goodsCell = goodsObject.GetComponent<GoodsCell>();
            GoodsBean goodsInfo = this.towerPrototype.specialRewards[i];
            //定死的位置为奖励的数量
            goodsCell.SetGoodsCellData(goodsInfo.pid, goodsInfo.basePrototype.BackIcon1, goodsInfo.basePrototype.Icon, goodsInfo.Num.ToString(), string.Empty, EnumGoodsCellNumPos.Center, false, false, -1, true);
            // Icons run left to right, 50 units apart, starting at x = -95: -95, -45, 5, and so
            // on, all at y = -12.
            goodsObject.transform.localPosition = new Vector3(pos, -12f, 0f);
            pos += 50f;
        }
    }

    #region 清除物品list

    private void ClearGoodsListItem()
    {
        GoodsCell[] listGoodsCell = gameObject.GetComponentsInChildren<GoodsCell>();
        for (int i = 0; i < listGoodsCell.Length; i++)
        {
            UnityEngine.Object.DestroyImmediate(listGoodsCell[i].gameObject);
        }
    }

    #endregion 清除物品list
}
