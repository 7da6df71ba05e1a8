/*
 * Keeps a per-template table of hero manual entries loaded from the server, and remembers one
 * chosen "general" as a race plus order pair that is persisted through PlayerPrefs. Loading parses
 * each hero entry, keeps only those above Purple quality and not Boss, and pushes bonus properties
 * onto owned heroes when an entry's level is nonzero. After the table is filled, the saved race
 * and order are restored and checked against it, falling back to Human with order 0 when they pick
 * nothing. A race-grouped, Order-sorted list built on demand drives default selection and list
 * indexing. Experience updates replace an entry, reapply properties on a level change and send a
 * UI refresh notification.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// Read-only snapshot of one manual entry; the hero prototype is looked up once in the constructor,
/// and the load path checks it for null before using the entry.
/// </summary>
public class GreatSoldierItemData
{
    public GreatSoldierItemData(int templateId, int level, int exp, int order, float rate)
    {
        TemplateID = templateId;
        Level = level;
        Exp = exp;
        Order = order;
        UpgradeProbability = rate;
        GreatSoldierPro = HeroPrototype.GetHeroProByCharactor(TemplateID);
    }
    public int TemplateID { get; private set; }

    public int Exp { get; private set; }

    public int Level { get; private set; }

    public int Order { get; private set; }

    public float UpgradeProbability { get; private set; }

    public HeroPrototype GreatSoldierPro { get; private set; }
    /// <summary>
    /// Every value is turned into a string and parsed again, so numbers boxed as long, double or
    /// string all work; a missing key or non-numeric text throws.
    /// </summary>
    public static GreatSoldierItemData GetItemGreatSoldierData(Dictionary<string, object> dicData)
    {
        int templateId = int.Parse(dicData["templateID"].ToString());
        int level = int.Parse(dicData["level"].ToString());
        int exp = int.Parse(dicData["exp"].ToString());
        int order = int.Parse(dicData["order"].ToString());
        float rate = float.Parse(dicData["rate"].ToString());
        GreatSoldierItemData greatSoldier = new GreatSoldierItemData(templateId, level, exp, order, rate);
        return greatSoldier;
    }
}

public class GreatSoldierModule : BaseObject, ILoadServerSourceData 
{
    /// <summary>
    /// Keyed by TemplateID. Both insert paths only admit entries whose prototype quality is above
    /// Purple and whose race is not Boss.
    /// </summary>
    private Dictionary<int, GreatSoldierItemData> dictGreatSoldier;
    /// <summary>
    /// A race of 0 is treated as unset and replaced by Human wherever it is read or saved.
    /// </summary>
    private int generalRace = (int)EnumHeroRace.Human;
    /// <summary>
    /// An order of 0 makes GetDefaultSolider return the first entry of the sorted list.
    /// </summary>
    private int generalorder;

    public GreatSoldierModule()
    {
        dictGreatSoldier = new Dictionary<int, GreatSoldierItemData>();
        AutoRegisterToModuleManager = true;
    }

    /// <summary>
    /// Writes the current selection back so the next load can restore it, including any fallback
    /// GetDefaultSolider applied.
    /// </summary>
    protected override void OnRelease()
    {
        PlayerPrefs.SetInt(PlayerPrefsKeyManager.Instance.SaveRaceKey, generalRace);
        PlayerPrefs.SetInt(PlayerPrefsKeyManager.Instance.SaveOrderKey, generalorder);
        base.OnRelease();
    }

    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
        // The heroManualsEntity key must be present or the indexer throws.
        Dictionary<string, object> data = jsonData["heroManualsEntity"] as Dictionary<string, object>;
        LoadGreatSoldierData(data);
    }

    public void ResetServerSource()
    {
    }

    private void LoadGreatSoldierData(Dictionary<string, object> jd)
    {
        if (jd.ContainsKey("heroList")) 
        {
            List<object> heroEntityList = jd["heroList"] as List<object>;
            for (int i = 0; i < heroEntityList.Count; i++)
            {
                Dictionary<string, object> dicData = heroEntityList[i] as Dictionary<string, object>;
                GreatSoldierItemData itemData = GreatSoldierItemData.GetItemGreatSoldierData(dicData);
                // When a template appears twice in heroList, the first accepted entry is kept and
                // later ones are skipped.
                if (itemData.GreatSoldierPro != null && !dictGreatSoldier.ContainsKey(itemData.TemplateID)
                    && itemData.GreatSoldierPro.Quality > (int)EnumHeroQuality.Purple && itemData.GreatSoldierPro.Race != (int)EnumHeroRace.Boss)
                {
                    dictGreatSoldier.Add(itemData.TemplateID, itemData);
                    // Entries at level 0 are stored but give owned heroes no bonus.
                    if (itemData.Level != 0)
                    {
                        SetGreatSoldierProperties(itemData);
                    }
                }
            }
        }
        // GetInt returns 0 for a key that was never saved, which the next check maps to Human.
        generalRace = PlayerPrefs.GetInt(PlayerPrefsKeyManager.Instance.SaveRaceKey);
        generalorder = PlayerPrefs.GetInt(PlayerPrefsKeyManager.Instance.SaveOrderKey);
        if (generalRace == 0)
        {
            generalRace = (int)EnumHeroRace.Human;
        }

        // This must run after the table is filled. IsHaveDefault may itself move the selection to
        // the first sorted entry when no entry has the saved race; if it still finds nothing
        // (empty table, or the saved order is missing in that race), the selection resets to Human
        // and 0.
        if (!IsHaveDefault())
        {
            generalRace = (int)EnumHeroRace.Human;
            generalorder = 0;
        }
    }

    public int GeneralRace
    {
        get
        {
            return generalRace;
        }
    }

    public int GeneralOrder
    {
        get
        {
            return generalorder;
        }
    }

    /// <summary>
    /// Stores the new selection and persists it at once instead of waiting for release.
    /// </summary>
    public void SetGeneralData(int race, int order)
    {
        generalRace = race;
        generalorder = order;
        SaveGeneralData();
    }

    public void SaveGeneralData()
    {
        if (generalRace == 0)
        {
            generalRace = (int)EnumHeroRace.Human;
        }
        PlayerPrefs.SetInt(PlayerPrefsKeyManager.Instance.SaveRaceKey, generalRace);
        PlayerPrefs.SetInt(PlayerPrefsKeyManager.Instance.SaveOrderKey, generalorder);
    }

    /// <summary>
    /// Returns null for a template that is not in the table.
    /// </summary>
    public GreatSoldierItemData GetGreatSoldierData(int templateId)
    {
        if (dictGreatSoldier.ContainsKey(templateId))
        {
            return dictGreatSoldier[templateId];
        }
        return null;
    }

    /// <summary>
    /// Expects data.GreatSoldierPro to be non-null. An existing entry is overwritten, and data that
    /// fails the quality or race filter is dropped without any signal.
    /// </summary>
    public void SetGreatSoldierData(int tempId, GreatSoldierItemData data)
    {
        if (data.GreatSoldierPro.Quality > (int)EnumHeroQuality.Purple && data.GreatSoldierPro.Race != (int)EnumHeroRace.Boss)
        {
            if (dictGreatSoldier.ContainsKey(tempId))
            {
                dictGreatSoldier[tempId] = data;
            }
            else
            {
                dictGreatSoldier.Add(tempId, data);
            }
        }
    }
    /// <summary>
    /// 获取默认武将数据
    /// </summary>
    /// <param name="outSoliderList">排序好的列表 按阵营，排序</param>
    /// <param name="selectIndex">默认下标</param>
    public GreatSoldierItemData GetDefaultSolider(out List<GreatSoldierItemData> outSoliderList, out int selectIndex)
    {
        selectIndex = 0;
        outSoliderList = GetSortGreatSoliderList();
        // Only used to check whether any entry has the saved race; ToList always returns a list,
        // so the emptiness test is what decides.
        List<GreatSoldierItemData> list = outSoliderList.Where(p => p.GreatSoldierPro.Race == generalRace).OrderBy(p => p.Order).ToList();
        if (list == null || list.Count < 1)
        {
            if (dictGreatSoldier.Count < 1)
            {
                return null;
            }
            else
            {
                // Fallback rewrites the selection in memory only, leaving selectIndex at 0; it
                // reaches PlayerPrefs on SaveGeneralData or release.
                generalRace = outSoliderList[0].GreatSoldierPro.Race;
                generalorder = outSoliderList[0].Order;
                return outSoliderList[0];
            }
        }
        if (generalorder == 0 && outSoliderList.Count > 0)
        {
            return outSoliderList[0];
        }
        else
        {
            // Matches both race and order. Example: sorted list [Human o1, Human o2, Elf o1],
            // saved Elf with order 1, gives selectIndex 2. If the order is not found in that race,
            // the result is null and selectIndex stays 0.
            for (int i = 0; i < outSoliderList.Count; i++)
            {
                if (outSoliderList[i].GreatSoldierPro.Race == generalRace &&
                    generalorder == outSoliderList[i].Order)
                {
                    selectIndex = i;
                    return outSoliderList[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Not a pure check: the call may change generalRace and generalorder through the fallback in
    /// GetDefaultSolider.
    /// </summary>
    private bool IsHaveDefault()
    {
        int selectIndex = 0;
        List<GreatSoldierItemData> outSoliderList = null;
        if (GetDefaultSolider(out outSoliderList, out selectIndex) == null)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 获取数据
    /// </summary>
    /// <returns>The data.</returns>
    /// <param name="itemData">Item data.</param>
    /// <param name="selectIndex">Select index.</param>
    public List<GreatSoldierItemData> GetSoliderList(GreatSoldierItemData itemData, out int selectIndex)
    {
        // itemData must be non-null. selectIndex stays 0 when no entry matches both its race and
        // its template.
        selectIndex = 0;
        List<GreatSoldierItemData> originalList = GetSortGreatSoliderList();
        for (int i = 0; i < originalList.Count; i++)
        {
            if (itemData.GreatSoldierPro.Race == originalList[i].GreatSoldierPro.Race &&
                originalList[i].TemplateID == itemData.TemplateID)
            {
                selectIndex = i;
                break;
            }
        }
        return originalList;
    }

    private List<GreatSoldierItemData> GetSortGreatSoliderList()
    {
        List<GreatSoldierItemData> greatSolidersList = new List<GreatSoldierItemData>(dictGreatSoldier.Values);
        // Sorting by race first means groups are later created in ascending race order. Example:
        // races 3, 1, 3, 2 give groups 1, 2, 3.
        greatSolidersList = greatSolidersList.OrderBy(p => p.GreatSoldierPro.Race).ToList();

        Dictionary<int, int> dicIndex = new Dictionary<int, int>();
        List<GreatSoldierItemData> tempList = null;

        int index = 0, outdex = 0;
        List<List<GreatSoldierItemData>> listTwo = new List<List<GreatSoldierItemData>>();
        for (int i = 0; i < greatSolidersList.Count; i++)
        {
            // dicIndex maps a race to the position of its group in listTwo, assigned in the order
            // races are first met.
            if (dicIndex.TryGetValue(greatSolidersList[i].GreatSoldierPro.Race, out outdex))
            {
                if (listTwo.Count > outdex)
                { 
                    listTwo[outdex].Add(greatSolidersList[i]); 
                }
            }
            else
            {
                tempList = new List<GreatSoldierItemData>();
                tempList.Add(greatSolidersList[i]);
                listTwo.Add(tempList);
                dicIndex.Add(greatSolidersList[i].GreatSoldierPro.Race, index);
                index++;
            }
            
        }

        List<GreatSoldierItemData> returnlist = new List<GreatSoldierItemData>();
        for (int i = 0; i < listTwo.Count; i++)
        {
            // Each race group is sorted by ascending Order before being appended; ties keep their
            // earlier relative order.
            listTwo[i] = listTwo[i].OrderBy(p => p.Order).ToList();
            returnlist.AddRange(listTwo[i]);
        }
        return returnlist;
    }

    /// <summary>
    /// Keyed by Order across all races. When two entries share an Order, for example order 1 in two
    /// races, only the first one met in dictionary enumeration is kept.
    /// </summary>
    public SortedList<int, GreatSoldierItemData> GetGreatSoldierList()
    {
        SortedList<int, GreatSoldierItemData> sortedData = new SortedList<int, GreatSoldierItemData>();

        foreach (KeyValuePair<int, GreatSoldierItemData> kvp in dictGreatSoldier)
        {
            if (!sortedData.ContainsKey(kvp.Value.Order))
            {
                sortedData.Add(kvp.Value.Order, kvp.Value);
            }
        }
        return sortedData;
    }
    /// <summary>
    /// 获大将等级和
    /// </summary>
    /// <returns>The all great soldier level.</returns>
    public int GetAllGreatSoldierLevel()
    {
        int greatSoldierLevel = 0;
        GreatSoldierItemData itemData = null;
        foreach (KeyValuePair<int, GreatSoldierItemData> kvp in dictGreatSoldier)
        {
            itemData = kvp.Value;
            greatSoldierLevel += itemData.Level;
        }
        return greatSoldierLevel;
    }

    /// <summary>
    /// A null info object or an unknown template is ignored with no notification. The existing
    /// entry's Order is carried over because the update has none.
    /// </summary>
    public void AddManualExp(ManualAddExpInfoData expInfo)
    {
        int oldLevel = 0;
        if (expInfo != null)
        {
            GreatSoldierItemData itemData = GetGreatSoldierData(expInfo.TemplateId);
            if (itemData != null)
            {
                oldLevel = itemData.Level;
                GreatSoldierItemData _itemData = new GreatSoldierItemData(expInfo.TemplateId, expInfo.Level, expInfo.Exp, itemData.Order, expInfo.Rate);
                SetGreatSoldierData(expInfo.TemplateId, _itemData);
                // Properties are reapplied only when the level actually changes to a nonzero
                // value; a pure experience gain skips that work.
                if (expInfo.Level != 0 && expInfo.Level != oldLevel)
                {
                    SetGreatSoldierProperties(_itemData);
                }

                // Sent on every accepted update, including ones without a level change, and
                // carries the crit flag for the UI.
                Notification notification = new Notification("GreateSoldier_UI_Fresh", this);
                notification["IsCrit"] = expInfo.IsCrit;
                notification.Send();
            }
        }
    }

    /// <summary>
    /// Every owned hero with a matching CharactorID first has its previous great-soldier
    /// contributions cleared, so repeated calls replace bonuses instead of stacking them. If no
    /// property set is found, the hero ends with none. All hero properties are then refreshed once.
    /// </summary>
    private void SetGreatSoldierProperties(GreatSoldierItemData tempItemData)
    {
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        List<HeroItemData> heroList = heroModule.GetHeroList();
        List<LikeabilityAddAttribute> combinations = null;

        for (int i = 0; i < heroList.Count; i++)
        {
            if (heroList[i].heroPrototype.CharactorID == tempItemData.TemplateID)
            {
                heroList[i].ClearPropertiesBySystem(PropertiesRelationSystem.greatSoldire);
                if (LikeabilityPrototype.GetGreatSoldierProperty(tempItemData, out combinations))
                {
                    for (int j = 0; j < combinations.Count; j++)
                    {
                        heroList[i].AddPropertiesBySystem(PropertiesRelationSystem.greatSoldire,
													(EnumSpriteProperties)combinations[j].proId, combinations[j].proValue);
                    }
                }
            }
        }
        heroModule.RefreshHeroAllProperty();
    }
}
