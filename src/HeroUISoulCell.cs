/*
 * Binds one hero-soul (shard) entry to a reusable row in the soul tab of the hero screen.
 * SetItemCellData shows the shard's compose target, star rating and collected versus needed count,
 * and shows the compose button only when there are enough pieces. The head button opens the info
 * screen for the hero the shard composes into. The compose button hands the shard id to
 * HeroUIManager, which sends the request and reloads the list when the reply arrives. The drop
 * button opens the drop-source screen.
 */
using UnityEngine;

public class HeroUISoulCell : ListItemBase
{
    public UIButton button_Head;
    public UIButton button_Hechen;
    public UIButton button_Drop;
    public UILabel label_Level;
    public UILabel label_Name;
        
    public UISprite sprite_Kind;
    public UISprite sprite_BackHead;
    public UISprite sprite_Head;
    public UISprite[] sprite_Star;
    public UILabel label_CurrNum;
    public UILabel label_NeedNum;
    public UISprite sprite_KindBack;

    public UILabel label_NotCollected;
	
    private HeroShardItemData source;

    void Awake()
    {
        UIManager.SetButtonEventHandler(this.button_Head.gameObject,
                                                EnumButtonEvent.OnClick,
                                                ButtonOnClick_Head);
        UIManager.SetButtonEventHandler(this.button_Hechen.gameObject,
                                                EnumButtonEvent.OnClick,
                                                ButtonOnClick_Hechen);
        UIManager.SetButtonEventHandler(this.button_Drop.gameObject,
                                                EnumButtonEvent.OnClick,
                                                ButtonOnClick_Drop);
    }

    public override void SetItemCellData(object data)
    {
        // The row is filled as a HeroShardItemData; any other type of data leaves source null, and
        // the next line throws.
        source = data as HeroShardItemData;

		UIManager.SetButtonEventHandlerSign(System.String.Empty + source.heroComposePrototype.PrototypeId, this.button_Head.gameObject);
		UIManager.SetButtonEventHandlerSign(System.String.Empty + source.heroComposePrototype.PrototypeId, this.button_Hechen.gameObject);
		
		UIManager.SetButtonEventHandlerSign(System.String.Empty + source.heroComposePrototype.PrototypeId, this.button_Drop.gameObject);

        // The level label always shows 1, whatever the shard.
        label_Level.text = System.String.Empty + 1;
        label_Name.text = Utilities.GetQualityColorStr(source.heroComposePrototype.Quality) + source.heroComposePrototype.Name;

        // The backgrounds and race icon come from heroPrototype, while the name, head icon, stars
        // and compose count come from heroComposePrototype.
        AtlasManager.SetSpriteName(this.sprite_KindBack, source.heroPrototype.BackIcon2);
        AtlasManager.SetSpriteName(this.sprite_Kind, source.heroPrototype.TypeIcon);
        AtlasManager.SetSpriteName(this.sprite_BackHead, source.heroPrototype.BackIcon1);
        AtlasManager.SetSpriteName(this.sprite_Head, source.heroComposePrototype.Icon);

        // Stars up to quality are shown and stars above it are hidden on every bind.
        for (int i = 0; i < this.sprite_Star.Length; i++)
        {
            if (i >= source.heroComposePrototype.Quality)
            {
                this.sprite_Star[i].gameObject.SetActive(false);
            }
            else
            {
                this.sprite_Star[i].gameObject.SetActive(true);
            }
        }

        label_CurrNum.text = System.String.Empty + source.Num;
        label_NeedNum.text = System.String.Empty + source.heroComposePrototype.ComposeNum;

        // For example, with 30 of 30 pieces the compose button shows; with 29 of 30 the
        // not-collected label shows.
        if (source.Num >= source.heroComposePrototype.ComposeNum)// 条件满足 显示合成按钮
        {
            this.label_NotCollected.gameObject.SetActive(false);
            this.button_Hechen.gameObject.SetActive(true);
        }
        else//碎片不够时 显示未合成按钮
        {
            this.label_NotCollected.gameObject.SetActive(true);
            this.button_Hechen.gameObject.SetActive(false);
        }
    }

    private void ButtonOnClick_Head(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroInfoUI);
        HeroInfoUI heroInfoUI = UIManager.Instance.GetUI<HeroInfoUI>(EnumUIType.theHeroInfoUI);
		// Builds hero data from the compose target's id, so the info screen shows the hero that
		// would be created, opened from the soul tab.
		heroInfoUI.SetHeroInfoUIData(HeroItemData.GetHeroItemData(source.heroComposePrototype.TargetId) , EnumUIType.theHeroUI , EnumHeroUIListType.heroSoulList,0);
    }

    private void ButtonOnClick_Hechen(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        // The compose request goes through the hero screen, which handles the server reply and
        // reloads the soul list.
        HeroUIManager heroUIManager = UIManager.Instance.GetUI<HeroUIManager>(EnumUIType.theHeroUI);
        if (null == heroUIManager) {
            HeroUIManager heroUIManager1 = UIManager.Instance.GetUI<HeroUIManager>(EnumUIType.theHeroUI);
            heroUIManager1.SendCompoundHeroMessage(source.ShardId);
            return;
        }
        heroUIManager.SendCompoundHeroMessage(source.ShardId);
    }

    private void ButtonOnClick_Drop(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theHeroEquipDropUI);
        HeroEquipDropUI heroEquipDropUI = UIManager.Instance.GetUI<HeroEquipDropUI>(EnumUIType.theHeroEquipDropUI);
        // The drop screen receives the shard and the screen it was opened from.
        heroEquipDropUI.SetHeroDropUIData(source, EnumUIType.theHeroUI);
    }
}
