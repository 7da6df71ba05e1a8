/*
 * Lists, as a grid of description cells, each skill in prototype table 1029 whose Quality does not
 * exceed the given pet's SkillQuality. Awake loads the cell prefab and the table once.
 * SetPetItemData destroys the cells it made last time, which are tracked in petSkillCellList, and
 * builds new ones. The close button only hides the window.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     宠物技能预览界面
/// </summary>
public class PetSkillPreviews : MonoBehaviour
{
    public UIPanel panle_ListCell;
    private GameObject objSkillDescribeCell;

    private List<GameObject> petSkillCellList;
    /// <summary>
    /// Skill prototypes by key, read once in Awake; SetPetItemData walks them through a snapshot of
    /// the keys.
    /// </summary>
    private Dictionary<int, PetSkillPrototype> petSkillList;
    public UIButton button_Close;
    /// <summary>
    /// Position of the first cell; later cells step 60 units across and 80 down.
    /// </summary>
    private Vector2 skillInitPos = new Vector2(-90f, 55f);

    private void Awake()
    {
        petSkillCellList = new List<GameObject>();
        objSkillDescribeCell =
            ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ChongWuJiNengMiaosuCell") as GameObject;
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick,
            ButtonOnClick_Close, true);
        petSkillList = PrototypeManager.Instance.GetPrototypeTable<PetSkillPrototype>(1029);
    }

    /// <summary>
    ///     设置宠物的数据
    /// </summary>
    /// <param name="petData"> 宠物数据 </param>
    public void SetPetItemData(PetItemData petData)
    {
        // Cells from the previous pet are removed and the list is rebuilt for the current pet.
        if (petData != null)
        {
            for (var c = 0; c < petSkillCellList.Count; c++)
            {
                Destroy(petSkillCellList[c]);
            }
            petSkillCellList.Clear();
            var cellPos = Vector2.zero;
            PetSkillPrototype skillPro = null;
            var keyList = new List<int>(petSkillList.Keys);
            for (var i = 0; i < petSkillList.Count; i++)
            {
                skillPro = petSkillList[keyList[i]];
                // Skills whose quality is above the pet's get no cell.
                if (petData.PetProData.SkillQuality >= skillPro.Quality)
                {
                    var obj = NGUITools.AddChild(panle_ListCell.gameObject, objSkillDescribeCell);
                    // Position comes from the index in the whole table, four per row: index 6
                    // lands at (30, -25).
                    cellPos.x = skillInitPos.x + i%4*60f;
                    cellPos.y = skillInitPos.y - i/4*80f;
                    obj.transform.localPosition = cellPos;
                    var ctrlPetDescribeCell = obj.GetComponent<PetSkillDescribeCell>();
                    // A clone without PetSkillDescribeCell is still placed and tracked, but left
                    // unfilled.
                    if (ctrlPetDescribeCell != null)
                    {
                        ctrlPetDescribeCell.SetSkillInfoData(skillPro);
                    }
                    petSkillCellList.Add(obj);
                }
            }
        }
    }

    #region 按钮响应事件

    /// <summary>
    ///     关闭按钮
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        gameObject.SetActive(false);
    }

    #endregion
}
