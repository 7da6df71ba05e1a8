/*
 * Describes one sprite effect loaded from XML and builds live SpriteEffect objects from it.
 * OnLoadData keeps the node, resolves the cls attribute to a Type, and reads the optional params,
 * duration, type, effectName and mountPoint values. CreateEffect then instantiates that Type,
 * passing this prototype to its constructor.
 */
#region using

using System;
using System.Xml;

#endregion

public class EffectPrototype : BasePrototype
{
    private XmlNode xmlNode;
    private Type cls;
    public string mParams = null;
    public int duration = 0;
    public int effectType;
    public string effectName = null;
    public SpriteMountPoint spriteMountPoint;

    public EffectPrototype()
    {
        TriggerUnitTypeLoader triggerUnitType = TriggerUnitTypeLoader.Instance;
    }


    protected override void OnLoadData(XmlNode data)
    {
        xmlNode = data;
        if (data.Attributes["cls"] != null)
        {
            string clsName = data.Attributes["cls"].Value;
            cls = Utilities.CreateTypeByName(clsName);
        }

        if (data.Attributes["params"] != null)
        {
            mParams = data.Attributes["params"].Value;
        }

        if (data.Attributes["duration"] != null)
        {
            duration = int.Parse(data.Attributes["duration"].Value);
        }

        if (data.Attributes["type"] != null)
        {
            effectType = int.Parse(data.Attributes["type"].Value);
        }

        if (data.Attributes["effectName"] != null)
        {
            effectName = data.Attributes["effectName"].Value;
        }
        if (data.Attributes["mountPoint"] != null)
        {
            spriteMountPoint = (SpriteMountPoint)int.Parse(data.Attributes["mountPoint"].Value);
        }
    }


    /// <summary>
    /// Requires a prior load with a cls attribute. The resolved Type must have a constructor that
    /// takes this prototype and must derive from SpriteEffect, or the creation or the cast throws.
    /// </summary>
    public SpriteEffect CreateEffect()
    {
        return ((SpriteEffect)Activator.CreateInstance(cls, this));
    }
}
