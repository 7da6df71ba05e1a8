/*
 * Summarises a batch of snatch fights using SnatchModule's final results. InitData creates one row
 * prefab per fight in finalSnatchTenTime, stacked downward, and marks the last row with the prize
 * when finalTenTimeRewardList is non-empty. SetUI stores the target treasure id. The view button
 * uses that id to check tenTimesPlunderInfoList again, then opens the snatch UI or closes this
 * panel, and finally opens the item display with the plunder list.
 */
using UnityEngine;

public class SnatchTenTimePreviewUI : BaseUI
{
	/// 抢夺次数
	public UILabel lable_SnatchNum;
	public UILabel lable_Desc;
	/// 战斗信息
	public UILabel lable_ExtractingNum;
	/// 列表panel
	public UIPanel panel_CellList;
	/// 查看战利品
	public UIButton button_Extracting;
	
	/// 资源
	private GameObject objConsumResult;

	private SnatchModule snatchModule;
	private int snatchTreasureId;
	/// <summary>
	/// Set by InitData from the reward list, and may also be set to true by the view button's
	/// search.
	/// </summary>
	bool isSnatch=false;//是否抢到
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theSnatchTenTimePreviewUI;
	}
	
	protected override void OnLoad ()
	{
		snatchModule = ModuleManager.Instance.GetModule<SnatchModule>();
		objConsumResult = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheQiangDuoCell_01") as GameObject;
		UIManager.SetButtonEventHandler (button_Extracting.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_ViewReward);
		base.OnLoad ();
	}
	protected override void OnLoadData ()
	{
		InitData ();
		base.OnLoadData ();
	}
	
	protected override void SetUI (params object[] uiParams)
	{
		if (uiParams != null && uiParams.Length > 0)
		{
			// Unboxed as int, so the first parameter must be a boxed int. Without parameters the
			// id keeps its previous value.
			snatchTreasureId = (int)uiParams [0];
		}
		base.SetUI (uiParams);
	}
	
	void InitData()
	{
		// Rows start at y = 100 and step down 74 units, so row i sits at 100 - 74 * i; the third
		// row (i = 2) is at -48.
		float startPositionY = 100f;
		Vector3 startPosition = new Vector3 (0, startPositionY, 0);
		float offСoefficient = 74f;
		string prizeName = string.Empty;
		isSnatch=false;
		if(snatchModule.finalTenTimeRewardList!=null&&snatchModule.finalTenTimeRewardList.Count>0)
		{
			// Only the first reward names the prize. The quality colour prefix is closed with
			// NGUI's "[-]" end tag.
			BasePrototype bpro=PrototypeManager.Instance.GetPrototype<BasePrototype>(snatchModule.finalTenTimeRewardList[0].pid);
			if(bpro!=null)
			{
				prizeName=Utilities.GetQualityColorStr(bpro.Quality)+bpro.Name+"[-]";
			}
			isSnatch=true;
		}
		// The player's level drives each row's exp and silver values.
		int majorLevel = int.Parse (PlayerPropertyData.Instance.GetPropertyData (EnumBaseProperties.MajorLevel));
		if (snatchModule.finalSnatchTenTime > 0)
		{
			for (int i = 0; i < snatchModule.finalSnatchTenTime; i++)
			{
				GameObject child = NGUITools.AddChild (panel_CellList.gameObject, objConsumResult);
				child.transform.localPosition = new Vector3 (startPosition.x, startPosition.y - i * offСoefficient, startPosition.z);
				SnatchTenTimeFightingCell snatchCel = child.GetComponent<SnatchTenTimeFightingCell> ();
				
				// Only the last row (i = finalSnatchTenTime - 1) gets isReward true, and only when
				// a prize exists.
				if (i == snatchModule.finalSnatchTenTime - 1&&isSnatch) {
					snatchCel.SetTenTimeFightingCellData (majorLevel, i + 1,true,prizeName);
				} else {
					snatchCel.SetTenTimeFightingCellData (majorLevel, i + 1,false,prizeName);
				}
			}
		}	
		lable_SnatchNum.text = "" + snatchModule.finalSnatchTenTime;
		if(isSnatch)
		{
			lable_Desc.text="抢夺到"+prizeName;
		}
		else
		{
			lable_Desc.text = LanguageManager.Instance.GetText(1000758);
		}
	}
	
	
	/// 查看战利品按钮事件
	void ButtonOnClick_ViewReward (ButtonScript obj, object args, object param1, object param2)
	{
		// If no prize came from the reward list and a target id is set, the plunder list is
		// searched for that id, and a match counts as a success. An id of 0 skips the search.
		if(!isSnatch&&snatchTreasureId!=0)
		{
			for(int i=0;i<snatchModule.tenTimesPlunderInfoList.Count;i++)
			{
				if(snatchModule.tenTimesPlunderInfoList[i].pid==snatchTreasureId)
				{
					isSnatch=true;
					break;
				}
			}
		}
		if(isSnatch)
		{
			UIManager.Instance.OpenMutexUI(true,EnumUIType.theSnatchUI);
		}
		else
		{
			UIManager.Instance.CloseMutexUI(GetUIType());
		}
		// The item display opens in both branches, after the snatch UI has opened or this panel
		// has closed.
		UIManager.Instance.OpenMutexUI(false,EnumUIType.theShowItemUI,snatchModule.tenTimesPlunderInfoList,true,false,GetUIType());
	}
}
