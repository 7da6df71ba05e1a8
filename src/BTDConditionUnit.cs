using System.Xml;

/// <summary>
/// Condition of a battle data trigger (BattleDataTrigger): checked against the scene notifications
/// of the calculated fight. The base condition holds for no event; subclasses read their XML
/// attributes before calling Init.
/// </summary>
public class BTDConditionUnit
{
    protected BaseScene scene;

    public BTDConditionUnit()
    {
    }

    public virtual void Init(XmlNode data)
    {
    }

    public virtual void Init()
    {
    }

    public virtual bool VerifyEvent(BaseScene scene, EnumSceneNotifyType type, System.Object content)
    {
        return false;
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
