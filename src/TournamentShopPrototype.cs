/*
 * Loads one tournament shop entry from XML: the item and its count, the cost, the exchange limit
 * type and count, and the required level. All values except level are written as key=value pairs.
 */
using System; 
using System.Xml;
using UnityEngine;
public class TournamentShopPrototype : BasePrototype
{
    public int Level;

    public EnumTournamentExchangeType ExchangeType;
    public int ExchangeNum;
    

    public int Cost;

    public int ItemId;
    public int Num;

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["itemID"] != null)
        {
            // itemID has the form "id=count": "1001=3" gives ItemId 1001 and Num 3. A value
            // without '=' throws IndexOutOfRangeException.
            string[] goodArr = data.Attributes["itemID"].Value.Split('=');
            ItemId = int.Parse(goodArr[0]);
            Num = int.Parse(goodArr[1]);
        }
        if (data.Attributes["cost"] != null)
        {
            // Only the part of cost after '=' is kept.
            string[] goodArr = data.Attributes["cost"].Value.Split('=');
            Cost = int.Parse(goodArr[1]);
        }
        if (data.Attributes["times"] != null)
        {
            string[] goodArr = data.Attributes["times"].Value.Split('=');
            // The first part of times is the exchange type and the second part is the allowed
            // count.
            ExchangeType =(EnumTournamentExchangeType)int.Parse(goodArr[0]);
            ExchangeNum = int.Parse(goodArr[1]);
        }
        if (data.Attributes["level"] != null) {
            Level = int.Parse(data.Attributes["level"].Value);
        }
        base.OnLoadData(data);
    }
}
