/*
 * Stores the lock flag, slot index and pet data passed to SetControlCellData; the three buttons
 * are assigned in the inspector.
 */
using UnityEngine;

public class petUISkillControlCell : MonoBehaviour {



    public UIButton button_No;
    public UIButton button_Close;
    public UIButton Lock;


    private int curIndex;
    private bool curFieldLock;
    private PetItemData petItemData;

    public void SetControlCellData(bool isLock, int index, PetItemData petData)
    {
        petItemData = petData;
        curIndex = index;
        curFieldLock = isLock;
    }
}
