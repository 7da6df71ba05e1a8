/*
 * Shows the recent servers and then all servers from LoginData as two-column cells in a scrollable
 * panel. OnLoad loads the cell prefab and wires the close button. OnLoadData rebuilds the list
 * once through RefreshServerList, which first clears the old cells and then lays out both lists
 * under their headers.
 */
using UnityEngine;

/// <summary>
/// 服务器列表ui类
/// </summary>
public class ServerListUI : BaseUI
{
    //关闭按钮
    public UIButton button_Close;

    //显示的列表
    public UIPanel panel_List;

    private GameObject objCell; //预设，服务器单元格
    /// <summary>
    /// 最近信息提示
    /// </summary>
    public UILabel label_NewTips;
    /// <summary>
    /// 所有服务器
    /// </summary>
    public UILabel label_AllTips;
    public override EnumUIType GetUIType()
    {

        return EnumUIType.theServerListUI;
    }

    protected override void OnLoad()
    {
        // 加载预设
		objCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheFuWuQiUICell") as GameObject;
		// 关闭按钮
		UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
                                    
		base.OnLoad();
	}

	protected override void SetUI(params object[] uiParams)
	{

		base.SetUI(uiParams);
	}

	protected override void OnLoadData()
	{

		// 刷新一次
		RefreshServerList(null);

		base.OnLoadData();
	}
	
	protected override void OnRelease()
	{
		base.OnRelease();
	}

	// ui上定义的button事件

	private void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
	{

		UIManager.Instance.CloseMutexUI(EnumUIType.theServerListUI);
	}

	// 刷新服务器列表
	
	void RefreshServerList(Notification notify)
	{
		// 干掉之前的item
		
		ClearServerListItem();

		UIDraggablePanel dp = panel_List.GetComponent<UIDraggablePanel>();
		// Resets the scroll position to the start before the list is rebuilt.
		dp.SetDragAmount(0, 0, false);
		
		// item的位置
		float positionX = -60f;
		
		float positionRightX = 60f;
		// Cells alternate between x -60 and x 60; y starts at 90 and drops by 40 after each
		// right-hand cell.
		float positionY = 90f;
		
		int i = 0 ;
		{
			//最近列表
			
			label_NewTips.transform.localPosition = new Vector3(0,130);
			
			foreach (var item in LoginData.Instance.GetMyServerList())
			{
				GameObject ss = NGUITools.AddChild(panel_List.gameObject, objCell);
				ServerListUICell cell = ss.GetComponent<ServerListUICell>();

				cell.Source = item;
				if (i % 2 ==0)
				{
					ss.transform.localPosition = new Vector3(positionX,positionY,-0.5f);
				}
				else
				{
					ss.transform.localPosition = new Vector3(positionRightX,positionY,-0.5f);
					positionY += -40;
				}

				i++;
			}

            // Sets the gap before the all-servers header. With 3 recent servers, y ends at 50; the
            // odd count subtracts 100, giving -50, so the header sits at 44 - 50 = -6. With 2
            // recent servers, y also ends at 50; the even count subtracts 40, giving 10, so the
            // header sits at 54.
            if (LoginData.Instance.GetMyServerList().Count % 2 == 0)
            {
				positionY += -40;
            }
            else
            {
				positionY += -100;
            }
			//全部列表
			label_AllTips.transform.localPosition = new Vector3(0, 44 + positionY);
			int k = 0;
			// The all-servers list continues from that y with its own counter, so it starts again
			// in the left column.
			foreach (var item in LoginData.Instance.GetAllServerList())
			{
				GameObject ss = NGUITools.AddChild(panel_List.gameObject, objCell);
				ServerListUICell cell = ss.GetComponent<ServerListUICell>();
				
				cell.Source = item;

				if (k % 2 == 0)
				{
					ss.transform.localPosition = new Vector3(positionX, positionY, -0.5f);
				}
				else
				{
					ss.transform.localPosition = new Vector3(positionRightX, positionY, -0.5f);
					positionY += -40;
				}

				k++;

			}
		}
	}
	
	// 清空整个区域信息
	
	private void ClearServerListItem()
	{
		ServerListUICell[] cells = panel_List.GetComponentsInChildren<ServerListUICell>();
		
		for (int i = 0; i < cells.Length; i++)
		{
			// DestroyImmediate removes the old cells at once, before the refresh adds new children
			// to the same panel.
			GameObject.DestroyImmediate(cells[i].gameObject);
		}
	}

}
