/*
 * Reads a pet skill-lock row: how many skills are locked (LockNum) and the ingot cost.
 */
using System;
using System.Xml;

public class PetLockSkillPrototype : BasePrototype
{

    public PetLockSkillPrototype()
    {

    }

    /// <summary>
    /// 需要封印的技能总数
    /// </summary>
    public int LockNum { get; private set; }
    /// <summary>
    /// 消耗元宝数
    /// </summary>
    public int Cost { get; private set; }

    /**
	 * 加载Xml数据
	 */
    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["locks"] != null)
        {
            LockNum = int.Parse(data.Attributes["locks"].Value);
        }
        if (data.Attributes["price"] != null)
        {
            // The cost is the text after the first "=", so "1=50" gives 50. A value with no "="
            // throws IndexOutOfRangeException.
            Cost = int.Parse(data.Attributes["price"].Value.Split('=')[1]);
        }
        base.OnLoadData(data);
    }
}
