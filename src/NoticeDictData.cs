/*
 * Holds notice entries grouped by notice type, together with the player id they belong to.
 * AddNoticeUI creates a type's list on first use and then replaces or appends entries.
 * RemoveNoticeUI drops a whole type, and GetNoticeDataList returns the stored list or null.
 * UINoticeCentre keeps one instance, saves it to a file and treats a type's key being present as
 * its marker being on.
 */
using System.Collections.Generic;

/// <summary>
/// dict<NoticeUI, list<noticedata>>
/// </summary>
public class NoticeDictData
{
    public Dictionary<EnumNoticeUI, List<NoticeData>> dictNotice;
    public string playerId = string.Empty;

    public NoticeDictData()
    {
        dictNotice = new Dictionary<EnumNoticeUI, List<NoticeData>>();
    }

    /// <summary>
    /// Writes each type name, followed by one log line per entry.
    /// </summary>
    public void Log()
    {
        foreach (KeyValuePair<EnumNoticeUI, List<NoticeData>> kvp in dictNotice)
        {
            GameDebug.Log(kvp.Key.ToString());
            for (int i = 0; i < kvp.Value.Count; i++)
            {
                GameDebug.Log(kvp.Value[i].ToString());
            }
        }
    }

    /// <summary>
    /// 添加提示
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="itemId"></param>
    /// <param name="num"></param>
    public void AddNoticeUI(EnumNoticeUI ui, long itemId, int num)
    {
        List<NoticeData> lstData = null;
        NoticeData data = new NoticeData(itemId, num);
        if (dictNotice.ContainsKey(ui))
        {
            lstData = dictNotice[ui];
            // Most types keep one entry per templeteId, so a repeat replaces the old entry and its
            // num is overwritten, not added. Notice_None and Notice_BagTreasure always append. For
            // example, adding (5,2) and then (5,3) keeps both entries, giving a bag total of 5.
            if (ui != EnumNoticeUI.Notice_None && ui != EnumNoticeUI.Notice_BagTreasure)
            {
                for (int i = 0; i < lstData.Count; i++)
                {
                    if (lstData[i].templeteId == itemId)
                    {
                        lstData[i] = data;
                        //不添加消息
                        return;
                    }
                }
            }
            lstData.Add(data);
        }
        else
        {
            lstData = new List<NoticeData>();
            lstData.Add(data);
            dictNotice.Add(ui, lstData);
        }
    }

    public bool RemoveNoticeUI(EnumNoticeUI ui)
    {
        if (dictNotice.ContainsKey(ui))
        {
            // Removes the type's whole list, not single entries.
            dictNotice.Remove(ui);
            return true;
        }
        return false;
    }

    public List<NoticeData> GetNoticeDataList(EnumNoticeUI ui)
    {
        if (dictNotice.ContainsKey(ui))
        {
            // Returns the stored list itself, so callers that change it change this data.
            return dictNotice[ui];
        }
        return null;
    }

    /// <summary>
    /// 是否有UI活动小红点
    /// </summary>
    /// <returns></returns>
    public bool IsHaveActive()
    {
        // Only key presence is tested, so a key holding an emptied list still counts.
        if (dictNotice.ContainsKey(EnumNoticeUI.Notice_VIP) ||
            dictNotice.ContainsKey(EnumNoticeUI.Notice_Exchange) ||
            dictNotice.ContainsKey(EnumNoticeUI.Notice_Treasure) ||
            dictNotice.ContainsKey(EnumNoticeUI.Notice_MonthCar) ||
            dictNotice.ContainsKey(EnumNoticeUI.Notice_Lottery) ||
            dictNotice.ContainsKey(EnumNoticeUI.Notice_PayLottery) ||
            dictNotice.ContainsKey(EnumNoticeUI.Notice_PayGifts) ||
            dictNotice.ContainsKey(EnumNoticeUI.Notice_ConsumeGifts) ||
            dictNotice.ContainsKey(EnumNoticeUI.Notice_TimeLimitGod) ||
            dictNotice.ContainsKey(EnumNoticeUI.Notice_Carbonado))
        {
            return true;
        }
        return false;
    }
}
