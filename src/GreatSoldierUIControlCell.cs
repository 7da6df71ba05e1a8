/*
 * Turns horizontal drags on the soldier model into changes of GreatSoldierUI.curSelectIndex.
 * OnDrag moves the model with the finger and notes the direction. OnPress then steps the shared
 * index, and on release sends "ui_battleTeam_Move" with whether the drag went left, which
 * GreatSoldierUI uses to animate and refresh.
 */
using UnityEngine;

public class GreatSoldierUIControlCell:MonoBehaviour
{
    #region Field
    private bool isRight = false;
    private bool isLeft = false;
    private bool isOnDrag = false;
    private Transform SelfTransform;
    private PetItemData curPetData;
    private int curIndex;
    private bool curFieldLock;
    private PetControlAddCell addCell;
    #endregion

    public GreatSoldierUIControlCell()
    {
        
    }
    #region MonoBehaviour

    void Start()
    {
        SelfTransform = this.transform;
    }


    void OnClick()
    {
        if (isOnDrag)
        {
            isOnDrag = false;
        }
    }

    void OnDrag(Vector2 delta)
    {
        // The delta is scaled by a game-wide factor. Movements within ±1 unit neither move the
        // model nor count as a drag.
        Vector2 drag = delta * Game.Instance.dragDeltaOff;
        if (drag.x > 1f)
        {
            isRight = true;
            isOnDrag = true;
            float temX = SelfTransform.localPosition.x + drag.x;
            SelfTransform.localPosition = new Vector3(temX, SelfTransform.localPosition.y, SelfTransform.localPosition.z);
        }
        else if (drag.x < -1f)
        {
            isLeft = true;
            isOnDrag = true;
            float temX = SelfTransform.localPosition.x + drag.x;
            SelfTransform.localPosition = new Vector3(temX, SelfTransform.localPosition.y, SelfTransform.localPosition.z);
        }
    }

    void OnPress(bool isPressed)
    {
        // A left drag advances the index and wraps to 0 at maxSelectIndex; a right drag steps back
        // and wraps to maxSelectIndex - 1. Example: with 4 soldiers, left from 3 gives 0 and right
        // from 0 gives 3.
        if (GreatSoldierUI.curSelectIndex < GreatSoldierUI.maxSelectIndex && isLeft)
        {
            GreatSoldierUI.curSelectIndex++;
            if (GreatSoldierUI.curSelectIndex >= GreatSoldierUI.maxSelectIndex)
            {
                GreatSoldierUI.curSelectIndex = 0;
            }
        }
        if (isRight)
        {
            GreatSoldierUI.curSelectIndex--;
            if (GreatSoldierUI.curSelectIndex < 0)
            {
                GreatSoldierUI.curSelectIndex = GreatSoldierUI.maxSelectIndex - 1;
            }
        }
        // Only the release sends the move message. The direction flags are then cleared so the
        // next press starts fresh.
        if (!isPressed)
        {
            MessageController.Instance.SendNotification("ui_battleTeam_Move", this, isLeft);
        }
        isLeft = false;
        isRight = false;
    }
    #endregion
}
