/*
 * Drives the partner part of the team layout screen. It shows a row of partner heads for team
 * slots 6 and up. It also shows a scrolling list describing each filled slot among the first
 * teamHeroCount, with its friendship entries. Awake publishes Instance, wires each partner button
 * with its index and subscribes the list rebuild to "RefreshBattleTeamUIPartner". Start then gets
 * the modules, loads the cell prefab and draws both parts. Swipes over list cells arrive through
 * MyOnDrag and MyOnPress from BattleTeamUIPartnerCell.
 */
using System;
using UnityEngine;

/// <summary>
/// 功能描述：布阵界面中小伙伴的控制
/// </summary>

public class BattleTeamUIPartner : MonoBehaviour
{
	#region 私有变量
	private bool isRight = false;
	private bool isLeft = false;
	#endregion
	
	#region 各类引用

	//各UI组件
	public UIButton[] button_Partner;
	public UISprite[] sprite_Head;
	public UISprite[] sprite_HeadBack;
	public UILabel[] label_Name;
    public UILabel[] label_LevelTips;
    public UILabel[] label_Level;
	public UILabel[] label_Jingjie;
	public UIPanel panel_DescList;
	
	private GameObject objDescCell;
	
	/// <summary>
	/// Assigned in Awake and read by BattleTeamUIPartnerCell to forward drag and press events here.
	/// </summary>
	public static BattleTeamUIPartner Instance;	
		
	#endregion	
		
    private HeroModule heroModule;
    private BattleTeamModule battleTeamModule;

	#region 界面初始化相关


    void Awake()
    {
        Instance = this;

  

        for (int i = 0; i < button_Partner.Length; i++)
        {
            // The loop index i is passed as param1, so ButtonOnClick_Partner knows which head was
            // tapped.
            UIManager.SetButtonEventHandler(button_Partner[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Partner, i);
            UIManager.SetButtonEventHandlerSign("" + i, button_Partner[i].gameObject);
        }

        MessageController.Instance.AddNotification("RefreshBattleTeamUIPartner", ShowTeamHeroDescList);


    }

	void Start()
	{
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
        
        // Loaded before either draw call below, since ShowTeamHeroDescList instantiates this
        // prefab for each cell.
        objDescCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheTeamUI_PartnerCell") as GameObject;

        SetPartnerHead();
        ShowTeamHeroDescList(null);
    }

    void OnDestroy()
    {
        MessageController.Instance.RemoveNotification("RefreshBattleTeamUIPartner", ShowTeamHeroDescList);
    }
	
	#endregion


    #region 头像显示及相关刷新状态

    /// <summary>
    /// 设置显示伙伴的头像
    /// </summary>
    void SetPartnerHead()
    {
        // Team list entries from index 6 on are partners; i is the matching index into the UI
        // arrays, so slot 6 maps to element 0 and slot 7 to element 1. The loop runs to the end of
        // the team list, so the arrays need at least that many minus six elements.
        int partnerIndex = 6;
        int i = 0;

        while (partnerIndex < battleTeamModule.GetTeamHeroList().Count)
        {
            long heroId = battleTeamModule.GetTeamHeroList()[partnerIndex];

            //如果有主角
            if (heroId != 0)
            {
                //获取伙伴数据
                ItemData itemData = battleTeamModule.GetHeroItemData(heroId);
                GameDebug.Log("设置小伙伴头像 heroPrototype.Icon = " + itemData.heroPrototype.Icon);

                //各空间赋值
                AtlasManager.SetSpriteName(sprite_Head[i], itemData.heroPrototype.Icon);
                Utilities.SetObjIsActive(sprite_HeadBack[i].gameObject, true);
                AtlasManager.SetSpriteName(sprite_HeadBack[i], itemData.heroPrototype.BackIcon1);
                label_Name[i].text = Utilities.GetQualityColorStr(itemData.heroPrototype.Quality) + itemData.heroPrototype.Name + "[-]";
                label_LevelTips[i].gameObject.SetActive(false);

                // A non-zero ClassLevel is shown as "+N", for example "+3"; zero hides the label.
                if (itemData.ClassLevel != 0)
                {
                    label_Jingjie[i].gameObject.SetActive(true);
                    label_Jingjie[i].text = "+" + itemData.ClassLevel;
                }
                else
                {
                    label_Jingjie[i].gameObject.SetActive(false);
                }
            }
            else
            {
                label_Jingjie[i].gameObject.SetActive(false);
                int majorLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));
                // An empty slot still locked by player level gets a grey head, a hidden back and
                // "<level>级开启". An unlocked empty slot only gets its name and tip cleared.
                if (majorLevel < battleTeamModule.limitLevelDic[partnerIndex])
                {
                    AtlasManager.SetSpriteName(sprite_Head[i], "HeroItem|bg_common_headgray");
                    Utilities.SetObjIsActive(sprite_HeadBack[i].gameObject, false);
                    label_Name[i].text = string.Empty;
                    label_LevelTips[i].text = battleTeamModule.limitLevelDic[partnerIndex] + "级开启";
                }
                else
                {
                    label_Name[i].text = string.Empty;
                    label_LevelTips[i].text = string.Empty;
                }

            }

            partnerIndex++;
            i++;
        }
    }
	
	#endregion


    #region 伙伴描述列表相关
    void ShowTeamHeroDescList(Notification notify)
    {
        ClearPartnerDescItem();

        UIDraggablePanel panel = panel_DescList.GetComponent<UIDraggablePanel>();
        // Resets the scroll to the start before the list is rebuilt.
        panel.SetDragAmount(0, 0, false);

        // Cells start at y=60. Each following cell moves down 60 for a hero with no friendships,
        // or 30 per friendship otherwise. With heroes having 0 and then 3 friendships, cells sit
        // at 60 and 0, and the next would sit at -90. Empty slots add no cell and no gap.
        float offset = 60;

        for (int i = 0; i < BattleTeamUIData.teamHeroCount; i++)
        {

            long heroId = battleTeamModule.GetTeamHeroList()[i];
            if (heroId == 0)
            {
                continue;
            }
            ItemData itemData = battleTeamModule.GetHeroItemData(heroId);

            GameObject objTemp = NGUITools.AddChild(panel_DescList.gameObject, objDescCell);
            BattleTeamUIPartnerCell cell = objTemp.GetComponent<BattleTeamUIPartnerCell>();
            // Spacing uses battleTeamModule's item data and the cell uses heroModule's hero data,
            // both looked up by the same heroId; assigning Source builds the cell's labels at
            // once.
            cell.Source = heroModule.GetHeroItemData(heroId);
            objTemp.transform.localPosition = new Vector3(0, offset, 0);

            if (itemData.heroPrototype.friendshipList.Count < 1)
            {
                offset += -60;
            }
            else
            {
                offset += (-1 * (itemData.heroPrototype.friendshipList.Count * 30));
            }
        }
    }


    //清除伙伴列表
    void ClearPartnerDescItem()
    {
        BattleTeamUIPartnerCell[] partnerDescCells = panel_DescList.GetComponentsInChildren<BattleTeamUIPartnerCell>();
        for (int i = 0; i < partnerDescCells.Length; i++)
        {
            // Destroyed immediately so the old cells are gone before new ones are added in the
            // same frame.
            UnityEngine.Object.DestroyImmediate(partnerDescCells[i].gameObject);
        }
    }
    #endregion


    #region 回调方法

    // 伙伴点击回调
    void ButtonOnClick_Partner(ButtonScript obj, object args, object param1, object param2)
    {
        int index = (int)param1;

        GameDebug.Log("index = " + index);

        // Button index plus 6 gives the team slot, matching the layout in SetPartnerHead.
        int heroPos = 6 + index;

        long heroId = battleTeamModule.GetTeamHeroList()[heroPos];

        if (heroId == 0)
        {
            int majorLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));

            // A locked empty slot shows tip 30074 with the unlock level. An unlocked empty slot
            // opens the hero change screen for that slot, and a filled slot opens hero info.
            if (majorLevel < battleTeamModule.limitLevelDic[heroPos])
            {
                string str = string.Format(LanguageManager.Instance.GetText(30074), battleTeamModule.limitLevelDic[heroPos]);
                UIManager.Instance.OpenMessageTips(str);
                return;
            }
            else
            {
                //打开换人界面
                UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroChangeUI);
                HeroChangeManagerUI heroChangeManagerUI = UIManager.Instance.GetUI<HeroChangeManagerUI>(EnumUIType.theHeroChangeUI);
                heroChangeManagerUI.SetHeroChangeUIData(EnumUIType.theTeamUI, heroPos);
            }
        }
        else
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroInfoUI);
            HeroInfoUI heroInfoUI = UIManager.Instance.GetUI<HeroInfoUI>(EnumUIType.theHeroInfoUI);
            heroInfoUI.SetHeroInfoUIData(heroModule.GetHeroItemData(heroId), EnumUIType.theTeamUI, EnumHeroUIListType.heroList, heroPos);
        }

    }

    //滑动信息面板
    public void MyOnDrag(Vector2 delta)
    {
        OnDrag(delta);
    }

    //按住信息面板
    public void MyOnPress(bool pressed)
    {
        OnPress(pressed);
    }

    //滑动信息面板
    void OnDrag(Vector2 delta)
    {
        // A swipe counts only when the scaled x passes ±10 while scaled y stays within ±5, so
        // diagonal movement is ignored.
        Vector2 tempDelta = delta * Game.Instance.dragDeltaOff;

        //向右划
        if (tempDelta.x > 10 && Mathf.Abs(tempDelta.y) < 5)
        {
            isRight = true;
        }
        //向左划
        else if (tempDelta.x < -10 && Mathf.Abs(tempDelta.y) < 5)
        {
            isLeft = true;
        }
    }

    //按住信息面板
    void OnPress(bool isPressed)
    {
        // On release only a rightward swipe acts, stepping list_currentIndex back one and
        // broadcasting the move. A leftward swipe sets isLeft but changes nothing here.
        if (!isPressed)
        {

            if (isRight)
            {
                BattleTeamUIData.list_currentIndex--;
                MessageController.Instance.SendNotification("ui_battleTeam_Move", this, null);
            }
        }

        isRight = false;
        isLeft = false;
    }

    #endregion




}
