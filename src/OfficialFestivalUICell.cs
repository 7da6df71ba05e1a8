/*
 * Represents one festival tile in a list where the selected tile shows the purple background and
 * the others show gold. A click broadcasts OfficialFestivalOnClick with the tile's PrototypeId,
 * marks the tile itself and resets its siblings under the same parent. Every tile listens to that
 * notification and turns purple when the id matches its Source.
 */
using UnityEngine;

public class OfficialFestivalUICell : MonoBehaviour
{
	public UIButton Btn_Self;
	
	public UISprite Sp_Icon;
	public UISprite Sp_Background;
	
	public UILabel Lbl_Title;

	private FestivalActiveDetailPrototype source;
	
	/// <summary>
	/// Setting Source redraws the icon and title at once. Source must be set before any click or
	/// notification, since both read it.
	/// </summary>
	public FestivalActiveDetailPrototype Source
	{
		get
		{
			return source;
		}
		set
		{
			source = value;
			show();
		}
	}
	
	void Awake()
	{
		UIManager.SetButtonEventHandler(Btn_Self.gameObject, EnumButtonEvent.OnClick, Btn_Self_Click, null, null);
		
		MessageController.Instance.AddNotification("OfficialFestivalOnClick", OpenFestivalUI);
	}
	
	void OnDestroy()
	{
		MessageController.Instance.RemoveNotification("OfficialFestivalOnClick", OpenFestivalUI);
	}
	
	private void show()
	{
		AtlasManager.SetSpriteName(Sp_Icon, Source.Icon);
		Lbl_Title.text = Source.Name;
	}
	
	private void OpenFestivalUI(Notification notify)
	{
		int prototypeId = (int)(notify.Content);
		
		if (prototypeId == Source.PrototypeId)
		{
			// 点节日时 将节日图片设置为选中状态
			AtlasManager.SetSpriteName(Sp_Background, "purple");
		}
	}
	
	private void Btn_Self_Click(ButtonScript obj, object args, object param1, object param2)
	{
		// 点击节日图片时 通知listing改变该图片为选中状态 该他的为默认状态
		MessageController.Instance.SendNotification("OfficialFestivalOnClick", this, Source.PrototypeId, false);

		// 改变自己的选中图片状态
		AtlasManager.SetSpriteName(Sp_Background, "purple");
		setOtherButtonNormal();
	}
	
	private void setOtherButtonNormal()
	{
		foreach (Transform v in transform.parent)
		{
			OfficialFestivalUICell cell = v.GetComponent<OfficialFestivalUICell>();
			if (cell != null && cell != this)
			{
				AtlasManager.SetSpriteName(cell.Sp_Background, "gold");
			}
		}
	}
}
