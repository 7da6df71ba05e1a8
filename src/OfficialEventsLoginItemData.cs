/*
 * Parses one daily-login reward entry from a string-keyed dictionary. "pid" gives Id, while
 * "chargeItemID" and "itemID" each hold comma-separated id=count pairs, so "101=2,205=1" becomes
 * {101: 2, 205: 1}. A missing key leaves that property at its default, which is null for the
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfficialEventsLoginItemData
{
    public OfficialEventsLoginItemData(Dictionary<string, object> dic)
    {
        if (dic.ContainsKey("pid"))
        {
            Id = int.Parse(dic["pid"].ToString());
        }
        if (dic.ContainsKey("chargeItemID"))
        {
            RechargeReward = new Dictionary<int, int>();
            var _data = dic["chargeItemID"].ToString().Split(',');
            foreach (var item in _data)
            {
                var temp = item.Split('=');
                // A repeated item id makes Add throw, and a pair without '=' or with non-numeric
                // parts makes parsing throw.
                RechargeReward.Add(int.Parse(temp[0].ToString()), int.Parse(temp[1].ToString()));
            }
        }
        if (dic.ContainsKey("itemID"))
        {
            LoginReward = new Dictionary<int, int>();
            var _data = dic["itemID"].ToString().Split(',');
            foreach (var item in _data)
            {
                var temp = item.Split('=');
                LoginReward.Add(int.Parse(temp[0].ToString()), int.Parse(temp[1].ToString()));
            }
        }
    }

    public int Id { get; set; }

    public Dictionary<int, int> LoginReward { get; set; }

    public Dictionary<int, int> RechargeReward { get; set; }
}
