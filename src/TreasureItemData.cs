/*
 * Holds one talisman as ItemId, EquipHeroId, TemplateID, StrengLevel, RefineLevel and
 * CumulativeExp, plus two int-keyed maps from the server and the TalismanPrototype looked up by
 * template. GetTreasureItemData parses every field from a JSON dictionary. heroID, strengLevel,
 * templateID, talismanID, exp and refineLevel are required and must be numeric; the two maps are
 * optional.
 */
using System.Collections.Generic;

public class TreasureItemData
{
    public Dictionary<int, int> dictRefine;
    public Dictionary<int, float> dictProperty;
    public TalismanPrototype talismanPrototype;

    public TreasureItemData(long id, int strendLevel, long heroId, int templateId, int exp, Dictionary<int, int> refine, Dictionary<int, float> prototype, int refineLevel)
    {
        ItemId = id;
        StrengLevel = strendLevel;
        TemplateID = templateId;
        EquipHeroId = heroId;
        dictRefine = refine;
        dictProperty = prototype;
        CumulativeExp = exp;
        RefineLevel = refineLevel;
        // Runs last, so TemplateID is already assigned when the prototype is looked up.
        talismanPrototype = PrototypeManager.Instance.GetPrototype<TalismanPrototype>(TemplateID);
    }

    public long ItemId { get; private set; }
    public int StrengLevel { get; private set; }
    public long EquipHeroId { get; private set; }
    public int RefineLevel { get; private set; }
    public int TemplateID { get; private set; }
    public int CumulativeExp { get; private set; }

    public static TreasureItemData GetTreasureItemData(Dictionary<string, object> dicData)
    {
        long heroId = long.Parse(dicData["heroID"].ToString());
        int strengLevel = int.Parse(dicData["strengLevel"].ToString());
        int templateID = int.Parse(dicData["templateID"].ToString());
        // talismanID becomes ItemId, which is the key ArenaModule uses for its talisman map.
        long piece = long.Parse(dicData["talismanID"].ToString());
        int exp = int.Parse(dicData["exp"].ToString());
        int refineLevel = int.Parse(dicData["refineLevel"].ToString());

        // When present, each key is parsed as an int and each value as an int here, or as a float
        // for prototype below. Keys that collide after parsing, such as 1 and 01, make Add throw
        // ArgumentException.
        Dictionary<int, int> refine = new Dictionary<int, int>();
        if (dicData.ContainsKey("refinePrototype"))
        {
            Dictionary<string, object> value = dicData["refinePrototype"] as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> item in value)
            {
                
                refine.Add(int.Parse(item.Key), int.Parse(item.Value.ToString()));
            }
        }

        Dictionary<int, float> prototype = new Dictionary<int, float>();
        if (dicData.ContainsKey("prototype"))
        {
            Dictionary<string, object> value = dicData["prototype"] as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> item in value)
            {
                prototype.Add(int.Parse(item.Key), float.Parse(item.Value.ToString()));
            }
        }


        // The parsed prototype map is passed as the constructor's prototype argument, which stores
        // it in dictProperty.
        TreasureItemData itemData = new TreasureItemData(piece, strengLevel, heroId, templateID, exp, refine, prototype, refineLevel);
        return itemData;
    }
}
