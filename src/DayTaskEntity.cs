/*
 * Holds one day's daily-task progress built from a server dictionary: the current score, the task
 * entries and the ids of rewards already claimed. setData rebuilds the tasks, then the rewards,
 * then recomputes TotalScore from the task prototypes. GetSliderValue uses TotalScore as the
 * progress denominator.
 */
using System;
using System.Collections.Generic;

public class DayTaskEntity
{
    public int Score { get; set; }
    public int TotalScore { get; private set; }
    public List<TaskInfo> TaskInfoList;
    public List<int> RewardList;
    public DayTaskEntity()
    {
        Score = 0;
        TaskInfoList = new List<TaskInfo>();
        RewardList = new List<int>();
    }

    public DayTaskEntity(Dictionary<string, object> dicData)
    {
        TaskInfoList = new List<TaskInfo>();
        RewardList = new List<int>();
        setData(dicData);
    }

    /// <summary>
    /// Sums the Score of each listed task's prototype; tasks with no prototype add nothing.
    /// </summary>
    private void setTotalScore()
    {
        TotalScore = 0;
        foreach (TaskInfo taskInfo in TaskInfoList)
        {
            DailyQuestPrototype dailyQuestPrototype = PrototypeManager.Instance.GetPrototype<DailyQuestPrototype>(taskInfo.TaskID);
            if (dailyQuestPrototype != null)
            {
                TotalScore += dailyQuestPrototype.Score;
            }
        }
    }

    public float GetSliderValue()
    {
        // Score 30 with TotalScore 120 gives 0.25. With TotalScore 0 the float division yields
        // infinity or NaN rather than throwing.
        return 1f * Score / TotalScore;
    }

    public bool isReceiveReward(int pid)
    {
        if (RewardList != null && RewardList.Count > 0)
        {
            return RewardList.Contains(pid);
        }
        return false;
    }

    public void setData(Dictionary<string, object> dicData)
    {
        // The "score" key is required; if it is missing, the dictionary indexer throws.
        Score = int.Parse(dicData["score"].ToString());
        TaskInfoList.Clear();
        if (dicData.ContainsKey("taskInfoList"))
        {
            List<object> dicTaskList = dicData["taskInfoList"] as List<object>;
            // Unfinished tasks go first and reached ones after, each group keeping server order,
            // so completed tasks sort to the end.
            List<TaskInfo> reachTaskInfoList = new List<TaskInfo>();
            for (int i = 0; i < dicTaskList.Count; i++)
            {
                Dictionary<string, object> dic = dicTaskList[i] as Dictionary<string, object>;
                TaskInfo taskinfo = new TaskInfo(dic);
                if (!taskinfo.IsReach())
                {
                    TaskInfoList.Add(taskinfo);
                }
                else
                {
                    reachTaskInfoList.Add(taskinfo);
                }
            }
            if (reachTaskInfoList.Count > 0)
            {
                TaskInfoList.AddRange(reachTaskInfoList);
            }
        }
        setRewardListData(dicData);

        setTotalScore();
    }

    public void setRewardListData(Dictionary<string, object> dicData)
    {
        // A missing "rewardList" key leaves the list empty.
        RewardList.Clear();
        if (dicData.ContainsKey("rewardList"))
        {
            List<object> dicList = dicData["rewardList"] as List<object>;
            for (int i = 0; i < dicList.Count; i++)
            {
                RewardList.Add(int.Parse(dicList[i].ToString()));
            }
        }
    }
}
