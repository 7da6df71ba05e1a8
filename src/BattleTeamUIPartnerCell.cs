/*
 * Shows one team member's name and friendship list as labels created at runtime under this object.
 * The member is either the player's hero (Source) or an enemy's (EnemySource), and assigning
 * either property builds the labels at once. Start hooks the drag and press events of
 * UIDragPanelContents. They are forwarded to whichever of BattleTeamUIPartner.Instance and
 * BattleOtherTeamUIPartner.Instance exists, so a swipe over a cell swipes the partner panel.
 * OnDestroy removes those handlers.
 */
using UnityEngine;
using System;

public class BattleTeamUIPartnerCell : MonoBehaviour
{
	#region 需要绑定的UI控件 可在Inspector面板里绑定
	public UILabel label_Name;
	#endregion
	
	private UIDragPanelContents uiDragPanelContents;
	
	#region 属性、实例
	private HeroItemData source = null;
    private EnemyItemData enemySource = null;
	#endregion
	
	#region 界面初始化相关
	void Start()
	{
		uiDragPanelContents = transform.GetComponent<UIDragPanelContents>();
		if (uiDragPanelContents != null)
		{
			// Hooked only when UIDragPanelContents is on the same object; OnDestroy checks the
			// same reference before removing.
			uiDragPanelContents.selfDragMoved += new UIDragPanelContents.OnSelfDragMoved(OnDragMoved);
			uiDragPanelContents.selfPressMoved += new UIDragPanelContents.OnSelfPressMoved(OnPressMoved);
		}
	}

    void OnDestroy()
    {
        if (uiDragPanelContents != null)
        {
            uiDragPanelContents.selfDragMoved -= new UIDragPanelContents.OnSelfDragMoved(OnDragMoved);
            uiDragPanelContents.selfPressMoved -= new UIDragPanelContents.OnSelfPressMoved(OnPressMoved);
        }
    }
	
	public HeroItemData Source
	{
		get
		{
			return source;
		}
		
		set
		{
			source = value;
			// Each assignment runs Show, which adds new labels under this object; the partner list
			// refreshes by destroying whole cells, not by reassigning.
			Show();
		}
	}

    public EnemyItemData EnemySource
    {
        get
        {
            return enemySource;
        }

        set
        {
            enemySource = value;
            showEnemy();
        }
    }
	
	private void Show()
	{
		string name = source.heroPrototype.Name;
		
		// Only an otherPlayer hero shows its prototype name; any other type shows the player's own
		// name from PlayerPropertyData. The "[630000]" prefix is an NGUI colour tag.
		if (source.Type != EnumHeroType.otherPlayer)
		{
			name = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
		}
		
		label_Name.text = "[630000]" + name;
        label_Name.effectStyle = UILabel.Effect.None;
		
		for (int i = 0; i < source.friendshipFlags.Count; i++)
		{
			FriendshipFlag friendshipFlag = source.friendshipFlags[i];
			
			// Each friendship row sits 20 units below the last, starting at y=5: rows 0, 1 and 2
			// are at 5, -15 and -35. Names go at x -70 and descriptions at x -30.
			UILabel name_label = Utilities.CreateUILabel(gameObject,new Vector3(-70,-1 * i * 20 + 5,0f),new Vector3(8f,8f,1f),50,0,4);
			UILabel detail_label = Utilities.CreateUILabel(gameObject,new Vector3(-30, -1 * i * 20 + 5,0f),new Vector3(8f,8f,1f),100,2,4);

            AtlasManager.SetUILabelFont(name_label, AtlasManager.EnumFontType.HeiTi);
            AtlasManager.SetUILabelFont(detail_label, AtlasManager.EnumFontType.HeiTi);
			
			// Active friendships use the dark colour tag and inactive ones grey; "[-]" ends the
			// colour.
			if (friendshipFlag.isActivate)
			{
				name_label.text = "[630000]" + friendshipFlag.friendShipPrototype.Name + ":[-]";
				detail_label.text = "[630000]" + friendshipFlag.friendShipPrototype.Desc + "[-]";
			}
			else
			{
				name_label.text = "[9B9B9B]" + friendshipFlag.friendShipPrototype.Name + ":[-]";
				detail_label.text = "[9B9B9B]" + friendshipFlag.friendShipPrototype.Desc + "[-]";
			}

		}

        // With no friendships, one grey outlined line of text 30172 stands in for the list.
        if (source.friendshipFlags.Count < 1)
        {
            UILabel detail_label = Utilities.CreateUILabel(gameObject, new Vector3(-30, 5, 0f), new Vector3(8f, 8f, 1f), 100, 2, 4);
            AtlasManager.SetUILabelFont(detail_label, AtlasManager.EnumFontType.HeiTi);
            detail_label.text = "[9B9B9B]" + LanguageManager.Instance.GetText(30172) + "！[-]";
            detail_label.effectStyle = UILabel.Effect.Outline;
        }
	}

    private void showEnemy()
    {
        EnemyTeamModule enemyTeamModule = ModuleManager.Instance.GetModule<EnemyTeamModule>();
        // The opposite rule from Show: an otherPlayer enemy shows its prototype name, and others
        // show EnemyTeamModule.EnemyName, with no colour tag.
        if (EnemySource.Type == EnumHeroType.otherPlayer)
        {
            label_Name.text = EnemySource.heroPrototype.Name;
        }
        else
        {
            label_Name.text = enemyTeamModule.EnemyName;
        }


        for (int i = 0; i < EnemySource.friendshipFlags.Count; i++)
        {
            FriendshipFlag friendshipFlag = EnemySource.friendshipFlags[i];

            UILabel name_label = Utilities.CreateUILabel(gameObject, new Vector3(-70, -1 * i * 20 + 5, 0f), new Vector3(8f, 8f, 1f), 50, 0, 4);
            UILabel detail_label = Utilities.CreateUILabel(gameObject, new Vector3(-30, -1 * i * 20 + 5, 0f), new Vector3(8f, 8f, 1f), 100, 2, 4);

            AtlasManager.SetUILabelFont(name_label, AtlasManager.EnumFontType.HeiTi);
            AtlasManager.SetUILabelFont(detail_label, AtlasManager.EnumFontType.HeiTi);

            if (friendshipFlag.isActivate)
            {
                name_label.text = "[630000]" + friendshipFlag.friendShipPrototype.Name + ":[-]";
                detail_label.text = "[630000]" + friendshipFlag.friendShipPrototype.Desc + "[-]";
            }
            else
            {
                name_label.text = "[9B9B9B]" + friendshipFlag.friendShipPrototype.Name + ":[-]";
                detail_label.text = "[9B9B9B]" + friendshipFlag.friendShipPrototype.Desc + "[-]";
            }

        }

        if (EnemySource.friendshipFlags.Count < 1)
        {
            UILabel detail_label = Utilities.CreateUILabel(gameObject, new Vector3(-30, 5, 0f), new Vector3(8f, 8f, 1f), 100, 2, 4);
            AtlasManager.SetUILabelFont(detail_label, AtlasManager.EnumFontType.HeiTi);
            detail_label.text = "[9B9B9B]" + LanguageManager.Instance.GetText(30172) + "！[-]";
            detail_label.effectStyle = UILabel.Effect.Outline;
        }
    }
	#endregion
	
	#region 相关回调	
	/// <summary>
	/// Both panels are null-checked, so a cell works on whichever screen created it.
	/// </summary>
	void OnDragMoved(Vector2 delta)
	{
        if (BattleTeamUIPartner.Instance != null)
		BattleTeamUIPartner.Instance.MyOnDrag(delta);

        if (BattleOtherTeamUIPartner.Instance != null)
        BattleOtherTeamUIPartner.Instance.MyOnDrag(delta);
	}
	
	void OnPressMoved(bool pressed)
	{		
        if (BattleTeamUIPartner.Instance != null)
		BattleTeamUIPartner.Instance.MyOnPress(pressed);

        if (BattleOtherTeamUIPartner.Instance != null)
        BattleOtherTeamUIPartner.Instance.MyOnPress(pressed);
	}
	#endregion
}
