/*
 * Plays a card flip that reveals a drawn reward and reports when it ends. SetPlayEffect stores the
 * draw data, fills the icon and labels, and moves a resting card from Reward_None to Reward_Ready.
 * Update then turns the card from 0 to -90 degrees about Y, swaps the back for the reward face at
 * the edge-on point, and turns it back to 0 in Reward_Start. At 0 it enters Reward_End and sends
 * "ui_TreasureDebris_Select" or "ui_TreasureDebris_Finish" with itself, depending on isSelect.
 * reset returns the card face down to Reward_None so it can play again.
 */
using UnityEngine;

public class SelectReward : MonoBehaviour {
	public UIButton button_Select;
	public UISprite sprite_CheckMark;
	public UISprite sprite_Back;
	public UISprite sprite_BackBox;
	public UISprite sprite_Reward;
	public UILabel label_ItemName;
	public UILabel label_ItemNum;
	public PlayFrameAnimation suitAnimation;

	/// <summary>
	/// Degrees per second. Each 90 degree half turns in 90 / 300 = 0.3 s, so the whole flip takes
	/// about 0.6 s.
	/// </summary>
	private float rotateSpeed = 300.0f;
	private float angleY;
	private bool isSelect;
	private DrawInfoItemData drawData;
	private int markDepth;
	[HideInInspector]
	public RewardState curSelectState;

	void Start () {
		markDepth = sprite_CheckMark.depth;
		reset();
	}
	void Update() {
		if (curSelectState == RewardState.Reward_Ready)
		{
			angleY -= rotateSpeed * Time.deltaTime; 
			// The angle is clamped at -90 because the last frame overshoots. The faces swap while
			// the card is edge-on, which is why the swap cannot be seen.
			if (angleY < -90.0f) 
			{
				angleY = -90.0f;
				sprite_CheckMark.gameObject.SetActive(false);
				sprite_Back.gameObject.SetActive(true);
				sprite_BackBox.gameObject.SetActive(false);
				sprite_Reward.gameObject.SetActive(true);
				if (label_ItemName != null) {
					label_ItemName.gameObject.SetActive(true);
				}
				if (label_ItemNum != null) {
					label_ItemNum.gameObject.SetActive(true);
				}
				curSelectState = RewardState.Reward_Start;
			}
			
			transform.localRotation = Quaternion.AngleAxis(angleY, Vector3.up);
		}
		else if (curSelectState == RewardState.Reward_Start)
		{
			angleY += rotateSpeed * Time.deltaTime; 
			// The state leaves Reward_Start in this same step, so exactly one of the two
			// notifications is sent per flip.
			if (angleY > 0.0f) 
			{
				angleY = 0.0f;
				curSelectState = RewardState.Reward_End;
				if (isSelect)
				{
					MessageController.Instance.SendNotification("ui_TreasureDebris_Select",this);
				}
				else
				{
					MessageController.Instance.SendNotification("ui_TreasureDebris_Finish",this);
				}
			}
			
			transform.localRotation = Quaternion.AngleAxis(angleY, Vector3.up);
		}
	}
	/// <summary>
	/// Hides the reward face, labels and suit animation, shows the check mark, and sets Reward_None
	/// so SetPlayEffect can arm the card again.
	/// </summary>
	public void reset()
	{
		sprite_CheckMark.depth = markDepth;
		sprite_CheckMark.depth = sprite_BackBox.depth;
		sprite_CheckMark.gameObject.SetActive(true);
		sprite_Back.gameObject.SetActive(false);
		sprite_BackBox.gameObject.SetActive(false);
		sprite_Reward.gameObject.SetActive(false);
		if (label_ItemName != null) {
			label_ItemName.gameObject.SetActive(false);
		}
		if (label_ItemNum != null) {
			label_ItemNum.gameObject.SetActive(false);
		}
		if (suitAnimation != null)
		{
			Utilities.SetObjIsActive(suitAnimation.gameObject,false);
			Utilities.SetObjIsActive(suitAnimation.sprite.gameObject,false);
			suitAnimation.enabled = false;
		}
		curSelectState = RewardState.Reward_None;
	}
	public void SetPlayEffect(bool isSelect, DrawInfoItemData data)
	{
		this.isSelect = isSelect;
		drawData = data;
		// Only a resting card is armed. A call during a flip updates the data and labels but does
		// not restart the animation.
		if (curSelectState == RewardState.Reward_None)
		{
			curSelectState = RewardState.Reward_Ready;
		}
		if (sprite_Reward != null && drawData != null)
		{
			BasePrototype cgdt = PrototypeManager.Instance.GetPrototype<BasePrototype>(drawData.ItemId);
			if (cgdt != null)
			{
				AtlasManager.SetSpriteName(sprite_Reward,cgdt.Icon);
				if (label_ItemName != null) {
					label_ItemName.text = Utilities.GetQualityColorStr(cgdt.Quality) + cgdt.Name;
					AtlasManager.SetSpriteName(sprite_Back,cgdt.BackIcon1);
				}
			}
			if (label_ItemNum != null) {
				label_ItemNum.text = ""+drawData.ItemNum;
			}
			// The suit animation is turned on only for equipment with a nonzero SetID. Otherwise
			// it stays as reset left it.
			if (cgdt is EquipmentPrototype&&suitAnimation!=null)
			{
				EquipmentPrototype equipProto = cgdt as EquipmentPrototype;
				if (equipProto.SetID != 0)
				{
					suitAnimation.enabled = true;
					Utilities.SetObjIsActive(suitAnimation.sprite.gameObject,true);
					Utilities.SetObjIsActive(suitAnimation.gameObject,true);
				}
			}			
		}
	}
}
