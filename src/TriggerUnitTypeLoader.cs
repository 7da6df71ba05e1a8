/*
 * Lazily created singleton that maps condition and effect unit names to their Types. Both maps are
 * filled once, from enum values, when the instance is constructed, and callers look up the type
 * for a configured unit name.
 */
using System.Collections.Generic;
using System;

public class TriggerUnitTypeLoader : ILoad
{
    private static TriggerUnitTypeLoader instance;

    public static TriggerUnitTypeLoader Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TriggerUnitTypeLoader();
            }
            return instance;
        }
    }

    private Dictionary<string, Type> conditionUnitTypeList = new Dictionary<string, Type>();
    private Dictionary<string, Type> effectUnitTypeList = new Dictionary<string, Type>();

    public TriggerUnitTypeLoader()
    {
        Load();
    }

    public void Load()
    {
        // Loads enum values 0 to 13 for conditions and 0 to 41 for effects. Each value's name is
        // both the key and the type name given to Utilities.CreateTypeByName. Calling Load again
        // without Release makes Dictionary.Add throw on the duplicate keys.
        for (int i = 0; i < 14; i++)
        {
            EnumConditionUnitType type = (EnumConditionUnitType)i;
            conditionUnitTypeList.Add(type.ToString(), Utilities.CreateTypeByName(type.ToString()));
        }

        for (int i = 0; i < 42; i++)
        {
            EnumEffectUnitType type = (EnumEffectUnitType)i;
            effectUnitTypeList.Add(type.ToString(), Utilities.CreateTypeByName(type.ToString()));
        }
    }

    public void Release()
    {
        conditionUnitTypeList.Clear();
        effectUnitTypeList.Clear();
    }

    public EnumObjectState State
    {
        // Always reports Ready, since loading finishes inside the constructor.
        get { return EnumObjectState.Ready; }
    }

    public Type GetConditionUnitType(string type)
    {
        // An unknown name logs an error and returns null, so callers have to handle null.
        if (!conditionUnitTypeList.ContainsKey(type))
        {
            GameDebug.LogError(type + "not exist");
            return null;
        }
        return conditionUnitTypeList[type];
    }

    public Type GetEffectUnitType(string type)
    {
        if (!effectUnitTypeList.ContainsKey(type))
        {
            GameDebug.LogError(type + "not exist");
            return null;
        }
        return effectUnitTypeList[type];
    }
}
