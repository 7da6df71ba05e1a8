/*
 * A skin selection panel for five heroes. OnLoad fetches the HeroSkinModule and wires the close,
 * confirm and per-hero head buttons, passing each button's array index as param1. OnLoadData calls
 * InitData, which fills head icons and select markers from the module's skin table and records a
 * current pick per hero in selectSkinList. A head click goes to SetSelectSprite, which refuses
 * skins that are not open and otherwise moves the highlight. A confirm click compares the pick
 * with the module's stored skin and sends a change request only when they differ.
 */
using UnityEngine;
using System.Collections.Generic;
public class SkinSetUI : BaseUI
{
	
	#region UI component

	public UIButton button_Close;
	
	public UIButton[] button_SkinSet;
	
	public UIButton[] button_HeadTangseng;
	public UISprite[] sprite_HeadTangseng;
	public UISprite[] sprite_SelectTangseng;
	
	public UIButton[] button_HeadSunwukong;
	public UISprite[] sprite_HeadSunwukong;
	public UISprite[] sprite_SelectSunwukong;
	
	public UIButton[] button_HeadZhubajie;
	public UISprite[] sprite_HeadZhubajie;
	public UISprite[] sprite_SelectZhubajie;
	
	public UIButton[] button_HeadShaheshange;
	public UISprite[] sprite_HeadShaheshange;
	public UISprite[] sprite_SelectShaheshange;
	
	public UIButton[] button_HeadBailongma;
	public UISprite[] sprite_HeadBailongma;
	public UISprite[] sprite_SelectBailongma;
	#endregion
	
	
	private HeroSkinModule heroSkinModule;

	
	/// <summary>
	/// Chosen head index per hero. InitData adds 0 for each hero in the module's table and
	/// SetSelectSprite updates it; ButtonOnClick_SkinSet reads it through the indexer, so any hero
	/// it can pick must have been added here first.
	/// </summary>
	private Dictionary<EnumHeroCharactorID,int> selectSkinList = new Dictionary<EnumHeroCharactorID, int>();
	
	public SkinSetUI()
	{

	}
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theSkinSetUI;
	}
	protected override void OnLoad()
	{
		
		// InitData and every handler read heroSkinModule, so it is fetched before anything else
		// here.
		heroSkinModule = ModuleManager.Instance.GetModule<HeroSkinModule>();
		
		UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close);
		
		for(int i=0; i<button_SkinSet.Length; i++)
		{
			// The loop index i is passed as param1; ButtonOnClick_SkinSet maps 0 to 4 onto a hero.
			UIManager.SetButtonEventHandler(button_SkinSet[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_SkinSet,i);	
		}
		
		// Each head button passes its index, which SetSelectSprite uses both as the skin key in
		// the module's table and as the index into the matching select sprite array.
		for(int i=0; i<button_HeadTangseng.Length; i++)
		{
			UIManager.SetButtonEventHandler(button_HeadTangseng[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeadTangseng,i);	
		}
		
		for(int i=0; i<button_HeadSunwukong.Length; i++)
		{
			UIManager.SetButtonEventHandler(button_HeadSunwukong[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeadSunwukong,i);	
		}
		
		for(int i=0; i<button_HeadZhubajie.Length; i++)
		{
			UIManager.SetButtonEventHandler(button_HeadZhubajie[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeadZhubajie,i);	
		}
		
		for(int i=0; i<button_HeadShaheshange.Length; i++)
		{
			UIManager.SetButtonEventHandler(button_HeadShaheshange[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeadShaheshange,i);	
		}
		
		for(int i=0; i<button_HeadBailongma.Length; i++)
		{
			UIManager.SetButtonEventHandler(button_HeadBailongma[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeadBailongma,i);	
		}
		
		base.OnLoad();
	}
	
	protected override void SetUI(params object[] uiParams)
	{
		base.SetUI(uiParams);
	}
	
	protected override void OnLoadData()
	{
		InitData();
		
		base.OnLoadData();
	}
	protected override void OnRelease()
	{
		
		base.OnRelease();
	}
	
	
	private void InitData()
	{
		// For each hero, skins fill sprite slots in the dictionary's enumeration order: the n-th
		// entry fills slot n whatever its int key. SetSelectSprite later looks skins up by key, so
		// the two only line up when the keys run 0, 1, 2 in that order.
		foreach(KeyValuePair<EnumHeroCharactorID,Dictionary<int,HeroSkinUIItemData>> item in heroSkinModule.dicUiHeroSkinList)
		{
			int index=0;
			foreach(KeyValuePair<int,HeroSkinUIItemData> skinItem in item.Value)
			{
				switch(item.Key)
				{
				case EnumHeroCharactorID.Skin_Tangseng:
					AtlasManager.SetSpriteName(sprite_HeadTangseng[index],skinItem.Value.Icon);
					// Every open skin's marker is shown here, and the SetSelectSprite call below
					// hides all but the chosen one. If the chosen skin is not open,
					// SetSelectSprite returns before hiding anything and every open skin stays
					// marked.
					sprite_SelectTangseng[index].gameObject.SetActive(skinItem.Value.IsOpen);
					break;
				case EnumHeroCharactorID.Skin_Sunwukong:
					AtlasManager.SetSpriteName(sprite_HeadSunwukong[index],skinItem.Value.Icon);
					sprite_SelectSunwukong[index].gameObject.SetActive(skinItem.Value.IsOpen);
					break;
				case EnumHeroCharactorID.Skin_Zhubajie:
					AtlasManager.SetSpriteName(sprite_HeadZhubajie[index],skinItem.Value.Icon);
					sprite_SelectZhubajie[index].gameObject.SetActive(skinItem.Value.IsOpen);
					break;
				case EnumHeroCharactorID.Skin_Shaheshang:
					AtlasManager.SetSpriteName(sprite_HeadShaheshange[index],skinItem.Value.Icon);
					sprite_SelectShaheshange[index].gameObject.SetActive(skinItem.Value.IsOpen);
					break;
				case EnumHeroCharactorID.Skin_Bailongma:
					AtlasManager.SetSpriteName(sprite_HeadBailongma[index],skinItem.Value.Icon);
					sprite_SelectBailongma[index].gameObject.SetActive(skinItem.Value.IsOpen);
					break;
				default:
					break;
				}
				
				index++;
			}
			
			// Dictionary.Add throws if the hero is already present, so InitData relies on running
			// once per instance.
			selectSkinList.Add(item.Key,0);
			// The stored skin table is keyed by the hero enum cast to int. When an entry exists,
			// its value is the head index to highlight, otherwise index 0 is used. For example, a
			// stored value of 2 highlights slot 2 and sets selectSkinList to 2.
			if(heroSkinModule.GetAllHeroSkinList().ContainsKey((int)item.Key))
			{
				int skinId=heroSkinModule.GetAllHeroSkinList()[(int)item.Key];
				SetSelectSprite(item.Key,skinId);
			}
			else
			{
				SetSelectSprite(item.Key,0);
			}
		}
	}
	
	
	
	private void ButtonOnClick_Close(ButtonScript obj,object args, object param1, object param2)
	{
		UIManager.Instance.CloseMutexUI(GetUIType());
	}

	
	private void ButtonOnClick_SkinSet(ButtonScript obj,object args, object param1, object param2)
	{
		// param1 is the confirm button's loop index from OnLoad; a value outside 0 to 4 keeps the
		// default of Skin_Tangseng.
		int seletedHero=int.Parse(param1.ToString());
		EnumHeroCharactorID selectedHeroId=EnumHeroCharactorID.Skin_Tangseng;
		switch(seletedHero)
		{
		case 0:
			selectedHeroId=EnumHeroCharactorID.Skin_Tangseng;
			break;
		case 1:
			selectedHeroId=EnumHeroCharactorID.Skin_Sunwukong;
			break;
		case 2:
			selectedHeroId=EnumHeroCharactorID.Skin_Zhubajie;
			break;
		case 3:
			selectedHeroId=EnumHeroCharactorID.Skin_Shaheshang;
			break;
		case 4:
			selectedHeroId=EnumHeroCharactorID.Skin_Bailongma;
			break;
		default:
			break;
		}
		
		// A request goes out only when the pick differs from the stored skin or, for a hero with
		// no stored skin, when the pick is not 0. For example, stored 1 and picked 3 sends 3,
		// while no stored entry and a pick of 0 sends nothing.
		if(heroSkinModule.GetAllHeroSkinList().ContainsKey((int)selectedHeroId))
		{
			if(heroSkinModule.GetAllHeroSkinList()[(int)selectedHeroId]!=selectSkinList[selectedHeroId])
			{
				heroSkinModule.SendChangeHeroSkinData(0,(int)selectedHeroId,selectSkinList[selectedHeroId]);
			}
		}
		else
		{
			if(selectSkinList[selectedHeroId]!=0)
			{
				heroSkinModule.SendChangeHeroSkinData(0,(int)selectedHeroId,selectSkinList[selectedHeroId]);
			}
		}
	}
	
	private void ButtonOnClick_HeadTangseng(ButtonScript obj,object args, object param1, object param2)
	{
		// No lock check happens here; SetSelectSprite does it.
		int headIndex=int.Parse(param1.ToString());
		SetSelectSprite(EnumHeroCharactorID.Skin_Tangseng,headIndex);	
	}
	

	private void ButtonOnClick_HeadSunwukong(ButtonScript obj,object args, object param1, object param2)
	{
		int headIndex=int.Parse(param1.ToString());
		SetSelectSprite(EnumHeroCharactorID.Skin_Sunwukong,headIndex);	
	}
	

	private void ButtonOnClick_HeadZhubajie(ButtonScript obj,object args, object param1, object param2)
	{
		int headIndex=int.Parse(param1.ToString());
		SetSelectSprite(EnumHeroCharactorID.Skin_Zhubajie,headIndex);	
	}
	
	
	private void ButtonOnClick_HeadShaheshange(ButtonScript obj,object args, object param1, object param2)
	{
		int headIndex=int.Parse(param1.ToString());
		SetSelectSprite(EnumHeroCharactorID.Skin_Shaheshang,headIndex);	
	}
	
	
	private void ButtonOnClick_HeadBailongma(ButtonScript obj,object args, object param1, object param2)
	{
		int headIndex=int.Parse(param1.ToString());
		SetSelectSprite(EnumHeroCharactorID.Skin_Bailongma,headIndex);	
	}

	
	private void SetSelectSprite(EnumHeroCharactorID charactorId,int headIndex)
	{
		// A skin that is not open shows a tip and returns before selectSkinList or the markers
		// change, so the previous pick stays. headIndex must be a key in this hero's skin table.
		if(!heroSkinModule.dicUiHeroSkinList[charactorId][headIndex].IsOpen)
		{
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000806));
			return;
		}
		selectSkinList[charactorId]=headIndex;
		// Only the marker at headIndex stays active in the hero's array; an index past the end of
		// the array leaves every marker hidden.
		switch(charactorId)
		{
		case EnumHeroCharactorID.Skin_Tangseng:
			for(int i=0; i<sprite_SelectTangseng.Length; i++)
			{
				if(i==headIndex)
				{
					sprite_SelectTangseng[i].gameObject.SetActive(true);	
				}
				else
				{
					sprite_SelectTangseng[i].gameObject.SetActive(false);
				}
			}
			break;
		case EnumHeroCharactorID.Skin_Sunwukong:
			for(int i=0; i<sprite_SelectSunwukong.Length; i++)
			{
				if(i==headIndex)
				{
					sprite_SelectSunwukong[i].gameObject.SetActive(true);	
				}
				else
				{
					sprite_SelectSunwukong[i].gameObject.SetActive(false);
				}
			}
			break;
		case EnumHeroCharactorID.Skin_Zhubajie:
			for(int i=0; i<sprite_SelectZhubajie.Length; i++)
			{
				if(i==headIndex)
				{
					sprite_SelectZhubajie[i].gameObject.SetActive(true);	
				}
				else
				{
					sprite_SelectZhubajie[i].gameObject.SetActive(false);
				}
			}
			break;
		case EnumHeroCharactorID.Skin_Shaheshang:
			for(int i=0; i<sprite_SelectShaheshange.Length; i++)
			{
				if(i==headIndex)
				{
					sprite_SelectShaheshange[i].gameObject.SetActive(true);	
				}
				else
				{
					sprite_SelectShaheshange[i].gameObject.SetActive(false);
				}
			}
			break;
		case EnumHeroCharactorID.Skin_Bailongma:
			for(int i=0; i<sprite_SelectBailongma.Length; i++)
			{
				if(i==headIndex)
				{
					sprite_SelectBailongma[i].gameObject.SetActive(true);	
				}
				else
				{
					sprite_SelectBailongma[i].gameObject.SetActive(false);
				}
			}
			break;
		default:
			break;
		}
	}
}
