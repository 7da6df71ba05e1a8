/*
 * Lists the small levels of the current PVE big level as a scrolling column: a reward cell on top,
 * then one PVELevelUICell per included level, scrolled to a saved position when one exists.
 * Source, the big-level data, is read from pveModule.currBattleBigLevel in OnLoad. It is read
 * again whenever the reward window reports a claim, and the list is then rebuilt from scratch.
 * OnLoadData registers the big level's story trigger and OnRelease destroys it, along with
 * removing the two notification listeners added in OnLoad. The chapter number is drawn digit by
 * digit from a sprite-name table. The next-chapter button checks the player's level, then advances
 * currBattleBigLevel and reopens this window.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVELevelUI : BaseUI
{
    /// <summary>
    /// Scroll component of panel_List. SaveSmallPvePos stores its position, and SetPVELevelList may
    /// restore a stored position after building the list.
    /// </summary>
    private UIDraggablePanel dragPanle;

    public UIPanel panel_List;

    private GameObject objLevelCell;

    private GameObject objLevelRewardCell;

    public UIButton button_Back;
    public UIButton button_PaiHang;
    public UIButton button_NextPass;
    public UISprite[] sprite_Chapter;

    public PlayJumpEffect jumpeffect;
    /// <summary>
    /// Y position of the reward cell at the top of the list.
    /// </summary>
    private float itemStartOff = 70;

    /// <summary>
    /// Vertical distance between consecutive cells.
    /// </summary>
    private float itemDisOff = 70;

    private PVEModule pveModule;

    private HeroModule heroModule;

    private PVEBigItemData Source;

    private RankingListModule rankingModule;

    private LimitLevelsToBuyModule limitLevelsToBuyModule;

    private LimitLevelsToBuyVipModule limitLevelsToBuyVipModule;

    private Vector3 srcPos = Vector3.zero;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePVELevelUI;
    }

    protected override void OnLoad()
    {
        pveModule = ModuleManager.Instance.GetModule<PVEModule>();

        heroModule = ModuleManager.Instance.GetModule<HeroModule>();

        rankingModule = ModuleManager.Instance.GetModule<RankingListModule>();

        limitLevelsToBuyModule = ModuleManager.Instance.GetModule<LimitLevelsToBuyModule>();

        limitLevelsToBuyVipModule = ModuleManager.Instance.GetModule<LimitLevelsToBuyVipModule>();
         
        Source = pveModule.GetPVEBigItemData(pveModule.currBattleBigLevel);

        dragPanle = panel_List.GetComponent<UIDraggablePanel>();

        srcPos = dragPanle.transform.localPosition;

        objLevelCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheFuBenUI_GuanKaCell") as GameObject;

        objLevelRewardCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/TheFuBenUI_JiangLiCell") as GameObject;

        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back);
        UIManager.SetButtonEventHandler(button_PaiHang.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_PaiHang);
        UIManager.SetButtonEventHandler(button_NextPass.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_NextPass);

        MessageController.Instance.AddNotification("PVERewardUIGetActRewardSuccess", RefreshPVELevelList);

        MessageController.Instance.AddNotification("getDungeonTopList", ResponsePveRankingList);

        jumpeffect.enabled = false;

        // The flag is cleared here whatever NextID holds, so the new-level announcement and
        // limited-offer rewards run on one load only. A NextID of 0 skips them.
        if (pveModule.isNewLevelOpen)
        {
            int nextLevelId = Source.dungeonActPrototype.NextID;

            if (nextLevelId != 0)
            {

                UIManager.Instance.OpenMutexUI(false, EnumUIType.thePveNewLevelOpenUI, nextLevelId);

                limitLevelsToBuyModule.ShowLimitLevelReward(Source.dungeonActPrototype.PrototypeId);
                limitLevelsToBuyVipModule.ShowLimitLevelVipReward(Source.dungeonActPrototype.PrototypeId);

                jumpeffect.enabled = true;
            }
            pveModule.isNewLevelOpen = false;
        }

        if (Source.CheckPassLevelType() == PVEPassLevelTypeEnum.PassBigLevel)
            Utilities.SetObjIsActive(this.button_NextPass.gameObject, false);
        base.OnLoad();
    }

    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams != null && uiParams.Length > 0)
        {
            int id = int.Parse(uiParams[0].ToString());

            if (id != pveModule.currBattleBigLevel)
            {
                Source = pveModule.GetPVEBigItemData(pveModule.currBattleBigLevel);
            }

        }

        base.SetUI(uiParams);
    }

    protected override void OnLoadData()
    {
        //做剧情
        BaseScene curScene = Game.Instance.CurrentScene;

        // Registered here and destroyed in OnRelease using Source's StoryID, so Source must name
        // the same big level at release for the two calls to match.
        curScene.RegisterTrigger(Source.dungeonActPrototype.StoryID);

        // This check uses a fresh lookup by TemplateID rather than the cached Source fields.
        if (pveModule.GetPVEBigItemData(Source.TemplateID).ActPoint == 0)
        {
            curScene.DoNotify(EnumSceneNotifyType.InBigLevel, Source.TemplateID);
        }

        Show();

        SetPVELevelList();

        pveModule.SetShowMystery();
        base.OnLoadData();
    }

    protected override void OnRelease()
    {
        Game.Instance.CurrentScene.DestroyTrigger(Source.dungeonActPrototype.StoryID);

        MessageController.Instance.RemoveNotification("PVERewardUIGetActRewardSuccess", RefreshPVELevelList);

        MessageController.Instance.RemoveNotification("getDungeonTopList", ResponsePveRankingList);

        base.OnRelease();
    }

    private void Show()
    {
        // The chapter number is the prototype id with its first four digits removed: id 100012
        // becomes "12" and then 12.
        int chapter = int.Parse(Source.dungeonActPrototype.PrototypeId.ToString().Remove(0, 4));

        SetChapterSprite(chapter);
    }

    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.thePVEUI);
    }

    private void ButtonOnClick_NextPass(ButtonScript obj, object args, object param1, object param2)
    {
        if (Source.dungeonActPrototype.NextID != 0)
        {
            DungeonActPrototype dap = PrototypeManager.Instance.GetPrototype<DungeonActPrototype>(Source.dungeonActPrototype.NextID);
             
            // The player's major level must reach the next chapter's OpenLevel. Otherwise a
            // formatted tip quotes the required level and nothing changes.
            if (dap.OpenLevel > int.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel)))
            {
                string tips = string.Format(LanguageManager.Instance.GetText(30043), dap.OpenLevel);

                UIManager.Instance.OpenMessageTips(tips);
                return;
            }

            // Set before reopening, because OnLoad reads Source from this field.
            pveModule.currBattleBigLevel = Source.dungeonActPrototype.NextID;

            UIManager.Instance.OpenMutexUI(true, EnumUIType.thePVELevelUI);

            Notification notify = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_NextPass);
            notify.Send(false);
        }
    }

    private void ButtonOnClick_PaiHang(ButtonScript obj, object args, object param1, object param2)
    {
        rankingModule.SendPveRankingList();
    }

    private void RefreshPVELevelList(Notification notify)
    {
        Source = pveModule.GetPVEBigItemData(pveModule.currBattleBigLevel);

        SetPVELevelList();
    }

    private void ResponsePveRankingList(Notification notify)
    {
        // `as` gives null if the content is not a string-keyed dictionary, and the ranking module
        // receives that value unchanged.
        System.Collections.Generic.Dictionary<string, object> res = notify.Content as System.Collections.Generic.Dictionary<string, object>;
        rankingModule.ResponsePveRankingList(res);
    }

    private void SetPVELevelList()
    {
        // Old cells are destroyed first, so repeated calls from RefreshPVELevelList do not stack
        // duplicate rows.
        ClearPVELevelItem();

        float y = itemStartOff;

        int i = 0;
        
        Vector3 pos = Vector3.zero;

        //首个

        GameObject go = NGUITools.AddChild(panel_List.gameObject, objLevelRewardCell);

        PVELevelUIRewardCell plrcell = go.GetComponent<PVELevelUIRewardCell>();

        plrcell.Source = Source;

        go.transform.localPosition = new Vector3(0, y, 0);

        // Cells step down by itemDisOff from the reward cell: the reward cell sits at y 70, the
        // first level at 0, the second at -70, and so on.
        y += -itemDisOff;

        List<PVESmallItemData> pveSmallItemDataList = new List<PVESmallItemData>();

        // Each entry is inserted at the front, which reverses the configured order:
        // includeDungeonList [a, b, c] is shown top to bottom as c, b, a. Ids without small-level
        // data are skipped and leave no gap.
        foreach (int pveLevelID in Source.dungeonActPrototype.includeDungeonList)
        {
            PVESmallItemData pveSmallItemData = pveModule.GetPVESmallItemData(pveLevelID);

            if (pveSmallItemData == null)
            {
                continue;
            }
            //插入到首位
            pveSmallItemDataList.Insert(0, pveSmallItemData);
        }

        foreach (PVESmallItemData pveSmallItemData in pveSmallItemDataList)
        {
            GameObject goc = NGUITools.AddChild(panel_List.gameObject, objLevelCell);

            PVELevelUICell pc = goc.GetComponent<PVELevelUICell>();

            pc.Source = pveSmallItemData;

            pos.x = 0;

            pos.y = y;

            goc.transform.localPosition = pos;

            if (i < 10)
                goc.transform.localPosition = pos;

            y += -itemDisOff;

            i++;

        }

        //位置拖回到当前小关卡位置 上一次玩的位置

        if (pveModule.isHaveDragData)
        {
            // A stored offset for the current big level is applied only when the module reports
            // drag data. Without an entry, the panel stays where the rebuild left it.
            PveDragData data = pveModule.GetPveDragData(0, pveModule.currBattleBigLevel);

            if (data != null)
            {
                Vector3 position = data.pveDragPos;
                this.dragPanle.SetDragPanelPos(position);
            }
        }

    }

    private void ClearPVELevelItem()
    {
        PVELevelUICell[] pels = panel_List.GetComponentsInChildren<PVELevelUICell>();

        for (int i = 0; i < pels.Length; i++)
        {
            // DestroyImmediate removes the cells at once, before new ones are added in the same
            // call. A deferred Destroy would leave them in place until the frame ends.
            DestroyImmediate(pels[i].gameObject);
        }

        PVELevelUIRewardCell[] plcs = panel_List.GetComponentsInChildren<PVELevelUIRewardCell>();

        for (int i = 0; i < plcs.Length; i++)
        {
            DestroyImmediate(plcs[i].gameObject);
        }
    }

    /// <summary>
    /// Opening plays the big level's own sound id; closing plays one fixed id.
    /// </summary>
    protected override void OnPlayOpenUIAudio()
    {
        AudioManager.Instance.PlayGameAudio(Source.dungeonActPrototype.SoundID);
    }

    protected override void OnPlayCloseUIAudio()
    {
        AudioManager.Instance.PlayGameAudio(103185);
    }

    protected virtual void OnPlayOpenUIEffectAudio()
    { }

    protected virtual void OnPlayCloseUIEffectAudio()
    { }
    /// <summary>
    /// Spells the chapter number into up to five sprite_Chapter slots using PVEChapterIcon entries,
    /// and hides unused slots. Examples: 7 fills slots 1–3 with entries 10, 6, 11; 15 fills slots
    /// 0–3 with 10, 9, 4, 11; 23 fills all five with 10, 1, 9, 2, 11. Chapters of 100 or more set
    /// nothing.
    /// </summary>
    private void SetChapterSprite(int chapter)
    {
        // Multiples of ten are handled first. Chapter 10 fills slots 1–3 with entries 10, 9, 11,
        // and chapters 20 to 90 fill slots 0–3 with 10, tens − 1, 9, 11.
        if (chapter % 10 == 0)
        {
            int position = chapter / 10;

            int hundred = chapter % 10;

            if (position == 1)
            {
                AtlasManager.SetSpriteName(sprite_Chapter[1], SpriteNamesList.PVEChapterIcon[10]);
                AtlasManager.SetSpriteName(sprite_Chapter[2], SpriteNamesList.PVEChapterIcon[chapter - 1]);
                AtlasManager.SetSpriteName(sprite_Chapter[3], SpriteNamesList.PVEChapterIcon[11]);

                sprite_Chapter[0].gameObject.SetActive(false);
                sprite_Chapter[4].gameObject.SetActive(false);
            }
            else
            {
                AtlasManager.SetSpriteName(sprite_Chapter[0], SpriteNamesList.PVEChapterIcon[10]);
                AtlasManager.SetSpriteName(sprite_Chapter[1], SpriteNamesList.PVEChapterIcon[position - 1]);
                AtlasManager.SetSpriteName(sprite_Chapter[2], SpriteNamesList.PVEChapterIcon[9]);
                AtlasManager.SetSpriteName(sprite_Chapter[3], SpriteNamesList.PVEChapterIcon[11]);

                sprite_Chapter[4].gameObject.SetActive(false);
            }
        }
        else if (chapter < 10)
        {
            AtlasManager.SetSpriteName(sprite_Chapter[1], SpriteNamesList.PVEChapterIcon[10]);
            AtlasManager.SetSpriteName(sprite_Chapter[2], SpriteNamesList.PVEChapterIcon[chapter - 1]);
            AtlasManager.SetSpriteName(sprite_Chapter[3], SpriteNamesList.PVEChapterIcon[11]);

            sprite_Chapter[0].gameObject.SetActive(false);
            sprite_Chapter[4].gameObject.SetActive(false);
        }
        else if (chapter < 20)
        {
            int unitChapter = chapter % 10;

            AtlasManager.SetSpriteName(sprite_Chapter[0], SpriteNamesList.PVEChapterIcon[10]);
            AtlasManager.SetSpriteName(sprite_Chapter[1], SpriteNamesList.PVEChapterIcon[9]);
            AtlasManager.SetSpriteName(sprite_Chapter[2], SpriteNamesList.PVEChapterIcon[unitChapter - 1]);
            AtlasManager.SetSpriteName(sprite_Chapter[3], SpriteNamesList.PVEChapterIcon[11]);

            sprite_Chapter[4].gameObject.SetActive(false);
        }
        else if (chapter < 100)
        {
            int position = chapter / 10;

            int uint_chapter = chapter % 10;

            AtlasManager.SetSpriteName(sprite_Chapter[0], SpriteNamesList.PVEChapterIcon[10]);
            AtlasManager.SetSpriteName(sprite_Chapter[1], SpriteNamesList.PVEChapterIcon[position - 1]);
            AtlasManager.SetSpriteName(sprite_Chapter[2], SpriteNamesList.PVEChapterIcon[9]);
            AtlasManager.SetSpriteName(sprite_Chapter[3], SpriteNamesList.PVEChapterIcon[uint_chapter - 1]);
            AtlasManager.SetSpriteName(sprite_Chapter[4], SpriteNamesList.PVEChapterIcon[11]);
        } 
    }

    /// <summary>
    /// Stores the drag panel's current local position under templateId in the PVE module. It does
    /// nothing before OnLoad has found the panel.
    /// </summary>
    public void SaveSmallPvePos(int templateId)
    {
        if (dragPanle != null)
        {
            pveModule.SaveDragData(templateId, dragPanle.transform.localPosition);
        }
    }
}
