/*
 * Shows a detail screen for one hero, either one of the player's own (HeroItemData) or an enemy's
 * (EnemyItemData). OnLoad looks up the modules, binds the buttons, registers the "DischargeHero"
 * listener and hides every button. Later, SetHeroInfoUIData or SetEnemyInfoUIData stores the data
 * together with the screen it came from, then runs InitButtons and fills the model, portrait
 * frame, name, stats, stars and the vertically stacked skill, friendship, talent and description
 * panels. The stored openType and addTeamPos decide which buttons appear and where Back and Change
 * lead. The unload button sends a "DischargeHero" notification, and its reply reloads the team
 * data and reopens the team screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
/// <summary>
/// 武将详细信息界面
/// </summary>
public class HeroInfoUI : BaseUI {

    /// <summary>
    /// Set only by SetHeroInfoUIData; read by InitButtons in the theTeamUI case, by InitData and
    /// SetAttributeData, and by the advance, strengthen and unload handlers.
    /// </summary>
    private HeroItemData source;           //武将信息数据
    /// <summary>
    /// Set only by SetEnemyInfoUIData and read only by initOtherData and setOtherAttributeData.
    /// </summary>
    private EnemyItemData enemySource;     //敌方武将信息数据
    /// <summary>
    /// Compared with BattleTeamUIData.teamHeroCount (or BattleOtherTeamUIData.TeamHeroCount in
    /// Back). Values below the count take one button set and one Back path; values at or above it
    /// take the other. It is also passed on to the hero change screen.
    /// </summary>
    private int addTeamPos;                //上阵位置
    /// <summary>
    /// A copy of the last non-empty SetUI parameters, used only when Back returns to
    /// theOfficialEventsUI so that screen reopens with the same arguments.
    /// </summary>
    private object[] returnParse;          //返回时使用的界面参数
	private HeroModule heroModule;
	private BattleTeamModule battleTeamModule;
	private EnemyTeamModule enemyModule;
	
	public UIButton button_Close;             //关闭按钮
	public UIButton button_HeroChange;        //更换武将按钮
	public UIButton button_HeroJinjie;        //武将进阶按钮
	public UIButton button_HeroQianghua;      //强化按钮
	public UIButton button_HeroLock;          //武将锁按钮
	
	public UIButton button_Back;              //返回按钮
	public UIButton button_Xiexia;              //缷下按钮
	
	public GameObject panel_Head;             //人物头像panel
    public UISprite sprite_HeadBack;          //人物头像背景Sprite
    public UISprite sprite_HeadBackBox;       //人物头像背景框Sprite
    public UISprite sprite_Kind;              //人物类型Sprite

    public UILabel label_Name;                //姓名Label
	public UILabel label_Jinjie;              //进阶Label
	public UILabel[] label_BasicAttribute;     //基础属性
	
	public UISprite[] sprite_Star;            //星级Sprite
	public GameObject panel_Skill;            //技能panel
	public UILabel[] label_SkillName;         //技能名称Label[]
	public UILabel[] label_SkillShuoming;     //技能说明Label[]
	
	public GameObject panel_Friendship;       // 羁绊
	public UISprite sprite_FriendshipImage;   // 羁绊
	
	public GameObject panel_Tianfu;           // 天赋
	public UISprite sprite_TianfuImage;       // 天赋
	
	public GameObject panel_Desc;             // 描述 
	public UISprite sprite_DescImage;         // 描述
	
	public GameObject cellFather;             //cell的父节点

    /// <summary>
    /// Stays none unless a setter runs; with none, Back just closes this screen instead of opening
    /// another.
    /// </summary>
    EnumUIType openType = EnumUIType.none;          //进入武将界面的类型
    EnumHeroUIListType listType = EnumHeroUIListType.heroList;
	/// <summary>
	/// Holds the star row's parent position as it was at load time. SetStarNum resets to it before
	/// shifting, so the centering offset does not pile up across repeated displays.
	/// </summary>
	Vector3 starSrcPos = Vector3.zero;
	
	public override EnumUIType GetUIType ()
	{
		return EnumUIType.theHeroInfoUI;
	}
	
	protected override void OnLoad ()
	{
		//初始化界面所有数据
		heroModule = ModuleManager.Instance.GetModule<HeroModule>();
		battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
		enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
		
        // Must run before any SetStarNum call, because SetStarNum moves this same parent
        // transform.
        starSrcPos = sprite_Star[0].transform.parent.localPosition;
		//绑定按钮事件
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, null, null);
        UIManager.SetButtonEventHandler(button_HeroChange.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeroChange, null, null);
        UIManager.SetButtonEventHandler(button_HeroJinjie.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeroJinjie, null, null);
        UIManager.SetButtonEventHandler(button_HeroQianghua.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeroQianghua, null, null);
        UIManager.SetButtonEventHandler(button_HeroLock.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeroLock, null, null);
        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back, null, null);
        UIManager.SetButtonEventHandler(button_Xiexia.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Xiexia, null, null);
		// Paired with RemoveNotification in OnRelease, so the reply handler is only registered
		// while this screen is loaded.
		MessageController.Instance.AddNotification("DischargeHero", ResponseHeroXiexiaData);
		// InitButtons mostly only switches buttons on, so this initial hide is what gives the
		// theHeroUI, theTeamUI and default cases a clean starting state.
		HideAllButtons();
		
		base.OnLoad ();
	}
	
	protected override void SetUI (params object[] uiParams)
	{
		//保存参数，返回时使用
		if (uiParams != null && uiParams.Length > 0)
		{
			// Only a non-null, non-empty parameter list replaces returnParse; otherwise the
			// previous copy is kept.
			returnParse = new object[uiParams.Length];
			for (int i = 0; i < uiParams.Length; i++)
			{
				returnParse[i] = uiParams[i];
			}
		}
		base.SetUI (uiParams);
	}
	
	protected override void OnLoadData ()
	{
		base.OnLoadData ();
	}

    //设置界面数据
    // addTeamPos is 0 when the hero is only shown, not being put into a team slot (the callers' 0).
    public void SetHeroInfoUIData(HeroItemData source, EnumUIType openType,EnumHeroUIListType type, int addTeamPos = 0)
    {
        // All four fields must be set before Show, because InitButtons and InitData read them.
        this.source = source;
        this.openType = openType;
        this.listType = type;
        this.addTeamPos = addTeamPos;
		
		IOSAdapter();
		Show();
    }

    //设置敌方武将界面数据
    public void SetEnemyInfoUIData(EnemyItemData source, EnumUIType openType, EnumHeroUIListType type, int addTeamPos)
    {
        // Only the enemy fields are set here; source keeps whatever it held before.
        this.enemySource = source;
        this.openType = openType;
        this.listType = type;
        this.addTeamPos = addTeamPos;

        IOSAdapter();
        showOther();
    }
	
	protected override void OnRelease ()
	{
		MessageController.Instance.RemoveNotification("DischargeHero", ResponseHeroXiexiaData);
		base.OnRelease ();
	}
	
	//隐藏所有按钮
	void HideAllButtons()
	{
		button_HeroChange.gameObject.SetActive (false);
		button_HeroLock.gameObject.SetActive (false);
		button_HeroJinjie.gameObject.SetActive (false);
		button_HeroQianghua.gameObject.SetActive (false);
		button_Back.gameObject.SetActive (false);
		button_Xiexia.gameObject.SetActive (false);
	}
	
	void Show()
	{
		InitButtons();
		
		InitData();
	}

	void showOther()
	{
		InitButtons();

		initOtherData();
	}
	
	void InitButtons()
	{
		// Picks the visible buttons from the screen this one was opened from. The theOtherTeamUI
		// and theHeroChangeUI cases hide everything first and leave only Back.
		switch(openType)
		{
		case EnumUIType.theHeroUI:
            // 更换按钮          
            if (listType == EnumHeroUIListType.heroList)
            {
                button_HeroChange.gameObject.SetActive(true);
            }
            else
            {                
                button_Back.gameObject.SetActive(true);
            }
			break;
		case EnumUIType.theTeamUI:
            // 更换武将
            if (addTeamPos < BattleTeamUIData.teamHeroCount)
            {
                if (source.Type == HeroType.MAINHERO)
                {
                    button_HeroChange.gameObject.SetActive(true);
                    button_HeroJinjie.gameObject.SetActive(true);
                    button_HeroQianghua.gameObject.SetActive(true);
                }
                else
                {
                    button_HeroJinjie.gameObject.SetActive(true);
                }
            }
            else
            {
                button_HeroChange.gameObject.SetActive(true);
                button_Xiexia.gameObject.SetActive(true);
            }
			break;
		case EnumUIType.theOtherTeamUI:
			HideAllButtons();
			button_Back.gameObject.SetActive(true);
			break;
		case EnumUIType.theHeroChangeUI:
			HideAllButtons();
			button_Back.gameObject.SetActive(true);
			break;
		default:
			button_Back.gameObject.SetActive(true);
			break;
		}
	}
	
	void InitData()
	{
        //创建并设置人物怪物模型
		GameObject heroModel = Utilities.CreateUIModel(9,MainPanel.gameObject,source.HeroPrefabPath,source.heroPrototype.UIScal,true);

        // Quality is used as a 1-based index: quality 1 picks element 0, so quality must be at
        // least 1 and no larger than the sprite name arrays.
        AtlasManager.SetSpriteName (sprite_HeadBack, SpriteNamesList.HeroInfoHeadBackIcon [source.heroPrototype.Quality - 1]);
        AtlasManager.SetSpriteName (sprite_HeadBackBox, SpriteNamesList.HeroInfoHeadBackBoxIcon [source.heroPrototype.Quality - 1]);

        if (source.Type == HeroType.MAINHERO)
        {
            AtlasManager.SetSpriteName (sprite_Kind, source.heroPrototype.TypeIcon);
        }
        else
        {
            // Nothing in this class makes sprite_Kind active again, so once hidden it stays hidden
            // for later main heroes shown on the same instance.
            sprite_Kind.gameObject.SetActive (false);
        }

        heroModel.transform.localPosition = new Vector3(22.4f,-118.2f,-1);
        heroModel.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));		
		
		// 姓名
		if(source.Type == HeroType.MAINHERO)
		{
			label_Name.text = Utilities.GetQualityColorStr(source.heroPrototype.Quality) + source.heroPrototype.Name;
		}
		else
			label_Name.text = Utilities.GetQualityColorStr(source.heroPrototype.Quality) + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);

		// 进阶
        label_Jinjie.text = "" + source.ClassLevel;
		// 基础属性
        label_BasicAttribute[0].text = ""+ source.heroPrototype.Aptitude; // 资质
        // Shown as the hero level over the player's MajorLevel, e.g. "35/40".
        label_BasicAttribute[1].text = source.Level + "/" + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel); // 等级
        // Own heroes use the computed Godhood, Force and Spirit methods, while the enemy path
        // reads the prototype fields directly.
        label_BasicAttribute[2].text = "" + source.Godhood(); // 仙
        label_BasicAttribute[3].text = "" + source.Force(); // 武
        label_BasicAttribute[4].text = "" + source.Spirit(); // 道
        // The cast to int drops the fraction, so an HP of 1234.9 is shown as 1234.
        label_BasicAttribute[5].text = "" + (int)source.HP();
        label_BasicAttribute[6].text = "" + (int)source.Attack();
        label_BasicAttribute[7].text = "" + (int)source.PhysicalDefense(); // 物
        label_BasicAttribute[8].text = "" + (int)source.MagicDefense(); // 术

		// Star count equals quality, so a quality 3 hero shows three stars.
		SetStarNum(source.heroPrototype.Quality);
		SetAttributeData();
	}

	//设置敌方武将的基础数据
	void initOtherData()
	{
		// Mirrors InitData but reads from enemySource and takes the non-main-hero name from the
		// enemy module instead of the player.
		var proto = enemySource.heroPrototype;
		int quality = proto.Quality;

		GameObject enemyModel = Utilities.CreateUIModel(9, MainPanel.gameObject, enemySource.HeroPrefabPath, proto.UIScal, true);

		AtlasManager.SetSpriteName(sprite_HeadBack, SpriteNamesList.HeroInfoHeadBackIcon[quality - 1]);
		AtlasManager.SetSpriteName(sprite_HeadBackBox, SpriteNamesList.HeroInfoHeadBackBoxIcon[quality - 1]);

		bool isMainHero = enemySource.Type == HeroType.MAINHERO;
		if (isMainHero)
			AtlasManager.SetSpriteName(sprite_Kind, proto.TypeIcon);
		else
			sprite_Kind.gameObject.SetActive(false);

		enemyModel.transform.localPosition = new Vector3(22.4f, -118.2f, -1);
		enemyModel.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));

		// 姓名
		string colorStr = Utilities.GetQualityColorStr(quality);
		label_Name.text = isMainHero ? colorStr + proto.Name : colorStr + enemyModule.EnemyName;

		// 进阶
		label_Jinjie.text = "" + enemySource.ClassLevel;
		// 基础属性
		label_BasicAttribute[0].text = "" + proto.Aptitude; // 资质
		// Unlike the own-hero path, the level is shown alone, with no cap after a slash.
		label_BasicAttribute[1].text = enemySource.Level.ToString(); // 等级
		label_BasicAttribute[2].text = "" + proto.Godhood; // 仙
		label_BasicAttribute[3].text = "" + proto.Force; // 武
		label_BasicAttribute[4].text = "" + proto.Spirit; // 道
		label_BasicAttribute[5].text = "" + (int)enemySource.HP();
		label_BasicAttribute[6].text = "" + (int)enemySource.Attack();
		label_BasicAttribute[7].text = "" + (int)enemySource.PhysicalDefense(); // 物
		label_BasicAttribute[8].text = "" + (int)enemySource.MagicDefense(); // 术

		SetStarNum(quality);
		setOtherAttributeData();
	}

	//设置敌方武将的技能，羁绊，天赋和描述数据
	void setOtherAttributeData()
	{
		var proto = enemySource.heroPrototype;

		//技能
		for (int index = 0; index < 2; index++)
		{
			SkillPrototype skill = PrototypeManager.Instance.GetPrototype<SkillPrototype>(proto.skillIDList[index]);
			label_SkillName[index].text = skill.Name;
			label_SkillShuoming[index].text = skill.Desc;
		}

		//羁绊
		Vector3 friendPos = panel_Friendship.transform.localPosition;
		float posY = friendPos.y;
		panel_Friendship.transform.localPosition = new Vector3(friendPos.x, posY, friendPos.z);

		int friendRows = proto.friendshipList.Count;
		// Fewer than two friendships still reserve two rows. With 3 friendships the background is
		// 90 high and posY drops by 3*30+20 = 110; with 0 or 1 it is 60 high and drops by 80.
		if (friendRows <= 1)
			friendRows = 2;
		posY += -friendRows * 30 - 20;

		Transform friendBack = sprite_FriendshipImage.transform;
		friendBack.localScale = new Vector3(friendBack.localScale.x, friendRows * 30, 1);

		// The background height comes from the prototype's friendship list, but the drawn rows
		// come from enemySource.friendshipFlags, so the two counts can differ.
		int flagCount = enemySource.friendshipFlags.Count;
		if (flagCount > 0)
		{
			for (int row = 0; row < flagCount; row++)
			{
				FriendshipFlag flag = enemySource.friendshipFlags[row];
				// Rows sit 25 apart starting at y 10: row 0 at 10, row 1 at -15, row 2 at -40.
				// Names are drawn at x -120 and descriptions at x -65.
				float rowY = -row * 25 + 10;
				UILabel nameLabel = Utilities.CreateUILabel(panel_Friendship, new Vector3(-120, rowY, 0), new Vector3(10, 10, 1), 0, 2, 12);
				UILabel descLabel = Utilities.CreateUILabel(panel_Friendship, new Vector3(-65, rowY, 0), new Vector3(10, 10, 1), 205, 2, 12);
				AtlasManager.SetUILabelFont(nameLabel, AtlasManager.EnumFontType.HeiTi);
				AtlasManager.SetUILabelFont(descLabel, AtlasManager.EnumFontType.HeiTi);
				// NGUI color tags: active friendships use dark red, inactive ones gray, and each
				// text is closed with "[-]".
				string color = flag.isActivate ? "[630000]" : "[9B9B9B]";
				nameLabel.text = color + flag.friendShipPrototype.Name + "[-]";
				descLabel.text = color + flag.friendShipPrototype.Desc + "[-]";
			}
		}
		else
		{
			// With no friendship flags, a single gray line with text 30172 and a trailing
			// full-width exclamation mark is shown instead.
			UILabel emptyFriendLabel = Utilities.CreateUILabel(panel_Friendship, new Vector3(-120, 10, 0), new Vector3(10, 10, 1), 250, 12);
			AtlasManager.SetUILabelFont(emptyFriendLabel, AtlasManager.EnumFontType.HeiTi);
			emptyFriendLabel.text = "[9B9B9B]" + LanguageManager.Instance.GetText(30172) + "！[-]";
		}

		//天赋
		Vector3 talentPos = panel_Tianfu.transform.localPosition;
		// Placed at the y reached after the friendship block.
		panel_Tianfu.transform.localPosition = new Vector3(talentPos.x, posY, talentPos.z);

		// Same two-row minimum as friendships, but counted from the prototype's dicTtalent while
		// the rows drawn come from enemySource.Talents.
		int talentRows = proto.dicTtalent.Count;
		if (talentRows <= 1)
			talentRows = 2;
		posY += -talentRows * 30 - 20;

		Transform talentBack = sprite_TianfuImage.transform;
		talentBack.localScale = new Vector3(talentBack.localScale.x, talentRows * 30, 1);

		int talentTotal = enemySource.Talents.Count;
		if (talentTotal > 0)
		{
			for (int row = 0; row < talentTotal; row++)
			{
				Talent talent = enemySource.Talents[row];
				float rowY = -row * 25 + 10;
				UILabel nameLabel = Utilities.CreateUILabel(panel_Tianfu, new Vector3(-120, rowY, 0), new Vector3(10, 10, 1), 0, 2, 12);
				UILabel descLabel = Utilities.CreateUILabel(panel_Tianfu, new Vector3(-65, rowY, 0), new Vector3(10, 10, 1), 205, 2, 12);
				AtlasManager.SetUILabelFont(nameLabel, AtlasManager.EnumFontType.HeiTi);
				AtlasManager.SetUILabelFont(descLabel, AtlasManager.EnumFontType.HeiTi);
				if (talent.isActivate)
				{
					nameLabel.text = "[FF0D0D]" + talent.talentPrototype.Name + "[-]";
					descLabel.text = "[820000]" + talent.talentPrototype.Desc + "[-]";
				}
				else
				{
					nameLabel.text = "[9B9B9B]" + talent.talentPrototype.Name + "[-]";
					// A locked talent is prefixed in orange with "unlocks at advance level N",
					// where N is looked up in dicTtalent by the talent's ID, so that lookup must
					// find talentID.
					string lockTip = "[FF9600](进阶到" + proto.dicTtalent[talent.talentID] + "级开启)[-]";
					descLabel.text = lockTip + "[9B9B9B]" + talent.talentPrototype.Desc + "[-]";
				}
			}
		}
		else
		{
			// With no talents, one dark-red line with text 30173 is shown.
			UILabel emptyTalentLabel = Utilities.CreateUILabel(panel_Tianfu, new Vector3(-120, 10, 0), new Vector3(10, 10, 1), 250, 12);
			AtlasManager.SetUILabelFont(emptyTalentLabel, AtlasManager.EnumFontType.HeiTi);
			emptyTalentLabel.text = "[820000]" + LanguageManager.Instance.GetText(30173) + "[-]";
		}

		//描述
		Vector3 descPos = panel_Desc.transform.localPosition;
		// The description block always reserves two rows (background height 60) below the talent
		// block, whatever the text length.
		panel_Desc.transform.localPosition = new Vector3(descPos.x, posY, descPos.z);
		int descRows = 2;

		Transform descBack = sprite_DescImage.transform;
		descBack.localScale = new Vector3(descBack.localScale.x, descRows * 30, 1);

		UILabel enemyDesc = Utilities.CreateUILabel(panel_Desc, new Vector3(-120, 10, 0), new Vector3(10, 10, 1), 250, 2, 12);
		AtlasManager.SetUILabelFont(enemyDesc, AtlasManager.EnumFontType.HeiTi);
		enemyDesc.text = "[820000]" + proto.Desc + "[-]";
	}

    //设置技能，羁绊，天赋和描述数据
    void SetAttributeData()
    {
        //设置技能数据
        for (int i = 0; i < 2; i++)
        {
            int skillID = source.heroPrototype.skillIDList[i];
            SkillPrototype protoType = PrototypeManager.Instance.GetPrototype <SkillPrototype>(skillID);
            label_SkillName[i].text = protoType.Name;
            label_SkillShuoming[i].text = protoType.Desc;
        }
        //设置羁绊数据
        float friendLocalY = panel_Friendship.transform.localPosition.y;
        // The position is rewritten unchanged; only its y is kept as the running offset for the
        // panels below.
        panel_Friendship.transform.localPosition = new Vector3(panel_Friendship.transform.localPosition.x, friendLocalY, panel_Friendship.transform.localPosition.z);

        int friendshipCount = source.heroPrototype.friendshipList.Count;
        friendshipCount = friendshipCount <= 1 ? 2 : friendshipCount;
        // Example: starting at y 0 with one friendship, the count becomes 2 and friendLocalY moves
        // to 0 - 60 - 20 = -80, where the talent panel is then placed.
        friendLocalY += (-friendshipCount) * 30 - 20;

        sprite_FriendshipImage.transform.localScale = new Vector3(sprite_FriendshipImage.transform.localScale.x, friendshipCount * 30, 1);
        // Label rows follow source.friendshipFlags, while the background height above follows the
        // prototype's friendship list.
        if (source.friendshipFlags.Count > 0)
        {
            for (int i = 0; i < source.friendshipFlags.Count; i++)
            {
                FriendshipFlag flag = source.friendshipFlags[i];
                UILabel frienfLabel = Utilities.CreateUILabel (panel_Friendship, new Vector3 (-120, -i * 25 + 10, 0), new Vector3 (10, 10, 1), 0,2, 12);
                UILabel frienfContent = Utilities.CreateUILabel (panel_Friendship, new Vector3 (-65, -i * 25 + 10, 0), new Vector3 (10, 10, 1), 205,2, 12);
				AtlasManager.SetUILabelFont(frienfLabel,AtlasManager.EnumFontType.HeiTi);
				AtlasManager.SetUILabelFont(frienfContent,AtlasManager.EnumFontType.HeiTi);
				if(flag.isActivate)
				{
					frienfLabel.text = "[630000]" + flag.friendShipPrototype.Name + "[-]";
                    frienfContent.text = "[630000]" + flag.friendShipPrototype.Desc + "[-]";
				}
				else
				{
					frienfLabel.text = "[9B9B9B]" + flag.friendShipPrototype.Name + "[-]";
                    frienfContent.text = "[9B9B9B]" + flag.friendShipPrototype.Desc + "[-]";
				}
            }
        }
        else
        {
            UILabel frienfLabel = Utilities.CreateUILabel(panel_Friendship, new Vector3(-120, 10, 0), new Vector3(10, 10, 1), 250, 12);
			AtlasManager.SetUILabelFont(frienfLabel,AtlasManager.EnumFontType.HeiTi);
            frienfLabel.text = "[9B9B9B]"+LanguageManager.Instance.GetText(30172) + "！[-]";
        }

        //设置天赋数据        
        panel_Tianfu.transform.localPosition = new Vector3(panel_Tianfu.transform.localPosition.x, friendLocalY, panel_Tianfu.transform.localPosition.z); ;

        int talentCount = source.heroPrototype.dicTtalent.Count;
        talentCount = talentCount <= 1 ? 2 : talentCount;
        // After this, friendLocalY is where the description panel goes, e.g. -80 - 80 = -160 when
        // both blocks use the two-row minimum.
        friendLocalY += (-talentCount) * 30 - 20;

        sprite_TianfuImage.transform.localScale = new Vector3(sprite_TianfuImage.transform.localScale.x, talentCount * 30, 1);

        if (source.Talents.Count > 0)
        {
            for (int i = 0; i < source.Talents.Count; i++)
            {
                Talent talent = source.Talents[i];
                UILabel talentLabel = Utilities.CreateUILabel (panel_Tianfu, new Vector3 (-120, -i * 25 + 10, 0), new Vector3 (10, 10, 1), 0,2, 12);
                UILabel talnetContent = Utilities.CreateUILabel (panel_Tianfu, new Vector3 (-65, -i * 25 + 10, 0), new Vector3 (10, 10, 1), 205,2, 12);
                AtlasManager.SetUILabelFont(talentLabel,AtlasManager.EnumFontType.HeiTi);
				AtlasManager.SetUILabelFont(talnetContent,AtlasManager.EnumFontType.HeiTi);
				if(talent.isActivate) {
				    talentLabel.text = "[FF0D0D]" + talent.talentPrototype.Name + "[-]";
				    talnetContent.text = "[820000]" + talent.talentPrototype.Desc + "[-]";
				}
				else
				{
					talentLabel.text = "[9B9B9B]" + talent.talentPrototype.Name + "[-]";
					// Same locked-talent prefix as the enemy path, using the level stored under
					// this talent's ID in the prototype's dicTtalent.
					string str = "[FF9600](进阶到" + source.heroPrototype.dicTtalent[talent.talentID] + "级开启)[-]";
				    talnetContent.text = str + "[9B9B9B]" + talent.talentPrototype.Desc + "[-]";
				}
            }
        }
        else
        {
            UILabel talkntLabel = Utilities.CreateUILabel(panel_Tianfu, new Vector3(-120, 10, 0), new Vector3(10, 10, 1), 250, 12);
			AtlasManager.SetUILabelFont(talkntLabel,AtlasManager.EnumFontType.HeiTi);
			talkntLabel.text = "[820000]"+LanguageManager.Instance.GetText(30173) + "[-]";
        }
		
        // The description panel goes below the talent block at a fixed two-row height.
        panel_Desc.transform.localPosition = new Vector3(panel_Desc.transform.localPosition.x, friendLocalY, panel_Desc.transform.localPosition.z);
        int descCount = 2;

        sprite_DescImage.transform.localScale = new Vector3(sprite_DescImage.transform.localScale.x, descCount * 30, 1);

        UILabel desc = Utilities.CreateUILabel(panel_Desc, new Vector3(-120, 10, 0), new Vector3(10, 10, 1), 250,2, 12);
		AtlasManager.SetUILabelFont(desc,AtlasManager.EnumFontType.HeiTi);
        desc.text = "[820000]" + source.heroPrototype.Desc + "[-]";
    }
	
	//=========================
	//事件处理
	//=========================
	#region 事件处理
    // 处理关闭按钮
	void ButtonOnClick_Close (ButtonScript obj, System.Object args,object param1,object param2)
	{
		// Close and Back share the same return logic.
		Back();
	}
	
	// 处理武将更换按钮
	void ButtonOnClick_HeroChange (ButtonScript obj, System.Object args,object param1,object param2)
	{
        // From the hero list, this returns to the team screen and shows tip 30098. From the team
        // screen, it opens the hero change screen with this screen as its return target and the
        // current slot position. Other open types do nothing.
        switch (openType)
        {
            case EnumUIType.theHeroUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30098));
                
                break;
            case EnumUIType.theTeamUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroChangeUI);
                HeroChangeManagerUI ui = UIManager.Instance.GetUI<HeroChangeManagerUI>(EnumUIType.theHeroChangeUI);
                ui.SetHeroChangeUIData(EnumUIType.theHeroInfoUI, addTeamPos);
                
                break;
        }				
	}
	
	// 处理武将进阶按钮
	void ButtonOnClick_HeroJinjie (ButtonScript obj, System.Object args,object param1,object param2)
	{
		// Opens the advance screen for this hero and names this screen as where it should return.
		UIManager.Instance.OpenMutexUI(true,EnumUIType.theHeroAdvanceUI);
        HeroAdvanceUI ui = UIManager.Instance.GetUI<HeroAdvanceUI>(EnumUIType.theHeroAdvanceUI);
        ui.SetHeroAdvanceUIData(source, EnumUIType.theHeroInfoUI);
	}
	
	// 处理武将强化按钮
	void ButtonOnClick_HeroQianghua (ButtonScript obj, System.Object args,object param1,object param2)
	{
        // Opens the strengthen screen with this screen's type and the hero as parameters.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroUpUI, EnumUIType.theHeroInfoUI, source,true);
	}
	
	// 处理武将锁按钮
	void ButtonOnClick_HeroLock (ButtonScript obj, System.Object args,object param1,object param2)
	{
		
	}
	
	// 处理返回按钮
	void ButtonOnClick_Back (ButtonScript obj, System.Object args,object param1,object param2)
	{
		Back();
	}
	
	void Back()
	{
		// Each case reopens the screen this one was opened from. The bool passed to the team
		// screens is true exactly when addTeamPos reached that screen's hero count.
		switch (openType) {
		case EnumUIType.none:
			UIManager.Instance.CloseMutexUI(GetUIType());
			break;
		case EnumUIType.theHeroUI:
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroUI, listType);
			break;
		case EnumUIType.theTeamUI:
            if (addTeamPos >= BattleTeamUIData.teamHeroCount)
            {
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, true);
            }
            else
            {
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, false);
            }
			break;
		case EnumUIType.theOtherTeamUI:
            if (addTeamPos >= BattleOtherTeamUIData.TeamHeroCount)
            {
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theOtherTeamUI, true);
            }
            else
            {
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theOtherTeamUI, false);
            }
			break;
		case EnumUIType.theOfficialEventsUI:
			// Reopens the official events screen with the parameters saved by SetUI.
			UIManager.Instance.OpenMutexUI(true, openType, returnParse);
			break;
		case EnumUIType.theHeroChangeUI:
                // Returning to the hero change screen resets its return target to the team screen
                // and passes the same slot position.
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroChangeUI);
                HeroChangeManagerUI ui = UIManager.Instance.GetUI<HeroChangeManagerUI>(EnumUIType.theHeroChangeUI);
                ui.SetHeroChangeUIData(EnumUIType.theTeamUI, addTeamPos);
			break;
		default:
			break;
		}
	}
	
	void ButtonOnClick_Xiexia (ButtonScript obj, System.Object args,object param1,object param2)
	{
		GameDebug.Log("缷下 heroid = " + source.HeroId);
		// Asks for this hero to be removed from the team by its HeroId; the reply arrives in
		// ResponseHeroXiexiaData through the listener added in OnLoad.
		Notification notify = new Notification("DischargeHero", this, null);
		notify["notification_connect_ui"] = true;
		notify["heroID"] =source.HeroId;
		notify.Send(true, true, null);
	}
	
	void ResponseHeroXiexiaData(Notification notify)
	{
		GameDebug.Log("武将上阵成功！！！！");
		// The reply content is read as a dictionary, and both team and troop data are loaded from
		// it. Then all hero properties are refreshed before the team screen is reopened with true.
		Dictionary<string,object> parse = notify.Content as Dictionary<string,object>;
		battleTeamModule.LoadHeroTeamData(parse);
		battleTeamModule.LoadHeroTroopsData(parse);
		heroModule.RefreshHeroAllProperty();
		UIManager.Instance.OpenMutexUI(true, EnumUIType.theTeamUI, true);
	}
	#endregion
	
	/// <summary>
	/// Shows the first starNum star sprites and hides the rest, then shifts the row so the visible
	/// stars are centered.
	/// </summary>
	void SetStarNum(int starNum)
	{
		Transform starFather = sprite_Star[0].transform.parent;
		
		// Resets the row to its load-time position so the offset below is applied from a fixed
		// base.
		starFather.localPosition = starSrcPos;
		//首先把它先隐藏
		for(int i = 0; i < sprite_Star.Length; i++)
		{
			sprite_Star[i].gameObject.SetActive(false);
            if (i < starNum)
            {
				sprite_Star[i].gameObject.SetActive(true);
            }
		}
		
		//改变父类坐标
		if(sprite_Star.Length > 0)
		{
			// Each missing star moves the row half a star width (scale x plus 1) to the right.
			// Example: 5 sprites of scale 20 and starNum 3 give (5-3)*0.5*21 = 21. A starNum above
			// the sprite count gives a negative shift.
			float intervalX = (sprite_Star.Length - starNum) * 0.5f * (sprite_Star[0].transform.localScale.x +1);
			Vector3 starPos = new Vector3(starFather.localPosition.x,starFather.localPosition.y,starFather.localPosition.z);
			starPos.x = starFather.localPosition.x + intervalX;
			starFather.localPosition = starPos;
		}
	}
	
	void IOSAdapter ()
	{
	}
}
