/*
 * Shows a spending event: total spent, start and end times, and a scrolling list of reward tiers
 * built from a server list. OnLoadData first draws with whatever list is held, which is none on
 * first open, and then sends an eventGetExpenseData notification. ResponseGetList, registered
 * under that same name, turns a reply's consumeGiftList into ConsumeGiftItemData objects and
 * redraws. ui_fresh_event_expense redraws from the held list without asking again. Every redraw
 * clears the cells and restores the panel's recorded scroll state, then builds the cells and may
 * scroll to the first tier whose reward is not yet taken.
 */
using UnityEngine;
using System.Collections.Generic;

public class OfficialeventsExpenseUI : BaseUI
{
	public UILabel label_StartTime;
	public UILabel label_EndTime;
	public UILabel label_Money;
	public UIDraggablePanel cellPanel;

	public override EnumUIType GetUIType ()
	{
		return EnumUIType.theOfficialEventsExpenseUI;
	}

	private GameObject prefab;
	private Vector3 offsetDraggablePanelPosition;
	private Vector4 offsetDraggablePanelClipRange;
	
	private OfficialEventsModule officialEventsModule;
	private OfficialEventsExpenseData officialEventsExpenseData;
	
	private List<ConsumeGiftItemData> itemList;
	protected override void OnLoad ()
	{
		officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule> ();
		officialEventsExpenseData = officialEventsModule.officialEventsExpenseData;
		
		prefab = ResourcesManager.Instance.ResourcesLoad ("Prefabs/UI/Control/TheXiaoFeiSongLiUICell") as GameObject;
		MessageController.Instance.AddNotification ("ui_fresh_event_expense", freshUI);
		MessageController.Instance.AddNotification ("eventGetExpenseData", ResponseGetList);
		
		// The panel's starting position and clip range are saved so ClearList can return to them
		// before each rebuild.
		offsetDraggablePanelPosition = cellPanel.transform.localPosition;
		offsetDraggablePanelClipRange = cellPanel.transform.GetComponent<UIPanel> ().clipRange;
		
		base.OnLoad ();
	}
	
	protected override void SetUI (params object[] uiParams)
	{
		base.SetUI (uiParams);
	}
	
	protected override void OnLoadData ()
	{
		show ();
		getList ();
		
		base.OnLoadData ();
	}

	protected override void OnRelease ()
	{
		MessageController.Instance.RemoveNotification ("ui_fresh_event_expense", freshUI);
		MessageController.Instance.RemoveNotification ("eventGetExpenseData", ResponseGetList);
		
		base.OnRelease ();
	}
	
	private void freshUI (Notification notify)
	{
		GameDebug.Log("UI_FRESH_EVENT_EXPENSE " );
		show();
	}

	public void show ()
	{
		label_Money.text = "" + officialEventsExpenseData.ExpenseTotal;
		
		// StartTime and EndTime are turned into DateTime values by GameTimeManager and then
		// printed as year, month, day and hour:minute.
		System.DateTime startTime = GameTimeManager.Instance.getDateTime (officialEventsExpenseData.StartTime);
		System.DateTime endTime = GameTimeManager.Instance.getDateTime (officialEventsExpenseData.EndTime);
		
		label_StartTime.text = string.Format ("{0:yyyy年MM月dd HH:mm}", startTime);
		label_EndTime.text = string.Format ("{0:yyyy年MM月dd HH:mm}", endTime);
		
		ClearList ();
		
		setCellPanel ();
	}

	private void setCellPanel ()
	{
		bool hasSetNotRewardHadExpenseIndex = false;
		Vector3 notRewardHadExpenseIndexPosition = Vector3.zero;
		int hasExpenseIndex = 0;
		// A null list (before any reply) or an empty one leaves the panel with no cells.
		if (itemList != null && itemList.Count > 0) {
			float startY = 60.0f;
			int i = 0;
			foreach (ConsumeGiftItemData consumeGiftItemData in itemList) {
				GameObject gameObj = NGUITools.AddChild (cellPanel.gameObject, prefab);
				OfficialEventsExpenseUICell officialEventsExpenseUICell = gameObj.GetComponent<OfficialEventsExpenseUICell> ();
				if (officialEventsExpenseUICell != null) {
					officialEventsExpenseUICell.setData (consumeGiftItemData);
				}
				// Rows stack downward 95 units apart from y = 60, so row 3 sits at y = -225.
				gameObj.transform.localPosition = new Vector3 (0, startY- 95 * i, 0);
				
				// The first tier that isRewardExpense reports as not rewarded is remembered; later
				// ones are ignored.
				if(! hasSetNotRewardHadExpenseIndex &&  ! officialEventsModule.isRewardExpense (consumeGiftItemData.PrototypeId)){
					hasSetNotRewardHadExpenseIndex = true ;
					notRewardHadExpenseIndexPosition = gameObj.transform.localPosition ;
					hasExpenseIndex = i ;
				}
				
				i ++;
			}
			
			// There is no scroll when that tier is first. For index 2 the panel moves to y = 186
			// and its clip centre to y = -186, matching the 95-unit row step.
			if(hasSetNotRewardHadExpenseIndex && hasExpenseIndex > 0){
				Vector3 cellPanelPosition = cellPanel.transform.localPosition ;
				float cellPanelNewPositionY = -4f + 95f * hasExpenseIndex;
				Vector4 cellPanelNewClipRange = new Vector4 (-1f, 4f - 95f * hasExpenseIndex, 290f, 220f);
	
				cellPanel.panel.clipRange = cellPanelNewClipRange;
				cellPanel.transform.localPosition = new Vector3 (cellPanelPosition.x, cellPanelNewPositionY, cellPanelPosition.z);
			}


		}
	}

	public void ClearList ()
	{		
		foreach (Transform child in cellPanel.transform) {
			GameObject.Destroy (child.gameObject);
		}
		
		// Resetting drag amount, position and clip range undoes any scroll from the previous
		// build.
		cellPanel.SetDragAmount (0, 0, false);
		cellPanel.transform.localPosition = offsetDraggablePanelPosition;
		cellPanel.transform.GetComponent<UIPanel> ().clipRange = offsetDraggablePanelClipRange;
	}
	
	private void ResponseGetList (Notification notify)
	{
		// The list is replaced, not merged, so a reply without consumeGiftList leaves it empty and
		// the panel clears.
		itemList = new List<ConsumeGiftItemData> ();
		Dictionary<string, object> data = notify.Content as Dictionary<string, object>;
		
		if (data.ContainsKey ("consumeGiftList")) {
			List<object> list = (List<object>)data ["consumeGiftList"];
			foreach (var item in list) {
				Dictionary<string, object> json = item as Dictionary<string, object>;
				ConsumeGiftItemData consumeGiftItemData = new ConsumeGiftItemData (json);
				
				itemList.Add (consumeGiftItemData);
			}
		}
		
		show ();
	}
	
	private void getList ()
	{
		Notification notify = new Notification ("eventGetExpenseData", this, null);
		
		notify ["notification_connect_ui"] = true;
		notify.Send (true);
	}
}
public class ConsumeGiftItemData
{
	public ConsumeGiftItemData (Dictionary<string, object> jd)
	{
		// Each field is read only when its key is present, so a missing pid or gold stays 0 and a
		// missing name or rewardValues stays null. Numbers arrive as text and go through
		// int.Parse, which throws on non-numeric values.
		if (jd.ContainsKey ("pid")) {
			PrototypeId = int.Parse(jd ["pid"].ToString()) ;
		}
		if (jd.ContainsKey ("name")) {
			Name = jd ["name"].ToString ();
		}
		if (jd.ContainsKey ("gold")) {
			Gold = int.Parse(jd ["gold"].ToString ());
		}
		if (jd.ContainsKey ("rewardValues")) {
			Reward = new Dictionary<int, int> ();
			
			// rewardValues is a comma list of key=value pairs, e.g. "101=5,102=10" gives {101: 5,
			// 102: 10}. A repeated key makes Dictionary.Add throw, and a pair without '=' throws
			// on items[1].
			string[] rewardItems = jd ["rewardValues"].ToString ().Split (',');
			foreach (string rewardItem in rewardItems) {
				string[] items = rewardItem.Split ('=');
				
				Reward.Add (int.Parse (items [0]), int.Parse (items [1]));
			}
		}
	}

	public int PrototypeId{ get ; set;}
	
	public string Name{ get ; set; }
	
	public int Gold{ get ; set ; }
	
	public Dictionary<int,int> Reward{ get ; set ; }
}
