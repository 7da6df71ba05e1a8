/*
 * Fills the partner page with two things: head buttons for team list entries from position 6
 * onward, and a scrolling list with one description cell per stage hero. Taps open hero info. A
 * horizontal right swipe steps CurrentIndex back and posts "ui_battleTeam_Move". The static
 * Instance lets other code reach this page, and MyOnDrag and MyOnPress let input received
 * elsewhere be forwarded to its swipe handling.
 */
using UnityEngine;

public class BattleOtherTeamUIPartner : MonoBehaviour
{
	private bool isRight = false;
	private bool isLeft = false;
	
    public UIButton[] Button_Partner;
    public UISprite[] Sprite_Head;
    public UISprite[] Sprite_HeadBack;
    public UILabel[] Label_Name;
	public UILabel[] Label_LevelTips;
    public UILabel[] Label_Jingjie;
    public UIPanel Panel_DescList;
    private GameObject objDescCell;

    private EnemyTeamModule enemyModule;

    public static BattleOtherTeamUIPartner Instance;

	void Awake()
	{
		// Instance holds the most recently awakened page.
		Instance = this;
		for(int index = 0; index < Button_Partner.Length; index++)
		{
			// The button's array index is its click tag; ButtonOnClick_Partner adds 6 to it.
			UIManager.SetButtonEventHandler(Button_Partner[index].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Partner , index , null);
		}
        // Registered here and removed in OnDestroy, so the description list can be rebuilt on
        // request.
        MessageController.Instance.AddNotification("RefreshBattleTeamUIPartner", ShowTeamHeroDescList);
	}

    // Use this for initialization
    void Start()
    {
		enemyModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
		
		Object objPartnerCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheTeamUI_PartnerCell");
        objDescCell = (objPartnerCell as GameObject);
		SetPartnerHead();

        ShowTeamHeroDescList(null);
    }

    void OnDestroy()
    {
        MessageController.Instance.RemoveNotification("RefreshBattleTeamUIPartner", ShowTeamHeroDescList);
    }

    void SetPartnerHead()
    {
        //伙伴列表设置
        int index = 6;

        // Partner slots start at list position 6, so head i shows entry 6+i; the loop stops at the
        // list's end, leaving any further heads untouched.
        for (int i = 0; index + i < enemyModule.GetTeamHeroList().Count; i++)
        {
			long heroId = enemyModule.GetTeamHeroList()[index+i];
			
			if( heroId != 0)
			{
				ItemData heroInfo = enemyModule.GetHeroItemData(heroId);
		        AtlasManager.SetSpriteName(Sprite_Head[i],heroInfo.heroPrototype.Icon);
		        Utilities.SetObjIsActive(Sprite_HeadBack[i].gameObject,true);
		        AtlasManager.SetSpriteName(Sprite_HeadBack[i],heroInfo.heroPrototype.BackIcon1);
		        Label_Name[i].text =  Utilities.GetQualityColorStr(heroInfo.heroPrototype.Quality) + heroInfo.heroPrototype.Name + "[-]"; 
		        Label_LevelTips[i].gameObject.SetActive(false);

		        // A class level of 0 hides the label instead of showing "+0".
		        if (heroInfo.ClassLevel != 0)
		        {
		            //jingjie
		            Label_Jingjie[i].gameObject.SetActive(true);
		            Label_Jingjie[i].text = "+" + heroInfo.ClassLevel;
		        }
		        else
		        {
		            Label_Jingjie[i].gameObject.SetActive(false);
		        }
			}
			else
			{
		        Label_Jingjie[i].gameObject.SetActive(false);
		        // Empty slots show a grey head and the unlock level from limitLevelDic for that
		        // list position, e.g. 30 gives "30级开启".
		        AtlasManager.SetSpriteName(Sprite_Head[i],"HeroItem|bg_common_headgray");
		        Utilities.SetObjIsActive(Sprite_HeadBack[i].gameObject,false);
                Label_Name[i].text = string.Empty;
		        Label_LevelTips[i].text = enemyModule.limitLevelDic[index+i] + "级开启";
			}
        }
    }
	
    void ShowTeamHeroDescList(Notification notify)
    {
        UIDraggablePanel panel = Panel_DescList.GetComponent<UIDraggablePanel>();
        // The scroll is reset to its start before the cells are replaced.
        panel.SetDragAmount(0f, 0f, false);
        // Passing true includes inactive children, so hidden old cells are destroyed too.
        foreach (BattleTeamUIPartnerCell oldCell in Panel_DescList.GetComponentsInChildren<BattleTeamUIPartnerCell>(true))
        {
            UnityEngine.Object.Destroy(oldCell.gameObject);
        }
        float offSetY_Start = 60f;
        float OffSetY_Each = -60f;
        // Cells stack downward from y = 60; a hero with no friendships takes 60 units and one with
        // friendships takes 30 per entry, so three entries put the next cell 90 lower.
        for (int index = 0; index < BattleOtherTeamUIData.TeamHeroCount; index++)
        {
			
            long heroId = enemyModule.GetTeamHeroList()[index];
			
			// Empty slots get no cell and take no space.
			if( heroId == 0)
			{
				continue;
			}
			
			ItemData heroInfo = enemyModule.GetHeroItemData(heroId);
            GameObject obj = NGUITools.AddChild(Panel_DescList.gameObject, objDescCell);
            BattleTeamUIPartnerCell cell = obj.GetComponent<BattleTeamUIPartnerCell>();
            cell.EnemySource = enemyModule.GetHeroItemData(heroId) as EnemyItemData;
            obj.transform.localPosition = new Vector3(0, offSetY_Start, 0);

            if (heroInfo.heroPrototype.friendshipList.Count < 1)
            {
            	offSetY_Start += OffSetY_Each;
            }
            else
            {
            	offSetY_Start += -(heroInfo.heroPrototype.friendshipList.Count * 30);
            }
        	
        }
    }

	public void MyOnDrag(Vector2 delta)
	{
		OnDrag(delta);
	}
	
	public void MyOnPress(bool pressed)
	{
		OnPress(pressed);
	}
	
	#region Callback
    void ButtonOnClick_Partner(ButtonScript obj, object args, object param1, object param2)
	{
		int buttonTag = (int)param1;
		
        // Button tag 0 maps to list position 6, matching SetPartnerHead.
        int index = 6 + buttonTag;

        long heroId = enemyModule.GetTeamHeroList()[index];

        if (heroId != 0)
        {
            GameDebug.Log(heroId);
			UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroInfoUI);
			HeroInfoUI tempHeroInfoUI = UIManager.Instance.GetUI<HeroInfoUI>(EnumUIType.theHeroInfoUI); 
			tempHeroInfoUI.SetEnemyInfoUIData(enemyModule.GetHeroItemData(heroId) as EnemyItemData, EnumUIType.theOtherTeamUI, EnumHeroUIListType.heroList, index);
        }
	}
	
	void OnDrag(Vector2 delta)
	{		
		// Only mostly horizontal moves count: more than 10 in x with less than 5 in y.
		if(delta.x > 10 && Mathf.Abs(delta.y) < 5)//向右
		{
			isRight = true;
		}
		else if(delta.x <  -10 && Mathf.Abs(delta.y) < 5)//向左
		{
			isLeft = true;
		}
	}
	
	void OnPress(bool isPressed)
	{
		// Only a release after a right swipe acts: it steps CurrentIndex back by one and asks
		// listeners to move; left swipes are recorded but not used.
		if(!isPressed && isRight)
		{
			BattleOtherTeamUIData.CurrentIndex--;
			
			MessageController.Instance.SendNotification("ui_battleTeam_Move", this);
		}
		isRight = false;
		isLeft = false;
	}
	#endregion
}
