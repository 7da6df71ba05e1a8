/*
 * Pet selection screen. SetUIItemData records the target slot and the screen to return to, then
 * builds one cell for each pet in PetModule's free list. Clicking a cell sends a trainPet
 * notification carrying that pet's id and the recorded slot, and closing reopens the recorded
 * screen. Until SetUIItemData is called, both fields keep their defaults, so the slot is 0.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 选择宠物界面：列出未培养的宠物，选中的宠物培养到打开本界面的栏位。
/// PetModule 收到 trainPet 的返回后重新打开宠物界面。
/// </summary>
public class PetChoseUI : BaseUI
{
    public UIButton button_Close;
    public UIGrid grid_PetList; //放置动态创建的宠物列表

    private GameObject objPetCell;
    private PetModule petModule;
    private List<GameObject> petCellList = new List<GameObject>();

    private int curFieldIndex; //要放入的栏位
    private EnumUIType lastUIType; //关闭时返回的界面

    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePetChoseUI;
    }

    protected override void OnLoad()
    {
        petModule = ModuleManager.Instance.GetModule<PetModule>();
        // The cell prefab is loaded once here and cloned for each pet in ShowPetList.
        objPetCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/ChoseChongWuCell") as GameObject;
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
        base.OnLoad();
    }

    /// <summary>
    /// 设置栏位和返回的界面
    /// </summary>
    /// <param name="index"> 栏位索引 </param>
    /// <param name="uiType"> 关闭时返回的界面 </param>
    public void SetUIItemData(int index, EnumUIType uiType)
    {
        curFieldIndex = index;
        lastUIType = uiType;
        ShowPetList();
    }

    private void ShowPetList()
    {
        // Cells from an earlier call are destroyed first, so repeated SetUIItemData calls don't
        // stack duplicate cells in the grid.
        for (int i = 0; i < petCellList.Count; i++)
        {
            DestroyImmediate(petCellList[i]);
        }
        petCellList.Clear();

        List<PetItemData> freeList = petModule.GetPetFreeList();
        for (int i = 0; i < freeList.Count; i++)
        {
            PetItemData pet = freeList[i];
            GameObject obj = NGUITools.AddChild(grid_PetList.gameObject, objPetCell);
            obj.transform.Find("LabelName").GetComponent<UILabel>().text = Utilities.GetQualityColorStr(pet.PetProData.Quality) + pet.PetProData.Name + "[-]";
            obj.transform.Find("LabelLevel").GetComponent<UILabel>().text = pet.PetLevel.ToString();
            AtlasManager.SetSpriteName(obj.transform.Find("SpriteIcon").GetComponent<UISprite>(), pet.PetProData.Icon);
            // The pet is bound as param1, which ButtonOnClick_ChosePet casts back to PetItemData.
            UIManager.SetButtonEventHandler(obj, EnumButtonEvent.OnClick, ButtonOnClick_ChosePet, pet);
            petCellList.Add(obj);
        }
        // Lays the grid out again after its children have changed.
        grid_PetList.Reposition();
    }

    #region 按钮响应事件

    //培养选中的宠物
    private void ButtonOnClick_ChosePet(ButtonScript obj, object args, object param1, object param2)
    {
        PetItemData pet = (PetItemData)param1;
        Notification notify = new Notification("trainPet", this);
        notify["notification_connect_ui"] = true;
        notify["petID"] = pet.PetItemID;
        notify["fieldID"] = curFieldIndex;
        notify.Send(true);
    }

    private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        // Opens the screen recorded by SetUIItemData instead of a fixed one.
        UIManager.Instance.OpenMutexUI(true, lastUIType);
    }

    #endregion
}
