/*
 * One head in the team strip. SetBattleTeamUISelectData stores the slot index, type, lock state
 * and sprite names, then redraws through Show. Awake subscribes to "ui_battleTeam_Move_Select",
 * which every cell receives; each shows its selection frame only when the sent index equals its
 * own. Clicking sets list_currentIndex for the player's team, or
 * BattleOtherTeamUIData.CurrentIndex when isSelf is false. It then broadcasts both the move and
 * the select notifications.
 */
using UnityEngine;

/// <summary>
/// 功能描述：底部团队英雄列表cell
/// </summary>
public class BattleTeamUISelectCell : MonoBehaviour
{
	#region 需要绑定的UI控件 可在Inspector面板里绑定
	public UIButton button_Hero;
	public UISprite sprite_Head;
	public UISprite sprite_BackHeadk;
    public UISprite sprite_Select;
    public PlayFrameAnimation vipEffect;
	public UISprite sprite_Kind;
    public UISprite sprite_KindBack;
    public UILabel label_Level;
	#endregion
	
	#region 各类变量
	private int index = 0;
	private int type = 0;
	
	private string headName = string.Empty;
	private string backHeadName = string.Empty;
	
	private string strkind = string.Empty;
	private string kindBack = string.Empty;
	
	private bool isOpen = false;
    private bool isSelf = true;
    private BattleTeamModule battleTeamModule;
	#endregion
	
	#region 界面初始化相关	
	/// <summary>
	/// Show runs at the end, so every call redraws the cell at once; isSelf defaults to the
	/// player's own team.
	/// </summary>
	public void SetBattleTeamUISelectData(int index, int type, bool isOpen, string headName, string backHead, string kind, string kindBack, bool isSelf = true)
	{
		this.index = index;
		this.type = type;
		
		this.isOpen = isOpen;
		
		this.headName = headName;
		
		backHeadName = backHead;
		
		strkind = kind;
		this.kindBack = kindBack;
        this.isSelf = isSelf;
		
		Show();
	}

    void Awake()
    {
        battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
        MessageController.Instance.AddNotification("ui_battleTeam_Move_Select", ResponseClickSelect);
        if (index == 0)
        {
            sprite_Select.gameObject.SetActive(true);
        }
    }

    void OnDestroy()
    {
        MessageController.Instance.RemoveNotification("ui_battleTeam_Move_Select", ResponseClickSelect);
    }

	private void Start()
	{
		UIManager.SetButtonEventHandler(button_Hero.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Hero);
        UIManager.SetButtonEventHandlerSign("" + index, button_Hero.gameObject);
	}
	
	//界面显示
	public void Show()
	{
		// The back sprite is set only for a non-empty name; otherwise it keeps its current sprite.
		if (!backHeadName.Equals(string.Empty))
		{
			AtlasManager.SetSpriteName(sprite_BackHeadk, backHeadName);
		}
		
		AtlasManager.SetSpriteName(sprite_Head, headName);
		
		// Open slots hide the level label; locked ones show "<level>级开放" from limitLevelDic for
		// this index.
		if (isOpen)
		{
            label_Level.gameObject.SetActive(false);
		}
        else
        {
            label_Level.text = battleTeamModule.limitLevelDic[index] + "级开放";
        }
		
		// The kind background shows only with a non-empty kindBack and a non-null strkind; the
		// kind icon needs a non-empty strkind.
		if (kindBack == null || kindBack.Equals(string.Empty) || strkind == null)
		{
			sprite_KindBack.gameObject.SetActive(false);
		}
		else
		{
			sprite_KindBack.gameObject.SetActive(true);
			AtlasManager.SetSpriteName(sprite_KindBack, kindBack);
		}
		
		if (strkind == null || strkind.Equals(string.Empty))
		{
			sprite_Kind.gameObject.SetActive(false);
		}
		else
		{
			sprite_Kind.gameObject.SetActive(true);
			AtlasManager.SetSpriteName(sprite_Kind, strkind);
		}

        vipEffect.gameObject.SetActive(false);

        // The VIP effect appears only on the first cell with type 1, at VIP level 5 or more. That
        // is the player's own level for their team, or EnemyTeamModule.VipLevel otherwise.
        if (index == 0 && type == 1)
        {
            if (isSelf)
            {
                VipModule vipModule = ModuleManager.Instance.GetModule<VipModule>();
                if (vipModule.GetVipLevel() >= 5)
                {
                    vipEffect.gameObject.SetActive(true);
                }
            }
            else
            {
                EnemyTeamModule enemyTeamModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
                if (enemyTeamModule.VipLevel >= 5)
                {
                    vipEffect.gameObject.SetActive(true);
                }
            }
        }
	}
	
	#endregion
	#region 回调方法
	void ButtonOnClick_Hero(ButtonScript obj, object args,object param1,object param2)
	{

        if (isSelf)
        {
            // The selection and notifications go out before the lock check, so a locked slot is
            // still selected and tip 30073 is shown after. The check applies only to type 0, the
            // middle cells.
            BattleTeamUIData.list_currentIndex = index;
            MessageController.Instance.SendNotification("ui_battleTeam_Move", this, null);
            MessageController.Instance.SendNotification("ui_battleTeam_Move_Select", this, BattleTeamUIData.list_currentIndex);

            // Tells the guide mask that a hero head was clicked.
            Notification notification = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_ClickHeroHead);
            notification.Send();

            if (type == 0)
            {
                int majorLevel = int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel));

                if (majorLevel < battleTeamModule.limitLevelDic[index])
                {
                    string str = string.Format(LanguageManager.Instance.GetText(30073), battleTeamModule.limitLevelDic[index]);
                    UIManager.Instance.OpenMessageTips(str);
                    return;
                }
            }
        }
        else
        {
            //敌方队伍
            BattleOtherTeamUIData.CurrentIndex = index;
            MessageController.Instance.SendNotification("ui_battleTeam_Move", this, null);
            MessageController.Instance.SendNotification("ui_battleTeam_Move_Select", this, BattleOtherTeamUIData.CurrentIndex);
        }
	}

    void ResponseClickSelect(Notification notify)
    {
        // The content is the index sent with the select notification, parsed through ToString.
        int curIndex = int.Parse(notify.Content.ToString());
        if (curIndex == index)
        {
            sprite_Select.gameObject.SetActive(true);
        }
        else
        {
            sprite_Select.gameObject.SetActive(false);
        }
        
    }
	#endregion
}
