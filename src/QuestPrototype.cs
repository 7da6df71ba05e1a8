/*
 * Reads a quest row. It holds the previous and next quest IDs, the open level, the reward list,
 * the target UI, the end point (from "max"), the task type and parameter, and the "quest" value
 * split on "=". TaskRewardInfo pairs a reward prototype with a count. An absent attribute leaves
 * its property at its default, so RewardList and Quest stay null.
 */
using System;
using System.Collections.Generic;
using System.Xml;

public class QuestPrototype : BasePrototype
{

    public QuestPrototype()
    {

    }

    public int PreviousTaskId { get; private set; }
    public int NextTaskId { get; private set; }
    public int OpenLevel { get; private set; }
    public List<TaskRewardInfo> RewardList { get; private set; }
    public EnumUIType TargetUI { get; private set; }
    public int EndPoint { get; private set; }
    public EnumMainTaskType TaskType { get; private set; }
    public string TaskParam { get; private set; }
    public string[] Quest { get;private set;}

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["backID"] != null)
        {
            PreviousTaskId = int.Parse(data.Attributes["backID"].Value);
        }
        if (data.Attributes["nextID"] != null)
        {
            NextTaskId = int.Parse(data.Attributes["nextID"].Value);
        }
        if (data.Attributes["openLevel"] != null)
        {
            OpenLevel = int.Parse(data.Attributes["openLevel"].Value);
        }
        if (data.Attributes["reward"] != null)
        {
            RewardList = new List<TaskRewardInfo>();
            string reward = data.Attributes["reward"].Value;
            // "1001=2,1002=5" gives two rewards. An item without "=" throws
            // IndexOutOfRangeException.
            string[] showRewards = reward.Split(',');
            foreach (string item in showRewards)
            {
                string[] info = item.Split('=');
                int rewardID = int.Parse(info[0]);
                int num = int.Parse(info[1]);
                TaskRewardInfo portraitInfo = new TaskRewardInfo();
                // The prototype lookup runs during this load, so it sees only what
                // PrototypeManager holds at that moment.
                portraitInfo.RewardItem = PrototypeManager.Instance.GetPrototype<BasePrototype>(rewardID);
                portraitInfo.Num = num;
                RewardList.Add(portraitInfo);
            }
        }
        if (data.Attributes["targetID"] != null)
        {
            // The integer is cast straight to the enum with no range check; the same applies to
            // TaskType below.
            TargetUI = (EnumUIType)int.Parse(data.Attributes["targetID"].Value);
        }
        if (data.Attributes["max"] != null)
        {
            EndPoint = int.Parse(data.Attributes["max"].Value);
        }
        if (data.Attributes["taskType"] != null)
        {
            TaskType = (EnumMainTaskType)int.Parse(data.Attributes["taskType"].Value);
        }
        if (data.Attributes["taskParam"] != null)
        {
            TaskParam = data.Attributes["taskParam"].Value;
        }
        if (data.Attributes["quest"] != null)
        {
            // "a=b" gives ["a","b"], and a value without "=" gives a one-element array.
            Quest = data.Attributes["quest"].Value.Split('=');
        }
        base.OnLoadData(data);
    }
}

/// <summary>
/// One reward entry: the reward prototype found by ID and the amount of it.
/// </summary>
public class TaskRewardInfo
{
    public TaskRewardInfo()
    {

    }
    public BasePrototype RewardItem { get; set; }
    public int Num { get; set; }
}
