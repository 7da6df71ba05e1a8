/*
 * Plays the owner's Dodge clip once and waits for the owner's completion notice; it then
 * unsubscribes, sends DodgeComplate, switches the owner to looping Idle and calls Finish.
 */
using System;

public class DodgeAction : Action
{
	public bool ToWaitingShow;
	int id;
	public DodgeAction(FightSprite owner)
	{
		Owner = owner;
		PropertyItem propertyItem = owner.GetProperty(EnumSpriteProperties.DodgeCount);
		// Snapshot of the dodge count; a completion that arrives after the count has changed is
		// ignored by this instance.
		id = (int)propertyItem.Content;
		Owner.SpriteNotify += HandleSpriteNotify;
		WaitingToCompleted = true;
	}

	public FightSprite Owner { get; set; }

	protected override void OnExecute()
	{
		Owner.SetShow ("Dodge", -1f, UnityEngine.WrapMode.Once, false);
		base.OnExecute();
	}

	protected void HandleSpriteNotify (BaseSprite sprite, EnumSpriteNotifyType type, object content)
	{
		if (type == EnumSpriteNotifyType.AnimationComplate) {
			PropertyItem propertyItem = Owner.GetProperty(EnumSpriteProperties.DodgeCount);
			if ((int)propertyItem.Content == id) {
				AnimationEventArgs e = content as AnimationEventArgs;
				Owner.SpriteNotify -= HandleSpriteNotify;
				Owner.DoNotify(EnumSpriteNotifyType.DodgeComplate, null);
				Owner.SetShow("Idle", -1, UnityEngine.WrapMode.Loop, false);
				Finish ();
			}
		}
	}
}
