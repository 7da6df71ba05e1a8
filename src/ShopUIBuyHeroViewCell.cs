/*
 * Holds a single button that, when clicked, opens the buy-hero preview window as a mutex UI with
 * no parameters.
 */
using UnityEngine;

public class ShopUIBuyHeroViewCell : MonoBehaviour
{
	public UIButton button_View;

	private void Awake()
	{
		UIManager.SetButtonEventHandler(this.button_View.gameObject, EnumButtonEvent.OnClick, new OnTouchButtonHandler(this.ButtonOnClick_View), null, null);
	}

	private void ButtonOnClick_View(ButtonScript obj, object args, object param1, object param2)
	{
		UIManager.Instance.OpenMutexUI(false, EnumUIType.theBuyHeroViewUI, new object[0]);
	}
}
