/*
 * Builds a pairing of an equipment id with a strengthen level from a server reply dictionary.
 */
using System.Collections.Generic;

public class EquipAutoStrengthenItemData
{
		public EquipAutoStrengthenItemData (long itemId, int level)
		{
			EquipId = itemId;
			StrengLevel = level;
		}
		public long EquipId {
			get;
			private set;
		}
	
		public int StrengLevel {
			get;
			private set;
		}
		
		/// <summary>
		/// The keys equipID and upLevel are both required and must be numeric text.
		/// </summary>
		public static EquipAutoStrengthenItemData GetEquipStrengthenItemData(Dictionary<string, object> dicData)
		{
		long id = long.Parse (dicData ["equipID"].ToString ());
		int level = int.Parse (dicData ["upLevel"].ToString ());
		EquipAutoStrengthenItemData item = new EquipAutoStrengthenItemData (id, level);
		
		return item;
		}
}
