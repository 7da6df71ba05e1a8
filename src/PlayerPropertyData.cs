/*
 * A lazily created singleton that stores each player property as a string keyed by
 * EnumBaseProperties and announces every change with a refresh_Player_Data notification.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerPropertyData
{
	private Dictionary<EnumBaseProperties,string> dicPlayerProperty;
	
	private PlayerPropertyData()
	{
		dicPlayerProperty = new Dictionary<EnumBaseProperties, string>();
	}
	
	private static PlayerPropertyData instance = null;
	public static PlayerPropertyData Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new PlayerPropertyData();
			}
			
			return instance;
		}
	}
	
	/// <summary>
	/// Drops the instance, so the next access to Instance builds a new, empty store.
	/// </summary>
	public static void Release()
	{
		instance = null;
	}

	public void SetPropertyData(EnumBaseProperties property ,object value)
	{
		if(dicPlayerProperty.ContainsKey(property))
		{
			// Concatenating with string.Empty turns any value into its string form, and null
			// becomes an empty string.
			dicPlayerProperty[property] = string.Empty+value;
		}
		else
		{
			dicPlayerProperty.Add(property,string.Empty+value);
		}
		
		MessageController.Instance.SendNotification("refresh_Player_Data",this);
	}
	
	public string GetPropertyData(EnumBaseProperties property)
	{
		// A missing property is added as "0" before it is returned, so reads never fail but do add
		// entries to the dictionary.
		if(!dicPlayerProperty.ContainsKey(property))
		{
			dicPlayerProperty.Add(property,"0");
		}
		
		return dicPlayerProperty[property];
	}
}
