/*
 * Shows an enemy team's heroes as 3D models on a sliding role panel. A side panel shows the stats,
 * friendships, stars and six equipment slots of the hero at BattleOtherTeamUIData.CurrentIndex.
 * Start builds the models, publishes both panels through BattleOtherTeamUIData and fills the side
 * panel, then either snaps to the partner page or tweens to the current hero. Drag cells and the
 * partner page change CurrentIndex and post "ui_battleTeam_Move". This class answers by tweening
 * the panels and, once the role panel arrives, redrawing the side panel through setHeroValue,
 * which wipes everything with clearHeroValue first; equipment buttons open detail windows for the
 * item in the tapped slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleOtherTeamUIControl : MonoBehaviour
{
    public GameObject RolePanel;
    public GameObject ControlPanel;
	public UIPanel Panel_Partner;
	
	public UIButton[] Button_Equips;
	public UISprite[] Sprite_EquipsBackIcon;
	public UISprite[] Sprite_EquipsIcon;
	public UILabel[] Label_EquipsName;
	public UILabel[] Label_EquipsLevel;
	public UISprite[] Sprite_EquipsLevelBack;
    public PlayFrameAnimation[] Animation_EquipSuit;

	public UILabel[] label_BaowuJinglian;
	public UISprite[] sprite_BaowuJinglian;
    public UILabel label_Level;
    public UILabel label_Name;
    public UILabel label_Jingjie;
	public UILabel[] label_FriendShip;
	public UILabel label_Zizhi;
    public UILabel label_Life;
    public UILabel label_Attack;
    public UILabel label_PhyDefense;
    public UILabel label_MagicDefense;
	/// <summary>
	/// setStarNum shows as many of these as the hero's quality, and it treats their shared parent
	/// as the row that gets re-centred.
	/// </summary>
	public UISprite[] Sprite_Star = new UISprite[5];
	
	/// <summary>
	/// Stored as "atlas|sprite" strings taken from the first slot's icons in Awake; clearHeroValue
	/// puts every slot back to them.
	/// </summary>
	private string defaultBackIconName = string.Empty;
	private string defaultHeadIconName = string.Empty;
	
	private EnemyTeamModule enemyModule;
    /// <summary>
    /// Resting local position of the stars' parent, the base for horizontal centring in setStarNum.
    /// </summary>
    private Vector3 srcPos = Vector3.zero;
    /// <summary>
    /// Resting local position of the first star; its y is the baseline that stars are raised above
    /// or lowered below.
    /// </summary>
    private Vector3 spritePos = Vector3.zero;
	private List<int> suitEffectList;
	
	void Awake()
	{
        // Read before any star has been moved, so these are the layout's resting values.
        if (Sprite_Star.Length > 0)
        {
            Transform parentTs = Sprite_Star[0].transform.parent;
            spritePos = Sprite_Star[0].transform.localPosition;
            if (parentTs != null)
            {
                srcPos = parentTs.localPosition;
            }
        }

		for(int index = 0; index < Button_Equips.Length; index++)
		{
			// The click tag is parsed from the button name: a button named "Button_1000105" gets
			// tag 1000105, the same key ButtonOnClick_Equips looks up in dicHeroEquips.
			int tag = int.Parse(Button_Equips[index].name.Remove(0, "Button_".Length));
			UIManager.SetButtonEventHandler(Button_Equips[index].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Equips , tag , null);
		}
		// Registered here and removed in OnDestroy, so every move notification while this object
		// lives re-runs setPanelMoveToPos.
		MessageController.Instance.AddNotification("ui_battleTeam_Move" , SetPanelMoveTo);
		
		suitEffectList = new List<int>();
		
		// The "atlas|sprite" form matches what AtlasManager.SetSpriteName receives elsewhere (e.g.
		// "HeroItem|bg_common_headgray"), so the untouched look can be restored later.
		defaultBackIconName = Sprite_EquipsBackIcon[0].atlas.name + "|" + Sprite_EquipsBackIcon[0].spriteName;
		defaultHeadIconName = Sprite_EquipsIcon[0].atlas.name + "|" + Sprite_EquipsIcon[0].spriteName;
	}
	
    // Use this for initialization
    void Start()
    {
		enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
		
		// The loaded prefab is added as a child of Panel_Partner; the returned object is not kept.
		Object objPartnerCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheTeamUI_Partner_01");
		GameObject obj = (objPartnerCell as GameObject);
		GameObject target = NGUITools.AddChild(Panel_Partner.gameObject, obj);
		
		// Must run before any move, because it stores RolePanel and ControlPanel in
		// BattleOtherTeamUIData, which setPanelMoveToPartner and setPanelMoveToPos act on.
		initListRoleItem();//初始化角色列表
		setAllHeroValue();
		// The flag is consumed here, so only the first opening after it is set lands on the
		// partner page; otherwise the view tweens to CurrentIndex.
		if (BattleOtherTeamUIData.IsMoveToPartner)
		{
			BattleOtherTeamUIData.IsMoveToPartner = false;
			setPanelMoveToPartner();
		}
		else
		{
			setPanelMoveToPos();
		}
    }

	void OnDestroy()
	{
		MessageController.Instance.RemoveNotification("ui_battleTeam_Move" , SetPanelMoveTo);
	}
	
	void initListRoleItem()
	{
		// The drag cells, the partner page and the move methods all act on these static
		// references.
		BattleOtherTeamUIData.RolePanel = RolePanel;
		BattleOtherTeamUIData.ControlPanel = ControlPanel;
		
		// Only the first TeamHeroCount entries get a model on stage; later list positions are
		// partner slots.
		for(int index = 0 ;index < BattleOtherTeamUIData.TeamHeroCount; index++)
		{
			long heroId = enemyModule.GetTeamHeroList()[index];

			ItemData sourceData = enemyModule.GetHeroItemData(heroId);

            if (heroId != 0)
            {
                // Each model uses its prototype's UI scale shrunk to 93.5% in x and y; z is left
                // as is.
                Vector3 tmpUIScal = sourceData.heroPrototype.UIScal;
                tmpUIScal.x *= 0.9350f;
                tmpUIScal.y *= 0.9350f;

                GameObject rolePanelModel = Utilities.CreateUIModel(8, RolePanel,
                                                                    sourceData.HeroPrefabPath, tmpUIScal, false);
                // Models sit EachOffset apart along x, so moving RolePanel to -index*EachOffset
                // brings model index to the origin; an empty slot keeps its gap.
                rolePanelModel.transform.localPosition = new Vector3(index * BattleOtherTeamUIData.EachOffset, -100, -0.5f); ;
                rolePanelModel.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));

                // The cell handles taps (hero info) and drags (panel sliding) on this model.
                BattleOtherTeamUIControlCell toGameMainCell = rolePanelModel.AddComponent<BattleOtherTeamUIControlCell>();
                toGameMainCell.SetBattleTeamUIControlCellData(enemyModule.GetHeroItemData(heroId) as EnemyItemData, index);

                // NGUI sends OnClick, OnDrag and OnPress only to objects with a collider, so
                // without this box the model could not be tapped or dragged.
                BoxCollider box3D = rolePanelModel.AddComponent<BoxCollider>();
                box3D.size = new Vector3(2f, 4f, 1f);
                box3D.center = new Vector3(0, 1f, 0);
            }
		}
	}
	
	void setAllHeroValue()
	{
		// Each setHeroValue call starts with clearHeroValue, so after this loop the side panel
		// shows the last list entry, or stays empty if that entry is 0.
		for(int index = 0 ;index < enemyModule.GetTeamHeroList().Count ; index++)
		{
	        setHeroValue(index);		
		}
	}
	
    void setHeroValue(int index)
    {
        // A list value of 0 marks an empty slot: the panel is cleared and left blank.
        long teamHeroIndex = enemyModule.GetTeamHeroList()[index];

        clearHeroValue();

        if (teamHeroIndex == 0)
            return;

        EnemyItemData sourceData = enemyModule.GetHeroItemData(teamHeroIndex) as EnemyItemData;
		
		setHeroEquipValue(teamHeroIndex);
		// Friendship labels are filled by position, with different NGUI colour codes for active
		// and inactive entries; labels past the hero's count keep the empty text from
		// clearHeroValue.
		for (int i = 0 ;i < sourceData.friendshipFlags.Count ;i++)
		{
			FriendshipFlag friendshipFlag = sourceData.friendshipFlags[i];
			if(friendshipFlag.isActivate)
			{
				label_FriendShip[i].text = "[630000]" + friendshipFlag.friendShipPrototype.Name + "[-]";
			}
			else{
				label_FriendShip[i].text = "[9B9B9B]" + friendshipFlag.friendShipPrototype.Name + "[-]";		
			}
		}
		
        // A Hero shows its own level against the protagonist's, e.g. "35/40"; any other type shows
        // the protagonist level on both sides, e.g. "40/40".
        string tempLevel = enemyModule.GetProtagonistData().Level.ToString();

        if (sourceData.Type == BattleHeroType.Hero)
        {
            label_Level.text = sourceData.Level + "/" + tempLevel;
        }
        else
        {
            label_Level.text = tempLevel + "/" + tempLevel;
        }

        if (sourceData.Type == BattleHeroType.Hero)
        {
            // Non-Hero types show the enemy team's name in place of the prototype name.
            label_Name.text = Utilities.GetQualityColorStr(sourceData.heroPrototype.Quality) + sourceData.heroPrototype.Name;
        }
        else
        {
            label_Name.text = Utilities.GetQualityColorStr(sourceData.heroPrototype.Quality) + enemyModule.EnemyName;
        }
        label_Jingjie.text = "+" + sourceData.ClassLevel;
		
        label_Zizhi.text = string.Empty + sourceData.heroPrototype.Aptitude;

        // Stats are cast to int, so fractions are cut off: 1234.9 shows as 1234.
        label_Life.text = string.Empty + (int)sourceData.HP();
        label_Attack.text = string.Empty + (int)sourceData.Attack();
        label_PhyDefense.text = string.Empty + (int)sourceData.PhysicalDefense();
        label_MagicDefense.text = string.Empty + (int)sourceData.MagicDefense();
		
		setStarNum(sourceData.heroPrototype.Quality);
    }
	
	/// <summary>
	/// Shows starNum stars in a shallow arc and shifts the row so the visible stars are centred;
	/// starNum is the hero's quality.
	/// </summary>
	void setStarNum(int starNum)
	{
		Vector3 spritePos_1 = Vector3.zero;
		
		// Every star is first reset to the baseline y and hidden; the first starNum are then shown
		// and raised 0.6.
		for(int index = 0; index < Sprite_Star.Length; index++)
		{
			Sprite_Star[index].gameObject.SetActive(false);
			spritePos_1 = Sprite_Star[index].transform.localPosition;
			spritePos_1.y = spritePos.y;
			Sprite_Star[index].transform.localPosition = spritePos_1;
			
			if (index < starNum)
			{
				Sprite_Star[index].gameObject.SetActive(true);
				spritePos_1.y = spritePos.y + 0.6f;
				Sprite_Star[index].transform.localPosition = spritePos_1;
			}
		}
		
		if (Sprite_Star.Length > 0)
		{
            //均摊星星对齐
			float tmpPosX = (Sprite_Star.Length - starNum)*0.5f*Sprite_Star[0].transform.localScale.x;
            // The parent moves right by half a star scale for each unused slot: with five slots
            // and three stars the shift is (5-3)*0.5 = 1 star scale from srcPos.
            spritePos_1 = new Vector3(srcPos.x, srcPos.y, srcPos.z);
            spritePos_1.x = srcPos.x + tmpPosX;
			Transform tmpTs = Sprite_Star[0].transform.parent;
            if (tmpTs != null)
            {
                tmpTs.localPosition = spritePos_1;
            }

			// With more than two stars, the first and last shown stars drop to 0.6 below the
			// baseline, 1.2 under the raised middle ones; with two or fewer all shown stars stay
			// raised.
			if (starNum > 2)
			{
				spritePos_1 = Sprite_Star[0].transform.localPosition;
				spritePos_1.y = spritePos.y - 0.6f;
				Sprite_Star[0].transform.localPosition = spritePos_1;
				
				spritePos_1 = Sprite_Star[starNum-1].transform.localPosition;
				spritePos_1.y = spritePos.y - 0.6f;
				Sprite_Star[starNum-1].transform.localPosition = spritePos_1;
			}
		}
	}
	
	/// <summary>
	/// Fills the equipment slots from the hero's dicHeroEquips, treating each slot as either a
	/// treasure or a piece of equipment.
	/// </summary>
	void setHeroEquipValue(long heroId)
	{
		EnemyItemData heroItem = enemyModule.GetHeroItemData(heroId) as EnemyItemData;
		
		// Exactly six slots are walked, so every equipment array needs at least six entries.
		for(int index = 0 ; index < 6 ; index++)
		{
			Animation_EquipSuit[index].gameObject.SetActive(false);
			// The slot key comes from the label name: "Label_EquipName_1000105" gives 1000105.
			int labelIndex = int.Parse(Label_EquipsName[index].name.Remove(0, "Label_EquipName_".Length));
			
			if(heroItem.dicHeroEquips.ContainsKey(labelIndex) && heroItem.dicHeroEquips[labelIndex] != 0)
			{
				// Keys 1000105 and 1000106 take the treasure branch and feed refine widgets 0 and
				// 1; every other key is read as equipment.
				if(labelIndex == 1000105 ||  labelIndex == 1000106)
				{
					TreasureItemData treasureItem = enemyModule.GetTreasureItemData(heroItem.dicHeroEquips[labelIndex]);
					
					// An id with no item data or with template 0 skips the slot and leaves the
					// cleared defaults.
					if(treasureItem == null || treasureItem.TemplateID == 0)
					{
						continue;
					}
					Label_EquipsName[index].text = Utilities.GetQualityColorStr(treasureItem.talismanPrototype.Quality) + treasureItem.talismanPrototype.Name;
					Label_EquipsLevel[index].text = string.Empty + treasureItem.StrengLevel;
					AtlasManager.SetSpriteName(Sprite_EquipsIcon[index],treasureItem.talismanPrototype.Icon);
					AtlasManager.SetSpriteName(Sprite_EquipsBackIcon[index],treasureItem.talismanPrototype.BackIcon1);
					
	                setEquipLevelBackIcon((int)ConstEquipTreasureType.TreasureType, index, null, treasureItem);
					if(labelIndex == 1000105)
					{
						label_BaowuJinglian[0].text = string.Empty + treasureItem.RefineLevel;
						sprite_BaowuJinglian[0].gameObject.SetActive(true);
					}
					else
					{
						label_BaowuJinglian[1].text = string.Empty + treasureItem.RefineLevel;
						sprite_BaowuJinglian[1].gameObject.SetActive(true);
					}
					
				}
				else
				{
					EquipItemData equipItem = enemyModule.GetEquipItemData(heroItem.dicHeroEquips[labelIndex]);
					if(equipItem == null|| equipItem.TemplateId == 0)
					{
						continue;
					}
					
					// A non-zero SetID enables the suit animation on this slot.
					if(equipItem.equipmentPrototype.SetID != 0)
					{
						Animation_EquipSuit[index].gameObject.SetActive(true);
					}
					
					
					Label_EquipsName[index].text = Utilities.GetQualityColorStr(equipItem.equipmentPrototype.Quality) + equipItem.equipmentPrototype.Name;
					Label_EquipsLevel[index].text = string.Empty + equipItem.StrengLevel;
					AtlasManager.SetSpriteName(Sprite_EquipsIcon[index],equipItem.equipmentPrototype.Icon);
					AtlasManager.SetSpriteName(Sprite_EquipsBackIcon[index],equipItem.equipmentPrototype.BackIcon1);
					
	                setEquipLevelBackIcon((int)ConstEquipTreasureType.EquipType, index, equipItem, null);
				}
				

			}
		}
	}

	//装备和宝物框背景颜色设置
    void setEquipLevelBackIcon(int type, int index, EquipItemData equipItemData, TreasureItemData treasureItemData)
    {
        // Frames are picked by quality-1, so quality must be 1 to 5: quality 1 gives the first
        // name and quality 5 the last.
        string[] iconNameArray = new string[]{"kuang_hei", 
				                              "kuang_bai", 
				                              "kuang_lv", 
				                              "kuang_lan", 
				                              "kuang_zi"};

        // The frame is enabled here; clearHeroValue only resets its sprite to the first name and
        // never hides it.
        Sprite_EquipsLevelBack[index].gameObject.SetActive(true);
        if (type == (int)ConstEquipTreasureType.EquipType)
        {
            AtlasManager.SetSpriteName(Sprite_EquipsLevelBack[index], iconNameArray[equipItemData.equipmentPrototype.Quality - 1]);
        }
        else if (type == (int)ConstEquipTreasureType.TreasureType)
        {
            AtlasManager.SetSpriteName(Sprite_EquipsLevelBack[index], iconNameArray[treasureItemData.talismanPrototype.Quality - 1]);
        }
		
    }
	
	/// <summary>
	/// Blanks every label and resets icons, frames and stars, so a hero or slot without data shows
	/// the default look; setHeroValue calls it before every fill.
	/// </summary>
	void clearHeroValue()
	{
		for(int index = 0 ; index < Label_EquipsName.Length; index++)
		{
			Label_EquipsName[index].text = string.Empty;
			Label_EquipsLevel[index].text = string.Empty;
			AtlasManager.SetSpriteName(Sprite_EquipsLevelBack[index],"kuang_hei");
		}
		for(int index = 0 ; index < label_BaowuJinglian.Length ; index++ )
		{
			label_BaowuJinglian[index].text = string.Empty;
			sprite_BaowuJinglian[index].gameObject.SetActive(false);
		}
		for(int index = 0 ; index < label_FriendShip.Length ; index++)
		{
			Animation_EquipSuit[index].gameObject.SetActive(false);
			// Icons go back to the atlas|sprite pairs captured in Awake.
			AtlasManager.SetSpriteName(Sprite_EquipsIcon[index], defaultHeadIconName);
			AtlasManager.SetSpriteName(Sprite_EquipsBackIcon[index], defaultBackIconName);
			
			label_FriendShip[index].text = string.Empty;
		}

        label_Level.text = string.Empty;
        label_Name.text = string.Empty;
        label_Jingjie.text = string.Empty;
		
        label_Zizhi.text = string.Empty;

        label_Life.text = string.Empty;
        label_Attack.text = string.Empty;
        label_PhyDefense.text = string.Empty;
        label_MagicDefense.text = string.Empty;
		
		for(int index = 0 ; index < Sprite_Star.Length; index++)
		{
			Sprite_Star[index].gameObject.SetActive(false);
		}
		
	}
	
    //收到拖拽用模型回复排列的NOTI
    void SetPanelMoveTo(Notification notify)
    {
        // Each "ui_battleTeam_Move" post comes after CurrentIndex has changed, and tweens the view
        // to the new index.
        setPanelMoveToPos();
    }
	
	#region Callback
	
    void ButtonOnClick_Equips(ButtonScript obj, object args, object param1, object param2)
    {
		// param1 is the tag parsed from the button name in Awake, i.e. the slot's dicHeroEquips
		// key.
		int posTag = (int)param1;
		
		
		// The slot belongs to whichever hero is currently centred, not to the button.
		long heroId = enemyModule.GetTeamHeroList()[BattleOtherTeamUIData.CurrentIndex];
		
		// An empty hero slot shows localized text 30070 as a tip and stops.
		if(heroId == 0)
		{
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30070));
			return;
		}
		
		EnemyItemData heroItem = enemyModule.GetHeroItemData(heroId) as EnemyItemData;
		
		long equipId = 0;
		// A missing key counts as id 0, so nothing opens.
		if(heroItem.dicHeroEquips.ContainsKey(posTag))
		{
			equipId = heroItem.dicHeroEquips[posTag];
		}
		
		if(equipId != 0)
		{
			if(posTag == 1000105 ||  posTag == 1000106)
			{
				TreasureItemData treasureItem = enemyModule.GetTreasureItemData(equipId);
				if(treasureItem == null || treasureItem.TemplateID == 0)
				{
					return;
				}
				//打开宝物详细 无羁绊是有羁绊
				if(treasureItem.talismanPrototype.dicFetter.Count > 0)
				{
					// The detail window receives the calling UI type, the item, the hero id and
					// the slot key as its argument array.
					UIManager.Instance.OpenMutexUI(true, EnumUIType.theTreasureInfoUI, new object[]{EnumUIType.theOtherTeamUI, treasureItem, heroId, posTag});
				}
				else
				{
					UIManager.Instance.OpenMutexUI(true, EnumUIType.theNoFetterTreasureInfoUI, new object[]{EnumUIType.theOtherTeamUI, treasureItem, heroId, posTag});
				}
			}
			else
			{
				EquipItemData equipItem = enemyModule.GetEquipItemData(equipId);
				if(equipItem == null || equipItem.TemplateId == 0)
				{
					return;
				}
				// Set items open the suit window and others the plain one; each window is opened
				// first and then given the item.
				if(equipItem.equipmentPrototype.SetID == 0)
				{
					UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipInfoUI);
					EquipInfoUI tempEquipInfoUI = UIManager.Instance.GetUI<EquipInfoUI>(EnumUIType.theEquipInfoUI);
					tempEquipInfoUI.SetEquipInfoUIData(equipItem, EnumUIType.theOtherTeamUI);
				}
				else
				{
					UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipInfoSuitUI);
					EquipInfoSuitUI tempEquipInfoSuitUI = UIManager.Instance.GetUI<EquipInfoSuitUI>(EnumUIType.theEquipInfoSuitUI);
					tempEquipInfoSuitUI.SetEquipInfoSuitUIData(equipItem, EnumUIType.theOtherTeamUI);
				}
			
			}
		}
	}
	
	#endregion
	
	void setPanelMoveToPartner()
	{
        // Snaps without a tween, which is used when the screen opens straight on the partner page.
        BattleOtherTeamUIData.ControlPanel.transform.localPosition = BattleOtherTeamUIData.MovePartnerPos;

        MessageController.Instance.SendNotification("ui_battleTeam_Move_Select", (object)this, BattleOtherTeamUIData.CurrentIndex, false);
	}
	
	void setPanelMoveToPos()
	{
        // CurrentIndex equal to TeamHeroCount is the partner page, one step past the last hero;
        // only the control panel moves there and the role panel stays put.
        if (BattleOtherTeamUIData.CurrentIndex == BattleOtherTeamUIData.TeamHeroCount)
		{
			iTween.MoveTo(BattleOtherTeamUIData.ControlPanel, iTween.Hash
                                              (
                                              "position", BattleOtherTeamUIData.MovePartnerPos, 
                                              "islocal", true, 
                                              "delay", 0f,
                                              "time", BattleOtherTeamUIData.MoveTime
                                              ));
		}
		else
		{
            iTween.MoveTo(BattleOtherTeamUIData.ControlPanel, iTween.Hash
			                                  (
			                                  "position", Vector3.zero, 
			                                  "islocal", true, 
			                                  "delay", 0f,
                                              "time", BattleOtherTeamUIData.MoveTime
			                                  ));
			
            // E.g. index 2 with an EachOffset of 300 moves RolePanel to x = -600, which puts the
            // model placed at 600 by initListRoleItem at the origin.
            Vector3 moveToVector = new Vector3(-BattleOtherTeamUIData.CurrentIndex * BattleOtherTeamUIData.EachOffset, 0, 0);
            // moveIntoComplete refreshes the side panel when the role panel arrives, so stats
            // change only once the slide ends.
            iTween.CompleteMethod completeDelete = moveIntoComplete;

            iTween.MoveTo(BattleOtherTeamUIData.RolePanel, iTween.Hash
                                              (
                                              "position", moveToVector,
                                              "islocal", true,
                                              "delay", 0f,
                                              "time", BattleOtherTeamUIData.MoveTime,
                                              "oncomplete", completeDelete
                                              ));
		}

        // Listeners are told of the new index in both branches.
        MessageController.Instance.SendNotification("ui_battleTeam_Move_Select", (object)this, BattleOtherTeamUIData.CurrentIndex, false);
	}

    void moveIntoComplete()
    {
        // The partner index (TeamHeroCount) and negative values have no hero, so they leave the
        // panel as it is.
        if (BattleOtherTeamUIData.CurrentIndex >= 0 && BattleOtherTeamUIData.CurrentIndex < BattleOtherTeamUIData.TeamHeroCount)
        {
            setHeroValue(BattleOtherTeamUIData.CurrentIndex);
        }
    }
}
