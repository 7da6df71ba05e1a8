/*
 * Shows one leaderboard row: setData stores the 0-based rank and the entry, then writes rank plus
 * one, the nickname passed through Utilities.SubString with 5, and the score.
 */
using UnityEngine;

/// <summary>
/// 英雄限时抢购UI,排行榜 单项
/// </summary>
public class OfficialEventsTimeLimitUICell : MonoBehaviour
{
    public UILabel Label_JiFen;
    public UILabel Label_Name;

    private int index;
    private OfficialEventsTimeLimitData officialEventsTimeLimitData;

    /// <summary>
    /// 排行榜 单项
    /// </summary>
    public void setData(int index, OfficialEventsTimeLimitData officialEventsTimeLimitData)
    {
        this.index = index;
        this.officialEventsTimeLimitData = officialEventsTimeLimitData;

        show();
    }


    private void show()
    {
        // Index 0 is shown as "1 " followed by the shortened nick.
        Label_Name.text = (index + 1) + " " + Utilities.SubString(officialEventsTimeLimitData.Nick, 5);
        Label_JiFen.text = "" + officialEventsTimeLimitData.Score;
    }
}
