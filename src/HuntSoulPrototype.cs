/*
 * Maps the cost, nextProbability and drop attributes of one XML entry onto typed properties,
 * leaving each at 0 when its attribute is missing, then runs the base loader.
 */
using System;
using System.Xml;

/// <summary>
/// 惩戒猎魂原型
/// </summary>
public class HuntSoulPrototype : BasePrototype
{
    #region Property
    /// <summary>
    /// 魂魄收集花费的真气
    /// </summary>
    public Int32 Cost { get; private set; }

    /// <summary>
    /// 魂魄收集下一颗心率百分比
    /// </summary>
    public float NestProbability { get; private set; }

    /// <summary>
    /// 魂魄收集获得的随机奖池ID
    /// </summary>
    public Int32 Drop { get; private set; }

    #endregion

    /// <summary>
    /// 告诉这个基类如何加载 配置数据
    /// </summary>
    /// <param name="data"></param>
    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["cost"] != null)
        {
            this.Cost = Int32.Parse(data.Attributes["cost"].Value);
        }

        if (data.Attributes["nextProbability"] != null)
        {
            // Stored exactly as parsed, with no conversion between a percentage and a fraction.
            this.NestProbability = float.Parse(data.Attributes["nextProbability"].Value);
        }

        if (data.Attributes["drop"] != null)
        {
            this.Drop = Int32.Parse(data.Attributes["drop"].Value);
        }

        //调用父类的实现
        base.OnLoadData(data);
    }
}
