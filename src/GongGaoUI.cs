/*
 * Window that lists GongGao items. OnLoad fetches the login module's list and the cell prefab, and
 * wires the OK button. OnLoadData starts a coroutine that adds one prefab cell per item under
 * CellParent, fills each cell and then re-lays out the parent table. The OK button closes the
 * window, and release stops the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GongGaoUI : BaseUI 
{
    /// <summary>
    /// 确定按钮
    /// </summary>
    [SerializeField]
    public UIButton Button_OK;

    public GameObject CellParent;

    private GameObject objGongGaoCell;

    private List<GongGaoItem> gongGaoList;

    LoginModule loginModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theGongGaoUI;
    }

    protected override void OnLoad()
    {
        loginModule = ModuleManager.Instance.GetModule<LoginModule>();

        objGongGaoCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheGongGaoUICell") as GameObject;

        UIManager.SetButtonEventHandler(Button_OK.gameObject, EnumButtonEvent.OnClick, ButtonOK_Click, null, null);

        // Only the reference to the module's list is kept, so the coroutine sees whatever the list
        // holds when it runs.
        gongGaoList = loginModule.GongGaoList;

        base.OnLoad();
    }

    protected override void OnLoadData()
    {
        if (this != null)
        {
            StartCoroutine(updateGongGaoList());
        }
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        // Stops the build coroutine so no cells are added after the window is released.
        this.StopAllCoroutines();
        base.OnRelease();
    }

    IEnumerator updateGongGaoList()
    {
        yield return new WaitForFixedUpdate();

        for (int i = 0; i < gongGaoList.Count; i++)
        {
            GameObject goCell = NGUITools.AddChild(CellParent, objGongGaoCell);
            // Cells are named by index, e.g. "0", "1", "2".
            goCell.name = i.ToString();
            GongGaoItemInfo info = goCell.GetComponent<GongGaoItemInfo>();
            info.GongGao = gongGaoList[i];
            // InitData sizes each cell's collider before the parent table is repositioned.
            info.InitData();
        }

        yield return new WaitForEndOfFrame();

        // Waits until the end of the frame, then lays out all the new cells together in the parent
        // table.
        CellParent.GetComponent<UITable>().Reposition();
    }

    /// <summary>
    /// 确定按钮点击事件
    /// </summary>
    void ButtonOK_Click(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
	}
}
