/*
 * Window that shows, in an NGUI table, every skill from prototype table 1029 whose Quality is at
 * or below the pet's SkillQuality. SetUI takes the pet from the first UI parameter, OnLoadData
 * then builds one cell per skill, and the close button closes this window through the UI manager.
 */
using System.Linq;
using UnityEngine;

public class PetSkillViewAllUI : BaseUI
{
     public UIButton BtnClose;
     public UITable SkillViewTable;
     private GameObject objSkillCell;
     private PetItemData petData;


    #region 基类实现

    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePetSkillpreviewUI;
    }

    protected override void OnLoad()
    {
        objSkillCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ChongWuJiNengCell") as GameObject;
        UIManager.SetButtonEventHandler(BtnClose.gameObject, EnumButtonEvent.OnClick, BtnClick_Close);
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null)
        {
            // The first parameter must be a PetItemData. ShowSkillViewAll reads it, so SetUI has
            // to run before OnLoadData.
            petData = (PetItemData) uiParams[0];
        }
        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        ShowSkillViewAll();
        base.OnLoadData();
    }

    #endregion

    #region 按钮点击回调

    private void BtnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    #endregion

    #region 成员方法

    private void ShowSkillViewAll()
    {
        var list = PrototypeManager.Instance.GetPrototypeList<PetSkillPrototype>(1029)
            .Where(p => p.Quality <= petData.PetProData.SkillQuality).ToList();
        for (var i = 0; i < list.Count; i++)
        {
            var obj = NGUITools.AddChild(SkillViewTable.gameObject, objSkillCell);
            var skillCtrl = obj.GetComponent<PetSkillCell>();
            // These cells get false as the second argument, while PetSkillInfoUI passes true for a
            // pet's own skills.
            skillCtrl.SetSkillItemData(list[i], false);
        }
        // Reposition lays out the new children by the table's own settings, so no positions are
        // set here.
        SkillViewTable.Reposition();
    }

    #endregion
}
