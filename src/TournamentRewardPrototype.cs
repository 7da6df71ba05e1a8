/*
 * Builds the reward item list from the comma-separated itemID attribute, splitting each entry on
 * '=' and passing the pieces to TournamentRewardItem. ItemList stays null when itemID is absent.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
public class TournamentRewardPrototype : BasePrototype
{
    public List<TournamentRewardItem> ItemList;



    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["itemID"] != null)
        {
            ItemList = new List<TournamentRewardItem>();
            string[] itemArr = data.Attributes["itemID"].Value.Split(',');
            for (int i = 0; i < itemArr.Length; i++)
            {
                // The pieces are passed on as they are; their number depends on the entry, so
                // "5=2" gives two.
                string[] parame = itemArr[i].Split('=');
                TournamentRewardItem reward = new TournamentRewardItem(parame);
                ItemList.Add(reward);
            }
        }
        base.OnLoadData(data);
    }
}
