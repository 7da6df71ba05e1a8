/*
 * Copies three integer attributes from an XML node into DamageRange, RewardTotal and RewardOnce,
 * then calls the base loader. Each is left at zero when absent, and a value that is not an integer
 * makes int.Parse throw.
 */
using System.Xml;

public class ActiveTreeRewardPrototype : BasePrototype
{
    public int DamageRange { get; private set; }
    public int RewardTotal { get; private set; }
    public int RewardOnce { get; private set; }

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["damageRange"] != null)
        {
            DamageRange = int.Parse(data.Attributes["damageRange"].Value);
        }

        if (data.Attributes["rewardTotal"] != null)
        {
            RewardTotal = int.Parse(data.Attributes["rewardTotal"].Value);
        }

        if (data.Attributes["rewardOnce"] != null)
        {
            RewardOnce = int.Parse(data.Attributes["rewardOnce"].Value);
        }

        base.OnLoadData(data);
    }
}
