/*
 * Client state and messaging for plundering talisman shards. It tracks shard inventory grouped by
 * talisman, the list of plunder targets, the selected target and shard, and the results of single
 * and ten-time plunders. Server data arrives through LoadServerSource, ResponsePlunderInfo,
 * ResponseTalismanShardCompose and ResponseSnatchTenTimes, while plunder results reach
 * ResponsePlunderTalismanReward through the notifications registered in OnLoad. The Send methods
 * build requests from the current selection, so SetPlundInfo and ResponsePlunderInfo must have run
 * for the plunder id to resolve. Shards of default talismans are kept even at zero count, while
 * other talismans' shards and groups are pruned when they reach zero.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 摸想天功模块-cs
/// </summary>
public class SnatchModule : BaseObject, ILoadServerSourceData
{
    /// <summary>
    /// Key into dictPlunderInfo for the selected target; GetPlundInfo returns null while it matches
    /// no entry.
    /// </summary>
    public string curPlunderID = string.Empty;
    public string CurPlunderName = string.Empty;

    // 模块数据存储
    public Dictionary<string, PlunderInfo> dictPlunderInfo;

    /// <summary>
    /// 模块拥有的天书碎片信息
    /// </summary>
    public List<TreasureDebrisInfo> treasureAllInfoList;
    /// <summary>
    /// 玩家当前打当前符咒碎片的ID
    /// </summary>
    public int curPlundShardID = 0;//符咒id

    /// <summary>
    /// Items shown after a single plunder, rebuilt from "showMap" on each reward reply.
    /// </summary>
    public List<GoodsBean> plunderInfoRewardList;
    /// <summary>
    /// Drops from a single plunder, rebuilt from "drawList" on each reward reply.
    /// </summary>
    public List<DrawInfoItemData> drawInfoList;
    /// <summary>
    /// Drops from a ten-time plunder, each converted to a GoodsBean from item id and count.
    /// </summary>
    public List<GoodsBean> tenTimesPlunderInfoList;

    /// <summary>
    /// Value of "num" from the last ten-time reply, or 0 when it was absent.
    /// </summary>
    public int finalSnatchTenTime = 0;
    public int CurPlunderLevel = 0;
    public int defaultIndex = 0;
    public List<GoodsBean> finalTenTimeRewardList;
    
    public SnatchModule()
    {
        drawInfoList = new List<DrawInfoItemData>();
        tenTimesPlunderInfoList = new List<GoodsBean>();
        dictPlunderInfo = new Dictionary<string, PlunderInfo>();
        plunderInfoRewardList = new List<GoodsBean>();
        finalTenTimeRewardList = new List<GoodsBean>();

        treasureAllInfoList = new List<TreasureDebrisInfo>();

        this.AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        // 当从战斗返回打符咒相关的服务器返回协议
        // 监听服务器返回
        MessageController.Instance.AddNotification("DoPlunderTalisman", this.ResponsePlunderTalismanReward);
        // The normal and newbie-guide plunder replies both go to the same handler, which tells win
        // from loss only by the bool it reads back.
        MessageController.Instance.AddNotification("NewPlayerPlunderShard", this.ResponsePlunderTalismanReward);

        base.OnLoad();
    }

    protected override void OnRelease()
    {
        // The same method group is removed for each name, so the handlers registered in OnLoad are
        // detached.
        MessageController.Instance.RemoveNotification("DoPlunderTalisman", this.ResponsePlunderTalismanReward);
        MessageController.Instance.RemoveNotification("NewPlayerPlunderShard", this.ResponsePlunderTalismanReward);
        base.OnRelease();
    }


    /// <summary>
    /// 加载服务端数据
    /// </summary>
    /// <param name="jsonData"></param>
    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
        // Cleared first so that a reload does not add server counts on top of old ones.
        treasureAllInfoList.Clear();

        // 默认拥有的符咒碎片
        Dictionary<int, List<int>> dictTalisman = TalismanComposePrototype.dictDefaultTalisman;
        // Every shard of every default talisman is seeded with count 0, so those entries exist
        // even when the server sends none.
        foreach (KeyValuePair<int, List<int>> item in dictTalisman)
        {
            for (int i = 0; i < item.Value.Count; i++)
            {
                TreasureDebrisItemData tempData = new TreasureDebrisItemData(item.Value[i], 0);
                AddTestDebris(tempData);
            }
        }

        // Server counts are merged after the seeding. AddTestDebris adds them to the zero entries,
        // e.g. 0 + 3 gives 3.
        if (jsonData.ContainsKey("talismanShardMapEntity"))
        {
            LoadTreasureDebrisData(jsonData);
        }
    }

    /// <summary>
    /// 重置服务端数据
    /// </summary>
    public void ResetServerSource()
    {
    }

    #region 符咒碎片
    /// <summary>
    /// 载入符咒碎片信息
    /// </summary>
    /// <param name="dictTreasure"></param>
    private void LoadTreasureDebrisData(Dictionary<string, object> dictTreasure)
    {
        List<object> list = dictTreasure["talismanShardMapEntity"] as List<object>;
        for (int i = 0; i < list.Count; i++)
        {
            Dictionary<string, object> tempDictionary = list[i] as Dictionary<string, object>;
            TreasureDebrisItemData tempData = TreasureDebrisItemData.GetDebrisItemData(tempDictionary);
            AddTestDebris(tempData);
        }
    }

    /// <summary>
    /// 添加新的碎片信息
    /// </summary>
    /// <param name="tempData"></param>
    public void AddTestDebris(TreasureDebrisItemData tempData)
    {
        // Shards whose TreasureTemplateId is 0 are dropped.
        if (tempData.TreasureTemplateId != 0)
        {
            TreasureDebrisInfo tempDebris = treasureAllInfoList.Find(delegate (TreasureDebrisInfo p) { return p.treasureTemplateId == tempData.TreasureTemplateId; });

            if (tempDebris != null)
            {
                if (tempDebris.dictTreasureDebris.ContainsKey(tempData.TemplateId))
                {
                    TreasureDebrisItemData debrisTempData = tempDebris.dictTreasureDebris[tempData.TemplateId];
                    // Counts are summed for a shard that is already present, so feeding the same
                    // data twice doubles it.
                    debrisTempData.SetDebrisNum(debrisTempData.DebrisNum + tempData.DebrisNum);
                }
                else
                {
                    tempDebris.dictTreasureDebris.Add(tempData.TemplateId, tempData);
                }
            }
            else
            {
                tempDebris = new TreasureDebrisInfo(tempData.TreasureTemplateId);
                tempDebris.dictTreasureDebris.Add(tempData.TemplateId, tempData);
                treasureAllInfoList.Add(tempDebris);
            }
        }
    }

    /// <summary>
    /// 设置新的碎片信息
    /// </summary>
    /// <param name="tempData"></param>
    private void SetTreasureDebrisItemData(TreasureDebrisItemData tempData)
    {
        // Unlike AddTestDebris, this sets the count to the server value instead of adding to it.
        if (tempData != null && tempData.TreasureTemplateId != 0)
        {
            TreasureDebrisInfo tempDebris = treasureAllInfoList.Find(delegate (TreasureDebrisInfo p) { return p.treasureTemplateId == tempData.TreasureTemplateId; });

            if (tempDebris != null)
            {
                // 检查是否没有碎片了，因为默认符咒碎片，所以特殊处理
                TreasureDebrisItemData debrisTempData = null;
                // A zero count removes the shard entry, unless its talisman is a default one, in
                // which case the entry stays with count 0.
                if (tempData.DebrisNum == 0)
                {
                    if (IsCheckRemove(tempData.TreasureTemplateId))
                    {
                        tempDebris.dictTreasureDebris.Remove(tempData.TemplateId);
                    }
                    else if (tempDebris.dictTreasureDebris.TryGetValue(tempData.TemplateId, out debrisTempData))
                    {
                        debrisTempData.SetDebrisNum(tempData.DebrisNum);
                    }
                }
                else if (tempDebris.dictTreasureDebris.TryGetValue(tempData.TemplateId, out debrisTempData))
                {
                    debrisTempData.SetDebrisNum(tempData.DebrisNum);
                }
            }
            else
            {
                // A talisman not yet tracked gets a new group holding just this shard, whatever
                // its count.
                tempDebris = new TreasureDebrisInfo(tempData.TreasureTemplateId);
                tempDebris.dictTreasureDebris.Add(tempData.TemplateId, tempData);
                treasureAllInfoList.Add(tempDebris);
            }
        }
    }

    /// <summary>
    /// 检查是否为默认符咒碎片ID
    /// </summary>
    /// <param name="treasureTempId"></param>
    /// <returns></returns>
    private bool IsCheckRemove(int treasureTempId)
    {
        Dictionary<int, List<int>> dictTalisman = TalismanComposePrototype.dictDefaultTalisman;
        // True means the talisman is not a default one, so its empty entries may be removed.
        if (dictTalisman.ContainsKey(treasureTempId))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// 重新计算列表
    /// </summary>
    private void ResetCalcTreasureList()
    {
        int num = 0;
        List<TreasureDebrisInfo> removeTemp = new List<TreasureDebrisInfo>();
        // Groups to drop are gathered first and removed afterwards, since removing inside this
        // index loop would shift the later groups and skip one.
        for (int i = 0; i < this.treasureAllInfoList.Count; i++)
        {
            num = 0;
            foreach (KeyValuePair<int, TreasureDebrisItemData> item in this.treasureAllInfoList[i].dictTreasureDebris)
            {
                num += item.Value.DebrisNum;
            }

            // A group is dropped when its shard counts total 0 and it is not a default talisman.
            if (num == 0 && IsCheckRemove(treasureAllInfoList[i].treasureTemplateId))
            {
                removeTemp.Add(treasureAllInfoList[i]);
            }
        }

        for (int i = 0; i < removeTemp.Count; i++)
        {
            treasureAllInfoList.Remove(removeTemp[i]);
        }
    }

    /// <summary>
    /// 获取天书碎片列表
    /// </summary>
    /// <returns></returns>
    public List<TreasureDebrisInfo> GetAllTreasureDebris()
    {
        // Returns the live list, so callers see later updates and any change they make.
        return this.treasureAllInfoList;
    }
    #endregion

    public List<PlunderInfo> GetPlunderInfoList()
    {
        // A new list is built, so callers may change it without touching the dictionary.
        List<PlunderInfo> plunderList = new List<PlunderInfo>(dictPlunderInfo.Values);
        return plunderList;
    }

    public Dictionary<int, TreasureDebrisItemData> GetTreasureDebrisDict(int templateId)
    {
        // Returns the live dictionary of the talisman's group, or null when no group exists.
        TreasureDebrisInfo debrisTemp = treasureAllInfoList.Find(delegate (TreasureDebrisInfo p) { return p.treasureTemplateId == templateId; });
        if (debrisTemp != null)
        {
            return debrisTemp.dictTreasureDebris;
        }
        return null;
    }

    /// <summary>
    /// Total shards across the talisman's group, e.g. counts 1 and 2 give 3. Returns 0 when the
    /// group is missing.
    /// </summary>
    public int GetTreasureDebrisNum(int templateId)
    {
        int debrisNum = 0;
        TreasureDebrisItemData debrisTemp = null;
        Dictionary<int, TreasureDebrisItemData> dictTemp = GetTreasureDebrisDict(templateId);
        if (dictTemp == null)
        {
            return debrisNum;
        }
        foreach (KeyValuePair<int, TreasureDebrisItemData> item in dictTemp)
        {
            debrisTemp = item.Value;
            debrisNum += debrisTemp.DebrisNum;
        }

        return debrisNum;
    }

    public List<GoodsBean> GetPlunderInfoRewardList()
    {
        return plunderInfoRewardList;
    }

    public List<DrawInfoItemData> GetDrawInfoList()
    {
        return drawInfoList;
    }

    /// <summary>
    /// Stores the selection that GetPlundInfo, SendPlunderTalismanMsg and
    /// ResponsePlunderTalismanReward read later.
    /// </summary>
    public void SetPlundInfo(int shardId, string plunderID, string plunderName, int plunderLevel)
    {
        curPlundShardID = shardId;
        curPlunderID = plunderID;
        CurPlunderLevel = plunderLevel;
        CurPlunderName = plunderName;
    }

    /// <summary>
    /// 组合符咒
    /// </summary>
    /// <param name="talismanID"></param>
    public void SendTalismanShardCompose(int talismanID)
    {
        Notification notification = new Notification("TalismanShardCompose", this, null);
        notification["notification_connect_ui"] = true;
        notification["talismanID"] = talismanID;
        notification.Send(true, true, null);
    }

    /// <summary>
    /// 回应符咒组合
    /// </summary>
    /// <param name="jsonData"></param>
    /// <returns></returns>
    public bool ResponseTalismanShardCompose(Dictionary<string, object> jsonData)
    {
        // Shard updates are applied and pruned before the error code is checked, so they take
        // effect even when false is returned.
        if (jsonData.ContainsKey("shardList"))
        {
            List<object> shardList = jsonData["shardList"] as List<object>;
            for (int i = 0; i < shardList.Count; i++)
            {
                Dictionary<string, object> tempDictionary = shardList[i] as Dictionary<string, object>;
                TreasureDebrisItemData tempData = TreasureDebrisItemData.GetDebrisItemData(tempDictionary);
                SetTreasureDebrisItemData(tempData);
            }

            ResetCalcTreasureList();
        }

        // 错误处理
        if (jsonData.ContainsKey("code"))
        {
            int code = int.Parse(jsonData["code"].ToString());

            // 合成符咒碎片不足
            if (code == 20113)
            {
                return false;
            }
        }

        // Any code other than 20113, or no code at all, counts as success.
        return true;
    }

    /// <summary>
    /// 发送摸想天功打符咒的碎片
    /// </summary>
    /// <param name="isWin"></param>
    /// <param name="battleString"></param>
    public void SendPlunderTalismanMsg(bool isWin, string battleString)
    {
        // Nothing is sent while no shard is selected (id 0).
        if (curPlundShardID != 0)
        {
            NewbieGuideModule newbieGuideModule = ModuleManager.Instance.GetModule<NewbieGuideModule>();
            // During the plunder newbie guide, a separate request without shard or target ids is
            // sent.
            if (newbieGuideModule.GetNewbieType() == NewbieGuideType.NewbieGuide_Snatch)
            {
                Notification notification = new Notification("NewPlayerPlunderShard", this, null);
                notification["notification_connect_ui"] = true;
                // ResponsePlunderTalismanReward reads a bool back from this key to choose the win
                // or lose screen.
                notification["notification_context_parameter"] = isWin;
                notification.Send(true, true, null);
            }
            else
            {
                Notification notification = new Notification("DoPlunderTalisman", this, null);
                notification["notification_connect_ui"] = true;
                notification["notification_context_parameter"] = isWin;
                notification["shardID"] = curPlundShardID;
                notification["plunderID"] = curPlunderID;
                notification["win"] = isWin;
                PlunderInfo p = GetPlundInfo();
                // The battle string is attached only when the target is found and its id does not
                // contain "npc".
                if (p != null && !p.PlunderID.Contains("npc"))
                {
                    notification["battleString"] = battleString;
                }
                notification.Send(true, true, null);
            }
        }
    }

    /// <summary>
    /// 回应摸想天功打符咒的碎片_奖励
    /// </summary>
    /// <param name="notify"></param>
    public void ResponsePlunderTalismanReward(Notification notify)
    {
        // Replies are ignored unless the current plunder id is among the loaded targets, so
        // ResponsePlunderInfo and SetPlundInfo must run first.
        if (!dictPlunderInfo.ContainsKey(curPlunderID))
        {
            return;
        }

        plunderInfoRewardList.Clear();
        Dictionary<string, object> jsonData = notify.Content as Dictionary<string, object>;

        // 界面显示
        if (jsonData.ContainsKey("showMap"))
        {
            List<object> rewardList = jsonData["showMap"] as List<object>;
            for (int i = 0; i < rewardList.Count; i++)
            {
                Dictionary<string, object> tempDictionary = rewardList[i] as Dictionary<string, object>;
                GoodsBean goodsBean = GoodsBean.GetGoodsBean(tempDictionary);
                plunderInfoRewardList.Add(goodsBean);
            }
        }

        // 掉落
        drawInfoList.Clear();
        if (jsonData.ContainsKey("drawList"))
        {
            List<object> rewardList = jsonData["drawList"] as List<object>;
            for (int i = 0; i < rewardList.Count; i++)
            {
                Dictionary<string, object> tempDictionary = rewardList[i] as Dictionary<string, object>;
                DrawInfoItemData goodsBean = DrawInfoItemData.GetDrawItemData(tempDictionary);
                drawInfoList.Add(goodsBean);
            }
        }

        // An end time of -1 clears the player's avoid-war time; other values are not handled here.
        if (jsonData.ContainsKey("effectEndTime"))
        {
            int endTime = int.Parse(jsonData["effectEndTime"].ToString());
            if (endTime == -1)
            {
                PlayerEffectModule playerEffectModule = ModuleManager.Instance.GetModule<PlayerEffectModule>();
                playerEffectModule.ClearAvoidWarTime();
            }
        }

        bool isWin = (bool)notify["notification_context_parameter"];
        if (isWin)
        {
            // The win screen also receives the id of the shard that was plundered.
            UIManager.Instance.OpenMutexUI(false, EnumUIType.thePlunderInfoWinUI, new object[]{EnumUIType.theTreasureSnatchUI, curPlundShardID});
        }
        else
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.thePlunderInfoLoseUI, new object[]{EnumUIType.theTreasureSnatchUI});
        }

        //新手引导判断特殊处理
        Notification uiClickSender = new Notification("ui_buttonRespond_Result", this, GuidMaskButtonRespond.GuidMaskButton_SnatchBack);
        uiClickSender.Send(false);

        Notification msg = new Notification("battle_MessageBack", this, null);
        msg.Send(false);
    }

    /// <summary>
    /// 回应摸想天功收集符咒碎片信息
    /// </summary>
    /// <param name="jsonData"></param>
    public void ResponsePlunderInfo(Dictionary<string, object> jsonData)
    {
        // The target list is rebuilt from scratch; for duplicate PlunderIDs the first entry is
        // kept.
        dictPlunderInfo.Clear();

        if (jsonData.ContainsKey("plunderList"))
        {
            List<object> plunderList = jsonData["plunderList"] as List<object>;
            for (int i = 0; i < plunderList.Count; i++)
            {
                Dictionary<string, object> tempDictionary = plunderList[i] as Dictionary<string, object>;
                PlunderInfo plunderInfo = PlunderInfo.GetPlunderInfoData(tempDictionary);
                if (!dictPlunderInfo.ContainsKey(plunderInfo.PlunderID))
                {
                    dictPlunderInfo.Add(plunderInfo.PlunderID, plunderInfo);
                }
            }
        }
    }

    /// <summary>
    /// 摸想天功请求当前掠夺对象状态
    /// </summary>
    /// <param name="shardId"></param>
    /// <param name="isAgain">true when snatching again from the result screen (SnatchWinUI); left out it is false, the first snatch from TreasureSnatchUI</param>
    public void SendSnatchTreasureShard(int shardId, bool isAgain = false)
    {
        // Only the shard id is updated here. The target comes from curPlunderID, which must
        // already match a loaded entry; otherwise GetPlundInfo returns null and reading PlunderID
        // throws.
        this.curPlundShardID = shardId;
        PlunderInfo plunderInfo = GetPlundInfo();

        Notification notification = new Notification("getPkInfo", this, null);
        notification["notification_connect_ui"] = true;
        notification["notification_context_parameter"] = isAgain;
        notification["pkID"] = plunderInfo.PlunderID;
        notification.Send(true, true, null);
    }

    /// <summary>
    /// 获取当前符咒碎片信息
    /// </summary>
    public void SendGetTreasureDebrisInfoMsg()
    {
        Notification notification = new Notification("getTalismanShardList", this, null);
        notification["notification_connect_ui"] = true;
        notification.Send(true, true, null);
    }

    /// <summary>
    /// 发送摸想天功，1触10连的请求
    /// </summary>
    public void SendSnatchTenTimesMsg(int shardId)
    {
        Notification notification = new Notification("ContinuesPlunder", this, null);
        notification["notification_connect_ui"] = true;
        notification["shardID"] = shardId;
        notification.Send(true, true, null);
    }



    public void ResponseSnatchTenTimes(Dictionary<string, object> jsonData)
    {
        // Both ten-time results are reset first, so a reply without "showMap" or "num" leaves them
        // empty and 0.
        finalTenTimeRewardList.Clear();
        finalSnatchTenTime = 0;
        if (jsonData.ContainsKey("showMap"))
        {
            List<object> rewardList = jsonData["showMap"] as List<object>;
            if (rewardList != null && rewardList.Count > 0)
            {
                for (int i = 0; i < rewardList.Count; i++)
                {
                    Dictionary<string, object> tempDictionary = rewardList[i] as Dictionary<string, object>;
                    GoodsBean goodBean = GoodsBean.GetGoodsBean(tempDictionary);
                    finalTenTimeRewardList.Add(goodBean);
                }
            }
        }

        tenTimesPlunderInfoList.Clear();
        if (jsonData.ContainsKey("drawList"))
        {
            List<object> rewardList = jsonData["drawList"] as List<object>;
            for (int i = 0; i < rewardList.Count; i++)
            {
                Dictionary<string, object> tempDictionary = rewardList[i] as Dictionary<string, object>;
                DrawInfoItemData itemData = DrawInfoItemData.GetDrawItemData(tempDictionary);
                // Each drop becomes a GoodsBean made from its item id and count.
                GoodsBean goodBean = new GoodsBean(itemData.ItemId, itemData.ItemNum);

                tenTimesPlunderInfoList.Add(goodBean);
            }
        }

        if (jsonData.ContainsKey("num"))
        {
            finalSnatchTenTime = int.Parse(jsonData["num"].ToString());
        }
    }

    public void SendCheckHaveTreasureDebris(int shardId)
    {
        // The shard id comes from the argument, while the target comes from the current selection.
        // Nothing is sent if that target is not loaded.
        PlunderInfo info = GetPlundInfo();
        if (info != null)
        {
            Notification notification = new Notification("checkCanPlunder", this, null);
            notification["notification_connect_ui"] = true;
            notification["shardID"] = shardId;
            notification["plunderID"] = info.PlunderID;
            notification.Send(true, true, null);
        }
    }

    public void FastFight()
    {
        // The current scene is swapped to a new SnatchScene while Fight runs, so code that reads
        // Game.Instance.CurrentScene meanwhile sees it. The previous scene is put back afterwards.
        SnatchScene fastFightScene = new SnatchScene();

        BaseScene tempScene = Game.Instance.CurrentScene;
        Game.Instance.CurrentScene = fastFightScene;

        fastFightScene.Fight();
        fastFightScene = null;

        Game.Instance.CurrentScene = tempScene;
    }

    public PlunderInfo GetPlundInfo()
    {
        // Null when curPlunderID is not a key, including before any selection is made.
        if (!dictPlunderInfo.ContainsKey(this.curPlunderID))
        {
            return null;
        }
        else
        {
            return dictPlunderInfo[this.curPlunderID];
        }
    }
}
