/*
 * Base duty tied to a BaseSprite Owner, answering the IInteract calls with null or false unless a
 * subclass overrides them.
 */
using UnityEngine;
/// <summary>
///  Sprite的职责
/// </summary>
public class SpriteDuty:IInteract
{
	#region IInteract 成员

	public virtual object GetValue (string Key)
	{
		return null;
	}

	public virtual bool SetValue (string Key, object Value)
	{
		return false;
	}

	public virtual bool Hello (string Command, object Content)
	{
		return false;
	}

	#endregion

	public BaseSprite Owner{ get; set; }
}
