/*
 * UI panel that lets a user pick a hero prototype and fire its skills in the current scene.
 * RefreshHeroList lists one hero prototype per distinct set of first three skill ids. Clicking a
 * row replaces the sprite with id 2 by a new FightSprite of that prototype, and skill button i
 * makes sprite 2 use skill i. While a skill runs, the buttons are disabled and row clicks are
 * ignored until the sprite's SpriteNotify reports ActionComplate or BlkComplate. The handler is
 * attached to sprite 2 on SceneLoadComplete and moved to each replacement sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class MethodEditorSpriteList : BaseUI
{
    public UIPanel panel_HeroList;
    public GameObject objHeroCell;

    public UIButton[] buttonList;
    /// <summary>
    /// Label and original text of the highlighted row, kept so the next row click can remove the
    /// color prefix.
    /// </summary>
    private UILabel lastLabel;
    private string lastName;

    UIDraggablePanel dragHeroPanel;
    private Vector3 dragHeroSrcPos = Vector3.zero;
    /// <summary>
    /// Vertical step between rows: rows are placed at y 0, -30, -60 and so on.
    /// </summary>
    private float cellPosY = -30;

    /// <summary>
    /// Filled by RefreshHeroList with the table key of each listed prototype. A row click passes
    /// that key as param2 to look the prototype up.
    /// </summary>
    private Dictionary<int, HeroPrototype> passHeroList = new Dictionary<int, HeroPrototype>();

    public FightSprite currentSprite;
    public HeroPrototype currentHeroPrototype;

    /// <summary>
    /// False from a skill button click until the sprite reports its action finished; row clicks are
    /// ignored meanwhile.
    /// </summary>
    private bool canChangeHero = true;

    #region UI抽象方法

    public override EnumUIType GetUIType()
    {
        return EnumUIType.none;
    }

    protected override void OnLoad()
    {
        // Kept across scene loads so it is still present when SceneLoadComplete is posted.
        DontDestroyOnLoad(this);

        dragHeroPanel = panel_HeroList.GetComponent<UIDraggablePanel>();
        // Original scroll position, restored by each RefreshHeroList.
        dragHeroSrcPos = dragHeroPanel.transform.localPosition;

        for (int i = 0; i < buttonList.Length; i++)
        {
            // The button index i arrives as param1 and becomes the skill number passed to
            // UseSkill.
            UIManager.SetButtonEventHandler(buttonList[i].gameObject, EnumButtonEvent.OnClick, ButtonOnClick_UseSkill, i ,null);
        }

        MessageController.Instance.AddNotification("SceneLoadComplete", SceneLoadComplete);
        
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        base.SetUI(uiParams);
    }

    protected override void OnStart()
    {
        GameDebug.LogError("asdasdf");
        this.RefreshHeroList(null);
    }
 
    protected override void OnLoadData()
    {
        base.OnLoadData();
    }
 
    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("SceneLoadComplete", SceneLoadComplete);
        base.OnRelease();
    }

    #endregion

    #region 函数

    //刷新英雄列表
    private void RefreshHeroList(Notification notify)
    {
        // Old rows are destroyed and the list is scrolled back before the new rows are built.
        StopAllCoroutines();
        this.ClearHeroListItem();
        dragHeroPanel.SetDragPanelPos(dragHeroSrcPos);

        float pos = 0;
        Dictionary<int, HeroPrototype> heroItemTable = PrototypeManager.Instance.GetPrototypeTable<HeroPrototype>((int)EnumPrototypeId.Hero);

        List<string> kindKYPassList = new List<string>(); 
        foreach (KeyValuePair<int, HeroPrototype> succair in heroItemTable)
        {
            // Builds the dedup key from the first three skill ids, e.g. ids 101, 102, 103 give
            // "101 102 103", so skillIDList needs at least three entries. The first prototype
            // enumerated with a given key is listed and later ones are skipped.
            string ki = succair.Value.skillIDList[0].ToString() + " " + succair.Value.skillIDList[1].ToString() + " " + succair.Value.skillIDList[2].ToString();

            bool ki2 = false;
            for (int i = 0; i < kindKYPassList.Count; i++)
            {
                if (kindKYPassList[i].Equals(ki))
                {
                    ki2 = true;
                }
            }
            if (!ki2)
            {
                kindKYPassList.Add(ki);
                passHeroList.Add(succair.Key, succair.Value);
            }
        }

        int labelIndex = 1;
        foreach (KeyValuePair<int, HeroPrototype> heroInfo in passHeroList)
        {
            GameObject ob = NGUITools.AddChild(panel_HeroList.gameObject, objHeroCell);
            // A row click gets its 1-based index as param1 and the prototype key as param2. For
            // example, the third row reads "3." plus the hero name and sits at y -60.
            UIManager.SetButtonEventHandler(ob, EnumButtonEvent.OnClick, ButtonOnClick_MessageCallback, labelIndex, heroInfo.Key);
            UILabel uilabel = ob.GetComponentInChildren<UILabel>();
            uilabel.text = labelIndex.ToString() + "." + heroInfo.Value.Name;
            ob.transform.localPosition = new Vector3(-120, pos, 0);
            pos += cellPosY;
            labelIndex++;

        }
    }

    private void ClearHeroListItem()
    {
        UIButton[] iconList = panel_HeroList.GetComponentsInChildren<UIButton>();
        for (int i = 0; i < iconList.Length; i++)
        {
            // Every UIButton under the panel counts as a row and is destroyed at once.
            GameObject.DestroyImmediate(iconList[i].gameObject);
        }
    }

    private void ButtonOnClick_MessageCallback(ButtonScript obj, object args, object param1, object param2)
    {
        if (!canChangeHero)
        {
            return;
        }

        // Restores the previous row's text before highlighting this one.
        if(lastLabel != null)
            lastLabel.text = lastName;
        lastLabel = obj.gameObject.GetComponentInChildren<UILabel>();
        lastName = lastLabel.text;
        lastLabel.text = "[FF0000]" + lastLabel.text;

        BattleScene mscene = Game.Instance.CurrentScene as BattleScene;
        currentSprite = mscene.GetSpriteByID(2) as FightSprite;
        currentSprite.BreakAction();
        currentSprite.SpriteNotify -= HandleSpriteNotify;
        // The old sprite's action is broken and its handler removed before it leaves the scene, so
        // it can no longer re-enable the buttons.
        mscene.RemoveSprite(currentSprite);

        for (int i = 0; i < buttonList.Length; i++)
        {
            buttonList[i].isEnabled = true;
        }
        SpriteSelfData data = new SpriteSelfData();
        data.camp = EnumCampType.EnumMonsterCamp;
        data.positionIndex = 1;
        data.spriteID = 2;
        // The replacement reuses sprite id 2, so skill buttons and later clicks find it by the
        // same id. It is placed at hero-camp slot 1 even though its camp is set to monster.
        data.SpritePrototypeID = passHeroList[(int)param2].PrototypeId;
        data.position = mscene.sceneRender.positionGroup.GetPosition(EnumCampType.EnumHeroCamp, 1);
        data.rotation = Vector3.zero;
        data.data = new MonsterItemData(data.spriteID, data.SpritePrototypeID);

        FightSprite sprite = new FightSprite();
        sprite.selfData = data;
        mscene.AddSprite(sprite);
        currentSprite = sprite;
        currentHeroPrototype = passHeroList[(int)param2];
        sprite.SpriteNotify += HandleSpriteNotify;
    }

    private void HandleSpriteNotify(BaseSprite sprite, EnumSpriteNotifyType type, object content)
    {
        if (type == EnumSpriteNotifyType.ActionComplate)
        {
            for (int i = 0; i < buttonList.Length; i++)
            {
                buttonList[i].isEnabled = true;
            }
            this.canChangeHero = true;
        }

        else if (type == EnumSpriteNotifyType.BlkComplate)
        {
            for (int i = 0; i < buttonList.Length; i++)
            {
                buttonList[i].isEnabled = true;
            }
            this.canChangeHero = true;
        }

    }

    private void ButtonOnClick_UseSkill(ButtonScript obj, object args, object param1, object param2)
    {
        // Blocks hero swaps until HandleSpriteNotify sees the action finish; the buttons are
        // disabled below for the same span.
        canChangeHero = false;
        MethodEditorScene mscene = Game.Instance.CurrentScene as MethodEditorScene;
        currentSprite = mscene.GetSpriteByID(2) as FightSprite;
        BattleDataManager dataM = ModuleManager.Instance.GetModule<BattleDataManager>();
        // Battle data is created from a fixed string before each skill use.
        mscene.CreateBattleData("1$1;1;0:0;1:1;3:3;;1.256163;0:1;;;;");
        mscene.UseSkill((int)param1, currentSprite);
        for (int i = 0; i < buttonList.Length; i++)
        {
            buttonList[i].isEnabled = false;
        }
    }

    private void SceneLoadComplete(Notification notify)
    {
        BattleScene bscene = Game.Instance.CurrentScene as BattleScene;
        currentSprite = bscene.GetSpriteByID(2) as FightSprite;
        currentSprite.SpriteNotify += HandleSpriteNotify;

        // Sprite 11's God property is set to 1 once the scene has loaded.
        FightSprite godSprite = bscene.GetSpriteByID(11) as FightSprite;
        PropertyItem godItem = godSprite.GetProperty(EnumSpriteProperties.God);
        godItem.Content = 1;
    }

    #endregion
}
