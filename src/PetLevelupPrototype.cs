/*
 * Reads one pet level-up row: Level, the experience needed (Exp), and NextID, which links to the
 * following row.
 */
using System.Xml;

public class PetLevelupPrototype : BasePrototype
{

    public PetLevelupPrototype()
    {

    }

    /// <summary>
    /// 等级
    /// </summary>
    public int Level { get; private set; }
    /// <summary>
    /// 升级所需要的经验
    /// </summary>
    public int Exp { get; private set; }
    /// <summary>
    /// 下个编号
    /// </summary>
    public int NextID { get; private set; }

    /**
	 * 加载Xml数据
	 */
    protected override void OnLoadData(XmlNode data)
    {
        // Absent attributes leave their properties at 0. The values are taken as they are, with no
        // range or ordering check between rows.
        if (data.Attributes["level"] != null)
        {
            Level = int.Parse(data.Attributes["level"].Value);
        }
        if (data.Attributes["exp"] != null)
        {
            Exp = int.Parse(data.Attributes["exp"].Value);
        }
        if (data.Attributes["nextID"] != null)
        {
            NextID = int.Parse(data.Attributes["nextID"].Value);
        }

        base.OnLoadData(data);
    }
}
