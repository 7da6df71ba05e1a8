/*
 * A plunder screen that lists opponents for one talisman's shards and starts snatch attempts
 * against them. SetUI reads the composition prototype from the first UI parameter, and OnLoad
 * loads the row prefab, wires back and refresh and registers five server notifications that
 * OnRelease removes. RefreshUI rebuilds one row per PlunderInfo from SnatchModule, and each row's
 * buttons call the snatch handlers. A single snatch checks energy, then sends the snatch request
 * directly for NPC ids; for players it first checks forbidden hours and the avoid-war effect and
 * asks the server whether debris exists. ResponseChallengerInfo handles getPkInfo by storing
 * challenger data and opening the snatch effect screen.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TreasureSnatchUI : BaseUI
{
	#region Enum

    /// <summary>
    /// Used as an inclusive range of server-time hours during which players cannot be attacked.
    /// </summary>
    const int forbidStartTime = 0; //掠夺开始时间
    const int forbidEndTime = 9; //掠夺结束时间 

	#endregion

	#region UI component

	public UIPanel panle_StartPk;
	public UIPanel panel_CellList;
	public UIButton button_Back;
	public UIButton button_Refresh;
	public UILabel lable_Stamina;
	public UILabel label_Silver;
	public UILabel label_Gold;
	public UILabel label_FightPower;
	private GameObject objHeroCell;
	/// <summary>
	/// Rows created by the last RefreshUI; they are destroyed and cleared at the start of the next
	/// one.
	/// </summary>
	private List<GameObject> snatchCellList = new List<GameObject>();
	#endregion Enum
	private SnatchModule snatchModule;
	/// <summary>
	/// Set by SetUI. Refresh, snatch and response handlers all read its PrototypeId, so it must be
	/// set before any of them run.
	/// </summary>
	private TalismanComposePrototype talismanComposePro;
	public TreasureSnatchUI()
	{

	}
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theTreasureSnatchUI;
	}
    protected override void OnLoad()
    {
        
        snatchModule = ModuleManager.Instance.GetModule<SnatchModule>();
		// Row prefab, instantiated once per plunder entry by RefreshUI.
		objHeroCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheQiangDuoCell") as GameObject;
		UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, true);
		UIManager.SetButtonEventHandler(button_Refresh.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Refresh, true);
		//注册服务器事件
		MessageController.Instance.AddNotification("PlunderTalisman",ResponsePlunderTalisman);
		MessageController.Instance.AddNotification("getPkInfo",ResponseChallengerInfo);
		MessageController.Instance.AddNotification("ContinuesPlunder",ResponseSnatchTenTimes);
		MessageController.Instance.AddNotification("refresh_Player_Data",RefreshPlayerData);
		MessageController.Instance.AddNotification("checkCanPlunder",ResponseHaveTreasureDebris);
		base.OnLoad();
    }

    protected override void OnLoadData()
    {
		StartCoroutine(RefreshUI());
		base.OnLoadData();
    }
    protected override void OnRelease()
    {
		// Each name here must match its AddNotification call in OnLoad exactly, or the handler
		// stays registered.
		MessageController.Instance.RemoveNotification("getPkInfo", ResponseChallengerInfo);
		MessageController.Instance.RemoveNotification("PlunderTalisman", ResponsePlunderTalisman);
		MessageController.Instance.RemoveNotification("ContinuesPlunder", ResponseSnatchTenTimes);
		MessageController.Instance.RemoveNotification("refresh_Player_Data", RefreshPlayerData);
		MessageController.Instance.RemoveNotification("checkCanPlunder",ResponseHaveTreasureDebris);
        base.OnRelease();
    }
	protected override void SetUI(params object[] uiParams)
	{
		// With no parameters, the previous prototype is kept and base.SetUI is not called.
		if(uiParams == null || uiParams.Length == 0)
		{
			return;
		}
		if(uiParams.Length > 0)
		{
			// uiParams[0] must be a boxed int; the unboxing cast throws for any other type.
			talismanComposePro = PrototypeManager.Instance.GetPrototype<TalismanComposePrototype>((int)uiParams[0]);
		}
		base.SetUI(uiParams);
	}


	public void RefreshPlayerData(Notification notify)
	{
		lable_Stamina.text = string.Empty + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy) + 
			"/" + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.EnergyMax);
	}

	System.Collections.IEnumerator RefreshUI()
	{
		// Silver, gold and fight power are set at once, while energy and the rows wait until
		// WaitForSeconds(0) resumes on a later frame.
		label_Silver.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
		label_Gold.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Gold);
		label_FightPower.text = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.FightPower);
		yield return new WaitForSeconds(0);
		lable_Stamina.text = string.Empty + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy)
			+ "/" + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.EnergyMax);
		// Rows are stacked downward from y=105 in steps of 92: row 0 at 105, row 1 at 13, row 2 at
		// -79.
		float Y = 105;
		float unitsPosY = 92;
		Vector2 initPos = new Vector2(0,Y);
		Vector3 tempPos = Vector3.zero;

		List<PlunderInfo> plunderInfoList = snatchModule.GetPlunderInfoList();

		for(int j = 0; j < snatchCellList.Count; j++)
		{
			if(snatchCellList[j] != null)
			{
				Destroy(snatchCellList[j]);
			}
		}
		snatchCellList.Clear();

		for(int i = 0; i < plunderInfoList.Count;i++)
		{
			// New rows are added as children of panel_CellList. Rows from an earlier call are
			// destroyed before the list is rebuilt.
			GameObject objItem = NGUITools.AddChild(panel_CellList.gameObject,objHeroCell);
			snatchCellList.Add(objItem);
			tempPos.x = 0;
			tempPos.y = initPos.y - i * unitsPosY;
			objItem.transform.localPosition = tempPos;

			// The first four rows start 300 units to the right and slide to x=0 over 0.5s, with
			// delays of 0.1, 0.2, 0.3 and 0.4s. Later rows are placed directly, one per frame.
			if(i < 4)
			{
				tempPos.x = 300;
				objItem.transform.localPosition = tempPos;
				iTween.MoveTo(objItem.gameObject,iTween.Hash(
					"position",new Vector3(0,objItem.transform.localPosition.y,0),
					"islocal",true,
					"delay",0.1f + i * 0.1f,
					"time",0.5f
					));
			}
			else
			{
				yield return new WaitForSeconds(0);
			}
			
			// Snatch and SnatchOne both go to ButtonOnClick_Snatch; each button receives the row's
			// PlunderInfo as param1.
			TreasureSnatchHeroCell heroCell = objItem.GetComponent<TreasureSnatchHeroCell>();
			heroCell.SetSnatchHeroData(plunderInfoList[i],talismanComposePro);
			UIManager.SetButtonEventHandler(heroCell.button_Snatch.gameObject,EnumButtonEvent.OnClick,ButtonOnClick_Snatch,plunderInfoList[i]);
			UIManager.SetButtonEventHandler(heroCell.button_SnatchOne.gameObject,EnumButtonEvent.OnClick,ButtonOnClick_Snatch,plunderInfoList[i]);
			UIManager.SetButtonEventHandler(heroCell.button_SnatchTen.gameObject,EnumButtonEvent.OnClick,ButtonOnClick_SnatchTenTimes,plunderInfoList[i]);
		}
	}
	
	private void ButtonOnClick_Back(ButtonScript obj,object args, object param1, object param2)
	{
		UIManager.Instance.OpenMutexUI(true,EnumUIType.theSnatchUI);
	}

	private void ButtonOnClick_Refresh(ButtonScript obj,object args, object param1, object param2)
	{		
		// Requests a fresh opponent list for the current shard. It is also the callback of the
		// message box opened by ResponseHaveTreasureDebris.
		Notification notify = new Notification("PlunderTalisman",this);
		notify["notification_connect_ui"]= true;
		notify["shardID"] = talismanComposePro.PrototypeId;			
		notify.Send();
	}

	void ResponsePlunderTalisman(Notification notify)
	{
		Dictionary<string,object> content = notify.Content as Dictionary<string,object>;
		// The module stores the new list, the screen is reopened with the same prototype id, and
		// RefreshUI rebuilds the rows from that list.
		snatchModule.ResponsePlunderInfo(content);
		UIManager.Instance.OpenMutexUI(true,EnumUIType.theTreasureSnatchUI,talismanComposePro.PrototypeId);
		StartCoroutine(RefreshUI());
	}

	void ButtonOnClick_Snatch(ButtonScript obj,object args, object param1, object param2)
	{
		//进行pk
		int currentStamina = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy));
		// Fewer than 2 energy opens the energy purchase screen instead. int.Parse requires the
		// property string to be numeric.
		if(currentStamina < 2)
		{
			UIManager.Instance.OpenMutexUI(false,EnumUIType.thePVEBuyVitalityUI,PVEBuyVitalityType.Energy);
			return;
		}
		PlunderInfo pInfo;
		// Any param1 other than a PlunderInfo does nothing after the energy check.
		if(param1 != null && param1 is PlunderInfo)
		{
			pInfo = param1 as PlunderInfo;
			//如果是NPC
			if(pInfo.PlunderID.Contains("npc"))
			{
				// NPC ids skip the hour, avoid-war and debris checks and send the snatch request
				// straight away.
				snatchModule.SetPlundInfo(talismanComposePro.PrototypeId,pInfo.PlunderID,pInfo.Name, pInfo.Level);
					snatchModule.SendSnatchTreasureShard(talismanComposePro.PrototypeId);	

				return;
			}
			
			//如果是玩家,判断是否在禁止pk时间内
			long ticks = GameTimeManager.Instance.getServerTimeMilliSecond();
			DateTime tempTime = GameTimeManager.Instance.getDateTime(ticks);
			// The hour comes from server time, and both bounds are inclusive. With 0 and 9, a time
			// of 9:30 is refused and 10:00 proceeds.
			if(tempTime.Hour >= forbidStartTime && tempTime.Hour <= forbidEndTime)
			{
				UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30210));
				return;
			}

			//判断是否开启免战牌
			PlayerEffectModule playerEffectModule = ModuleManager.Instance.GetModule<PlayerEffectModule>();
			// Any id other than -1 asks for confirmation first; confirming runs the same debris
			// check as the else branch.
			if(playerEffectModule != null && playerEffectModule.AvoidWarCountDownId != -1)
			{
				//提示使用免战牌提示
				snatchModule.SetPlundInfo(talismanComposePro.PrototypeId,pInfo.PlunderID,pInfo.Name, pInfo.Level);
				UIManager.Instance.OpenDoubleMessageBox(LanguageManager.Instance.GetText(1000751),ButtonOnClick_SnatchTreasureShard);
			}
			else
			{
				snatchModule.SetPlundInfo(talismanComposePro.PrototypeId,pInfo.PlunderID,pInfo.Name, pInfo.Level);
				snatchModule.SendCheckHaveTreasureDebris (talismanComposePro.PrototypeId);
			}		
		}
	}
	/// <summary>
	/// Confirm callback of the avoid-war box. SetPlundInfo was already called before the box
	/// opened.
	/// </summary>
	void ButtonOnClick_SnatchTreasureShard(ButtonScript obj,object args, object param1, object param2)
	{
		snatchModule.SendCheckHaveTreasureDebris (talismanComposePro.PrototypeId);
	}
	void ButtonOnClick_SnatchTenTimes(ButtonScript obj,object args, object param1, object param2)
	{
		int currentStamina = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Energy));
		if(currentStamina < 2)
		{
			UIManager.Instance.OpenMutexUI(false,EnumUIType.thePVEBuyVitalityUI,PVEBuyVitalityType.Energy);
			return;
		}
		// When the level limit check returns false, the handler returns without showing a message
		// here.
		if(!LevelLimitManager.Instance.CheckOpenTenContinuousFighting())
		{
			return;
		}
		snatchModule.SendSnatchTenTimesMsg(talismanComposePro.PrototypeId);
	}

	void ResponseSnatchTenTimes(Notification notify)
	{

		Dictionary<string,object> content = notify.Content as Dictionary<string,object>;
		// The result goes to SnatchModule, and the preview screen opens with the prototype id.
		snatchModule.ResponseSnatchTenTimes(content);
		UIManager.Instance.OpenMutexUI(false,EnumUIType.theSnatchTenTimePreviewUI,talismanComposePro.PrototypeId);
	}

	void ResponseChallengerInfo(Notification notify)
	{
		
		// The parameter must be a boxed bool; when it is true, this handler does nothing.
		bool hasHandle = (bool)notify["notification_context_parameter"];
		if(!hasHandle)
		{
			// Plays audio, stores challenger info through ArenaModule, shows the start panel and
			// opens the effect screen with the enemy protagonist's character id, or
			// Header_TangSeng when there is none.
			AudioManager.Instance.PlayGameAudio(1031377);
			ArenaModule arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();
			Dictionary<string,object> content = notify.Content as Dictionary<string,object>;
			arenaModule.ResponseChallengerInfo(content);
			panle_StartPk.gameObject.SetActive(true);
			EnemyTeamModule enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
			EnemyItemData data = enemyModule.GetProtagonistData();
			if(data != null)
			{
				UIManager.Instance.OpenMutexUI(false,EnumUIType.theSnatchEffectUI,data.heroPrototype.CharactorID);
			}
			else
			{
				UIManager.Instance.OpenMutexUI(false,EnumUIType.theSnatchEffectUI,EnumHeroCharactorID.Header_TangSeng);
			}
			
		}
	}

	void ResponseHaveTreasureDebris(Notification notify)
	{
		Dictionary<string,object> content = notify.Content as Dictionary<string,object>;

		// A code of 0 sends the snatch request. Content that is missing, is not a dictionary or
		// has a non-zero code opens a message box with ButtonOnClick_Refresh as its callback.
		if(content != null && content.ContainsKey("code"))
		{
			int statue = int.Parse(content["code"].ToString());
			if(statue == 0)
			{
				snatchModule.SendSnatchTreasureShard(talismanComposePro.PrototypeId);
				return;
			}
		}

		UIManager.Instance.OpenMessageBox(LanguageManager.Instance.GetText(20114),ButtonOnClick_Refresh);
	}

	/// <summary>
	/// A coroutine that only waits one second.
	/// </summary>
	System.Collections.IEnumerator ComplatePlayEffect()
	{
		yield return new WaitForSeconds(1);
	}
}
