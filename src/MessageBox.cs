/*
 * Configures a modal message box. SetUI hides the buttons that don't belong to the chosen layout,
 * SetText fills the message, and the two setters bind one handler to each pair of buttons that
 * share a role. The layout is picked with SetUI; enum values other than the two handled ones leave
 * every button as it is.
 */
using UnityEngine;

public class MessageBox : UIScalEffect 
{
    public UIButton button_Confire;

    public UIButton button_ConfireCenter;

    public UIButton button_Cancle;

    public UIButton button_Back;

    public UILabel label_Text;

    public void SetUI(EnumMessageBoxType type)
    {
        switch (type) 
        {
            // The single-button layout keeps only the centred confirm button and the back button.
            case EnumMessageBoxType.singleButton:
                {
                    button_Confire.gameObject.SetActive(false);
                    button_Cancle.gameObject.SetActive(false);
                    break;
                }

            case EnumMessageBoxType.doubleButton:
                {
                    button_ConfireCenter.gameObject.SetActive(false);
                    break;
                }
        }
    }

    public void SetText(string text)
    {
        label_Text.text = text;
    }

    public void SetOKButtonFun(OnTouchButtonHandler handler, object param)
    {
        // Both confirm buttons get the same handler and param, so the result is the same whichever
        // layout is active.
        UIManager.SetButtonEventHandler(button_Confire.gameObject, EnumButtonEvent.OnClick, handler, param, 0);
        UIManager.SetButtonEventHandler(button_ConfireCenter.gameObject, EnumButtonEvent.OnClick, handler, param, 0);
    }

    public void SetCancelButtonFun(OnTouchButtonHandler handler, object param)
    {
        // The back button acts exactly like cancel.
        UIManager.SetButtonEventHandler(button_Cancle.gameObject, EnumButtonEvent.OnClick, handler, param, 0);
        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, handler, param, 0);
    }
}
