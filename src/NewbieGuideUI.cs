/*
 * Draws a tutorial overlay that dims the screen around a rectangular hole, using four mask sprites
 * placed on the sides of the highlighted area. It can add a dialogue box with a guide sprite, a
 * button-highlight particle and a skip button. A normal step arrives through SetUI or
 * SetNewbieGuideUI. A full-screen step arrives through SetFullScreenGuideUI and leaves only the
 * top mask visible. Each shown step locks the drag list, and OnRelease unlocks it and deletes any
 * particle. The latest step's skip flag and target trigger are kept for the skip button.
 */
using UnityEngine;
public class NewbieGuideUI : BaseUI
{
	public UISprite sprite_Up;
	public UISprite sprite_Down;
	public UISprite sprite_Left;
	public UISprite sprite_Right;
	public UISprite sprite_Tips;
	public UISprite sprite_Guide;
	public UILabel lable_FunDesc;
	public GameObject obj_BoxParent;
	public UIButton button_Skip;
	private int effectId;
	private Vector4 iosOffsetPos = Vector4.zero;
	private int skipToTriggerId;
	private bool isSkip;
	private bool isShowMask = true;
	/// <summary>
	/// Mask tint used while masking is on: white at 0.6 alpha.
	/// </summary>
	private Color srcColor = new Color(1f, 1f, 1f, 0.6f);
	/// <summary>
	/// Top mask's local position as it was at load. Full-screen steps restore it after a normal
	/// step has moved the mask.
	/// </summary>
	private Vector3 upPos = Vector3.zero;
	public override EnumUIType GetUIType()
	{
		return EnumUIType.theNewbieGuideUI;
	}
	public void SetNewbieGuideUI(NewbieGuideNormalData normalData)
	{
		if (normalData != null)
		{
			this.iosOffsetPos = normalData.IosOffectPos;
			this.SetNewbieGuideUIInfo(normalData.IsNeedEffect, normalData.IsShowMask, normalData.IsSkip, normalData.SkipTriggerId);
			this.ShowNewbieGuideUI(normalData);
		}
	}
	/// <summary>
	/// Returns the top mask to its load position and hides the other three masks. Skip is always
	/// off in this mode.
	/// </summary>
	public void SetFullScreenGuideUI(NewbieGuideFullscreenData fullscreenData)
	{
		if (fullscreenData != null)
		{
			this.sprite_Up.transform.localPosition = this.upPos;
			Utilities.SetObjIsActive(this.sprite_Up.gameObject, true);
			Utilities.SetObjIsActive(this.sprite_Down.gameObject, false);
			Utilities.SetObjIsActive(this.sprite_Left.gameObject, false);
			Utilities.SetObjIsActive(this.sprite_Right.gameObject, false);
			this.SetNewbieGuideUIInfo(fullscreenData.IsNeedEffect, fullscreenData.IsShowMask, false, 0);
			this.obj_BoxParent.SetActive(fullscreenData.IsShowBox);
			this.sprite_Guide.gameObject.SetActive(fullscreenData.IsShowBox);
			if (fullscreenData.IsShowBox)
			{
				Vector3 localPosition = this.lable_FunDesc.transform.localPosition;
				Vector3 localScale = this.sprite_Tips.transform.localScale;
				// The label moves by half the change in box height. For example, with a tips scale
				// of 100 and a BoxHeight of 140 it shifts up by 20.
				localPosition.y += (fullscreenData.BoxHeight - localScale.y) * 0.5f;
				this.lable_FunDesc.transform.localPosition = localPosition;
				localScale.y = fullscreenData.BoxHeight;
				this.sprite_Tips.transform.localScale = localScale;
				this.obj_BoxParent.transform.localPosition = fullscreenData.BoxPos;
				this.sprite_Guide.transform.localPosition = fullscreenData.EnvoyPos;
				this.lable_FunDesc.text = fullscreenData.DialogueContent;
				if (!fullscreenData.IsLeft)
				{
					// A 180-degree turn about Y mirrors the guide figure and the speech box so
					// they face the other way.
					this.sprite_Guide.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
					this.sprite_Tips.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
				}
				else
				{
					this.sprite_Guide.transform.localRotation = Quaternion.identity;
					this.sprite_Tips.transform.localRotation = Quaternion.identity;
				}
			}
			Game.Instance.isLockDragList = true;
		}
	}
	private void DelectEffect()
	{
		if (this.effectId != 0)
		{
			UIParticleEffectManager.Instance.DelectEffect(this.effectId);
		}
	}
	private void SetNewbieGuideUIInfo(bool isNeedEffect, bool showMask, bool skip, int triggerId)
	{
		this.isSkip = skip;
		this.skipToTriggerId = triggerId;
		Utilities.SetObjIsActive(this.button_Skip.gameObject, this.isSkip);
		// With masking off, the sprites stay active but become fully transparent.
		if (!showMask)
		{
			Color color = new Color(255f, 255f, 255f, 0f);
			this.sprite_Up.color = color;
			this.sprite_Down.color = color;
			this.sprite_Left.color = color;
			this.sprite_Right.color = color;
		}
		else
		{
			this.sprite_Up.color = this.srcColor;
			this.sprite_Down.color = this.srcColor;
			this.sprite_Left.color = this.srcColor;
			this.sprite_Right.color = this.srcColor;
		}
		// Full-screen steps rely on this to stop a particle left by an earlier step. Normal steps
		// also remove it again in ShowNewbieGuideUI.
		if (!isNeedEffect)
		{
			this.DelectEffect();
		}
	}
	/// <summary>
	/// Halves of BorderSize are rounded up. Top and bottom masks sit that far above and below
	/// LocalPos, and left and right masks sit that far to each side with a height of twice the half
	/// height. For BorderSize (101, 60) at LocalPos (10, 20), the halves are 51 and 30. That gives
	/// top y 50, bottom y -10, left x -41 and right x 61, with both sides at y 20 and height 60.
	/// </summary>
	private void ShowNewbieGuideUI(NewbieGuideNormalData normalData)
	{
		this.DelectEffect();
		int halfWidth = Mathf.CeilToInt(normalData.BorderSize.x * 0.5f);
		int halfHeight = Mathf.CeilToInt(normalData.BorderSize.y * 0.5f);
		Vector3 localPosition = this.sprite_Up.transform.localPosition;
		localPosition.y = normalData.LocalPos.y + (float)halfHeight;
		this.sprite_Up.transform.localPosition = localPosition;
		localPosition = this.sprite_Down.transform.localPosition;
		localPosition.y = normalData.LocalPos.y - (float)halfHeight;
		this.sprite_Down.transform.localPosition = localPosition;
		localPosition = this.sprite_Left.transform.localPosition;
		localPosition.x = normalData.LocalPos.x - (float)halfWidth;
		localPosition.y = this.sprite_Up.transform.localPosition.y - (float)halfHeight;
		Vector3 localScale = this.sprite_Left.transform.localScale;
		localScale.y = (float)halfHeight * 2f;
		this.sprite_Left.transform.localScale = localScale;
		this.sprite_Left.transform.localPosition = localPosition;
		localPosition = this.sprite_Right.transform.localPosition;
		localPosition.x = normalData.LocalPos.x + (float)halfWidth;
		localPosition.y = this.sprite_Left.transform.localPosition.y;
		this.sprite_Right.transform.localScale = localScale;
		this.sprite_Right.transform.localPosition = localPosition;
		// The left mask is moved to the hole's centre just long enough to read its world position
		// for the particle, then put back at its side.
		localPosition = this.sprite_Left.transform.localPosition;
		localPosition.x = normalData.LocalPos.x;
		this.sprite_Left.transform.localPosition = localPosition;
		Vector3 position = this.sprite_Left.transform.position;
		localPosition.x = normalData.LocalPos.x - (float)halfWidth;
		this.sprite_Left.transform.localPosition = localPosition;
		this.obj_BoxParent.SetActive(normalData.IsShowBox);
		this.sprite_Guide.gameObject.SetActive(normalData.IsShowBox);
		// Reset before the optional particle plays, so that DelectEffect deletes nothing when this
		// step has no effect.
		this.effectId = 0;
		if (normalData.IsNeedEffect)
		{
			this.effectId = UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_TeachButtonSelect, null, position);
		}
		if (normalData.IsShowBox)
		{
			Vector3 descPosition = this.lable_FunDesc.transform.localPosition;
			Vector3 tipsScale = this.sprite_Tips.transform.localScale;
			descPosition.y += (normalData.BoxHeight - tipsScale.y) * 0.5f;
			this.lable_FunDesc.transform.localPosition = descPosition;
			tipsScale.y = normalData.BoxHeight;
			this.sprite_Tips.transform.localScale = tipsScale;
			this.obj_BoxParent.transform.localPosition = normalData.BoxPos;
			this.sprite_Guide.transform.localPosition = normalData.EnvoyPos;
			this.lable_FunDesc.text = normalData.DialogueContent;
			if (!normalData.IsLeft)
			{
				this.sprite_Guide.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
				this.sprite_Tips.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			}
			else
			{
				this.sprite_Guide.transform.localRotation = Quaternion.identity;
				this.sprite_Tips.transform.localRotation = Quaternion.identity;
			}
		}
		Game.Instance.isLockDragList = true;
	}
	protected override void OnLoad()
	{
		// Marks the guide scene's UI as open and records the top mask's starting position before
		// any step moves it.
		Game.Instance.GuideScene.isOpenGuideUI = true;
		this.upPos = this.sprite_Up.transform.localPosition;
		UIManager.SetButtonEventHandler(this.button_Skip.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_Skip), null, null);
		base.OnLoad();
	}
	protected override void OnLoadData()
	{
		base.OnLoadData();
	}
	protected override void OnRelease()
	{
		this.DelectEffect();
		Game.Instance.isLockDragList = false;
		base.OnRelease();
	}
	protected override void OnDoDestroy()
	{
		base.OnDoDestroy();
	}
	/// <summary>
	/// Does nothing unless the current step allows skipping and names a non-zero trigger. After the
	/// jump the button is hidden so it cannot fire again for this step.
	/// </summary>
	private void ButtonOnClick_Skip(ButtonScript obj, object args, object param1, object param2)
	{
		if (this.isSkip && this.skipToTriggerId != 0)
		{
			Game.Instance.GuideScene.SkipToTrigger(this.skipToTriggerId);
			Utilities.SetObjIsActive(this.button_Skip.gameObject, false);
		}
	}
	/// <summary>
	/// Follows the same path as SetNewbieGuideUI. A first parameter of any other type leaves the
	/// overlay as it was.
	/// </summary>
	protected override void SetUI(params object[] uiParams)
	{
		if (uiParams != null && uiParams.Length > 0)
		{
			NewbieGuideNormalData newbieGuideNormalData = uiParams[0] as NewbieGuideNormalData;
			if (newbieGuideNormalData != null)
			{
				this.iosOffsetPos = newbieGuideNormalData.IosOffectPos;
				this.SetNewbieGuideUIInfo(newbieGuideNormalData.IsNeedEffect, newbieGuideNormalData.IsShowMask, newbieGuideNormalData.IsSkip, newbieGuideNormalData.SkipTriggerId);
				this.ShowNewbieGuideUI(newbieGuideNormalData);
			}
		}
		base.SetUI(uiParams);
	}
}
