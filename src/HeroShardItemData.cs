/*
 * Describes a stack of hero shards parsed from server JSON. The shard ID resolves a compose
 * prototype, and that prototype's TargetId resolves the hero the shards build.
 */
using System.Collections.Generic;
/// <summary>
/// 碎片
/// </summary>
public class HeroShardItemData
{
    public int Num { get; private set; }

    public int ShardId { get; private set; }

    public HeroComposePrototype heroComposePrototype;

    public HeroPrototype heroPrototype;

    public HeroShardItemData(int num,int shardId)
    {
        this.Num = num;
        this.ShardId = shardId;
        heroComposePrototype = PrototypeManager.Instance.GetPrototype<HeroComposePrototype>(ShardId);
        // Must come after the compose prototype is loaded, because the hero is found through its
        // TargetId.
        heroPrototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(heroComposePrototype.TargetId);
    }

    public static HeroShardItemData GetHeroShardItemData(Dictionary<string, object> dicData)
    {
        // Both keys are required, and the values are parsed from their string form. A missing key
        // throws KeyNotFoundException.
        int num = int.Parse(dicData["num"].ToString());
        int shardId = int.Parse(dicData["shardID"].ToString());
        HeroShardItemData newData = new HeroShardItemData(num, shardId);
        return newData;
    }
}
