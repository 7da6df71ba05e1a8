/*
 * Tracks timed player effects from the server, with at most one per TemplateId, plus a millisecond
 * countdown whose id is kept in AvoidWarCountDownId. A load reads
 * "playerEffectEntity"/"effectMap", merges each entry through SetEffectData, and starts a
 * countdown for the entry with TemplateId 1. SendAvoidWar asks the server for an effect, and
 * ResponseAvoidWarData merges the returned effect and replaces the running countdown.
 * ClearAvoidWarTime removes the countdown and all effects. The countdown callback only resets the
 * id to -1.
 */
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// An immutable pair. EndTime is compared against server time in milliseconds.
/// </summary>
public class PlayerEffectData
{
    public PlayerEffectData(long time, int templateId)
    {
        EndTime = time;
        TemplateId = templateId;
    }

    public long EndTime { get; private set; }

    public int TemplateId { get; private set; }

    /// <summary>
    /// Both "endTime" and "templateID" must be present, because they are read without ContainsKey
    /// checks.
    /// </summary>
    public static PlayerEffectData GetPlayerEffectData(Dictionary<string, object> jsonData)
    {
        long endTime = long.Parse(jsonData["endTime"].ToString());
        int templateId = int.Parse(jsonData["templateID"].ToString());
        PlayerEffectData effectData = new PlayerEffectData(endTime, templateId);
        return effectData;
    }
}

public class PlayerEffectModule : BaseObject, ILoadServerSourceData
{
    /// <summary>
    /// SetEffectData keeps at most one entry per TemplateId.
    /// </summary>
    public List<PlayerEffectData> playerEffectList;

    /// <summary>
    /// -1 means no countdown is registered.
    /// </summary>
    public int AvoidWarCountDownId = -1;

    public PlayerEffectModule()
    {
        playerEffectList = new List<PlayerEffectData>();
        this.AutoRegisterToModuleManager = true;
    }

    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
        if (jsonData.ContainsKey("playerEffectEntity"))
        {
            Dictionary<string, object> playerEffectEntity = jsonData["playerEffectEntity"] as Dictionary<string, object>;
            LoadPlayerEffect(playerEffectEntity);
        }
    }
    public void ResetServerSource()
    {
    }

    /// <summary>
    /// The list is cleared before the key check, so a payload without "effectMap", or one where it
    /// is not a list, leaves no effects.
    /// </summary>
    private void LoadPlayerEffect(Dictionary<string, object> jsonData)
    {
        playerEffectList.Clear();
        if (jsonData.ContainsKey("effectMap"))
        {
            List<object> effectMap = jsonData["effectMap"] as List<object>;
            if (effectMap == null)
            {
                return;
            }
            for (int i = 0; i < effectMap.Count; i++)
            {
                Dictionary<string, object> effectData = effectMap[i] as Dictionary<string, object>;
                PlayerEffectData effect = PlayerEffectData.GetPlayerEffectData(effectData);
                SetEffectData(effect);
            }
            List<PlayerEffectData> list = playerEffectList.Where(p => p.TemplateId == 1).ToList();
            if (list.Count > 0)
            {
                // Remaining time is EndTime minus server time. With EndTime 1,000,000 and server
                // time 940,000, the countdown runs for 60,000 ms.
                long restTime = list[0].EndTime - GameTimeManager.Instance.getServerTimeMilliSecond();
                AvoidWarCountDownId = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, restTime, AvoidWarCountDownComplete);
            }
        }
    }

    /// <summary>
    /// Only resets the id, so later code knows no countdown is registered.
    /// </summary>
    private void AvoidWarCountDownComplete(object obj, CountDownTimeEventArgs args)
    {
        AvoidWarCountDownId = -1;
    }

    /// <summary>
    /// Null is ignored. A matching TemplateId is replaced at its index, keeping list order;
    /// otherwise the effect is appended.
    /// </summary>
    private void SetEffectData(PlayerEffectData effectData)
    {
        if (effectData == null)
        {
            return;
        }
        List<PlayerEffectData> list = playerEffectList.Where(p => p.TemplateId == effectData.TemplateId).ToList();
        if (list == null || list.Count < 1)
        {
            playerEffectList.Add(effectData);
        }
        else
        {
            playerEffectList[playerEffectList.IndexOf(list[0])] = effectData;
        }
    }

    /// <summary>
    /// The countdown is removed before the id is reset. Every effect is then removed, not only the
    /// one with TemplateId 1.
    /// </summary>
    public void ClearAvoidWarTime()
    {
        if (AvoidWarCountDownId != -1)
        {
            CountDownTimeModule.Instance.RemoveCountDownTime(AvoidWarCountDownId);
            AvoidWarCountDownId = -1;
        }
        for (int i = playerEffectList.Count - 1; i >= 0; i--)
        {
            playerEffectList.RemoveAt(i);
        }
    }

    public void SendAvoidWar(int payType)
    {
        Notification notify = new Notification("addRefuseBattleHandler", this);
        notify["notification_connect_ui"] = true;
        notify["payType"] = payType;
        // payType is forwarded to the server unchanged.
        notify.Send(true, true, null);
    }

    public void ResponseAvoidWarData(Dictionary<string, object> jsonData)
    {
        if (jsonData.ContainsKey("effect"))
        {
            Dictionary<string, object> effectData = jsonData["effect"] as Dictionary<string, object>;
            PlayerEffectData effect = PlayerEffectData.GetPlayerEffectData(effectData);
            SetEffectData(effect);
            // Any running countdown is removed before the new one is registered, so only one id is
            // kept. The countdown is started for the returned effect whatever its TemplateId.
            if (AvoidWarCountDownId != -1)
            {
                CountDownTimeModule.Instance.RemoveCountDownTime(AvoidWarCountDownId);
            }
            long restTime = effect.EndTime - GameTimeManager.Instance.getServerTimeMilliSecond();
            AvoidWarCountDownId = CountDownTimeModule.Instance.RegisterCountDownTime(EnumCountDownTimeType.CountDown_MSecond, restTime, AvoidWarCountDownComplete);
        }
    }
}
