/*
 * Tracks the player's position in the tutorial as a prototype id, a trigger id and a finished
 * flag. These are loaded from the server's "newPlayerEntity" data and written back with
 * "saveNewPlayerState" messages. NextTrigger and SkipToTriggerId move the position using
 * TutorialPrototype lookups, while SendSaveNextNewbieGuideMsg reports the following step without
 * moving. The module also stores per-effect UI parameters, which GetGuideUiParams reads back using
 * the current guide scene's effect id. A few scene, camera and level-up flags are set and read by
 * other code.
 */
using System.Collections.Generic;

public class NewbieGuideModule : BaseObject, ILoadServerSourceData
{
    public bool isFinality;
    public int gameLevelID;
    public bool isNewGuideOpenUI;

    /// <summary>
    /// Stays false until SetCompleteScene(true) is called.
    /// </summary>
    private bool isCompleteLoadScene;
    /// <summary>
    /// These defaults apply until server data supplies its own values. Loading leaves a field
    /// unchanged when its key is missing.
    /// </summary>
    private int properId = 10741;
    private string triggerId = "1013901";
    private bool fightLevelup = true;
    private bool cameraAdvanceComplete = true;

    /// <summary>
    /// Maps an effect id to a map from ui type id to parameter strings. Each effect id holds a
    /// single ui entry, as enforced in AddGuidUIParams.
    /// </summary>
    private Dictionary<int, Dictionary<int, List<string>>> dictParams;
    private static Dictionary<string, int> hf;
    public NewbieGuideModule()
    {
        dictParams = new Dictionary<int, Dictionary<int, List<string>>>();
        AutoRegisterToModuleManager = true;
    }

    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
        // The "newPlayerEntity" key must be present in the data.
        Dictionary<string, object> jd = jsonData["newPlayerEntity"] as Dictionary<string, object>;

        LoadNewBieGuideData(jd);
    }

    public void ResetServerSource()
    {

    }

    private void LoadNewBieGuideData(Dictionary<string, object> jd)
    {
        if (jd.ContainsKey("isFinality"))
            isFinality = bool.Parse(jd["isFinality"].ToString());

        if (jd.ContainsKey("properId"))
            properId = int.Parse(jd["properId"].ToString());

        if (jd.ContainsKey("triggerId"))
            triggerId = jd["triggerId"].ToString();

        if (jd.ContainsKey("gameLevelID"))
        {
            int gameLevel = int.Parse(jd["gameLevelID"].ToString());
            // A server level of 10101 is ignored, leaving gameLevelID at its previous value, which
            // is 0 until set.
            if (gameLevel != 10101)
                gameLevelID = gameLevel;
        }
    }

    /// <summary>
    /// 触发场景加载完成
    /// </summary>
    public bool CompleteScene
    {
        get { return isCompleteLoadScene; }
    }

    public bool FightLevelUp
    {
        get { return fightLevelup; }
    }

    public bool CameraAdvanceComplete
    {
        get { return cameraAdvanceComplete; }
    }

    public void SetFightLevelUp(bool isLevelUp)
    {
        fightLevelup = isLevelUp;
    }

    public void SetCompleteScene(bool complete)
    {
        isCompleteLoadScene = complete;
    }

    public void SetGameLevel(int level)
    {
        gameLevelID = level;
    }

    public void SetCameraAdvance(bool cameraAdvance)
    {
        cameraAdvanceComplete = cameraAdvance;
    }

    public string GetCurTrigger()
    {
        return triggerId;
    }

    public NewbieGuideType GetNewbieType()
    {
        NewbieGuideType guideType = NewbieGuideType.NewbieGuide_None;
        // Only these two trigger ids map to a guide type, and any other id returns
        // NewbieGuide_None. The snatch case also resets SnatchUI's static selection, so calling
        // this method has a side effect.
        switch (triggerId)
        {
            case "1013915":
                guideType = NewbieGuideType.NewbieGuide_Snatch;
                SnatchUI.curSelectIndex = 0;
                SnatchUI.curSnatchSelect = SantchSelect_Tag.SantchSelece_Talisman;
                break;

            case "1013906":
                guideType = NewbieGuideType.NewbieGuide_BuyHero;
                break;
        }

        return guideType;
    }

    #region 触发一步

    public bool NextTrigger()
    {
        // Once the guide is finished, the method returns false and changes nothing.
        if (!isFinality)
        {
            int newProId = properId;
            string newTriggerId = string.Empty;

            if (TutorialPrototype.GetNextTriggerID(properId, triggerId, out newProId, out newTriggerId))
            {
                properId = newProId;
                triggerId = newTriggerId;
                return true;
            }
            else
            {
                // When no next step exists, the guide ends: the trigger becomes "0", the flag is
                // set and the final state is saved. The call still returns false.
                triggerId = "0";
                isFinality = true;
                SendSaveNewbieGuideMsg();
            }
        }

        return false;
    }

    public void SendSaveNextNewbieGuideMsg()
    {
        bool newIsFinality = isFinality;
        int newProId = properId;
        string newTriggerId = triggerId;

        // If the guide is already finished, short-circuiting skips the lookup and the current
        // values are sent unchanged. Otherwise no field is modified, the ids sent are whatever the
        // lookup wrote to its out parameters, and finality is sent as true only when the lookup
        // fails.
        if (!isFinality && !TutorialPrototype.GetNextTriggerID(properId, triggerId, out newProId, out newTriggerId))
        {
            newIsFinality = true;
        }

        Notification oNotify = new Notification("saveNewPlayerState",this,null);
        oNotify["notification_connect_ui"] = true;
        oNotify["properId"] = newProId;
        oNotify["isFinality"] = newIsFinality;
        oNotify["triggerId"] = newTriggerId;
        oNotify.Send(true, true, null);
    }

    #endregion

    #region 统计 or 跳过

    public void SendStatisticalMsg(int effectId)
    {
        // No statistics are sent when the login's unique key is "0".
        if (LoginData.Instance.UniqueKey.Equals("0")) return;

        Dictionary<string, object> paras = new Dictionary<string, object>();

        paras.Add("properId", properId);
        paras.Add("triggerId", triggerId);
        paras.Add("effectId", effectId);

        Notification oNotify = new Notification("clientAnalyInfo", this, null);
        oNotify["clientType"] = "guide";
        oNotify["params"] = paras;
        oNotify.Send();
    }

    /// <summary>
    /// 跳转到指定的TriggerId
    /// </summary>
    /// <param name="skipTriggerId">想要跳转到的TriggerId</param>
    public bool SkipToTriggerId(int skipTriggerId)
    {
        // -999 ends the guide. The state is marked finished and saved even if no final trigger is
        // found, and the method returns false.
        if (skipTriggerId == -999)
        {
            string finalTriggerId = string.Empty;
            int finalProperId = 0;
            isFinality = true;
            if (TutorialPrototype.GetFinalTriggerId(out finalTriggerId, out finalProperId))
            {
                properId = finalProperId;
                triggerId = finalTriggerId;

                // triggerId already holds the final trigger here, so that trigger is cancelled.
                // The other branch instead cancels the current trigger before overwriting it.
                TriggerManager.Instance.CancelTrigger(int.Parse(triggerId), Game.Instance.GuideScene);
            }
            SendSaveNewbieGuideMsg();

            return false;
        }

        BasePrototype proto = PrototypeManager.Instance.GetPrototype<BasePrototype>(skipTriggerId);
        // The id must name a TriggerPrototype that maps to a tutorial prototype. Otherwise nothing
        // changes and the method returns false.
        if (proto != null && proto is TriggerPrototype)
        {
            int newProId = 0;

            if (TutorialPrototype.GetPrototypeIdByTriggerID(skipTriggerId, out newProId))
            {
                TriggerManager.Instance.CancelTrigger(int.Parse(triggerId), Game.Instance.GuideScene);
                properId = newProId;
                triggerId = skipTriggerId.ToString();
                return true;
            }
        }

        return false;
    }
    #endregion

    #region 教学参数
    public void AddGuidUIParams(int effectId, int uiId, List<string> param)
    {
        // A ui id of 0 is ignored.
        if (uiId == 0)
        {
            return;
        }
        Dictionary<int, List<string>> tempDict = null;
        // The first registration for an effect id wins. Later ones are only logged, even when they
        // use a different ui id.
        if (dictParams.TryGetValue(effectId, out tempDict))
        {
            GameDebug.LogError("有相同的Id了---effectId == " + effectId);
        }
        else
        {
            List<string> temp = new List<string>();
            // The parameters are copied into a new list, so later changes to the caller's list do
            // not affect the stored values.
            temp.AddRange(param);
            tempDict = new Dictionary<int, List<string>>();
            tempDict.Add(uiId, temp);
            dictParams.Add(effectId, tempDict);
        }
    }

    public void SendSaveNewbieGuideMsg()
    {
        Notification oNotify = new Notification("saveNewPlayerState",this,null);

        oNotify["notification_connect_ui"] = true;
        oNotify["properId"] = properId;
        oNotify["isFinality"] = isFinality;
        oNotify["triggerId"] = triggerId;
        oNotify.Send(true, true, null);
    }

    public void ClearGuidParam()
    {
        dictParams.Clear();
    }

    public List<string> GetGuideUiParams(EnumUIType uiType)
    {
        List<string> param = null;
        Dictionary<int, List<string>> tempDict = null;
        // Returns null when either the current effect id or the ui type has no entry.
        if (dictParams.TryGetValue(Game.Instance.GuideScene.EffectId, out tempDict))
        {
            if (tempDict.TryGetValue((int)uiType, out param))
            {
                return param;
            }
        }
        return param;
    }
    #endregion
}
