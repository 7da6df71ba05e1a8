/*
 * Unlock notice with an icon; empty overrides replace the base open and close effect-audio hooks.
 */
using UnityEngine;
/// <summary>
/// 解锁功能提示
/// </summary>
public class TheOpenInterfaceWaitUI : BaseUI
{
	public UISprite sprite_Icon;

	public override EnumUIType GetUIType()
	{
		return EnumUIType.theOpenInterfaceWaitUI;
	}

	protected override void OnPlayOpenUIEffectAudio()
	{
	}

	protected override void OnPlayCloseUIEffectAudio()
	{
	}
}
