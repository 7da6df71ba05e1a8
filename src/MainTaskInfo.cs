/*
 * Wraps one main-task entry from a server dictionary. The optional "num" key becomes the completed
 * count, and the optional "taskID" key is looked up as a QuestPrototype; absent keys leave 0 and
 * null.
 */
using System.Collections.Generic;


public class MainTaskInfo
{

    public MainTaskInfo(Dictionary<string,object> dic)
    {
        if (dic.ContainsKey("num"))
        {
            CurrentPoint = int.Parse(dic["num"].ToString());
        }
        if (dic.ContainsKey("taskID"))
        {
            int taskId = int.Parse(dic["taskID"].ToString());
            TaskPrototype = PrototypeManager.Instance.GetPrototype<QuestPrototype>(taskId);
        }
    }

    /// <summary>
    /// 当前完成的数量
    /// </summary>
    public int CurrentPoint { get;  private set; }

    /// <summary>
    /// 任务属性
    /// </summary>
    public QuestPrototype TaskPrototype { get;  private set; }

}
