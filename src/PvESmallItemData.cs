using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// pve关卡小数据
/// </summary>
public class PVESmallItemData
{
    public int TemplateID { get; private set; }
    public int StarLevel { get; private set; }
    public int AttackNum { get; private set; }
    public bool isNewLevel { get; private set; }
    public DungeonPrototype dungeonPrototype;
    public PVESmallItemData(int templateID, int starLevel, int attackNum,bool isNew)
    {
        TemplateID = templateID;
        StarLevel = starLevel;
        AttackNum = attackNum;
        isNewLevel = isNew;
        // Overrides the isNew argument, so only stages with at least one star can be marked not
        // new.
        if (StarLevel == 0)
            isNewLevel = true;
        dungeonPrototype = PrototypeManager.Instance.GetPrototype<DungeonPrototype>(TemplateID);
    }

    /// <summary>
    /// Expects templateID, starLevel and attackNum; a missing key or non-numeric value throws.
    /// isNew left out is false, as for the current stage ("nowDungeon") in PVEModule.
    /// </summary>
    public static PVESmallItemData GetPVESmallItemData(Dictionary<string, object> dicData, bool isNew = false)
    {
        int templateID = int.Parse(dicData["templateID"].ToString());
        int starLevel = int.Parse(dicData["starLevel"].ToString());
        int attackNum = int.Parse(dicData["attackNum"].ToString());
        PVESmallItemData itemData = new PVESmallItemData(templateID, starLevel, attackNum,isNew);
        return itemData;
    }

    public override string ToString()
    {
        return string.Format("[PVESmallItemData: TemplateID={0}, StarLevel={1}, AttackNum={2}]", TemplateID, StarLevel, AttackNum);
    }
}
