/*
 * Shows one level-reward row: its level, a strip of reward goods cells, and a claim button whose
 * state follows the player's level and the module's claimed list. Assigning Source renders the row
 * and tags the button with the prototype id. A click forwards that id to the open
 * OfficialWelfareLevelUI, which sends the claim.
 */
using UnityEngine;
using System.Collections.Generic;

public class OfficialWelfareLevelUICell : MonoBehaviour
{
	public UIButton button_Get;
	public UISprite sprite_Get;
	public UILabel label_Level;
	public GameObject objRewardList;
	
	private GameObject objRewardCell;
	private OfficialWelfareModule officialWelfareModule;
	
	private LevelRewardPrototype source;
	public LevelRewardPrototype Source
	{ 
		get 
		{
			return source;
		}
		set 
		{ 
			source = value;
			// Setting Source is the only thing that triggers rendering, so it has to be assigned
			// after Awake has loaded the module and the cell prefab.
			Show();
			UIManager.SetButtonEventHandlerSign(string.Empty + Source.PrototypeId, button_Get.gameObject);
		}
	}
	
	void Awake()
	{
		officialWelfareModule = ModuleManager.Instance.GetModule<OfficialWelfareModule>();
		objRewardCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;
		
		UIManager.SetButtonEventHandler(button_Get.gameObject,EnumButtonEvent.OnClick, ButtonOnClick_Get);
	}
	
	#region Show
	private void Show()
	{
		label_Level.text = string.Empty + Source.Level;
		RefreshRewardList(null);
		int majorLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
		// If the level is reached and the reward claimed, the button is hidden and the claimed
		// sprite shown; if reached but unclaimed, the button is left as it is; below the level,
		// the button is disabled.
		if(majorLevel >= Source.Level)
		{
			if(officialWelfareModule.officialWelfareLevelData != null)
			{
				if(officialWelfareModule.officialWelfareLevelData.RewardList.Contains(Source.PrototypeId))
				{
					button_Get.gameObject.SetActive(false);
					sprite_Get.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			button_Get.isEnabled = false;
		}
	}
	#endregion
	
	#region button
	private void ButtonOnClick_Get(ButtonScript obj, object args, object param1, object param2)
		{
		OfficialWelfareLevelUI script = UIManager.Instance.GetUI<OfficialWelfareLevelUI>(EnumUIType.theOfficialWelfareLevelUI);
		script.SendGetOfficialWelfareLevelDataMessage(string.Empty + Source.PrototypeId);
	}
	#endregion
	
	#region refresh
	/// <summary>
	/// Refreshs the reward list.刷新奖励物品列表
	/// </summary>
	private void RefreshRewardList(Notification notify)
	{
		float posX = 0;
		int rank = 0;
		
		// Each pair of reward id and count becomes a goods cell, laid left to right 46 apart
		// starting at x 0, y 5.
		foreach (KeyValuePair<int, int> ienum in Source.dicReward) 
		{
			GameObject go  = NGUITools.AddChild (objRewardList.gameObject, objRewardCell);
			GoodsBean _Bag = new GoodsBean (ienum.Key, ienum.Value);
			GoodsCell _Unit = go.GetComponent<GoodsCell> ();
			
			_Unit.SetGoodsCellData(
				_Bag.basePrototype.PrototypeId,_Bag.basePrototype.BackIcon1,_Bag.basePrototype.Icon,
				string.Empty+_Bag.Num,Utilities.GetQualityColorStr(_Bag.basePrototype.Quality)+ _Bag.basePrototype.Name,
				EnumGoodsCellNumPos.Right,false,false,-1,true);
			
			go.transform.localPosition = new Vector3(posX,5f,0);
			posX += 46f;
			rank++;
		}
	}
	#endregion
}
