/*
 * Reads a pet compose row: the number of source pets consumed (ComposeNum) and the ID of the pet
 * produced (TargetId). Both stay 0 when their attributes are absent.
 */
using System.Xml;

public class PetComposePrototype : BasePrototype
{
    /// <summary>
    /// 宠物原材料数(消耗数)
    /// </summary>
    public int ComposeNum { get; private set; }
    /// <summary>
    /// 合成宠物的ID(产出物)
    /// </summary>
    public int TargetId { get; private set; }

    public PetComposePrototype()
    {
        
    }

    /**
	 * 加载Xml数据
	 */
    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["composeNum"] != null)
        {
            ComposeNum = int.Parse(data.Attributes["composeNum"].Value);
        }
        if (data.Attributes["targetID"] != null)
        {
            TargetId = int.Parse(data.Attributes["targetID"].Value);
        }
        base.OnLoadData(data);
    }
}
