/*
 * Forwards UI input events on this object (click, double-click, press, drag, drop and checkbox
 * state) to callbacks that other code registers per event kind. SetButtonScriptHandler creates one
 * ButtonHandler per event kind on first use and passes it the callback and two parameters. Each
 * event method invokes the matching holder only if one exists, passing this component and any
 * event data. Press state and timestamps drive a one-second long-press timer and decide whether
 * touch-up fires. On destruction, RemoveAllHandler tears down the holders it lists.
 */
using UnityEngine;

public class ButtonScript : MonoBehaviour
{
	

	private ButtonHandler buttonOnClick;							//这个按钮的Click事件
	private ButtonHandler buttonOnDoubleClick;
	private ButtonHandler buttonOnPress;							//长按
	private ButtonHandler buttonOnDrag;
	private ButtonHandler buttonOnDrop;
	private ButtonHandler buttonCheckOn;
	private ButtonHandler buttonCheckOff;
	private ButtonHandler buttonTouchDown;							//第一次触发时调用
	private ButtonHandler buttonTouchUp;							//离开时调用
	private ButtonHandler buttonLongPress;
	private int buttonId;											//按钮ID，0代表不需要任何处理，用于引导使用
	private string buttonSign = string.Empty;			//按钮标识，可以为UI上按钮的名称
	private bool isPress;											//当前是否按下
	private float pressTime;										//按下时间
	private float releaseTime;										//放开时间
	private bool isPlayerAudio = true;

	void Awake()
	{
		// isPlayerAudio defaults to true; a UIButton on the same object overrides it, deciding
		// whether click and check-on sounds play.
		var btn = GetComponent<UIButton>();
		if (btn != null)
		{
			isPlayerAudio = btn.isPlayAudio;
		}
	}

	void Start ()
	{
		
	}

	void OnDestroy()
	{
		RemoveAllHandler();
	}

	public void SetButtonId(int bId)
	{
		buttonId = bId;
		buttonSign = string.Empty + bId;
	}

	public void SetButtonSign(string bSign)
	{
		// The sign is prefixed with the current id, so call SetButtonId first: id 7 with "Start"
		// gives "7|Start", and with no id set it becomes "0|Start".
		buttonSign = buttonId + "|" + bSign;
	}

	void OnClick()
	{
		// If either global gate rejects, no sound, callback or sequence recording happens.
		if (!UIManager.Instance.CheckButtonOnClieck())
			return;

		if (Game.Instance.isLockScreen)
			return;

		//OnClick
		if (buttonOnClick != null)
		{
			if (isPlayerAudio)
			{
				AudioManager.Instance.PlayGameAudio(1031364);
			}
			buttonOnClick.HandlerCallback(this,null);
		}
		// Checkbox handling runs whether or not a click handler exists; the current isChecked
		// value picks CheckOn or CheckOff, and only CheckOn plays a sound.
		UICheckbox checkBox = GetComponent<UICheckbox>();
		if (checkBox != null)
		{
			if (checkBox.isChecked)
			{
				//CheckOn
				if (isPlayerAudio)
				{
					AudioManager.Instance.PlayGameAudio(1031366);
				}
				if (buttonCheckOn != null)
				{
					buttonCheckOn.HandlerCallback(this,null);
				}
			}
			else
			{
				//CheckOff
				if (buttonCheckOff != null)
				{
					buttonCheckOff.HandlerCallback(this,null);
				}
			}
		}
		// Either setter leaves the sign non-empty, so even SetButtonId(0) makes clicks record "0"
		// here.
		if (buttonId != 0 || !buttonSign.Equals(string.Empty))
		{
			GameController.Instance.AddUIButtonSequence(buttonSign);
		}
	}
	
	void OnDoubleClick()
	{
		//OnDoubleClick
		if (buttonOnDoubleClick != null)
		{
			buttonOnDoubleClick.HandlerCallback(this,null);
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		//OnDrag
		if (buttonOnDrag != null)
		{
			// The drag delta is passed as the handler's second argument.
			buttonOnDrag.HandlerCallback(this,delta);
		}
	}
	
	void OnDrop(GameObject drag)
	{
		//OnDrop
		if (buttonOnDrop != null)
		{
			buttonOnDrop.HandlerCallback(this,drag);
		}
	}
	
	void OnPress(bool isPressed)
	{
		// Stored so the delayed OnLongPress can tell whether the button is still held.
		isPress = isPressed;
		//OnPress
		if (buttonOnPress != null)
		{
			buttonOnPress.HandlerCallback(this,isPressed);
		}
		if (isPressed)
		{
			//TouchDown
			pressTime = Time.realtimeSinceStartup;
			// Scheduled by method name, so renaming OnLongPress silently stops long presses.
			Invoke("OnLongPress",1f);
			if (buttonTouchDown != null)
			{
				buttonTouchDown.HandlerCallback(this,null);
			}
		}
		else
		{
			//TouchUp
			releaseTime = Time.realtimeSinceStartup;
			// Release cancels the pending long press. Touch-up fires only for presses under one
			// second: pressed at 10.0 and released at 10.4 gives 0.4 and fires, while releasing at
			// 11.2 does not.
			CancelInvoke("OnLongPress");
			if (releaseTime - pressTime < 1f)
			{
				if (buttonTouchUp != null)
				{
					buttonTouchUp.HandlerCallback(this,null);
				}
			}

		}
	}

	void OnLongPress()
	{
		// Fires only if the button is still held when the one-second timer ends.
		if (buttonLongPress != null && isPress)
		{
			buttonLongPress.HandlerCallback(this,null);
		}
	}

	//OnClick,OnDoubleClick,OnPress,OnDrag,OnDrop,CheckOn,CheckOff,TouchDown,TouchUp,OnLongPress
	public void SetButtonScriptHandler(EnumButtonEvent buttonEvent,OnTouchButtonHandler handler,object param1,object param2)
	{
		// An existing holder is reused and given the new callback; enum values without a case are
		// ignored.
		switch(buttonEvent)
		{
		case EnumButtonEvent.OnClick:
			if (buttonOnClick == null)
			{
				buttonOnClick = new ButtonHandler();
			}
			buttonOnClick.SetHander(handler,param1,param2);
			break;
		case EnumButtonEvent.OnDoubleClick:
			if (buttonOnDoubleClick == null)
			{
				buttonOnDoubleClick = new ButtonHandler();
			}
			buttonOnDoubleClick.SetHander(handler,param1,param2);
			break;
		case EnumButtonEvent.OnPress:
			if (buttonOnPress == null)
			{
				buttonOnPress = new ButtonHandler();
			}
			buttonOnPress.SetHander(handler,param1,param2);
			break;
		case EnumButtonEvent.OnDrag:
			if (buttonOnDrag == null)
			{
				buttonOnDrag = new ButtonHandler();
			}
			buttonOnDrag.SetHander(handler,param1,param2);
			break;
		case EnumButtonEvent.OnDrop:
			if (buttonOnDrop == null)
			{
				buttonOnDrop = new ButtonHandler();
			}
			buttonOnDrop.SetHander(handler,param1,param2);
			break;
		case EnumButtonEvent.CheckOn:
			if (buttonCheckOn == null)
			{
				buttonCheckOn = new ButtonHandler();
			}
			buttonCheckOn.SetHander(handler,param1,param2);
			break;
		case EnumButtonEvent.CheckOff:
			if (buttonCheckOff == null)
			{
				buttonCheckOff = new ButtonHandler();
			}
			buttonCheckOff.SetHander(handler,param1,param2);
			break;
		case EnumButtonEvent.TouchDown:
			if (buttonTouchDown == null)
			{
				buttonTouchDown = new ButtonHandler();
			}
			buttonTouchDown.SetHander(handler,param1,param2);
			break;
		case EnumButtonEvent.TouchUp:
			if (buttonTouchUp == null)
			{
				buttonTouchUp = new ButtonHandler();
			}
			buttonTouchUp.SetHander(handler,param1,param2);
			break;
		case EnumButtonEvent.OnLongPress:
			if (buttonLongPress == null)
			{
				buttonLongPress = new ButtonHandler();
			}
			buttonLongPress.SetHander(handler,param1,param2);
			break;
		default:
			break;
		}
	}

	//Remove all handler, intended to be called when distory
	void RemoveAllHandler()
	{
		RemoveHandler(buttonOnClick);
		RemoveHandler(buttonOnDoubleClick);
		RemoveHandler(buttonOnPress);
		RemoveHandler(buttonOnDrag);
		RemoveHandler(buttonOnDrop);
		RemoveHandler(buttonCheckOn);
		RemoveHandler(buttonCheckOff);
		RemoveHandler(buttonTouchDown);
		RemoveHandler(buttonTouchUp);
	}

	void RemoveHandler(ButtonHandler handler)
	{
		// Holders for events that were never registered are null and skipped.
		if (handler != null)
		{
			handler.DestroyHandler();
			handler = null;
		}
	}
}
