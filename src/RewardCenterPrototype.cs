/*
 * Adds no data of its own; loading passes the node to BasePrototype.
 */
using System.Xml;

public class RewardCenterPrototype : BasePrototype
{
    public RewardCenterPrototype()
    {
        
    }
    /**
	 * 加载Xml数据
	 */
    protected override void OnLoadData(XmlNode data)
    {
        base.OnLoadData(data);
    }
}
