/*
 * Reads a pet rank-up row: Level, the shard count needed, and NextId, which links to the following
 * row.
 */
using System.Xml;

public class PetRankupPrototype : BasePrototype
{
    public PetRankupPrototype()
    {
        
    }
    /// <summary>
    /// 所需的碎片数
    /// </summary>
    public int ShardNum { get; private set; }
    /// <summary>
    /// 下一个id
    /// </summary>
    public int NextId { get; private set; }
    /// <summary>
    /// 等级
    /// </summary>
    public int Level { get; private set; }

    /**
	 * 加载Xml数据
	 */
    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["level"] != null)
        {
            Level = int.Parse(data.Attributes["level"].Value);
        }
        if (data.Attributes["exp"] != null)
        {
            // ShardNum is read from the "exp" attribute; there is no separate shard attribute.
            ShardNum = int.Parse(data.Attributes["exp"].Value);
        }
        if (data.Attributes["nextID"] != null)
        {
            NextId = int.Parse(data.Attributes["nextID"].Value);
        }
        base.OnLoadData(data);
    }
}
