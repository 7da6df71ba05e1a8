/*
 * Pairs a shard id with a count and looks up its EquipmentComposePrototype by that id when it is
 * built.
 */
using System.Collections.Generic;

public class EquipShardItemData
{
	public EquipmentComposePrototype equipmentComposePrototype;
	public EquipShardItemData (int num, int shardId)
	{
		Num = num;
		ShardId = shardId;
		equipmentComposePrototype = PrototypeManager.Instance.GetPrototype<EquipmentComposePrototype> (ShardId);
	}
	//碎片数量
	public int Num {
		get;
		private set;
	}
	
	//碎片id
	public int ShardId {
		get;
		private set;
	}

	/// <summary>
	/// The keys num and shardID are required and must be numeric text.
	/// </summary>
	public static EquipShardItemData GetEquipShardItemData (Dictionary<string, object> dicData)
	{
		int num = int.Parse (dicData["num"].ToString());
		int shardId = int.Parse (dicData["shardID"].ToString());
		
		EquipShardItemData shard = new EquipShardItemData (num, shardId);
		return shard;
	}

	public override string ToString ()
	{
		return string.Format ("[EquipShardItemData: Num={0}, ShardId={1}]", Num, ShardId);
	}
}
