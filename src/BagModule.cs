/*
 * Keeps the client-side copy of two inventories: props, held one entry per template with a count,
 * and treasures, held one entry per individual item id. LoadServerSource fills both from a server
 * payload. Later server replies for equip, unequip, refine, strengthen and sell update single
 * entries through SetTalismanData and ChangePropItem, and each SetTalismanData call asks
 * HeroModule to recompute hero properties. The other methods filter and sort treasures for UI
 * lists, or build outgoing Notification requests from the public pending lists, which callers fill
 * beforehand. OnLoad must run before any method that uses heroModule or battleTeamModule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BagModule : BaseObject, ILoadServerSourceData
{
	/// <summary>
	/// Property key that SetHeroTreasureProperties skips when it copies a treasure's base
	/// properties onto a hero.
	/// </summary>
	public const int TreasureExpId = 1000308;
	private HeroModule heroModule;
	private BattleTeamModule battleTeamModule;
	/// <summary>
	/// Keyed by TemplateID, so stacks of one template share a single entry whose ItemNum holds the
	/// count; ChangePropItem removes an entry when its count reaches zero.
	/// </summary>
	private Dictionary<int, PropsItemData> dictPropsDict;
	/// <summary>
	/// Keyed by the server item id taken from the talismanMap keys; each entry is one treasure,
	/// whether or not it is equipped.
	/// </summary>
	private Dictionary<long, TreasureItemData> dictTreasureDict;
	
	/// <summary>
	/// Set from the server's maxBagSellNum field and compared against the number of prop entries,
	/// not the summed item counts.
	/// </summary>
	public int maxPropsMaxNum;//道具背包 最大格子数
	/// <summary>
	/// Set from maxTalismanNum; TreasureBagIsFull compares it against unequipped treasures only.
	/// </summary>
	public int maxTreasureMaxNum;//宝物背包 最大格子数
	
	/// <summary>
	/// SendPropsSellMessage sends this list as it stands; nothing in this class clears it.
	/// </summary>
	public List<int> sellPropList;//预出售道具列表
	public List<long> sellTreasureList;//预出售宝物列表
	/// <summary>
	/// Item ids to consume in TreasureStrengthen; cleared only when a strengthen reply carries
	/// equipTalisman.
	/// </summary>
	public List<long> addTreasureExpList;
	public List<long> addTreasureMeltList;
	
	public BagModule ()
	{
		dictPropsDict = new Dictionary<int, PropsItemData>();
		dictTreasureDict = new Dictionary<long, TreasureItemData>();

		sellPropList = new List<int>();
		sellTreasureList = new List<long>();
		addTreasureExpList = new List<long>();
		addTreasureMeltList = new List<long>();
		
		AutoRegisterToModuleManager = true;
	}
	
	/// <summary>
	/// 道具背包 每次扩格消耗金币数
	/// </summary>
	public int PropsExpandCost {
		get
		{
			// Cost rises by 5 for each slot above 30: at 30 slots it is 25, at 40 it is
			// (40-30)*5+25 = 75; at 25 slots it would be 0.
			return (maxPropsMaxNum-30)*5+25;
		}
	}
	
	/// <summary>
	/// 宝物背包 每次扩格消耗金币数
	/// </summary>
	public int TreasureExpandCost {
		get
		{
			// Same formula as the prop bag: at 36 slots the cost is (36-30)*5+25 = 55.
			return (maxTreasureMaxNum-30)*5+25;
		}
	}
	
	/// <summary>
    /// 道具背包 是否已满
    /// </summary>
    public bool PropsBagIsFull
    {
        get
        {
            // Counts distinct templates, so three templates holding 99 items each occupy 3 slots.
            return dictPropsDict.Count >= maxPropsMaxNum;
        }
    }
	
	  /// <summary>
    /// 宝物背包 是否已满
    /// </summary>
    public bool TreasureBagIsFull
    {
        get
        {
            // Equipped treasures are left out of the count, so equipping one frees a slot.
            return GetBagTreasureNum() >= maxTreasureMaxNum;
        }
    }
    
    /// <summary>
    /// 使用道具类型
    /// </summary>
    public int UsePropItemTemplateId
    {
        // Written only by UsePropItem, which records the last requested use even when no
        // notification was sent.
        get;
        private set;
    }
	
	/// <summary>
	/// 使用道具数量
	/// </summary>
	public int UsePropItemNum
	{
		get ;
		private set;
	}
	
	/// <summary>
	/// Fetches the sibling modules that SetTalismanData, SetHeroTreasureProperties and the equip
	/// handlers dereference, so those calls need this to have run first.
	/// </summary>
	protected override void OnLoad ()
	{
		heroModule = ModuleManager.Instance.GetModule<HeroModule>();
		battleTeamModule = ModuleManager.Instance.GetModule<BattleTeamModule>();
		base.OnLoad ();
	}
	
	/// <summary>
	/// After this the dictionaries are null, so any later query or load on this module throws
	/// NullReferenceException.
	/// </summary>
	protected override void OnRelease ()
	{
		dictPropsDict.Clear();
		dictPropsDict = null;
		dictTreasureDict.Clear();
		dictTreasureDict = null;
		addTreasureMeltList=null;
		base.OnRelease ();
	}
	
	#region ILoadServerSourceData
	
	/// <summary>
	/// The dictionary indexer in LoadBagData throws KeyNotFoundException if either
	/// talismanMapEntity or bagEntity is missing from the payload.
	/// </summary>
	public void LoadServerSource (Dictionary<string, object> jsonData)
	{
		LoadBagData(jsonData);
	}
	
	/// <summary>
	/// Does nothing, so stored bag data stays until the next load or OnRelease.
	/// </summary>
	public void ResetServerSource ()
    {

    }
	#endregion
	
	private void LoadBagData (Dictionary<string, object> jd)
	{
	    // The treasure and prop sections load independently; their order does not matter.
	    Dictionary<string, object> jdTreasure = jd["talismanMapEntity"] as Dictionary<string, object>;
		LoadTalismanData(jdTreasure);
		
		Dictionary<string, object> jdProps = jd["bagEntity"] as Dictionary<string, object>;
		LoadPropData(jdProps);
	}

	private void LoadTalismanData (Dictionary<string, object> jd)
	{
		// When maxTalismanNum is absent, the previous capacity is kept.
		if(jd.ContainsKey("maxTalismanNum"))
		{
			maxTreasureMaxNum = int.Parse(jd["maxTalismanNum"].ToString());
		}
		// Cleared unconditionally, unlike the prop bag, so a payload without talismanMap empties
		// the treasure bag.
		dictTreasureDict.Clear();
		if (jd.ContainsKey("talismanMap"))
		{
			Dictionary<string, object> jdMap = jd["talismanMap"] as Dictionary<string, object>;
			foreach (KeyValuePair<string, object> kv in jdMap)
			{
				Dictionary<string, object> jdItem = kv.Value as Dictionary<string, object>;
				TreasureItemData itemData = TreasureItemData.GetTreasureItemData(jdItem);
				// The key comes from the map key, not from itemData.ItemId; Add throws if two keys
				// parse to the same long.
				dictTreasureDict.Add(long.Parse(kv.Key), itemData);
			}
		}
	}
	
	private void LoadPropData (Dictionary<string, object> jd)
	{
		// Missing maxBagSellNum keeps the previous capacity.
		if (jd.ContainsKey("maxBagSellNum"))
		{
			maxPropsMaxNum = int.Parse(jd["maxBagSellNum"].ToString());
		}
		
		if (jd.ContainsKey("bagList"))
		{
			// Props are replaced only when bagList is present; otherwise the old prop entries
			// survive the reload.
			dictPropsDict.Clear();
			List<object> jsDataList = jd["bagList"] as List<object>;
			for (int i = 0; i < jsDataList.Count; i++)
			{
				Dictionary<string, object> jdItem = jsDataList[i] as Dictionary<string, object>;
				PropsItemData itemData = PropsItemData.GetPropsItemData(jdItem);
				// Add throws ArgumentException if two list entries share a TemplateID.
				dictPropsDict.Add(itemData.TemplateID, itemData);
			}
		}
	}
	
	/// <summary>
	/// 获取背包排序
	/// </summary>
	/// <returns>The sort list.</returns>
	public List<PropsItemData> GetSortList(){
		List<PropsItemData> tempList = new List<PropsItemData>(dictPropsDict.Values);
		// LINQ OrderBy is stable, so props with equal SortId keep dictionary enumeration order.
		tempList = tempList.OrderBy(p => p.propsItemPrototype.SortId).ToList();
		return tempList;
	}
	
	/// <summary>
	/// 获取宝物排序
	/// </summary>
	/// <returns>The treasure list.</returns>
	public List<TreasureItemData> GetTreasureList(){
		// Equipped treasures come first, then unequipped ones; within each half the order is
		// descending Aptitude with ties by ascending Part. Example: equipped A(apt 5, part 2),
		// B(apt 5, part 1) and C(apt 3, part 1) come out as B, A, C, followed by the unequipped
		// items.
		List<TreasureItemData> tempHaveList = new List<TreasureItemData>();
		List<TreasureItemData> tempNullList = new List<TreasureItemData>();
		List<TreasureItemData> tempList = new List<TreasureItemData>(dictTreasureDict.Values);
		for (int i = 0; i < tempList.Count; i++) {
			if (tempList[i].EquipHeroId!=0) {
				tempHaveList.Add(tempList[i]);
			}else {
				tempNullList.Add(tempList[i]);
			}
		}
		List<TreasureItemData> list=new List<TreasureItemData>();
		
		// Sorting first means aptitude groups are created from highest to lowest, and that is the
		// order they are appended in.
		tempHaveList = tempHaveList.OrderByDescending(p=>p.talismanPrototype.Aptitude).ToList();
		List<TreasureItemData> tempHaveList1 = null;
		int lastKey = 0;
		int tempIndex = 0;
		List<List<TreasureItemData>> haveListHalf=new List<List<TreasureItemData>>();
		// Maps an aptitude value to its group's index in haveListHalf; lastKey is the next index
		// to hand out.
		Dictionary<int,int> haveKeyDiction=new Dictionary<int, int>();
		for (int i=0; i < tempHaveList.Count; i++) {
			if (haveKeyDiction.TryGetValue(tempHaveList[i].talismanPrototype.Aptitude,out tempIndex)) {
				if (haveListHalf.Count > tempIndex) {
					haveListHalf[tempIndex].Add(tempHaveList[i]);
				}
			}else {
				tempHaveList1 = new List<TreasureItemData>();
				tempHaveList1.Add(tempHaveList[i]);
				haveListHalf.Add(tempHaveList1);
				haveKeyDiction.Add(tempHaveList[i].talismanPrototype.Aptitude, lastKey);
				lastKey++;
			}
		}
		for (int i=0; i < haveListHalf.Count; i++) {
			// Sorts each aptitude group by Part, which gives the same result as ordering by
			// descending Aptitude and then by Part.
			haveListHalf[i] = haveListHalf[i].OrderBy(p => p.talismanPrototype.Part).ToList();
			list.AddRange(haveListHalf[i]);
		}
		
		tempNullList = tempNullList.OrderByDescending(p=>p.talismanPrototype.Aptitude).ToList();
		lastKey = 0;
		tempIndex = 0;
		List<List<TreasureItemData>> nullListHalf=new List<List<TreasureItemData>>();
		// Reused for the unequipped pass and cleared first, so aptitudes seen in the equipped pass
		// cannot point at the wrong group index.
		haveKeyDiction.Clear();
		for (int i=0; i < tempNullList.Count; i++) {
			if (haveKeyDiction.TryGetValue(tempNullList[i].talismanPrototype.Aptitude,out tempIndex)) {
				if (nullListHalf.Count > tempIndex) {
					nullListHalf[tempIndex].Add(tempNullList[i]);
				}
			}else {
				tempHaveList1 = new List<TreasureItemData>();
				tempHaveList1.Add(tempNullList[i]);
				nullListHalf.Add(tempHaveList1);
				haveKeyDiction.Add(tempNullList[i].talismanPrototype.Aptitude, lastKey);
				lastKey++;
			}
		}
		for (int i=0; i < nullListHalf.Count; i++) {
			nullListHalf[i] = nullListHalf[i].OrderBy(p => p.talismanPrototype.Part).ToList();
			list.AddRange(nullListHalf[i]);
		}
		
		return list;
	}
	
	/// <summary>
	/// 获取同部位且非该英雄装备的宝物，并排序(品质,部位)***主英雄界面部位装备宝物
	/// </summary>
	/// <param name="equipIndex">Equip index.</param>
	/// <returns>The treasure lis t by wear index.</returns>
	public List<TreasureItemData> GetTreasureListByPartIndex(long heroId,EnumEquipPart equipIndex)
	{
		TreasureItemData itemData = null;
		// Keeps treasures of the requested part that the hero can equip and that are not already
		// on this hero; unequipped ones and ones worn by other heroes both qualify.
		List<TreasureItemData> resultList = new List<TreasureItemData>();
		foreach (KeyValuePair<long, TreasureItemData> kv in dictTreasureDict)
		{
			itemData = kv.Value;
			if (itemData.talismanPrototype.Part == (int)equipIndex && heroId != itemData.EquipHeroId && itemData.talismanPrototype.IsCanEquip == true)
			{
				resultList.Add(itemData);
			}
		}
		
		List<TreasureItemData> tempHaveList=new List<TreasureItemData>();
		List<TreasureItemData> tempNullList=new List<TreasureItemData>();
		for (int i=0; i < resultList.Count; i++) {
			if(resultList[i].EquipHeroId!=0)
			{
				tempHaveList.Add(resultList[i]);
			}
			else
			{
				tempNullList.Add(resultList[i]);
			}
		}
		
		List<TreasureItemData> returnList=new List<TreasureItemData>();
		
		
		// Same two-stage ordering as GetTreasureList, but by descending Quality. Every item here
		// shares one Part, so the per-group Part sort keeps each group's order.
		tempHaveList = tempHaveList.OrderByDescending(p=>p.talismanPrototype.Quality).ToList();
		List<TreasureItemData> tempHaveList1 = null;
		int lastKey = 0;
		int tempIndex = 0;
		List<List<TreasureItemData>> haveListHalf=new List<List<TreasureItemData>>();
		Dictionary<int,int> haveKeyDiction=new Dictionary<int, int>();
		for (int i=0; i < tempHaveList.Count; i++) {
			if (haveKeyDiction.TryGetValue(tempHaveList[i].talismanPrototype.Quality,out tempIndex)) {
				if (haveListHalf.Count > tempIndex) {
					haveListHalf[tempIndex].Add(tempHaveList[i]);
				}
			}else {
				tempHaveList1 = new List<TreasureItemData>();
				tempHaveList1.Add(tempHaveList[i]);
				haveListHalf.Add(tempHaveList1);
				haveKeyDiction.Add(tempHaveList[i].talismanPrototype.Quality, lastKey);
				lastKey++;
			}
		}
		for (int i=0; i < haveListHalf.Count; i++) {
			haveListHalf[i] = haveListHalf[i].OrderBy(p => p.talismanPrototype.Part).ToList();
			returnList.AddRange(haveListHalf[i]);
		}
		
		
		// The unequipped half is ordered separately and appended after all equipped items.
		tempNullList = tempNullList.OrderByDescending(p=>p.talismanPrototype.Quality).ToList();
		
		
		lastKey = 0;
		tempIndex = 0;
		List<List<TreasureItemData>> nullListHalf=new List<List<TreasureItemData>>();
		haveKeyDiction.Clear();
		for (int i=0; i < tempNullList.Count; i++) {
			if (haveKeyDiction.TryGetValue(tempNullList[i].talismanPrototype.Quality,out tempIndex)) {
				if (nullListHalf.Count > tempIndex) {
					nullListHalf[tempIndex].Add(tempNullList[i]);
				}
			}else {
				tempHaveList1 = new List<TreasureItemData>();
				tempHaveList1.Add(tempNullList[i]);
				nullListHalf.Add(tempHaveList1);
				haveKeyDiction.Add(tempNullList[i].talismanPrototype.Quality, lastKey);
				lastKey++;
			}
		}
		for (int i=0; i < nullListHalf.Count; i++) {
			nullListHalf[i] = nullListHalf[i].OrderBy(p => p.talismanPrototype.Part).ToList();
			returnList.AddRange(nullListHalf[i]);
		}
		
		return returnList;
	}
	
	public void SetTalismanData(long itemId, TreasureItemData treasureData)
    {
       // An existing id is replaced silently; only a newly added treasure of Quality 5 or higher
       // raises the bag notice.
       if (dictTreasureDict.ContainsKey(itemId)) 
	   {
			dictTreasureDict[itemId] = treasureData;
	   }else{
			dictTreasureDict.Add(itemId, treasureData);
			if (treasureData.talismanPrototype.Quality >= 5) {
				UINoticeCentre.Instance.AddNoticeUI(EnumNoticeUI.Notice_BagTreasure, itemId, 1);
			}
	   }
	   
	   // Runs on every call, including plain replacements, so each treasure update triggers a hero
	   // property refresh.
	   heroModule.RefreshHeroAllProperty();
    }
	
	/// <summary>
	/// 兵法信息
	/// </summary>
	/// <returns>The treasure data.</returns>
	/// <param name="itemId">Item identifier.</param>
	public TreasureItemData GetTreasureData(long itemId)
	{
		// Returns null for unknown ids.
		if (dictTreasureDict.ContainsKey(itemId))
		{
			return dictTreasureDict[itemId];
		}
		return null;
	}
	
	/// <summary>
    /// 兵法总数量
    /// </summary>
    public int GetTreasureNum(int templateId)
    {
        // Despite its name, it counts only unequipped treasures of the template; worn copies are
        // excluded.
        int total = 0;
        TreasureItemData itemData = null;
        foreach (KeyValuePair<long, TreasureItemData> kv in dictTreasureDict)
        {
            itemData = kv.Value;
            if (itemData != null && itemData.TemplateID == templateId && itemData.EquipHeroId == 0)
            {
                ++total;
            }
        }
        return total;
    }
	
	/// <summary>
    /// 宝物没有强化精炼的数量
    /// </summary>
    public int GetTreasureSrcNum(int templateId)
    {
        int total = 0;
        TreasureItemData itemData = null;
        foreach (KeyValuePair<long, TreasureItemData> kv in dictTreasureDict)
        {
            itemData = kv.Value;
            // Also requires StrengLevel and RefineLevel to be 0, so any strengthened or refined
            // copy is left out.
            if (itemData != null && itemData.TemplateID == templateId && itemData.EquipHeroId == 0 && itemData.StrengLevel == 0 && itemData.RefineLevel == 0)
            {
                ++total;
            }
        }
        return total;
    }
	
	public List<TreasureItemData> GetTreasureRefiningMatList (int templateID, long curItemId){
		TreasureItemData itemData = null;
		List<TreasureItemData> resultList = new List<TreasureItemData>();
		foreach (KeyValuePair<long, TreasureItemData> kv in dictTreasureDict)
		{
			itemData = kv.Value;
			// A candidate must be unequipped, share the template, differ from the treasure being
			// refined, have no accumulated exp and a refine level of 0 or below.
			if (itemData.EquipHeroId == 0 && itemData.TemplateID == templateID && itemData.ItemId != curItemId && itemData.EquipHeroId == 0 && itemData.CumulativeExp == 0 && itemData.RefineLevel<=0)
			{
				resultList.Add(itemData);
			}
		}
		return resultList;
	}
	
	/// <summary>
	/// 可出售且没装备的兵法
	/// </summary>
	/// <returns>The treasure sell list.</returns>
	public List<TreasureItemData> GetTreasureSellList()
	{
		TreasureItemData itemData = null;
		List<TreasureItemData> resultList = new List<TreasureItemData>();
		foreach (KeyValuePair<long, TreasureItemData> kv in dictTreasureDict)
		{
			itemData = kv.Value;
			// Equipped treasures are never offered for sale, even when the prototype allows
			// selling.
			if (itemData.EquipHeroId == 0 && itemData.talismanPrototype.Sell)
			{
				resultList.Add(itemData);
			}
		}
		return resultList;
	}

	public List<TreasureItemData> GetTreasureMeltList(EnumMeltType meltType)
	{
		List<TreasureItemData> List= new List<TreasureItemData>();
		foreach (KeyValuePair<long, TreasureItemData> kv in dictTreasureDict)
		{
			// Equipped treasures are excluded from both lists; a meltType other than the two
			// handled values yields an empty list.
			if(kv.Value.EquipHeroId == 0)
			{
				if (meltType == EnumMeltType.meltList) 
				{
					if(kv.Value.talismanPrototype.CanResolve)
					{
						List.Add(kv.Value);
					}
				}
				else if(meltType == EnumMeltType.rebirthList)
				{
					if(kv.Value.talismanPrototype.CanRebirth)
					{
					    // Rebirth only lists treasures that have been strengthened or refined at
					    // least once.
					    if(kv.Value.StrengLevel >= 1 || kv.Value.RefineLevel >= 1)
							{
								List.Add(kv.Value);
							}
					}
				}
			}
		}
		return List;
	}
	
    /// <summary>
    /// 兵法自动强化列表（优先自动吞噬的，再品质3及以下的），selfItemId：要强化的兵法自己
    /// </summary>
    public List<TreasureItemData> GetCanAutoAddTreasureExpList(int MaxNum, long selfItemId)
    {
        // Candidates are unequipped, unrefined, swallowable treasures of the same part as the
        // target, excluding the target itself. Auto-swallow ones are taken first, by descending
        // Aptitude, up to MaxNum. If they fall short, the gap is filled with non-auto ones of
        // Quality 3 or lower, also by descending Aptitude. Example: MaxNum 5, two auto candidates
        // and ten low-quality ones give the two auto ones plus the top three of the rest.
        TreasureItemData tempSelfData = GetTreasureData(selfItemId);//自己兵法
        List<TreasureItemData> returnEquipList = new List<TreasureItemData>();//返回结果
        List<TreasureItemData> tempAllTreasureList = new List<TreasureItemData>() ;//兵法总表
        TreasureItemData itemData = null;
        //遍历一遍兵法数据,筛选出可吞噬的
        foreach (KeyValuePair<long, TreasureItemData> kv in dictTreasureDict)
        {
            itemData = kv.Value;
            if (itemData.EquipHeroId == 0 
                && itemData.RefineLevel == 0 
                && itemData.talismanPrototype.CanSwallow 
                && itemData.ItemId != selfItemId 
                && tempSelfData.talismanPrototype.Part == itemData.talismanPrototype.Part)
            {
                tempAllTreasureList.Add(itemData);
            }
        }
        List<TreasureItemData> equipedList = tempAllTreasureList.Where(p => p.talismanPrototype.IsAutoAddTalisman).ToList();//可自动吞噬的兵法
        if (equipedList != null)
        {
            equipedList = equipedList.OrderByDescending(p => p.talismanPrototype.Aptitude).ToList();//按资质降序
        }
        // When there are at least MaxNum auto candidates, only the first MaxNum are returned and
        // the low-quality fill is skipped.
        if (equipedList != null && equipedList.Count >= MaxNum)
        {
            for (int i = 0; i < MaxNum; i++)
            {
                returnEquipList.Add(equipedList[i]);
            }
        }
        else
        {
            // Reached when auto candidates number fewer than MaxNum; all of them are taken before
            // filling.
            returnEquipList.AddRange(equipedList);
            //如果自动吞噬的兵法小于需要强化的数量  匹配不是自动吞噬的
            tempAllTreasureList = tempAllTreasureList.Where(p => p.talismanPrototype.IsAutoAddTalisman == false).ToList();//非自动吞噬的兵法
            //过滤取出品质3及以下的兵法，并按资质降序
            tempAllTreasureList = tempAllTreasureList.Where(p => p.talismanPrototype.Quality <= 3).OrderByDescending(p => p.talismanPrototype.Aptitude).ToList();
            if (tempAllTreasureList.Count > 0)
            {
                //补足不够的部分
                int tempValue = 0;
                // The number of slots still open; the loop stops early when the filler list runs
                // out or the result reaches MaxNum.
                int difValue = MaxNum - returnEquipList.Count;
                for (int i = 0; i < difValue; i++)
                {
                    if (i < tempAllTreasureList.Count)
                    {
                        returnEquipList.Add(tempAllTreasureList[i]);
                        tempValue = MaxNum - returnEquipList.Count;
                        if (tempValue <= 0)
                            break;

                    }
                }
            }
        }
        return returnEquipList; 
    }
	
	/// <summary>
	/// 可吞噬的宝物列表，selfItemId：要强化的兵法自己
	/// </summary>
	/// <returns>The can add treasure exp list.</returns>
	/// <param name="selfItemId">Self item identifier.</param>
	public List<TreasureItemData> GetCanAddTreasureExpList(long selfItemId)
	{
		List<TreasureItemData> sortList =null;
		// SortedList keeps aptitude keys ascending, so the result lists lowest-aptitude fodder
		// first. Items with equal aptitude keep dictionary enumeration order.
		SortedList<int,List<TreasureItemData>> list = new SortedList<int, List<TreasureItemData>>();
		TreasureItemData selfItem = GetTreasureData(selfItemId);
		TreasureItemData itemData = null;
		foreach (KeyValuePair<long, TreasureItemData> kv in dictTreasureDict)
		{
			itemData = kv.Value;
			// Uses the same candidate filter as GetCanAutoAddTreasureExpList, but applies no
			// auto-swallow or quality split.
			if (itemData.EquipHeroId == 0 && itemData.RefineLevel == 0 && itemData.talismanPrototype.CanSwallow && itemData.ItemId != selfItemId && selfItem.talismanPrototype.Part == itemData.talismanPrototype.Part)
			{
				if (list.TryGetValue(itemData.talismanPrototype.Aptitude,out sortList))
				{
					sortList.Add(itemData);
				}else
				{
					List<TreasureItemData> tempList = new List<TreasureItemData>();
					tempList.Add(itemData);
					list.Add(itemData.talismanPrototype.Aptitude, tempList);
				}
			}
		}
		
		List<TreasureItemData> result = new List<TreasureItemData>();
		foreach (KeyValuePair<int,List<TreasureItemData>> kv in list)
		{
			result.AddRange(kv.Value);
		}
		
		return result;
	}
	
	
	#region 道具
	public PropsItemData GetPropsData(int templateid)
	{
		// Returns null when the template is not held.
		if (dictPropsDict.ContainsKey(templateid))
		{
			return dictPropsDict[templateid];
		}
		return null;
	}
	
	public int GetPropsDataItemNum(int templateid)
	{
		// A template that is not held reads as a count of 0, not as an error.
		if (dictPropsDict.ContainsKey(templateid))
		{
			return dictPropsDict[templateid].ItemNum;
		}
		return 0;
	}
    
	public void SetPropsData(int templateId, PropsItemData propsData)
    {
        // Only replaces an existing entry; an unknown template id is ignored rather than added.
        if (dictPropsDict.ContainsKey(templateId))
        {
            dictPropsDict[templateId] = propsData;
        }
    }
	
	/// <summary>
    /// 可出售的道具列表
    /// </summary>
    public List<PropsItemData> GetPropsSellList()
    {
        PropsItemData itemData = null;
        List<PropsItemData> resultList = new List<PropsItemData>();
        foreach (KeyValuePair<int, PropsItemData> kv in dictPropsDict)
        {
            itemData = kv.Value;
            // Every prop whose prototype allows selling is listed, whatever its count.
            if (itemData.propsItemPrototype.Sell)
            {
                resultList.Add(itemData);
            }
        }
        return resultList;
    }

	public void SetHeroTreasureProperties()
	{
		float temp=0;
		
		for (int i = 0; i < 6; i++) {
		    long heroId=battleTeamModule.GetTeamHeroList()[i];
			if (heroId == 0) continue;
			// The hero's treasure-sourced values are cleared first, so repeated calls replace them
			// instead of stacking.
			heroModule.ClearHeroItemData(heroId,PropertiesRelationSystem.treasure); 
			HeroItemData  hero = heroModule.GetHeroItemData(heroId);
			foreach (KeyValuePair<int,long> kv in hero.dicHeroEquips)
			{
				if (kv.Key == 1000105 || kv.Key == 1000106)
				{
					TreasureItemData TreasureData=GetTreasureData(kv.Value);
					// Equip slots that point at a treasure missing from the bag, or one with
					// template 0, are skipped.
					if (TreasureData == null || TreasureData.TemplateID == 0) continue;
					foreach(KeyValuePair<int,float> item in TreasureData.talismanPrototype.dicProperty)
					{
						if (item.Key == TreasureExpId) 
						{
							continue;
						}
						temp=item.Value;
						if (TreasureData.talismanPrototype.dicIntensify.ContainsKey(item.Key)) {
							temp =item.Value+TreasureData.StrengLevel*TreasureData.talismanPrototype.dicIntensify[item.Key];
						}
						heroModule.AddHeroItemData(heroId, PropertiesRelationSystem.treasure, (EnumSpriteProperties)item.Key, temp);
					}
						
					// Extras unlocked at the current strengthen level are added on top of the base
					// properties.
					List<Dictionary<int,float>>  UnLockList=TreasureData.talismanPrototype.GetUnLockProByLevel( TreasureData.StrengLevel);

					for (int h=0; h < UnLockList.Count; h++) {
						foreach (KeyValuePair<int,float> item in UnLockList[h]) {
							heroModule.AddHeroItemData(heroId, PropertiesRelationSystem.treasure, (EnumSpriteProperties)item.Key, item.Value);
						}
					}
					//加载精炼
					foreach (KeyValuePair<int,int> item in TreasureData.dictRefine)
					{
						 heroModule.AddHeroItemData(heroId, PropertiesRelationSystem.treasure, (EnumSpriteProperties)item.Key, item.Value);
					}
				}
			}
		}
	}
	

	public void GotDoTalismanData(Dictionary<string, object> jd)
	{
	    // Hero equip maps are updated before SetTalismanData, so the property refresh it triggers
	    // runs after the heroes' equips are set. With both optional keys present, SetTalismanData
	    // runs twice and each run refreshes.
	    HeroItemData heroData = HeroItemData.GetHeroItemData(jd["equipHero"] as Dictionary<string, object>);
		heroModule.SetHeroEquips(heroData.HeroId, heroData);
		
		if(jd.ContainsKey("unEquipHero")){
			// Present when the treasure moved from another hero; that hero's equip map is replaced
			// as well.
			HeroItemData unHeroData = HeroItemData.GetHeroItemData(jd["unEquipHero"] as Dictionary<string, object>); //装备到别的地方 去掉旧武将装配
			heroModule.SetHeroEquips(unHeroData.HeroId, unHeroData);
		}
		
		TreasureItemData treasureData = TreasureItemData.GetTreasureItemData(jd["equipTalisman"] as Dictionary<string, object>);
		SetTalismanData(treasureData.ItemId, treasureData);
		
		if(jd.ContainsKey("unEquipTalisman")){
			// Present when the target hero already wore a treasure in that slot; its stored entry
			// is updated.
			TreasureItemData unTreasureData = TreasureItemData.GetTreasureItemData(jd["unEquipTalisman"] as Dictionary<string, object>);//目标武将原来装配的宝物 处理
			SetTalismanData(unTreasureData.ItemId,unTreasureData);
		}
	}
	
	public void UnEquipTalismanData(Dictionary<string, object> jd)
	{
		// Either key may be absent, and then that side is left unchanged.
		if(jd.ContainsKey("unEquipHero")){
			HeroItemData heroData = HeroItemData.GetHeroItemData(jd["unEquipHero"] as Dictionary<string, object>);
			heroModule.SetHeroEquips(heroData.HeroId, heroData);
		}
		
		if(jd.ContainsKey("unEquipTalisman")){	
			TreasureItemData unTreasureData = TreasureItemData.GetTreasureItemData(jd["unEquipTalisman"] as Dictionary<string, object>);//宝物 处理
			SetTalismanData(unTreasureData.ItemId,unTreasureData);
		}
	}
	
	/// <summary>
	/// 获取使用类型的列表
	/// </summary>
	/// <returns>The props list.</returns>
	/// <param name="useType">Use type.</param>
	public List<PropsItemData> GetPropsListByUseType(EnumUseType useType)
	{
		PropsItemData itemData = null;
        List<PropsItemData> resultList = new List<PropsItemData>();
        foreach (KeyValuePair<int, PropsItemData> kv in dictPropsDict)
        {
            itemData = kv.Value;
            // Compares the prototype's use type to the requested one, so all matching props are
            // returned whatever their count.
            if (itemData.propsItemPrototype.GetUseType() == useType)
            {
                resultList.Add(itemData);
            }
        }
        return resultList;
	}
	
	/// <summary>
	/// 使用道具
	/// </summary>
	/// <param name="source">Source.</param>
	/// <param name="num">Number.</param>
	public void UsePropItem(PropsItemData source, int num)
	{
	    // The UseItem notification is sent only when the prop has a prototype, but the requested
	    // count and template are recorded either way.
	    PropsItemPrototype prototype = source.propsItemPrototype;
		if (prototype != null) {
			Notification notification = new Notification ("UseItem", this, null);
			notification["notification_connect_ui"]=true;
			notification["pid"]=source.TemplateID;
			notification["num"]=num;
 			notification["notification_context_parameter"] = prototype.PrototypeId;
			notification.Send(true, true, null);
		}
		UsePropItemNum = num;
		UsePropItemTemplateId = source.TemplateID;
	}
	
	/// <summary>
	/// 道具出售
	/// </summary>
	public void SendPropsSellMessage()
	{
		// An empty list shows a tip message and sends nothing.
		if (sellPropList.Count == 0)
		{
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000759));
			return;
		}
		Notification notification = new Notification("ItemSell", this, null);
			notification["sellList"]=sellPropList;
			notification["notification_connect_ui"]=true;
			notification.Send(true, true, null);
	}
	
	public void ResponsePropsSell(Dictionary<string, object> jdData)
    {
        GameDebug.Log("道具出售成功！！！！");
        // Without bagList the prop bag is left unchanged. With it, every entry is dropped and
        // rebuilt, so each item goes through the add branch of ChangePropItem and is kept only if
        // its ItemNum is not zero.
        if (jdData.ContainsKey("bagList"))
        {
            dictPropsDict.Clear();
            List<object> jsDataList = jdData["bagList"] as List<object>;
            for (int i = 0; i < jsDataList.Count; i++)
            {
                Dictionary<string, object> jdItem = jsDataList[i] as Dictionary<string, object>;
                ChangePropItem( jdItem);
            }
        }
    }
	
	/// <summary>
	/// 兵法出售
	/// </summary>
	public void SendTreasureSellMessage()
	{
		// As with props, an empty selection shows the tip message and sends no request.
		if (sellTreasureList.Count == 0)
		{
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000759));
			return;
		}
		
		Notification notification = new Notification("SellTalisman", this, null);
		notification["notification_connect_ui"]=true;
		notification["sellList"]= sellTreasureList;
	    notification.Send(true, true, null);
	}
	
	/// <summary>
	/// 删除本地出售的宝物
	/// </summary>
	/// <param name="treasureId">Treasure identifier.</param>
	public void RemoveTreasure(long treasureId)
	{
		// Removes without calling heroModule, unlike SetTalismanData; an unknown id is ignored.
		if (dictTreasureDict.ContainsKey(treasureId))
		{
			dictTreasureDict.Remove(treasureId);
		}
	}
	
	/// <summary>
    /// 兵法精炼请求
    /// </summary>
    public void TreasureRefining(long treasureId)
    {
    	// The result arrives through ResponseTreasureRefining, which stores the returned treasure.
    	Notification notification = new Notification("RefineTalisman", this, null);
		notification["notification_connect_ui"]=true;
		notification["talismanID"]=treasureId;
		notification.Send(true, true, null);
    }

    public void ResponseTreasureRefining(Dictionary<string, object> jdData)
    {
        GameDebug.Log("宝物精炼成功！！！！");

        // A reply without equipTalisman changes nothing locally.
        if (jdData.ContainsKey("equipTalisman"))
        {
            TreasureItemData treasureData = TreasureItemData.GetTreasureItemData(jdData["equipTalisman"] as Dictionary<string, object>);//宝物 处理
            SetTalismanData(treasureData.ItemId, treasureData);
        }
    }
	
	public void TreasureStrengthen(long itemid)
	{
		// Sends the ids in addTreasureExpList as material; with an empty list only a tip message
		// is shown.
		if (addTreasureExpList.Count > 0)
		{
			Notification notification = new Notification("StrengTalisman", this, null);
			notification["talismanID"]=itemid;
			notification["talismanList"]=addTreasureExpList;
 			notification["notification_connect_ui"]=true;
			notification.Send(true, true, null);
		}else
		{
			UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000785));
		}
	}
	
	public void ResponseTreasureStrengthen(Dictionary<string, object> jdData)
    {
        GameDebug.Log("宝物强化成功");
        if (jdData.ContainsKey("equipTalisman"))
        {
            TreasureItemData treasureData = TreasureItemData.GetTreasureItemData(jdData["equipTalisman"] as Dictionary<string, object>);//宝物 处理
            SetTalismanData(treasureData.ItemId, treasureData);
			// The material list is cleared only on this path, so a reply without equipTalisman
			// leaves the previous selection in place.
			addTreasureExpList.Clear();
        }
    }
	
	/// <summary>
	/// propNum is the new absolute count, not a delta: a template held at 5 and called with 3 ends
	/// at 3. A propNum of 0, or a stored count of 0, removes the entry. An unknown template is
	/// added only when propNum is non-zero. The ui_Bag_Fresh message is sent on every call, even
	/// when nothing changed.
	/// </summary>
	public void ChangePropItem (int templateId, int propNum)
	{
		PropsItemData itemData = null;
		if(dictPropsDict.TryGetValue(templateId, out itemData))
		{
			if(itemData.ItemNum == 0 || propNum == 0)
			{
				dictPropsDict.Remove(templateId);
			}else
			{
				itemData.SetItemNum(propNum);
			}
		}else if(propNum != 0)
		{
			PropsItemData newItemData = new PropsItemData(propNum, templateId);
			dictPropsDict.Add(templateId, newItemData);
		}
		MessageController.Instance.SendNotification("ui_Bag_Fresh",this, templateId, false);
	}
	
	/// <summary>
	/// Unlike the public overload, this one checks the stored count rather than the incoming one,
	/// replaces the entry through SetPropsData, and sends no UI refresh.
	/// </summary>
	private void ChangePropItem (Dictionary<string, object> dicData)
	{
		PropsItemData itemData = null;
		PropsItemData newItemData =PropsItemData.GetPropsItemData(dicData);
		if(dictPropsDict.TryGetValue(newItemData.TemplateID, out itemData))
		{
			if(itemData.ItemNum == 0)
			{
				dictPropsDict.Remove(newItemData.TemplateID);
			}else
			{
				SetPropsData(newItemData.TemplateID,newItemData);
			}
		}else if(newItemData.ItemNum != 0)
		{
			dictPropsDict.Add(newItemData.TemplateID, newItemData);
		}
	}
	
	public int GetBagTreasureNum()
	{
	    // Counts only unequipped treasures, matching what TreasureBagIsFull compares against
	    // maxTreasureMaxNum.
	    int sum = 0;
		foreach (KeyValuePair<long, TreasureItemData> kv in dictTreasureDict)
		{
			if (kv.Value.EquipHeroId == 0)
			{
				sum += 1;
			}
		}
		return sum;
	}
	#endregion
}
