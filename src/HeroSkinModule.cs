/*
 * Keeps the player's hero skin state in step with server responses and turns it into per-hero
 * display entries for the skin UI. Requests go out from SendGetHeroSkinData and
 * SendChangeHeroSkinData as notifications. The two responses registered in OnLoad both feed
 * LoadHeroSkinData, which clears and refills the current-skin and unlocked-skin dictionaries,
 * rebuilds dicUiHeroSkinList through InitSkinSetUIData and then calls
 * HeroModule.SetAllHeroSkinData. The change response also reads back the control type it stored in
 * its own request, and uses it to choose between returning to the main city and refreshing the
 * hero shown in the main scene.
 */
using System.Collections.Generic;

public class HeroSkinModule : BaseObject
{
    /// <summary>
    /// Unlocked skin ids per hero key, filled from the "allHeroSkin" part of a response;
    /// InitSkinSetUIData reads it to mark entries as true.
    /// </summary>
    private Dictionary<int, List<int>> dicAllHeroSkinOpenList = new Dictionary<int, List<int>>();
    /// <summary>
    /// Current skin per hero key, filled from the "heroSkin" part of a response; keys and values
    /// are both parsed from strings.
    /// </summary>
    private Dictionary<int, int> dicAllHeroSkinList = new Dictionary<int, int>();
    /// <summary>
    /// Display entries per hero, keyed by skin id. It is cleared and rebuilt with new inner
    /// dictionaries on every InitSkinSetUIData call, so references held to an old inner dictionary
    /// stop tracking reloads.
    /// </summary>
    public Dictionary<EnumHeroCharactorID, Dictionary<int, HeroSkinUIItemData>> dicUiHeroSkinList = new Dictionary<EnumHeroCharactorID, Dictionary<int, HeroSkinUIItemData>>();
    public HeroSkinModule()
    {
        base.AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        // This runs before any response has arrived, so the open list is still empty and each hero
        // gets only its three default entries.
        this.InitSkinSetUIData();
        MessageController.Instance.AddNotification("getHeroSkin", new ControllerHandler(this.ResponseGetHeroSkinData));
        MessageController.Instance.AddNotification("ChangeHeroSkin", new ControllerHandler(this.ResponseChangeHeroSkinData));
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("getHeroSkin", new ControllerHandler(this.ResponseGetHeroSkinData));
        MessageController.Instance.RemoveNotification("ChangeHeroSkin", new ControllerHandler(this.ResponseChangeHeroSkinData));
        base.OnRelease();
    }

    /// <summary>
    /// Builds the same shape for each of five heroes: skins 0, 1 and 2, with 0 flagged true and
    /// using the hero's own icon, and 1 and 2 flagged false with the gray icon. Each id in that
    /// hero's open list then replaces or adds a true entry. Example: an open list of [0, 3] under
    /// key 10204 leaves 1 and 2 false and yields true entries 0 and 3, four in all. The Clear first
    /// stops the enum-keyed Add calls from throwing on a second run.
    /// </summary>
    private void InitSkinSetUIData()
    {
        this.dicUiHeroSkinList.Clear();
        Dictionary<int, HeroSkinUIItemData> dicSkinData1 = new Dictionary<int, HeroSkinUIItemData>();
        dicSkinData1.Add(0, new HeroSkinUIItemData(0, "hero_06", "皮肤1", true));
        dicSkinData1.Add(1, new HeroSkinUIItemData(1, "bg_common_headgray", "皮肤2", false));
        dicSkinData1.Add(2, new HeroSkinUIItemData(2, "bg_common_headgray", "皮肤3", false));
        if (this.dicAllHeroSkinOpenList.ContainsKey(10207))
        {
            List<int> skinIdList1 = this.dicAllHeroSkinOpenList[10207];
            foreach (int skinId1 in skinIdList1)
            {
                // Remove comes before Add so an id already present (0, 1 or 2) is overwritten; Add
                // alone would throw on the duplicate key.
                dicSkinData1.Remove(skinId1);
                dicSkinData1.Add(skinId1, new HeroSkinUIItemData(skinId1, "hero_06", "皮肤" + skinId1, true));
            }
        }
        this.dicUiHeroSkinList.Add(EnumHeroCharactorID.Skin_Tangseng, dicSkinData1);
        Dictionary<int, HeroSkinUIItemData> dicSkinData2 = new Dictionary<int, HeroSkinUIItemData>();
        dicSkinData2.Add(0, new HeroSkinUIItemData(0, "hero_01", "皮肤1", true));
        dicSkinData2.Add(1, new HeroSkinUIItemData(1, "bg_common_headgray", "皮肤2", false));
        dicSkinData2.Add(2, new HeroSkinUIItemData(2, "bg_common_headgray", "皮肤3", false));
        if (this.dicAllHeroSkinOpenList.ContainsKey(10204))
        {
            List<int> skinIdList2 = this.dicAllHeroSkinOpenList[10204];
            foreach (int skinId2 in skinIdList2)
            {
                dicSkinData2.Remove(skinId2);
                dicSkinData2.Add(skinId2, new HeroSkinUIItemData(skinId2, "hero_01", "皮肤" + skinId2, true));
            }
        }
        this.dicUiHeroSkinList.Add(EnumHeroCharactorID.Skin_Sunwukong, dicSkinData2);
        Dictionary<int, HeroSkinUIItemData> dicSkinData3 = new Dictionary<int, HeroSkinUIItemData>();
        dicSkinData3.Add(0, new HeroSkinUIItemData(0, "hero_07", "皮肤1", true));
        dicSkinData3.Add(1, new HeroSkinUIItemData(1, "bg_common_headgray", "皮肤2", false));
        dicSkinData3.Add(2, new HeroSkinUIItemData(2, "bg_common_headgray", "皮肤3", false));
        if (this.dicAllHeroSkinOpenList.ContainsKey(10209))
        {
            List<int> skinIdList3 = this.dicAllHeroSkinOpenList[10209];
            foreach (int skinId3 in skinIdList3)
            {
                dicSkinData3.Remove(skinId3);
                dicSkinData3.Add(skinId3, new HeroSkinUIItemData(skinId3, "hero_07", "皮肤" + skinId3, true));
            }
        }
        this.dicUiHeroSkinList.Add(EnumHeroCharactorID.Skin_Zhubajie, dicSkinData3);
        Dictionary<int, HeroSkinUIItemData> dicSkinData4 = new Dictionary<int, HeroSkinUIItemData>();
        dicSkinData4.Add(0, new HeroSkinUIItemData(0, "hero_08", "皮肤1", true));
        dicSkinData4.Add(1, new HeroSkinUIItemData(1, "bg_common_headgray", "皮肤2", false));
        dicSkinData4.Add(2, new HeroSkinUIItemData(2, "bg_common_headgray", "皮肤3", false));
        if (this.dicAllHeroSkinOpenList.ContainsKey(10206))
        {
            List<int> skinIdList4 = this.dicAllHeroSkinOpenList[10206];
            foreach (int skinId4 in skinIdList4)
            {
                dicSkinData4.Remove(skinId4);
                dicSkinData4.Add(skinId4, new HeroSkinUIItemData(skinId4, "hero_08", "皮肤" + skinId4, true));
            }
        }
        this.dicUiHeroSkinList.Add(EnumHeroCharactorID.Skin_Shaheshang, dicSkinData4);
        Dictionary<int, HeroSkinUIItemData> dicSkinData5 = new Dictionary<int, HeroSkinUIItemData>();
        dicSkinData5.Add(0, new HeroSkinUIItemData(0, "hero_09", "皮肤1", true));
        dicSkinData5.Add(1, new HeroSkinUIItemData(1, "bg_common_headgray", "皮肤2", false));
        dicSkinData5.Add(2, new HeroSkinUIItemData(2, "bg_common_headgray", "皮肤3", false));
        if (this.dicAllHeroSkinOpenList.ContainsKey(10205))
        {
            List<int> skinIdList5 = this.dicAllHeroSkinOpenList[10205];
            foreach (int skinId5 in skinIdList5)
            {
                dicSkinData5.Remove(skinId5);
                dicSkinData5.Add(skinId5, new HeroSkinUIItemData(skinId5, "hero_09", "皮肤" + skinId5, true));
            }
        }
        this.dicUiHeroSkinList.Add(EnumHeroCharactorID.Skin_Bailongma, dicSkinData5);
    }

    /// <summary>
    /// Returns the module's own dictionary, not a copy; LoadHeroSkinData clears and refills it in
    /// place, so callers see every reload.
    /// </summary>
    public Dictionary<int, int> GetAllHeroSkinList()
    {
        return this.dicAllHeroSkinList;
    }

    /// <summary>
    /// Same live-reference rule as GetAllHeroSkinList: the lists inside are replaced on each
    /// reload, while the dictionary itself is reused.
    /// </summary>
    public Dictionary<int, List<int>> GetAllHeroSkinOpenList()
    {
        return this.dicAllHeroSkinOpenList;
    }

    public void SendGetHeroSkinData()
    {
        // The reply is handled by ResponseGetHeroSkinData, registered under the same notification
        // name in OnLoad.
        Notification notification = new Notification("getHeroSkin", this, null);
        notification["notification_connect_ui"] = true;
        notification.Send(true, true, null);
    }

    private void ResponseGetHeroSkinData(Notification notify)
    {
        Dictionary<string, object> dicData = notify.Content as Dictionary<string, object>;
        this.LoadHeroSkinData(dicData);
    }

    /// <summary>
    /// controlType is sent to the server and also kept in a one-entry charID-to-controlType
    /// dictionary under the context key; ResponseChangeHeroSkinData reads it back to pick its
    /// follow-up. skinId is only sent.
    /// </summary>
    public void SendChangeHeroSkinData(int controlType, int charID, int skinId)
    {
        Dictionary<int, int> dicChangeData = new Dictionary<int, int>();
        dicChangeData.Add(charID, controlType);
        Notification notification = new Notification("ChangeHeroSkin", this, null);
        notification["notification_connect_ui"] = true;
        notification["skinType"] = controlType;
        notification["charID"] = charID;
        notification["skinID"] = skinId;
        notification["notification_context_parameter"] = dicChangeData;
        notification.Send(true, true, null);
    }

    /// <summary>
    /// Skin data is reloaded first, so the UI entries and HeroModule are updated before the
    /// follow-up. With controlType 1 it shows tip text 1000786, changes to the main city scene and
    /// queues a skin notice; any other value shows tip text 1000787 and refreshes the given hero in
    /// the current MainScene.
    /// </summary>
    private void ResponseChangeHeroSkinData(Notification notify)
    {
        Dictionary<string, object> dicData = notify.Content as Dictionary<string, object>;
        this.LoadHeroSkinData(dicData);
        int controlType = 0;
        int charID = 0;
        Dictionary<int, int> dicChangeData = notify["notification_context_parameter"] as Dictionary<int, int>;
        // SendChangeHeroSkinData stores exactly one entry, so the first key is the charID it sent.
        List<int> nextChangeIdList = new List<int>(dicChangeData.Keys);
        if (nextChangeIdList.Count > 0)
        {
            charID = nextChangeIdList[0];
            if (dicChangeData.ContainsKey(charID))
            {
                controlType = dicChangeData[charID];
            }
            if (controlType == 1)
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000786));
                Game.Instance.ChangeScene(EnumSceneType.MainCity);
                UINoticeCentre.Instance.AddNoticeUI(EnumNoticeUI.Notice_Skin, -2100L, 1);
            }
            else
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000787));
                MainScene mainScene = Game.Instance.CurrentScene as MainScene;
                mainScene.RefreshMainUIHero(charID);
            }
        }
    }

    /// <summary>
    /// Both dictionaries are cleared even when the response lacks "heroSkinEntity", so such a
    /// response wipes the skin state before the UI is rebuilt. Hero keys and current-skin values go
    /// through int.Parse, which throws on text that is not a whole number.
    /// </summary>
    private void LoadHeroSkinData(Dictionary<string, object> dicData)
    {
        this.dicAllHeroSkinList.Clear();
        this.dicAllHeroSkinOpenList.Clear();
        if (dicData.ContainsKey("heroSkinEntity"))
        {
            Dictionary<string, object> dicHeroSkin = dicData["heroSkinEntity"] as Dictionary<string, object>;
            if (dicHeroSkin.ContainsKey("heroSkin"))
            {
                Dictionary<string, object> dicCurrentSkinData = dicHeroSkin["heroSkin"] as Dictionary<string, object>;
                foreach (KeyValuePair<string, object> pair in dicCurrentSkinData)
                {
                    GameDebug.Log("英雄当前皮肤  = " + pair.Key + "  value = " + pair.Value);
                    this.dicAllHeroSkinList.Add(int.Parse(pair.Key), int.Parse(pair.Value.ToString()));
                }
            }
            if (dicHeroSkin.ContainsKey("allHeroSkin"))
            {
                Dictionary<string, object> dicAllSkinData = dicHeroSkin["allHeroSkin"] as Dictionary<string, object>;
                foreach (KeyValuePair<string, object> pair2 in dicAllSkinData)
                {
                    List<object> skinList = pair2.Value as List<object>;
                    List<int> skinIdList = new List<int>();
                    foreach (object skinData in skinList)
                    {
                        int skinId = 0;
                        // A value that does not parse as an int is recorded as skin id 0, because
                        // TryParse sets its out value to 0 on failure.
                        int.TryParse(skinData.ToString(), out skinId);
                        skinIdList.Add(skinId);
                        GameDebug.Log("英雄已有皮肤 = " + pair2.Key + "  skinId = " + skinId);
                    }
                    this.dicAllHeroSkinOpenList.Add(int.Parse(pair2.Key), skinIdList);
                }
            }
        }
        // The rebuild has to follow the parsing, because InitSkinSetUIData reads the open list to
        // mark entries true; HeroModule is updated last, after the UI entries exist.
        this.InitSkinSetUIData();
        HeroModule heroMdl = ModuleManager.Instance.GetModule<HeroModule>();
        heroMdl.SetAllHeroSkinData();
    }
}
