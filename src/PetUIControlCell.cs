/*
 * Handles input on a pet slot cell. Clicks open the pet chooser or the skill info for the slot.
 * Horizontal drags move the parent transform; on release they step the shared PetUI.curSelectIndex
 * and send ui_battleTeam_Move so PetUI tweens to the new selection. A drag sets isOnDrag, so the
 * click that follows it is ignored.
 */
using UnityEngine;
/// <summary>
/// 右侧宠物列控件
/// </summary>

public class PetUIControlCell : MonoBehaviour {

    bool isRight;
    bool isLeft;

    bool isOnDrag;

    Transform parentTransform;

    private PetItemData curPetData;
    private int curIndex;
    private bool curFieldLock;
    private PetControlAddCell addCell;
    
    
    
    void Start()
    {
        parentTransform = this.transform.parent;
        addCell = this.transform.GetComponent<PetControlAddCell>();
    }


    public void SetControlCellData(bool isLock,int index, PetItemData petData)
    {
        curPetData = petData;
        curIndex = index;
        curFieldLock  = isLock;

        // Fetched again here because this can run before Start has cached it.
        addCell = this.transform.GetComponent<PetControlAddCell>();

        if (addCell != null)
        {
            addCell.SetLock(curFieldLock);
        }
    }



    void OnClick()
    {
        if (isOnDrag)
        {
            isOnDrag = false;
            return;
        }
        
        // A locked slot ignores clicks. An empty slot, or a pet that isn't trained, opens the
        // chooser for this slot index; a trained pet opens its skill info.
        if (curFieldLock)
        {
            return;
        }
        
        if (curPetData == null)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.thePetChoseUI);
            PetChoseUI ui = UIManager.Instance.GetUI<PetChoseUI>(EnumUIType.thePetChoseUI);
            ui.SetUIItemData(curIndex, EnumUIType.thePetUI);
            
        }
        else
        {
            if(!curPetData.Trained){
                
                UIManager.Instance.OpenMutexUI(true, EnumUIType.thePetChoseUI);
                PetChoseUI ui = UIManager.Instance.GetUI<PetChoseUI>(EnumUIType.thePetChoseUI);
                ui.SetUIItemData(curIndex, EnumUIType.thePetUI);
            }else{                
                UIManager.Instance.OpenMutexUI(true, EnumUIType.thePetSkillInfoUI);
                PetSkillInfoUI ui = UIManager.Instance.GetUI<PetSkillInfoUI>(EnumUIType.thePetSkillInfoUI);
                
                ui.SetSkillPetInfo(curPetData);
                
            }
        }
    }

    void OnDrag(Vector2 delta)
    {
        // The delta is scaled by Game.Instance.dragDeltaOff, and a move of 1 unit or less in x
        // sets no flag and moves nothing.
        Vector3 newPos = delta * Game.Instance.dragDeltaOff;
        if (newPos.x > 1)
        {
            isRight = true;
            isOnDrag = true;

            float nowX = parentTransform.localPosition.x + newPos.x;
            parentTransform.localPosition = new Vector3(nowX, parentTransform.localPosition.y,
                                                        parentTransform.localPosition.z);
        }
        else if (newPos.x < -1)
        {
            isLeft = true;
            isOnDrag = true;
            float nowX = parentTransform.localPosition.x + newPos.x;
            parentTransform.localPosition = new Vector3(nowX, parentTransform.localPosition.y,
                                                        parentTransform.localPosition.z);
        }

    }

    void OnPress(bool isPressed)
    {

        // Runs on both press and release: a leftward drag steps to the next pet and a rightward
        // one to the previous, clamped to the list. If one gesture went both ways, both flags are
        // set and, within range, the two steps cancel out.
        if (PetUI.curSelectIndex < PetUI.maxPetNum - 1 && isLeft){
            PetUI.curSelectIndex += 1;
        }
        if (PetUI.curSelectIndex > 0 && isRight) {
            PetUI.curSelectIndex -= 1;
        }

        if (!isPressed)
        {
            MessageController.Instance.SendNotification("ui_battleTeam_Move", this);
        }

        isLeft = false;
        isRight = false;
    }

}
