/*
 * Holds one daily task's id and progress count, parsed from server data, with its prototype looked
 * up on demand.
 */
using System.Collections.Generic;

public class TaskInfo
{
    public int TaskID { get; set; }
    public int Num { get; set; }
    public DailyQuestPrototype dailyQuestPrototype;
    public TaskInfo()
    {

    }
    public TaskInfo(Dictionary<string, object> dicData)
    {
        setData(dicData);
    }
    public void setData(Dictionary<string, object> dicData)
    {
        TaskID = int.Parse(dicData["taskID"].ToString());
        Num = int.Parse(dicData["num"].ToString());
    }

    public DailyQuestPrototype GetDailyQuestPrototype()
    {
        if (dailyQuestPrototype == null)
        {
            // Cached on first use; a null result is looked up again on the next call.
            dailyQuestPrototype = PrototypeManager.Instance.GetPrototype<DailyQuestPrototype>(TaskID);
        }
        return dailyQuestPrototype;
    }

    public bool IsReach()
    {
        // The task counts as reached when progress meets the required count, e.g. 5 of 5.
        if(Num>=GetDailyQuestPrototype().GetTaskNeedTimes())
        {
            return true;
        }
        return false;
    }
}
