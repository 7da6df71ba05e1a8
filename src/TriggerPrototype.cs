/*
 * Stores a trigger definition's XML node and the type named by its cls attribute, then creates
 * configured trigger objects from them. CreateInstance builds an object of that type through
 * Activator and gives it, in order, the parameters, the scene and the stored node.
 * CreateBattleDataTriggerInstance does the same with a fixed BattleDataTrigger and no parameters.
 */
using System;
using System.Xml;
using System.Reflection;

public class TriggerPrototype : BasePrototype
{
    private XmlNode xmlNode = null;
    private Type cls = null;
    public TriggerPrototype ()
    {
        TriggerUnitTypeLoader loader= TriggerUnitTypeLoader.Instance;
    }

    protected override void OnLoadData (XmlNode data)
    {
        // The node is kept so that each trigger created later loads from it; cls stays null when
        // the attribute is missing.
        xmlNode = data;
        if (data.Attributes ["cls"] != null) {
            string _cls = data.Attributes ["cls"].Value;
            cls = Utilities.CreateTypeByName(_cls);
        }
    }

    //通过场景实例化 conditon 与 reslut
    public ITrigger CreateInstance(BaseScene scene,params object[] triggerParam)
    {
        Assembly a = Assembly.GetExecutingAssembly();
        // Casting with as yields null when the created type does not implement ITrigger.
        ITrigger trigger = (Activator.CreateInstance(cls)) as ITrigger;

        //传入参数 进行赋值操作
        trigger.SetTriggerParam(triggerParam);
        trigger.ChangeScene(scene);

        // Load runs after the parameters and the scene are set, and PrototypeID is assigned last,
        // after Load.
        trigger.Load(xmlNode);
        trigger.PrototypeID = PrototypeId;
        return trigger;
    }


    public BattleDataTrigger CreateBattleDataTriggerInstance(BaseScene scene)
    {
        BattleDataTrigger trigger = new BattleDataTrigger();

        trigger.ChangeScene(scene);
        trigger.Load(xmlNode);
        trigger.PrototypeID = PrototypeId;
        return trigger;
    }
}
