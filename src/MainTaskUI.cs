/*
 * Lists the main tasks held by MainTaskModule as MainTaskCell prefabs inside a grid. OnLoad loads
 * the cell prefab and subscribes to "refreshTaskList", and OnRelease unsubscribes. Both SetUI and
 * that notification rebuild the list through the loadTaskList coroutine, which needs the prefab
 * and module set in OnLoad.
 */
using System.Collections;
using UnityEngine;

public class MainTaskUI : BaseUI
{
    public UIButton Btn_Close;

    public UIGrid Grid;

    public UIDraggablePanel Dp;

    private MainTaskModule mainTaskModule;

    private GameObject taskCell;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theMainTaskUI;
    }

    protected override void OnLoad()
    {
        MessageController.Instance.AddNotification("refreshTaskList", ResponseRefreshList);
        mainTaskModule = ModuleManager.Instance.GetModule<MainTaskModule>();
		taskCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheZhuXianRenWuUICell") as GameObject;
        UIManager.SetButtonEventHandler(Btn_Close.gameObject, EnumButtonEvent.OnClick, Btn_Close_Click, null, null);
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("refreshTaskList", ResponseRefreshList);
        base.OnRelease();
    }

    protected override void SetUI(params object[] uiParams)
    {
        StartCoroutine(loadTaskList());
        base.SetUI(uiParams);
    }

    private void Btn_Close_Click(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.CloseMutexUI(GetUIType());
    }

    private IEnumerator loadTaskList()
    {
        // Destroy only takes effect at the end of the frame, so the wait below lets the old cells
        // leave the grid before new ones are added.
        foreach (Transform item in Grid.transform)
        {
            Destroy(item.gameObject);
        }
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < mainTaskModule.TaskList.Count; i++)
        {
            GameObject go = Instantiate(taskCell) as GameObject;
            go.transform.parent = Grid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            MainTaskCell cell = go.GetComponent<MainTaskCell>();
            // TaskInfo is assigned right after instantiation, before the cell's Start runs,
            // because Start needs it to draw.
            cell.TaskInfo = mainTaskModule.TaskList[i];
        }
        yield return new WaitForEndOfFrame();
        // Reposition runs after another end-of-frame wait, so it lays out only the new cells.
        Grid.Reposition();
    }

    private void ResponseRefreshList(Notification notify)
    {
        StartCoroutine(loadTaskList());
    }
}
