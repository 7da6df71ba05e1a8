/*
 * Fills the pet skill details window with three stacked panels for one pet: its special skill, its
 * talent skills and its learned skills, each built from prefabs loaded once in OnLoad.
 * SetSkillPetInfo stores the pet, and ShowPetSkillUI rebuilds the panels in the order special,
 * talent, normal, because each later panel places itself from the size and position of the panel
 * above it. Each panel destroys its old cells, adds new ones, then stretches its background sprite
 * and box collider to fit the cell count. The preview button creates one PetSkillPreviews child on
 * first use and reuses it on later clicks.
 */
using UnityEngine;

/// <summary>
///     宠物技能详细信息界面
/// </summary>
public class PetSkillInfoUI : BaseUI
{
    public SkillPanelInfo panel_SpecialSkill;
    public SkillPanelInfo panel_TalentSkill;
    public SkillPanelInfo panel_NormalSkill;

    public UILabel lable_Name;
    public UILabel lable_Level;

    public UIButton button_Close;
    public UIButton button_SkillShow;
    public UIButton button_Discharged;
    public UIButton button_Change;
    /// <summary>
    /// Prefabs loaded in OnLoad and cloned with NGUITools.AddChild for each cell; objSkillShow is
    /// cloned at most once, for the preview window.
    /// </summary>
    private GameObject objSkillNomalCell;
    private GameObject objSkillSpecialCell;

    private GameObject objSkillTalentCell;
    private GameObject objSkillShow;
    /// <summary>
    /// Pet being shown, set by SetSkillPetInfo and read by every Show method and by the preview
    /// button; while it is null, ShowPetSkillUI changes nothing.
    /// </summary>
    private PetItemData curPetData;
    /// <summary>
    /// Created on the first preview click and kept for later clicks.
    /// </summary>
    private PetSkillPreviews skillPreviews;

    protected override void OnLoad()
    {
        objSkillShow = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ChongWuJiNengUICell") as GameObject;
        objSkillNomalCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ChongWuJiNengCell") as GameObject;
        objSkillSpecialCell =
            ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ChongWuTeShuJiNengCell") as GameObject;
        objSkillTalentCell =
            ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ChongWuTianFuJiNengCell") as GameObject;
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_Close, true);
        UIManager.SetButtonEventHandler(button_SkillShow.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_SkillShow, true);
        base.OnLoad();
    }

    #region 基类实现

    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePetSkillInfoUI;
    }

    #endregion

    #region 公有函数

    /// <summary>
    ///     显示宠物技能详细信息界面
    /// </summary>
    /// <param name="petData"> 要显示的宠物的数据 </param>
    public void SetSkillPetInfo(PetItemData petData)
    {
        curPetData = petData;
        // Passing null stores null and leaves the panels as they were.
        ShowPetSkillUI();
    }

    #endregion

    #region 私有函数

    /// <summary>
    ///     显示界面
    /// </summary>
    private void ShowPetSkillUI()
    {
        if (curPetData != null)
        {
            lable_Name.text = curPetData.PetProData.Name;
            // Concatenating with an empty string turns the integer level into its text.
            lable_Level.text = string.Empty + curPetData.PetLevel;
            // Order matters: ShowTalentSkillInfo reads the special panel's sprite after
            // ShowSpecialSkillInfo has resized it, and ShowNormalSkillInfo does the same with the
            // talent panel.
            ShowSpecialSkillInfo();
            ShowTalentSkillInfo();
            ShowNormalSkillInfo();
        }
    }

    /// <summary>
    ///     显示天赋技能
    /// </summary>
    private void ShowTalentSkillInfo()
    {
        // When the special sprite is showing, the talent panel goes below it; otherwise the talent
        // panel takes the special panel's position.
        if (panel_SpecialSkill.sprite_Panel.gameObject.activeInHierarchy)
        {
            var posPanelTalent = panel_SpecialSkill.obj_SkillPanel.transform.localPosition;
            var spriteSize = panel_SpecialSkill.sprite_Panel.transform.localScale;
            var posSpecialSprite = panel_SpecialSkill.sprite_Panel.transform.localPosition;
            // For example, a special panel at y 0 whose sprite is at y -55 with height 110 puts
            // the talent panel at 0 - 60 - 55 - 30 = -145.
            posPanelTalent.y = posPanelTalent.y - (spriteSize.y - 50) - Mathf.Abs(posSpecialSprite.y) - 30;
            panel_TalentSkill.obj_SkillPanel.transform.localPosition = posPanelTalent;
        }
        else
        {
            panel_TalentSkill.obj_SkillPanel.transform.localPosition =
                panel_SpecialSkill.obj_SkillPanel.transform.localPosition;
        }

        //创建技能CELL
        var cellSpace = 80f;
        var pos1 = new Vector2(-90f, -15f);
        var posCell = pos1;
        PetTalentPrototype petTalentPro = null;
        var talentList = curPetData.PetProData.PetTalentList;
        // Cells from the previous pet are removed first, so each call shows only this pet's cells.
        foreach (var oldCell in panel_TalentSkill.obj_SkillPanel.GetComponentsInChildren<PetTalentSkillCell>(true))
            Object.Destroy(oldCell.gameObject);
        // Cells go down one column 80 units apart, so index 0 sits at y -15 and index 2 at -175.
        // An id with no prototype gets no cell but still takes its row.
        for (var i = 0; i < talentList.Count; i++)
        {
            petTalentPro = PrototypeManager.Instance.GetPrototype<PetTalentPrototype>(talentList[i]);
            if (petTalentPro != null)
            {
                var objSkillCtrl = NGUITools.AddChild(panel_TalentSkill.obj_SkillPanel, objSkillTalentCell);
                posCell.y = pos1.y - i*cellSpace;
                objSkillCtrl.transform.localPosition = posCell;
                var ctrlPetTalentSkillCell = objSkillCtrl.GetComponent<PetTalentSkillCell>();
                ctrlPetTalentSkillCell.SetTalentSkillData(petTalentPro);
            }
        }
        var scale = panel_TalentSkill.sprite_Panel.transform.localScale;
        // Height is one 80-unit row per talent plus 15 units of margin at top and bottom: 3
        // talents give 80 + 160 + 30 = 270, and none gives 30.
        scale.y = cellSpace + (talentList.Count - 1)*80 + Mathf.Abs(pos1.y)*2;
        var posSprite = panel_TalentSkill.sprite_Panel.transform.localPosition;
        // Moving the sprite by half the height change keeps its top edge in place for a sprite
        // scaled about its centre: growing from 110 to 270 moves it down by 80.
        posSprite.y = posSprite.y - (scale.y - panel_TalentSkill.sprite_Panel.transform.localScale.y)*0.5f;
        panel_TalentSkill.sprite_Panel.transform.localScale = scale;
        panel_TalentSkill.sprite_Panel.transform.localPosition = posSprite;
        var collider = panel_TalentSkill.obj_SkillPanel.GetComponent<BoxCollider>();
        // The collider takes the sprite's new centre and height so the touch area covers the whole
        // panel.
        collider.center = new Vector3(collider.center.x, posSprite.y, collider.center.z);
        collider.size = new Vector3(collider.size.x, scale.y, collider.size.z);
    }

    /// <summary>
    ///     显示特殊技能信息
    /// </summary>
    private void ShowSpecialSkillInfo()
    {
        // Old special cells are removed even when the new pet has no special skill.
        foreach (var oldCell in panel_SpecialSkill.obj_SkillPanel.GetComponentsInChildren<PetSpecialSkillCell>(true))
            Object.Destroy(oldCell.gameObject);
        // SpecialSkillID 0 means no special skill, and the panel object is then deactivated.
        if (curPetData.SpecialSkillID != 0)
        {
            panel_SpecialSkill.obj_SkillPanel.SetActive(true);
            var specialSkillPro = PrototypeManager.Instance.GetPrototype<PetSpecialSkillPrototype>(
                curPetData.SpecialSkillID);
            // An id with no prototype leaves the panel active with no cell and the sprite size
            // unchanged.
            if (specialSkillPro != null)
            {
                //创建
                var cellSpace = 80f;
                var pos1 = new Vector2(-90f, -15f);
                var objSkillCtrl = NGUITools.AddChild(panel_SpecialSkill.obj_SkillPanel, objSkillSpecialCell);
                objSkillCtrl.transform.localPosition = pos1;
                var ctrlPetSpecialSkillCell = objSkillCtrl.GetComponent<PetSpecialSkillCell>();
                ctrlPetSpecialSkillCell.SetSpecialSkillData(specialSkillPro);
                var scale = panel_SpecialSkill.sprite_Panel.transform.localScale;
                // There is only ever one cell, so the height is fixed at 80 + 30 = 110.
                scale.y = cellSpace + Mathf.Abs(pos1.y)*2;
                var posSprite = panel_SpecialSkill.sprite_Panel.transform.localPosition;
                posSprite.y = posSprite.y - (scale.y - panel_SpecialSkill.sprite_Panel.transform.localScale.y)*0.5f;
                panel_SpecialSkill.sprite_Panel.transform.localScale = scale;
                panel_SpecialSkill.sprite_Panel.transform.localPosition = posSprite;
                var collider = panel_SpecialSkill.obj_SkillPanel.GetComponent<BoxCollider>();
                collider.center = new Vector3(collider.center.x, posSprite.y, collider.center.z);
                collider.size = new Vector3(collider.size.x, scale.y, collider.size.z);
            }
        }
        else
        {
            panel_SpecialSkill.obj_SkillPanel.SetActive(false);
        }
    }

    /// <summary>
    ///     显示技能
    /// </summary>
    private void ShowNormalSkillInfo()
    {
        // Same placement rule as the talent panel, but 55 is subtracted and there is no extra
        // 30-unit gap.
        if (panel_TalentSkill.sprite_Panel.gameObject.activeInHierarchy)
        {
            var posPanelTalent = panel_TalentSkill.obj_SkillPanel.transform.localPosition;
            var spriteSize = panel_TalentSkill.sprite_Panel.transform.localScale;
            var posTalentSprite = panel_TalentSkill.sprite_Panel.transform.localPosition;
            posPanelTalent.y = posPanelTalent.y - (spriteSize.y - 55f) - Mathf.Abs(posTalentSprite.y);
            panel_NormalSkill.obj_SkillPanel.transform.localPosition = posPanelTalent;
        }
        else
        {
            panel_NormalSkill.obj_SkillPanel.transform.localPosition =
                panel_TalentSkill.obj_SkillPanel.transform.localPosition;
        }
        //创建技能CELL
        var cellSpaceX = 60f;
        var cellSpaceY = 80f;
        var pos1 = new Vector2(-90f, -15f);
        var posCell = Vector2.zero;
        PetSkillData skillItem = null;
        var SkillList = curPetData.PetSkill;
        foreach (var oldCell in panel_NormalSkill.obj_SkillPanel.GetComponentsInChildren<PetSkillCell>(true))
            Object.Destroy(oldCell.gameObject);
        for (var i = 0; i < SkillList.Count; i++)
        {
            var objSkillCtrl = NGUITools.AddChild(panel_NormalSkill.obj_SkillPanel, objSkillNomalCell);
            // Cells fill a grid four wide, 60 units apart across and 80 down; index 5 falls in
            // column 1, row 1, at (-30, -95).
            posCell.x = pos1.x + i%4*cellSpaceX;
            posCell.y = pos1.y - i/4*cellSpaceY;
            objSkillCtrl.transform.localPosition = posCell;
            skillItem = SkillList[i];
            var ctrlPetCell = objSkillCtrl.GetComponent<PetSkillCell>();
            ctrlPetCell.SetSkillItemData(skillItem, true);
        }
        var scale = panel_NormalSkill.sprite_Panel.transform.localScale;
        // The row count is (count - 1) / 4 + 1, so 5 skills give 80 + 80 + 30 = 190. With no
        // skills, -1 / 4 is 0 under C# integer division, so the height is 110, one empty row.
        scale.y = cellSpaceY + (SkillList.Count - 1)/4*80 + Mathf.Abs(pos1.y)*2;
        var posSprite = panel_NormalSkill.sprite_Panel.transform.localPosition;
        posSprite.y = posSprite.y - (scale.y - panel_NormalSkill.sprite_Panel.transform.localScale.y)*0.5f;
        panel_NormalSkill.sprite_Panel.transform.localScale = scale;
        panel_NormalSkill.sprite_Panel.transform.localPosition = posSprite;
        var collider = panel_NormalSkill.obj_SkillPanel.GetComponent<BoxCollider>();
        collider.center = new Vector3(collider.center.x, posSprite.y, collider.center.z);
        collider.size = new Vector3(collider.size.x, scale.y, collider.size.z);
    }

    #endregion

    #region 按钮响应事件

    /// <summary>
    ///     宠物技能界面关闭按钮事件
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        // Switches back to the pet window through the UI manager's mutex call.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.thePetUI);
    }

    /// <summary>
    ///     宠物技能预览按钮事件
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_SkillShow(ButtonScript obj, object args, object param1, object param2)
    {
        // The preview is added under MainPanel on the first click, at the panel's origin with unit
        // scale, and reused after that.
        if (skillPreviews == null)
        {
            var obj_Previews = NGUITools.AddChild(MainPanel.gameObject, objSkillShow);
            obj_Previews.transform.localPosition = Vector3.zero;
            obj_Previews.transform.localScale = Vector3.one;
            skillPreviews = obj_Previews.GetComponent<PetSkillPreviews>();
        }
        skillPreviews.gameObject.SetActive(true);
        // It is reactivated and refilled on every click, so it always shows the current pet's
        // skills.
        skillPreviews.SetPetItemData(curPetData);
    }

    #endregion
}
