/*
 * One cell of a hunt soul or battle soul grid. SetHuntSoulCellData stores the soul and fills in
 * its icon, name and level, while the owning list wires button_head to its own click handler.
 */
using UnityEngine;

public class HuntSoulCellUI : MonoBehaviour 
{
    /// <summary>
    /// 头像
    /// </summary>
    public UISprite sprite_Head;

    /// <summary>
    /// 名称
    /// </summary>
    public UILabel lable_Name; 

    /// <summary>
    /// 等级
    /// </summary>
    public UILabel lable_Level;

    /// <summary>
    /// 头像按钮
    /// </summary>
    public UIButton button_head;

    private BattleSoulItemData curBattleSoulData;

    public void SetHuntSoulCellData(BattleSoulItemData battleData) 
    {
        curBattleSoulData = battleData;
        ShowHuntSoul();
    }

    private void ShowHuntSoul() 
    {
        AtlasManager.SetSpriteName(sprite_Head, curBattleSoulData.BattleSoulProInfo.Icon);
        lable_Name.text = curBattleSoulData.BattleSoulProInfo.Name;
        lable_Level.text = string.Empty + curBattleSoulData.Level;
    }
}
