/*
 * Loads tutorial prototypes from XML, each holding an ordered list of numeric trigger IDs and an
 * optional NextPid that links to the next prototype. The static helpers walk this chain through
 * PrototypeManager. GetNextTriggerID moves forward within one list, and after the last trigger it
 * jumps to the first trigger of the NextPid prototype. The other two helpers search the whole
 * table, for the owner of a trigger or for the last trigger of a prototype with no successor.
 */
using System.Collections.Generic;
using System.Xml;
using System;

public class TutorialPrototype : BasePrototype
{
    public List<string> TriggerIDList { get; private set; }
    /// <summary>
    /// A value of 0, which is also the default when nextpid is absent, marks the end of the chain
    /// for both static walkers.
    /// </summary>
    public int NextPid { get; private set; }

    /// <summary>
    /// 读取XML配置后进行的初始化操作
    /// </summary>
    protected override void OnLoadData(XmlNode data)
    {
        // TriggerIDList stays empty when the attribute is absent.
        TriggerIDList = new List<string>();
        if (data.Attributes["triggerID"] != null)
        {
            List<string> triggerIdList = GetPrototypeList(data, "triggerID");
            TriggerIDList.AddRange(triggerIdList);
        }
        if (data.Attributes["nextpid"] != null)
        {
            NextPid = int.Parse(data.Attributes["nextpid"].Value);
        }

        base.OnLoadData(data);
    }

    /// <summary>
    /// Trigger IDs are compared as numbers, so "07" matches "7", and a non-numeric entry makes
    /// int.Parse throw. With duplicate entries the first match wins. For the list [5,6,7], target 6
    /// gives "7", while target 7 returns false so the caller can move on to the next prototype.
    /// </summary>
    public bool GetNextTriggerID(string triggerId, out string nextTriggerId)
    {
        nextTriggerId = string.Empty;

        int index = 0;
        int target = int.Parse(triggerId);
        for (int i = 0; i < TriggerIDList.Count; i++)
        {
            index = int.Parse(TriggerIDList[i]);
            if (target == index && i < (TriggerIDList.Count - 1))
            {
                nextTriggerId = TriggerIDList[i + 1];
                return true;
            }
        }
        return false;
    }

    public static bool GetNextTriggerID(int pid, string triggerId, out int nextProId, out string nextTriggerId)
    {
        nextTriggerId = "0";
        nextProId = pid;
        TutorialPrototype proto = PrototypeManager.Instance.GetPrototype<TutorialPrototype>(pid);
        if (proto != null)
        {
            string tid = string.Empty;
            if (proto.GetNextTriggerID(triggerId, out tid))
            {
                nextProId = pid;
                nextTriggerId = tid;
                return true;
            }

            if (proto.NextPid == 0)
            {
                return false;
            }

            TutorialPrototype nextProto = PrototypeManager.Instance.GetPrototype<TutorialPrototype>(proto.NextPid);
            // A successor with an empty list also ends the walk. On every false return
            // nextTriggerId stays "0" and nextProId stays pid.
            if (nextProto == null || nextProto.TriggerIDList.Count < 1)
            {
                return false;
            }
            nextProId = proto.NextPid;
            nextTriggerId = nextProto.TriggerIDList[0];
            return true;
        }
        GameDebug.LogError("配置错误 TutorialPrototype缺少id" + pid);
        return false;
    }

    public static bool GetPrototypeIdByTriggerID(int triggerId, out int prototypeId)
    {
        int index = 0;
        prototypeId = 0;
        // If several prototypes contain the same trigger, the one returned depends on Dictionary
        // enumeration order.
        Dictionary<int, TutorialPrototype> protoTable = PrototypeManager.Instance.GetPrototypeTable<TutorialPrototype>(1074);
        foreach (var item in protoTable)
        {
            if (item.Value != null)
            {
                for (int i = 0; i < item.Value.TriggerIDList.Count; i++)
                {
                    index = int.Parse(item.Value.TriggerIDList[i]);
                    if (index == triggerId)
                    {
                        prototypeId = item.Key;
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public static bool GetFinalTriggerId(out string triggerId, out int prototypeId)
    {
        triggerId = string.Empty;
        prototypeId = 0;
        Dictionary<int, TutorialPrototype> protoTable = PrototypeManager.Instance.GetPrototypeTable<TutorialPrototype>(1074);
        foreach (var item in protoTable)
        {
            // prototypeId is set before the count check, so a false result can still leave it
            // holding the key of a terminal prototype whose list is empty.
            if (item.Value != null && item.Value.NextPid == 0)
            {
                prototypeId = item.Key;
                int count = item.Value.TriggerIDList.Count;
                if (count > 0)
                {
                    triggerId = item.Value.TriggerIDList[count - 1];
                    return true;
                }
            }
        }
        return false;
    }
}
