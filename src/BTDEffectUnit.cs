using System.Xml;

/// <summary>
/// Effect of a battle data trigger (BattleDataTrigger): runs once, at once, when all the trigger's
/// conditions hold during the calculated fight. Subclasses read their XML attributes in Init and do
/// their work in Execute.
/// </summary>
public class BTDEffectUnit
{
    protected BaseScene scene;

    public BTDEffectUnit()
    {
    }

    public virtual void Init(XmlNode data)
    {
    }

    public virtual void Execute()
    {
    }

    public virtual void ChangeScene(BaseScene scene)
    {
        this.scene = scene;
    }

    public virtual void Destroy()
    {
        scene = null;
    }
}
