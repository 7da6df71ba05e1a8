/*
 * Loads one talisman compose entry from XML and, as a side effect, registers default entries in a
 * static map shared by every instance. Entries flagged isDefult=1 are grouped under their
 * TalismanID, so the map grows as prototypes load and holds prototype IDs from all loaded entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
public class TalismanComposePrototype : BasePrototype {

    /// <summary>
    /// Maps a talisman template ID to the prototype IDs of its default compose entries. It is
    /// shared across all instances and only ever added to here.
    /// </summary>
    public static Dictionary<int, List<int>> dictDefaultTalisman = new Dictionary<int,List<int>>();

    public int TalismanComposeType { get; private set; }
    /// <summary>
    /// 法宝模板ID
    /// </summary>
    public int TalismanID { get; private set; }
    /// <summary>
    /// 开了第几个孔
    /// </summary>
    public int Slots { get; private set; }
    /// <summary>
    /// 法术阵坐标
    /// </summary>
    public int Postion { get; private set; }
    /// <summary>
    /// 夺取玩家概率
    /// </summary>
    public int SnatchPlayerRate { get; private set; }
    /// <summary>
    /// 夺取怪物概率
    /// </summary>
    public int SnatchNPCRate { get; private set; }

    protected override void OnLoadData(XmlNode data) {

        if (data.Attributes["type"] != null) {
            TalismanComposeType = int.Parse(data.Attributes["type"].Value);
        }

        if (data.Attributes["talismanID"] != null) {
            TalismanID = int.Parse(data.Attributes["talismanID"].Value);
        }

        if (data.Attributes["slots"] != null) {
            Slots = int.Parse(data.Attributes["slots"].Value);
        }

        if (data.Attributes["postion"] != null) {
            Postion = int.Parse(data.Attributes["postion"].Value);
        }

        if (data.Attributes["snatchPlayerRate"] != null) {
            SnatchPlayerRate = int.Parse(data.Attributes["snatchPlayerRate"].Value);
        }

        if (data.Attributes["snatchNPCRate"] != null) {
            SnatchNPCRate = int.Parse(data.Attributes["snatchNPCRate"].Value);
        }

        // This relies on talismanID having been read above; an entry without that attribute is
        // filed under 0.
        if (data.Attributes["isDefult"] != null) {
            int isDefult = int.Parse(data.Attributes["isDefult"].Value);
            if (isDefult == 1) {
                List<int> idList = null;
                if (!dictDefaultTalisman.ContainsKey(TalismanID)) {
                    idList = new List<int>();
                    dictDefaultTalisman.Add(TalismanID,idList);
                }else {
                    idList = dictDefaultTalisman[TalismanID];
                }
                // One list can collect several prototype IDs: entries 11 and 12, both flagged as
                // default for talisman 5, give 5 -> [11, 12].
                idList.Add(PrototypeId);
            }
        }

        base.OnLoadData(data);
    }
}
