/*
 * Help popup with a close button that hides it; SetMovePanle stores a panel reference.
 */
using UnityEngine;

public class PetInstructions : UIScalEffect 
{
    public UIButton button_Close;

    private UIPanel panle_MovePanle;

    private void Awake()
    {
        UIManager.SetButtonEventHandler(button_Close.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Close, true);
    }

    public void SetMovePanle(UIPanel movePanle)
    {
        panle_MovePanle = movePanle;
    }

    void ButtonOnClick_Close(ButtonScript obj, object args, object param1, object param2)
    {
        // Deactivated rather than destroyed, so it can be shown again.
        gameObject.SetActive(false);
    }

}
