/*
 * Displays one official event chosen by the type passed to SetUI. OnLoadData dispatches to a
 * per-event setup that copies that event's module data into the shared labels and title sprite.
 * Each setup then picks either an info layout, which shows the contents as plain text, or a list
 * layout, where loadContent parses the contents into reward rows built by showRewardList.
 * resetPosition then fits the description colliders and scroll panels to the new text. The ranking
 * button asks RankingListModule for the fight value ranking, and its "worGodRank" response is
 * subscribed for the UI's lifetime.
 */
using UnityEngine;
using System.Collections.Generic;

public class OfficialEventsWealUI : BaseUI {
	public UIPanel Panel_List;
	public UIPanel Panel_Info;
	public UILabel label_StartTime;
	public UILabel label_EndTime;
	public UILabel label_Desc;
	public UILabel label_Desc_Info;
	public UILabel label_Content;
	public UISprite sprite_Title;
	public UIDraggablePanel drag_Panel;
    public UIButton button_ranking;

    OfficialEventsModule officialEventsModule;
    RankingListModule rankingListModule;

	/// <summary>
	/// Defaults to welfare until SetUI overrides it.
	/// </summary>
	EnumOfficialEventsType currentEvent = EnumOfficialEventsType.welfare;

	private GameObject prefab;
	/// <summary>
	/// Reward rows created by the last showRewardList call, kept so the next call can destroy them.
	/// </summary>
	private List<GameObject> rewardCells = new List<GameObject>();
	
	
	public override EnumUIType GetUIType() {
		return EnumUIType.theOfficialEventsWealUI;
	}

	protected override void OnLoad() {
        officialEventsModule = ModuleManager.Instance.GetModule<OfficialEventsModule>();
        rankingListModule = ModuleManager.Instance.GetModule<RankingListModule>();
	
		prefab = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheFuLiJiangliCell") as GameObject;
        UIManager.SetButtonEventHandler(button_ranking.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Ranking);
        MessageController.Instance.AddNotification("worGodRank", ResponseFightValueRankingList);
		
		base.OnLoad();
	}

	protected override void SetUI(params object[] uiParams) {
		// uiParams[0] must exist and hold the event type as an integer; it picks the setup run by
		// OnLoadData.
		currentEvent = (EnumOfficialEventsType)(int)uiParams[0];
		base.SetUI(uiParams);
	}

	protected override void OnLoadData() {
		// Event types without a case leave the panels and labels as they were, but resetPosition
		// still runs.
		switch (currentEvent) {
		case EnumOfficialEventsType.welfare:
			setTheWealData();
			break;
		case EnumOfficialEventsType.getLevel:
			setTheLevelToReward();
			break;
		case EnumOfficialEventsType.levelKing:
			//等级王
			setTheKingOfLevel();
			break;
		case EnumOfficialEventsType.warKing:
			setTheKingOfWar();
			break;
		case EnumOfficialEventsType.legionKing:
			setTheKingOfLegion();
			break;
		case EnumOfficialEventsType.fightKing:
			setTheKingOfFight();
			break;
		case EnumOfficialEventsType.killMonster:
			setTheKillMonster();
			break;
		case EnumOfficialEventsType.doubleExp:
			setTheDoubleExp();
			break;
        case EnumOfficialEventsType.JJC:
            setTheKingOfJJC();
            break;
		default:
			break;
		}

		// Runs after the setup so the collider and scroll bounds are measured against the text
		// just written.
		resetPosition();

		base.OnLoadData();
	}

	protected override void OnRelease() {
		// Pairs with the subscription made in OnLoad.
		MessageController.Instance.RemoveNotification("worGodRank", ResponseFightValueRankingList);
		base.OnRelease();
	}
	


	/// <summary>
	/// Info layout: the description goes into both description labels, so it shows in whichever
	/// panel is active, and the contents are shown as raw text.
	/// </summary>
	private void setTheWealData() {
		showPanel(1);

		OfficialEventsWealData wealData = officialEventsModule.officialEventsWealData;
		System.DateTime t = GameTimeManager.Instance.getDateTime(wealData.StartTime);
		System.DateTime t2 = GameTimeManager.Instance.getDateTime(wealData.EndTime);

		//活动时间
		label_StartTime.text = string.Format("{0:MM/dd HH:mm}", t);
		label_EndTime.text = string.Format("{0:MM/dd HH:mm}", t2);
		//活动描述
		label_Desc.text = wealData.Desc;
		label_Desc_Info.text = wealData.Desc;
		//活动内容
		label_Content.text = wealData.Contents;
		//活动标题
		AtlasManager.SetSpriteName(sprite_Title, "lebel_568");
	}


	/// <summary>
	/// List layout: the contents string is parsed into reward rows instead of being shown, so
	/// label_Content is cleared.
	/// </summary>
	private void setTheLevelToReward() {
		showPanel(2);

		OfficialEventsLevelToRewardData levelData = officialEventsModule.officialEventsLevelToRewardData;
		System.DateTime t = GameTimeManager.Instance.getDateTime(levelData.StartTime);
		System.DateTime t2 = GameTimeManager.Instance.getDateTime(levelData.EndTime);
		//活动时间
		label_StartTime.text = string.Format("{0:MM/dd HH:mm}", t);
		label_EndTime.text = string.Format("{0:MM/dd HH:mm}", t2);
		//活动描述
		label_Desc.text = levelData.Desc;
		label_Desc_Info.text = levelData.Desc;
		//活动内容
		label_Content.text = "";
		//活动标题
		AtlasManager.SetSpriteName(sprite_Title, "lebel_559");

		List<WealItem> itemList = loadContent(levelData.Contents);

		showRewardList(itemList);
	}

	private void setTheKingOfLevel() {
		showPanel(1);

		OfficialEventsKingOfLevelData levelData = officialEventsModule.officialEventsKingOfLevelData;
		System.DateTime t = GameTimeManager.Instance.getDateTime(levelData.StartTime);
		System.DateTime t2 = GameTimeManager.Instance.getDateTime(levelData.EndTime);
		//活动时间
		label_StartTime.text = string.Format("{0:MM/dd HH:mm}", t);
		label_EndTime.text = string.Format("{0:MM/dd HH:mm}", t2);
		//活动描述
		label_Desc.text = levelData.Desc;
		label_Desc_Info.text = levelData.Desc;
		//活动内容
		label_Content.text = levelData.Contents;
		//活动标题
		AtlasManager.SetSpriteName(sprite_Title, "lebel_560");
	}
	
	private void setTheKingOfWar() {
		showPanel(2);
		
		OfficialEventsKingOfWarData killMonsterData = officialEventsModule.officialEventsKingOfWarData;
		System.DateTime t = GameTimeManager.Instance.getDateTime(killMonsterData.StartTime);
		System.DateTime t2 = GameTimeManager.Instance.getDateTime(killMonsterData.EndTime);
		//活动时间
		label_StartTime.text = string.Format("{0:MM/dd HH:mm}", t);
		label_EndTime.text = string.Format("{0:MM/dd HH:mm}", t2);
		//活动描述
		label_Desc.text = killMonsterData.Desc;
		label_Desc_Info.text = killMonsterData.Desc;
		//活动内容
		label_Content.text = "";
		//活动标题
		AtlasManager.SetSpriteName(sprite_Title, "lebel_565");
		List<WealItem> itemList = loadContent(killMonsterData.Contents);

        // Only this event activates the ranking button, and its handler acts only while
        // currentEvent is warKing.
        Utilities.SetObjIsActive(button_ranking.gameObject, true);

		showRewardList(itemList);
	}
	
	private void setTheKingOfLegion() {
		showPanel(2);
		
		OfficialEventsKingOfLegionData levelData = officialEventsModule.officialEventsKingOfLegionData;
		System.DateTime t = GameTimeManager.Instance.getDateTime(levelData.StartTime);
		System.DateTime t2 = GameTimeManager.Instance.getDateTime(levelData.EndTime);
		//活动时间
		label_StartTime.text = string.Format("{0:MM/dd HH:mm}", t);
		label_EndTime.text = string.Format("{0:MM/dd HH:mm}", t2);
		//活动描述
		label_Desc.text = levelData.Desc;
		label_Desc_Info.text = levelData.Desc;
		//活动内容
		label_Content.text = "";
		//活动标题
		AtlasManager.SetSpriteName(sprite_Title, "lebel_562");
		List<WealItem> itemList = loadContent(levelData.Contents);
		
		showRewardList(itemList);
	}
	
	private void setTheKingOfFight() {
		showPanel(1);
		
		OfficialEventsKingOfFightData levelData = officialEventsModule.officialEventsKingOfFightData;
		System.DateTime t = GameTimeManager.Instance.getDateTime(levelData.StartTime);
		System.DateTime t2 = GameTimeManager.Instance.getDateTime(levelData.EndTime);
		//活动时间
		label_StartTime.text = string.Format("{0:MM/dd HH:mm}", t);
		label_EndTime.text = string.Format("{0:MM/dd HH:mm}", t2);
		//活动描述
		label_Desc.text = levelData.Desc;
		label_Desc_Info.text = levelData.Desc;
		//活动内容
		label_Content.text = levelData.Contents;
		//活动标题
		AtlasManager.SetSpriteName(sprite_Title, "lebel_569");
	}
    
    private void setTheKingOfJJC()
    {
        showPanel(2);
        
        OfficialEventsKingOfJJCData levelData = officialEventsModule.officialJJCData;
        System.DateTime t = GameTimeManager.Instance.getDateTime(levelData.StartTime);
        System.DateTime t2 = GameTimeManager.Instance.getDateTime(levelData.EndTime);
        //活动时间
        label_StartTime.text = string.Format("{0:MM/dd HH:mm}", t);
        label_EndTime.text = string.Format("{0:MM/dd HH:mm}", t2);
        //活动描述
        label_Desc.text = levelData.Desc;
        label_Desc_Info.text = levelData.Desc;
        //活动内容
        label_Content.text = "";
        //活动标题
        AtlasManager.SetSpriteName(sprite_Title, "TheHuoDongUI_01|huodong_jingji");
        List<WealItem> itemList = loadContent(levelData.Contents);
        showRewardList(itemList);
    }
    
	private void setTheKillMonster() {
		showPanel(2);
		
		OfficialEventsKillMonsterData levelData = officialEventsModule.officialEventsKillMonsterData;
		System.DateTime t = GameTimeManager.Instance.getDateTime(levelData.StartTime);
		System.DateTime t2 = GameTimeManager.Instance.getDateTime(levelData.EndTime);
		//活动时间
		label_StartTime.text = string.Format("{0:MM/dd HH:mm}", t);
		label_EndTime.text = string.Format("{0:MM/dd HH:mm}", t2);
		//活动描述
		label_Desc.text = levelData.Desc;
		label_Desc_Info.text = levelData.Desc;
		//活动内容
		label_Content.text = "";
		//活动标题
		AtlasManager.SetSpriteName(sprite_Title, "lebel_564");
		List<WealItem> itemList = loadContent(levelData.Contents);
		showRewardList(itemList);
	}

	private void setTheDoubleExp() {
		showPanel(1);
		
		OfficialEventsDoubleExpData doubleData = officialEventsModule.officialEventsDoubleExpData;
		System.DateTime t = GameTimeManager.Instance.getDateTime(doubleData.StartTime);
		System.DateTime t2 = GameTimeManager.Instance.getDateTime(doubleData.EndTime);
		//活动时间
		label_StartTime.text = string.Format("{0:MM/dd HH:mm}", t);
		label_EndTime.text = string.Format("{0:MM/dd HH:mm}", t2);
		//活动描述
		label_Desc.text = doubleData.Desc;
		label_Desc_Info.text = doubleData.Desc;
		//活动内容
		label_Content.text = doubleData.Contents;
		//活动标题
		AtlasManager.SetSpriteName(sprite_Title, "lebel_563");
	}
	
	/// <summary>
	/// For whichever panel is active, sizes the description label's BoxCollider to the label's
	/// bounds, at z -1 so it sits in front of the label. It then resets the parent
	/// UIDraggablePanel's position. The label must have a BoxCollider and its parent a
	/// UIDraggablePanel.
	/// </summary>
	private void resetPosition() {
		if (Panel_List.gameObject.activeSelf == true) {
			UIDraggablePanel dragPanel = label_Desc.transform.parent.GetComponent<UIDraggablePanel>();
						
			BoxCollider dragCollider = label_Desc.GetComponent<BoxCollider>();
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(label_Desc.transform);
			dragCollider.size = b.size;
			dragCollider.center = new Vector3(b.center.x, b.center.y, -1f);
			
			dragPanel.ResetPosition();
			
			// The list layout also resets the reward row panel and fixes its clip range, which
			// NGUI reads as center x, center y, width and height.
			drag_Panel.ResetPosition();

            drag_Panel.GetComponent<UIPanel>().clipRange = new Vector4(0, 26, 250, 185);
		}
		if (Panel_Info.gameObject.activeSelf == true) {
            UIDraggablePanel dragPanel = label_Desc_Info.transform.parent.GetComponent<UIDraggablePanel>();
            BoxCollider dragCollider = label_Desc_Info.GetComponent<BoxCollider>();
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(label_Desc_Info.transform);
            dragCollider.size = b.size;
            dragCollider.center = new Vector3(b.center.x, b.center.y, -1f);
            dragPanel.ResetPosition();
		}
	}
	

	
	/// <summary>
	/// Parses 'Title#id=num,id=num' entries separated by ';'. For example
	/// "A#1001=5,1002=1;B#1003=2" gives two rows: A with items 1001×5 and 1002×1, and B with
	/// 1003×2. Returns null when there are no non-empty entries, such as for an empty string or
	/// ";;".
	/// </summary>
	private List<WealItem> loadContent(string content) {
		
		GameDebug.Log(content);
		
		List<WealItem> itemList = new List<WealItem>();
		// RemoveEmptyEntries drops the empty pieces left by doubled or trailing ';'.
		string[] lists = content.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
		if (lists.Length == 0) {
			return null;
		}
		foreach (string var in lists) {
			WealItem item = new WealItem();
			// An entry without '#' makes ca[1] throw IndexOutOfRangeException; text after a second
			// '#' is ignored.
			string[] ca = var.Split('#');
			item.Title		= ca[0];
			item.ItemList	= new List<WealItemInfo>();
			
			// Every comma-separated part must be 'id=num' with integers; a trailing comma yields
			// an empty part, and int.Parse then throws FormatException.
			string[] items = ca[1].Split(',');
			foreach (string var2 in items) {
				string[] ps = var2.Split('=');
				WealItemInfo info = new WealItemInfo();
				info.ID		= int.Parse(ps[0]);
				info.Num	= int.Parse(ps[1]);
				
				item.ItemList.Add(info);
			}

			itemList.Add(item);
		}

		return itemList;
	}

	private void showRewardList(List<WealItem> itemList) {
		// Old rows are destroyed and forgotten first, so a null list leaves the panel empty.
		foreach (GameObject cell in rewardCells) {
			if (cell != null) {
				GameObject.Destroy(cell);
			}
		}
		rewardCells.Clear();
		if (itemList == null) {
			return;
		}
		// Rows step down 85 units from y = 60, so three rows sit at 60, -25 and -110.
		float y = 60;
		int i = 0;
		foreach (WealItem var in itemList) {
			// Rows from the previous load are removed above before these are added.
			GameObject listCell = NGUITools.AddChild(drag_Panel.gameObject, prefab);
			rewardCells.Add(listCell);
			OfficialEventsWealItem script = listCell.GetComponent<OfficialEventsWealItem>();
			if (script != null) {
				script.SetData(var);
			}
			listCell.transform.localPosition = new Vector3(0, y - 85 * i, 0);
			i ++;
		}
	}
    void ButtonOnClick_Ranking(ButtonScript obj, object args, object param1, object param2)
    {
        // Other events ignore the button; the request is sent only for warKing.
        if (currentEvent == EnumOfficialEventsType.warKing)
        {
            rankingListModule.SendFightValueRankingList();
        }
    }
    void ResponseFightValueRankingList(Notification notify)
    {
        Dictionary<string, object> dict = notify.Content as Dictionary<string, object>;
        // The response content is handed to RankingListModule as a dictionary; nothing on this
        // screen changes.
        rankingListModule.ResponseFightValueRankingList(dict);

    }

    /// <summary>
    /// 1 selects the info layout and 2 the list layout; any other value leaves both panels
    /// unchanged.
    /// </summary>
    void showPanel(int showType)
    {
        switch (showType)
        {
            case 1:
                Panel_Info.gameObject.SetActive(true);
                Panel_List.gameObject.SetActive(false);
                break;
            case 2:
                Panel_Info.gameObject.SetActive(false);
                Panel_List.gameObject.SetActive(true);
                break;
        }
    }
}


#region extesnion

/// <summary>
/// One reward row from loadContent: the text before '#' as Title, plus the parsed item pairs.
/// </summary>
public class WealItem {
	public string Title { get; set; }

	public List<WealItemInfo> ItemList { get; set; }
}

/// <summary>
/// One 'id=num' pair; OfficialEventsWealItem looks up ID as a BasePrototype and shows Num as the
/// count.
/// </summary>
public class WealItemInfo {
	public int ID { get; set; }
	
	public int Num { get; set; }
}

#endregion
