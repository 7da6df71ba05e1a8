/*
 * Keeps the game's notice markers for one player, backed by a NoticeDictData and a text file under
 * the save path. The singleton is built on first access: it loads the file, clears the loaded
 * entries if they belong to another player, subscribes to "ui_close" and adds an exchange entry.
 * The add and remove methods change entries and mostly broadcast "ui_newItem_acquire", carrying
 * either the notice type itself or the activity or store group it rolls up into. The Init methods
 * read entries, and for equipment and heroes recompute shard entries, to switch the given sprites
 * on or off. SaveData writes the current state back to the file.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class UINoticeCentre
{
    #region 临时数据
    //临时模拟自由神秘购买武将Id
    public const long NoticeFreeBuyGeneralUIId = -1000;
    // 临时模拟上线礼包Id
    public const long NoticeOnLineGiftId = -1100;
    // 临时模拟登录豪礼Id
    public const long NoticeLoginGiftId = -1200;
    // 临时模拟等级礼包Id
    public const long NoticeLevelGiftId = -1300;
    // 临时模拟签到礼包Id
    public const long NoticeSignInId = -1400;

    /// <summary>
    /// 临时模拟Pve精英开放Id
    /// </summary>
    public const long NoticePveEliteId = -1500;

    /// <summary>
    /// 临时模拟Pve活动开放Id
    /// </summary>
    public const long NoticePveActivityId = -1600;

    /// <summary>
    /// 临时模拟活动开放Id
    /// </summary>
    public const long NoticeActivityId = -1700;

    /// <summary>
    /// 临时模拟简历开放Id
    /// </summary>
    public const long NoticeSpiritId = -1800;

    /// <summary>
    /// 临时模拟爬塔开放Id
    /// </summary>
    public const long NoticeTower = -1900;

    /// <summary>
    /// 临时模拟Boss开放Id
    /// </summary>
    public const long NoticeBoss = -2000;

    /// <summary>
    /// 临时模拟Skin开放Id
    /// </summary>
    public const long NoticeSkin = -2100;

    /// <summary>
    /// 临时模拟运营活动Id  
    /// </summary>
    public const long NoticeVIP = -2200;
    public const long NoticeCarbonado = -2300;
    /// <summary>
    /// The constructor adds NoticeExchange as the template id under Notice_Exchange.
    /// </summary>
    public const long NoticeExchange = -2400;
    public const long NoticeTreasure = -2500;
    public const long NoticeMonthCar = -2600;
    public const long NoticeLottery = -2700;
    public const long NoticePayLottery = -2800;
    public const long NoticePayGifts = -2900;
    public const long NoticeTimeLimitGod = -3000;
    public const long NoticeConsumeGifts = -3100;


    //临时模拟购买Vip专属礼包Id
    public const long NoticeBuyVipGift = -3200;
    #endregion

    /// <summary>
    /// File name placed after FileTools.GetSaveDataPath() + "Data/" by both LoadData and SaveData.
    /// </summary>
    private const string NoticeCentreKeyFile = "NoticeCentre.txt";

    /// <summary>
    /// Set on every path through the constructor; the public methods still check it for null.
    /// </summary>
    protected NoticeDictData allNoticeData;

    /// <summary>
    /// Backing field for Instance, filled on first access.
    /// </summary>
    private static UINoticeCentre s_noticeCentre = null;
    public UINoticeCentre()
    {

        // LoadData returns false when the file is missing, in which case it creates an empty one,
        // or when it cannot be read; a new empty store is used then.
        if (!LoadData())
        {
            allNoticeData = new NoticeDictData();
        }

        // Entries saved under a different player id are cleared, but the stored id stays until
        // SaveData overwrites it.
        if (LoginData.Instance.PlayerID != allNoticeData.playerId)
        {
            allNoticeData.dictNotice.Clear();
        }
        MessageController.Instance.AddNotification("ui_close", CloseUI);
        // This runs after the clear, so every new instance holds the exchange entry; it also sends
        // the activity message.
        AddNoticeActiveUI(EnumNoticeUI.Notice_Exchange, UINoticeCentre.NoticeExchange, 1);
    }
    ~UINoticeCentre()
    {
        MessageController.Instance.RemoveNotification("ui_close", CloseUI);
    }

    /// <summary>
    /// 载入数据
    /// </summary>
    /// <returns></returns>
    private bool LoadData()
    {
        if (!FileTools.HasFile(FileTools.GetSaveDataPath() + "Data/" + NoticeCentreKeyFile))
        {
            // A missing file is created empty and reported as not loaded.
            FileTools.WriteStringToFile(FileTools.GetSaveDataPath() + "Data/" + NoticeCentreKeyFile, string.Empty);
            return false;
        }
        string strData = FileTools.ReadFileToString(FileTools.GetSaveDataPath() + "Data/" + NoticeCentreKeyFile);
        if (strData == null)
        {
            return false;
        }
        allNoticeData = new NoticeDictData();
        // This reads the format SaveData writes. For example,
        // "42#Notice_Equip|7,1*9,2*&Notice_General|3,1*&" loads player id "42", Notice_Equip
        // entries (7,1) and (9,2), and Notice_General (3,1).
        string[] allData = strData.Split('#');
        if (allData != null && allData.Length > 0)
        {
            allNoticeData.playerId = allData[0];
            // The trailing '&' and '*' produce empty pieces, which the empty-string checks below
            // skip.
            if (allData.Length > 1 && !allData[1].Equals(string.Empty))
            {
                string[] typeData = allData[1].Split('&');
                for (int i = 0; i < typeData.Length; i++)
                {
                    if (typeData[i] != null && !typeData[i].Equals(string.Empty))
                    {
                        string[] srtTypeData = typeData[i].Split('|');
                        if (srtTypeData.Length > 0 && !srtTypeData[0].Equals(string.Empty))
                        {
                            // Type names are parsed case-insensitively. A name that is not an
                            // EnumNoticeUI member makes Enum.Parse throw, and so does a
                            // non-numeric id or count in long.Parse or int.Parse; the exception
                            // then leaves the constructor.
                            EnumNoticeUI notice = (EnumNoticeUI)Enum.Parse(typeof(EnumNoticeUI), srtTypeData[0], true);
                            if (srtTypeData.Length > 1 && !srtTypeData[1].Equals(string.Empty))
                            {
                                string[] noticesData = srtTypeData[1].Split('*');

                                for (int j = 0; j < noticesData.Length; j++)
                                {
                                    string[] noticeData = noticesData[j].Split(',');
                                    if (noticeData.Length > 0 && !noticeData[0].Equals(string.Empty))
                                    {
                                        long templateId = long.Parse(noticeData[0].ToString());
                                        // An entry without a count is skipped.
                                        if (noticeData.Length > 1 && !noticeData[1].Equals(string.Empty))
                                        {
                                            int num = int.Parse(noticeData[1].ToString());
                                            // Entries go through NoticeDictData.AddNoticeUI, so
                                            // for most types a repeated id in the file keeps only
                                            // its last entry.
                                            allNoticeData.AddNoticeUI(notice, templateId, num);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return true;
    }
    /// <summary>
    /// 保存数据
    /// </summary>
    public void SaveData()
    {
        if (allNoticeData != null)
        {
            // The current player id is stamped before writing, so the next load keeps these
            // entries for this player.
            allNoticeData.playerId = LoginData.Instance.PlayerID;
            StringBuilder sb = new StringBuilder();
            sb.Append(allNoticeData.playerId);
            sb.Append("#");
            // Each type ends with '&' and each entry ends with '*'; LoadData ignores the trailing
            // separators this leaves.
            foreach (KeyValuePair<EnumNoticeUI, List<NoticeData>> kvp in allNoticeData.dictNotice)
            {
                sb.Append(kvp.Key.ToString());
                sb.Append("|");
                for (int j = 0; j < kvp.Value.Count; j++)
                {
                    sb.Append(kvp.Value[j].templeteId.ToString());
                    sb.Append(",");
                    sb.Append(kvp.Value[j].num.ToString());
                    sb.Append("*");
                }
                sb.Append("&");
            }
            // Each call replaces the whole file.
            FileTools.WriteStringToFile(FileTools.GetSaveDataPath() + "Data/" + NoticeCentreKeyFile, sb.ToString());
        }
    }

    #region 对上层接口

    public static UINoticeCentre Instance
    {
        get
        {
            // Built on first access; because the constructor reads the file, the first Instance
            // call does file IO.
            if (s_noticeCentre == null)
            {
                s_noticeCentre = new UINoticeCentre();
            }
            return s_noticeCentre;
        }
    }

    /// <summary>
    /// 添加UI小红点
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="itemId"></param>
    /// <param name="num">left out it is 1, as the other Notice_Boss caller passes</param>
    public void AddNoticeUI(EnumNoticeUI ui, long itemId, int num = 1)
    {
        if (allNoticeData != null)
        {
            // The message carries the type itself, so listeners for that type refresh.
            allNoticeData.AddNoticeUI(ui, itemId, num);
            MessageController.Instance.SendNotification("ui_newItem_acquire", this, ui);
            GameDebug.Log("AddNoticeUI ==" + ui);
        }
    }

    /// <summary>
    /// 添加UI小红点不发送消息
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="itemId"></param>
    /// <param name="num"></param>
    public void AddNoticeNoTipUI(EnumNoticeUI ui, long itemId, int num)
    {
        if (allNoticeData != null)
        {
            // Same update as AddNoticeUI but with no message; InitEquipNewTips and InitHeroNewTips
            // use it while recounting shards.
            allNoticeData.AddNoticeUI(ui, itemId, num);
        }
    }

    /// <summary>
    /// 发送发更新活动界面
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="itemId"></param>
    /// <param name="num"></param>
    public void AddNoticeActiveUI(EnumNoticeUI ui, long itemId, int num)
    {
        if (allNoticeData != null)
        {
            allNoticeData.AddNoticeUI(ui, itemId, num);
            // Listeners get Notice_Activity instead of ui, so the activity entry point refreshes.
            MessageController.Instance.SendNotification("ui_newItem_acquire", this, EnumNoticeUI.Notice_Activity);
        }
    }

    /// <summary>
    /// 发送发更新商城界面
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="itemId"></param>
    /// <param name="num"></param>
    public void AddNoticeStoreUI(EnumNoticeUI ui, long itemId, int num)
    {
        if (allNoticeData != null)
        {
            // Any other type is ignored: nothing is stored and no message is sent.
            if (ui == EnumNoticeUI.Notice_VipGift || ui == EnumNoticeUI.Notice_FreeBuyGeneral)
            {
                allNoticeData.AddNoticeUI(ui, itemId, num);
                MessageController.Instance.SendNotification("ui_newItem_acquire", this, EnumNoticeUI.Notice_Store);
            }
        }
    }

    public List<NoticeData> GetNoticeDataList(EnumNoticeUI ui)
    {
        if (allNoticeData != null)
        {
            return allNoticeData.GetNoticeDataList(ui);
        }
        return null;
    }


    /// <summary>
    /// 移除UI 小红点
    /// </summary>
    /// <param name="ui"></param>
    public void RemoveNoticeUI(EnumNoticeUI ui)
    {
        if (allNoticeData != null)
        {
            // The message is sent only when a list was actually removed.
            if (allNoticeData.RemoveNoticeUI(ui))
            {
                MessageController.Instance.SendNotification("ui_newItem_acquire", this, ui);
                GameDebug.Log("RemoveNoticeUI ==" + ui);
            }
        }
    }

    /// <summary>
    /// 移除UI 小红点不发送消息
    /// </summary>
    /// <param name="ui"></param>
    public void RemoveNoticeNoTipUI(EnumNoticeUI ui)
    {
        if (allNoticeData != null)
        {
            // Removes silently, whether or not the type was present.
            allNoticeData.RemoveNoticeUI(ui);
        }
    }

    /// <summary>
    /// 移除活动界面小红点
    /// </summary>
    /// <param name="ui"></param>
    public void RemoveNoticeActiveUI(EnumNoticeUI ui)
    {
        if (allNoticeData != null)
        {
            if (allNoticeData.RemoveNoticeUI(ui))
            {
                // The activity entry point is refreshed only when something was removed.
                MessageController.Instance.SendNotification("ui_newItem_acquire", this, EnumNoticeUI.Notice_Activity);
            }
        }
    }

    /// <summary>
    /// 移除商城界面小红点
    /// </summary>
    /// <param name="ui"></param>
    public void RemoveNoticeStoreUI(EnumNoticeUI ui)
    {
        if (allNoticeData != null)
        {
            // Same two-type guard as AddNoticeStoreUI; other types are left as they are.
            if (ui == EnumNoticeUI.Notice_VipGift || ui == EnumNoticeUI.Notice_FreeBuyGeneral)
            {
                if (allNoticeData.RemoveNoticeUI(ui))
                {
                    MessageController.Instance.SendNotification("ui_newItem_acquire", this, EnumNoticeUI.Notice_Store);
                }
            }
        }
    }

    /// <summary>
    /// 移除UI 小红点
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="itemId"></param>
    public void RemoveNoticeUI(EnumNoticeUI ui, long itemId)
    {
        if (allNoticeData != null)
        {
            // Only the two shard types remove single entries by id. For any other type nothing is
            // removed, yet the message below is still sent.
            if (ui == EnumNoticeUI.Notice_EquipDebris || ui == EnumNoticeUI.Notice_GeneralDebris)
            {
                List<NoticeData> lst = allNoticeData.GetNoticeDataList(ui);
                if (lst == null)
                {
                    return;
                }
                for (int i = 0; i < lst.Count; i++)
                {
                    if (lst[i].templeteId == itemId)
                    {
                        lst.RemoveAt(i);
                    }
                }
            }
            MessageController.Instance.SendNotification("ui_newItem_acquire", this, ui);
        }
    }
    #endregion
    private void CloseUI(Notification notify)
    {
        // Expects the content to be a List<EnumUIType> of closed windows; other content is
        // ignored.
        if (notify != null && notify.Content != null && notify.Content is List<EnumUIType>)
        {
            List<EnumUIType> uis = (List<EnumUIType>)notify.Content;
            for (int i = 0; i < uis.Count; ++i)
            {
                CloseUIRemoveNotice(uis[i]);
            }
        }
    }
    /// <summary>
    /// 关闭UI时发来通知，在此逻辑中处理需要删除的小红点
    /// </summary>
    /// <param name="uiType"></param>
    private void CloseUIRemoveNotice(EnumUIType uiType)
    {
        // Closing the hero, equipment or bag window clears that window's notice type and notifies
        // listeners; other windows leave notices alone.
        switch (uiType)
        {
            case EnumUIType.theHeroUI:
                {
                    RemoveNoticeUI(EnumNoticeUI.Notice_General);
                    break;
                }
            case EnumUIType.theEquipUI:
                {
                    RemoveNoticeUI(EnumNoticeUI.Notice_Equip);
                    break;
                }
            case EnumUIType.theBagUI:
                {
                    RemoveNoticeUI(EnumNoticeUI.Notice_BagTreasure);
                    break;
                }
        }
    }
    #region 显示小红点
    /// <summary>
    /// 初始化背包小红点
    /// </summary>
    /// <param name="sprite_tips"></param>
    /// <param name="lable_TipsNum"></param>
    public void InitBagNewTips(UISprite sprite_tips, UILabel lable_TipsNum)
    {
        // The number shown is the sum of num over all bag entries. For example, entries with num 2
        // and 3 show "5". Both widgets stay hidden when the sum is 0 or there are no entries.
        int num = 0;
        List<NoticeData> data = GetNoticeDataList(EnumNoticeUI.Notice_BagTreasure);
        if (data != null)
        {
            for (int i = 0; i < data.Count; ++i)
            {
                num += data[i].num;
            }
        }
        Utilities.SetObjIsActive(sprite_tips.gameObject, false);
        Utilities.SetObjIsActive(lable_TipsNum.gameObject, false);
        if (num > 0)
        {
            Utilities.SetObjIsActive(sprite_tips.gameObject, true);
            Utilities.SetObjIsActive(lable_TipsNum.gameObject, true);
            lable_TipsNum.text = "" + num;
        }
    }

    /// <summary>
    /// 初始化装备小红点
    /// </summary>
    /// <param name="sprite_Equip"></param>
    public void InitEquipNewTips(UISprite sprite_Equip)
    {
        Utilities.SetObjIsActive(sprite_Equip.gameObject, false);
        List<NoticeData> lst = GetNoticeDataList(EnumNoticeUI.Notice_Equip);
        // Direct equipment entries take priority; the shard recount runs only when there are none.
        if (lst != null && lst.Count > 0)
        {
            Utilities.SetObjIsActive(sprite_Equip.gameObject, true);
        }
        else
        {
            int count = 0;
            // The shard entries are cleared silently and rebuilt from the current shard list, one
            // entry for each shard that can be composed.
            RemoveNoticeNoTipUI(EnumNoticeUI.Notice_EquipDebris);
            List<NoticeData> lstData = GetNoticeDataList(EnumNoticeUI.Notice_EquipDebris);
            EquipsModule equipModule = ModuleManager.Instance.GetModule<EquipsModule>();
            List<EquipShardItemData> shardList = equipModule.GetEquipShardList();
            for (int i = 0; i < shardList.Count; i++)
            {
                // A shard counts once its Num reaches its ComposeNum. For example, 30 of 30 counts
                // and 29 of 30 does not.
                if (shardList[i].Num >= shardList[i].equipmentComposePrototype.ComposeNum)
                {
                    count++;
                    AddNoticeNoTipUI(EnumNoticeUI.Notice_EquipDebris, shardList[i].ShardId, 1);
                }
            }
            if (count != 0)
            {
                Utilities.SetObjIsActive(sprite_Equip.gameObject, true);
            }
        }
    }

    /// <summary>
    /// 初始化英雄小红点
    /// </summary>
    /// <param name="sprite_Gerate"></param>
    public void InitHeroNewTips(UISprite sprite_Gerate)
    {
        Utilities.SetObjIsActive(sprite_Gerate.gameObject, false);
        List<NoticeData> lst = GetNoticeDataList(EnumNoticeUI.Notice_General);
        // Any Notice_General list, even an empty one, shows the marker; otherwise hero shards are
        // recounted the same way as equipment shards.
        if (lst != null)
        {
            Utilities.SetObjIsActive(sprite_Gerate.gameObject, true);
        }
        else
        {
            int count = 0;
            RemoveNoticeNoTipUI(EnumNoticeUI.Notice_GeneralDebris);
            HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
            List<HeroShardItemData> shardList = heroModule.GetHeroShardList();
            for (int i = 0; i < shardList.Count; i++)
            {
                if (shardList[i].Num >= shardList[i].heroComposePrototype.ComposeNum)
                {
                    count++;
                    AddNoticeNoTipUI(EnumNoticeUI.Notice_GeneralDebris, shardList[i].ShardId, 1);
                }
            }
            if (count != 0)
            {
                Utilities.SetObjIsActive(sprite_Gerate.gameObject, true);
            }
        }
    }

    /// <summary>
    /// 初始化Pve小红点
    /// </summary>
    /// <param name="sprite_Pve"></param>
    public void InitPveNewTips(UISprite sprite_Pve)
    {
        Utilities.SetObjIsActive(sprite_Pve.gameObject, false);
        // Nothing is shown unless elite or activity stages are open. The elite key is checked
        // whenever either is open, and the activity key only when activity stages are open.
        if (LevelLimitManager.Instance.IsOpenPveElite() || LevelLimitManager.Instance.IsOpenActivity())
        {
            List<NoticeData> lst = Instance.GetNoticeDataList(EnumNoticeUI.Notice_PveElite);
            if (lst != null)
            {
                Utilities.SetObjIsActive(sprite_Pve.gameObject, true);
            }
            else if (LevelLimitManager.Instance.IsOpenActivity())
            {
                List<NoticeData> lstAc = Instance.GetNoticeDataList(EnumNoticeUI.Notice_PveActivity);
                if (lstAc != null)
                {
                    Utilities.SetObjIsActive(sprite_Pve.gameObject, true);
                }
            }
        }
    }

    /// <summary>
    /// 初始化活动，商城，礼包小红点
    /// </summary>
    /// <param name="notice"></param>
    /// <param name="sprite_Shop"></param>
    public void InitActivityAndGiftNewTips(EnumNoticeUI notice, UISprite sprite_Shop)
    {
        if (notice == EnumNoticeUI.Notice_Activity)
        {
            // The activity marker is on if any of the ten activity keys checked by IsHaveActive is
            // present.
            Utilities.SetObjIsActive(sprite_Shop.gameObject, IsHaveActiveTips());
        }
        else if (notice == EnumNoticeUI.Notice_Store)
        {
            Utilities.SetObjIsActive(sprite_Shop.gameObject, false);
            List<NoticeData> lstVipGift = Instance.GetNoticeDataList(EnumNoticeUI.Notice_VipGift);
            List<NoticeData> lstFreeGeneral = Instance.GetNoticeDataList(EnumNoticeUI.Notice_FreeBuyGeneral);
            // The store marker is on if either store type has a list.
            if (lstVipGift != null || lstFreeGeneral != null)
            {
                Utilities.SetObjIsActive(sprite_Shop.gameObject, true);
            }
        }
        else
        {
            // Any other type shows its marker while its key is present.
            List<NoticeData> lst = Instance.GetNoticeDataList(notice);
            Utilities.SetObjIsActive(sprite_Shop.gameObject, false);
            if (lst != null)
            {
                Utilities.SetObjIsActive(sprite_Shop.gameObject, true);
            }
        }
    }

    /// <summary>
    /// 根据活动类型获取对应的小红点类型
    /// </summary>
    /// <returns></returns>
    private EnumNoticeUI GetActiveNoticeUI(EnumOfficialEventsType eventsType)
    {
        EnumNoticeUI ui = EnumNoticeUI.Notice_None;
        // Event types with no case here give Notice_None, which IsHaveActiveTips and
        // RemoveActiveTips treat as having no marker.
        switch (eventsType)
        {
            case EnumOfficialEventsType.chicken:
                ui = EnumNoticeUI.Notice_Carbonado;
                break;
            case EnumOfficialEventsType.vipDaily:
                ui = EnumNoticeUI.Notice_VIP;
                break;
            case EnumOfficialEventsType.exchange:
                ui = EnumNoticeUI.Notice_Exchange;
                break;
            case EnumOfficialEventsType.explore:
                ui = EnumNoticeUI.Notice_Treasure;
                break;
            case EnumOfficialEventsType.monthCard:
                ui = EnumNoticeUI.Notice_MonthCar;
                break;
            case EnumOfficialEventsType.drawIntegral:
                ui = EnumNoticeUI.Notice_Lottery;
                break;
            case EnumOfficialEventsType.drawPay:
                ui = EnumNoticeUI.Notice_PayLottery;
                break;
            case EnumOfficialEventsType.pay:
                ui = EnumNoticeUI.Notice_PayGifts;
                break;
            case EnumOfficialEventsType.expense:
                ui = EnumNoticeUI.Notice_ConsumeGifts;
                break;
            case EnumOfficialEventsType.timeLimit:
                ui = EnumNoticeUI.Notice_TimeLimitGod;
                break;
        }
        return ui;
    }
    /// <summary>
    /// 该活动是否有小红点
    /// </summary>
    /// <param name="eventsType"></param>
    public bool IsHaveActiveTips(EnumOfficialEventsType eventsType)
    {
        bool isHave = false;
        EnumNoticeUI ui = GetActiveNoticeUI(eventsType);
        if (ui != EnumNoticeUI.Notice_None)
        {
            List<NoticeData> lstData = Instance.GetNoticeDataList(ui);
            // Only the key's presence matters, not the list's length.
            if (lstData != null)
            {
                isHave = true;
            }
        }
        return isHave;
    }
    /// <summary>
    /// 打开UI后移除小红点
    /// </summary>
    /// <param name="eventsType"></param>
    public void RemoveActiveTips(EnumOfficialEventsType eventsType)
    {
        EnumNoticeUI ui = GetActiveNoticeUI(eventsType);
        if (ui != EnumNoticeUI.Notice_None)
        {
            // Removes the whole type and, if it existed, refreshes the activity entry point.
            RemoveNoticeActiveUI(ui);
        }
    }
    private bool IsHaveActiveTips()
    {
        // Combined check for the activity entry point; false when there is no store.
        if (allNoticeData != null)
        {
            return allNoticeData.IsHaveActive();
        }
        return false;
    }
    #endregion
}
