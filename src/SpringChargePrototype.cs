/*
 * Reads the charge and gold attributes as raw strings without parsing them, then runs the base
 * loading; an absent attribute leaves its property null.
 */
using System.Xml;
public class SpringChargePrototype : BasePrototype
{
    public string Charge { get;private set; }
    public string Gold { get;  private set; }

    protected override void OnLoadData(XmlNode data) {
   
        if (data.Attributes["charge"] != null)
        {
            this.Charge = data.Attributes["charge"].Value;
        }
        if (data.Attributes["gold"] != null)
        {
            this.Gold = data.Attributes["gold"].Value;
        }
        base.OnLoadData(data);

    }

}
