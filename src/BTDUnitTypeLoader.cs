/*
 * A lazily created singleton that, when constructed, resolves a System.Type for every value of the
 * two BTD unit enums by the enum value's name, then answers lookups by that name string.
 * BattleDataTrigger looks up condition and effect classes here before creating them with
 * Activator.
 */
using System;
using System.Collections.Generic;

public class BTDUnitTypeLoader : ILoad
{
	private static BTDUnitTypeLoader instance = null;

	public BTDUnitTypeLoader()
	{
		Load();
	}

	private Dictionary<string, System.Type> conditionUnitTypeList = new Dictionary<string, System.Type>();
	private Dictionary<string, System.Type> effectUnitTypeList = new Dictionary<string, System.Type>();

	public static BTDUnitTypeLoader Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new BTDUnitTypeLoader();
			}
			return instance;
		}
	}

	public void Load()
	{
		// Iterates from 0 up to Max exclusive, so each value below Max is keyed by its name and
		// Max itself is left out.
		for (int i = 0; i < (int)EnumBTDConditionUnitType.Max; i++)
		{
			EnumBTDConditionUnitType type = (EnumBTDConditionUnitType)i;
			System.Type unitType = Utilities.CreateTypeByName(type.ToString());
			conditionUnitTypeList.Add(type.ToString(), unitType);
		}
		for (int i = 0; i < (int)EnumBTDEffectUnitType.Max; i++)
		{
			EnumBTDEffectUnitType type = (EnumBTDEffectUnitType)i;
			System.Type unitType = Utilities.CreateTypeByName(type.ToString());
			effectUnitTypeList.Add(type.ToString(), unitType);
		}
	}

	public void Release()
	{
		conditionUnitTypeList.Clear();
		effectUnitTypeList.Clear();
	}

	public EnumObjectState State
	{
		get
		{
			return EnumObjectState.Ready;
		}
	}

	/// <summary>
	/// Returns null for an unknown name instead of throwing.
	/// </summary>
	public System.Type GetConditionUnitType(string type)
	{
		if (!conditionUnitTypeList.ContainsKey(type))
			return null;
		return conditionUnitTypeList[type];
	}

	public System.Type GetEffectUnitType(string type)
	{
		if (!effectUnitTypeList.ContainsKey(type))
			return null;
		return effectUnitTypeList[type];
	}
}
