/*
 * Represents one owned or template-only piece of equipment. It joins server values with its
 * EquipmentPrototype, looked up by TemplateId. It keeps three int-to-float attribute maps and
 * works out a sell price from the prototype's silver price plus the silver spent on strengthening.
 */
using System.Collections.Generic;

public class EquipItemData
{
	public EquipmentPrototype equipmentPrototype;
	public Dictionary<int, float> dicRefine = new Dictionary<int, float>();//洗练的属性
	public Dictionary<int,float> dicChangeRinseList = new Dictionary<int,float>();//替换后的属性显示
	public Dictionary<int,float> dicProperty = new Dictionary<int,float>();//装备模板的属性显示

	/// <summary>
	/// A null refine or changeRefine leaves an empty dictionary in place.
	/// </summary>
	public EquipItemData (long equipId, int strengLevel, bool isEquiped, int templateId, Dictionary<int, float> refine, Dictionary<int, float> changeRefine, Dictionary<int, float> property, long equipHeroId, int cost)
	{
		EquipId = equipId;
		StrengLevel = strengLevel;
		IsEquiped = isEquiped;
		TemplateId = templateId;
		
		if (refine != null) {
			dicRefine = refine;
		}
		
		if (changeRefine != null) {
			dicChangeRinseList = changeRefine;
		}
		
		EquipHeroId = equipHeroId;
		equipmentPrototype = PrototypeManager.Instance.GetPrototype<EquipmentPrototype> (TemplateId);
		
		// When no property map is given, dicProperty points to the prototype's own dictionary, so
		// changes to it also change the shared prototype data.
		if(property == null || property.Count == 0)
		{
			dicProperty = equipmentPrototype.dicProperty;
		}
		else
		{
			dicProperty = property;
		}
		
		// 计算成本
		int baseCost = 0;
		// If the prototype's sale price has a silver entry of 500 and cost is 200, SellCost is
		// 700. Without a silver entry, the base is 0.
		foreach (KeyValuePair<int, int> kvp in equipmentPrototype.dicSalePrice) {
			if (kvp.Key == (int)EnumBaseProperties.Silver) {
				baseCost = kvp.Value;
				break ;
			}
		}
		
		SellCost = baseCost + cost;
	}
	//装备id
	public long EquipId {
		get;
		private set;
	}
	//装备等级
	public int StrengLevel {
		get;
		private set;
	}
	//装备是否使用
	public bool IsEquiped {
		get;
		private set;
	}
	//装备的 templdateId
	public int TemplateId {
		get;
		private set;
	}
	//卖出价格
	public int SellCost {
		get;
		private set;
	}
	public long EquipHeroId {
		get;
		private set;
	}
	/// <summary>
	/// The keys equipID, strengLevel, equiped, templateID, strengSilver and heroID are required.
	/// The refine, refineShow and prototype maps are optional. Their string keys become ints, and
	/// keys that parse to the same int make Add throw.
	/// </summary>
	public static EquipItemData GetEquipItemData(Dictionary<string, object> dicData)
	{
		long id = long.Parse (dicData ["equipID"].ToString ());
		int level = int.Parse (dicData ["strengLevel"].ToString ());
		bool equiped = bool.Parse (dicData ["equiped"].ToString ());
		int templdateId = int.Parse (dicData ["templateID"].ToString ());
		
		int cost = int.Parse (dicData ["strengSilver"].ToString ());
		
		Dictionary<int,float> refine = new Dictionary<int, float> ();
		if (dicData.ContainsKey ("refine")) {
			Dictionary<string,object> dicRefine = dicData["refine"] as Dictionary<string,object>;
			foreach(KeyValuePair<string,object> data in dicRefine){
				refine.Add(int.Parse(data.Key),float.Parse(data.Value.ToString()));
			}
		}
		
		Dictionary<int,float> refineShow = new Dictionary<int, float> ();
		if (dicData.ContainsKey ("refineShow")) {
			Dictionary<string,object> dicRefineShow = dicData["refineShow"] as Dictionary<string,object>;
			foreach(KeyValuePair<string,object> data in dicRefineShow){
				refineShow.Add(int.Parse(data.Key),float.Parse(data.Value.ToString()));
			}
		}
		
		// This map becomes the property argument. When it is empty, the constructor falls back to
		// the prototype's defaults.
		Dictionary<int,float> prototype = new Dictionary<int, float> ();
		if (dicData.ContainsKey ("prototype")) {
			Dictionary<string,object> dicPrototype = dicData["prototype"] as Dictionary<string,object>;
			foreach(KeyValuePair<string,object> data in dicPrototype){
				prototype.Add(int.Parse(data.Key),float.Parse(data.Value.ToString()));
			}
		}
		
		long heroID = long.Parse (dicData ["heroID"].ToString ());
		
		EquipItemData equipItem = new EquipItemData (id, level, equiped, templdateId, refine, refineShow, prototype,heroID, cost);
		return equipItem;
	}
	
	/// <summary>
	/// Creates an item from a template alone, with zero ids, strengthen level 0, unequipped, and
	/// only the prototype's silver price as SellCost.
	/// </summary>
	public static EquipItemData GetEquipItemData(int templateId) {
		EquipItemData equipItem = new EquipItemData (0, 0, false, templateId, null, null, null,0, 0);
		return equipItem;
	}

	public override string ToString ()
	{
		return string.Format ("[EquipItemData: EquipId={0}, StrengLevel={1}, IsEquiped={2}, TemplateId={3}, EquipHeroId={4}]", EquipId, StrengLevel, IsEquiped, TemplateId, EquipHeroId);
	}
}
