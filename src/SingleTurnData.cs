/*
 * Holds the actions of one turn; Release releases each action's lists, then empties
 * actionDataList.
 */
using UnityEngine;
using System.Collections.Generic;

public class SingleTurnData
{
    public List<SingleActionData> actionDataList = new List<SingleActionData>();

    /// <summary>
    /// 释放所有数据
    /// </summary>
    public void Release()
    {
        for (int a = 0; a < this.actionDataList.Count; a++)
        {
            SingleActionData singleActionData = this.actionDataList[a];
            singleActionData.Release();
            // Only the local variable is set to null; the list keeps its reference until Clear.
            singleActionData = null;
        }
        this.actionDataList.Clear();
    }
}
