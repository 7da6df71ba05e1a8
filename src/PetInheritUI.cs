/*
 * Inheritance panel that pairs a left and a right owned pet and sends an inherit request for them.
 * OnLoad copies both slots from PetUI, and refreshData draws each filled slot, or its add button,
 * plus the cost. An add button puts PetUI into selection mode for that side and closes this panel;
 * the pet card's tap then fills the slot in PetUI and reopens the panel. After a request, the
 * ui_PetInfo_Fresh notification makes the panel reload both pets from PetModule and redraw.
 */
using UnityEngine;

public class PetInheritUI : BaseUI
{
    public UIButton BtnClose;
    public UIButton BtnInherit;
    public UILabel LblCost;
    public UIButton BtnLeftAdd;
    public UILabel LblLeftName;
    public UILabel LblLeftLevel;
    public UISprite SpLeftPet;
    public UIButton BtnRightAdd;
    public UILabel LblRightName;
    public UILabel LblRightLevel;
    public UISprite SpRightPet;

    private PetItemData leftPet;
    private PetItemData rightPet;
	private PetModule petModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.thePetInherit;
    }
    protected override void OnLoad()
    {
		petModule = ModuleManager.Instance.GetModule<PetModule>();

        UIManager.SetButtonEventHandler(BtnClose.gameObject, EnumButtonEvent.OnClick, BtnClose_Click);
        // The side travels as param1, which BtnChoosePet_Click casts back to EnumPetInheritType.
        UIManager.SetButtonEventHandler(BtnLeftAdd.gameObject, EnumButtonEvent.OnClick, BtnChoosePet_Click, EnumPetInheritType.Left);
        UIManager.SetButtonEventHandler(BtnRightAdd.gameObject, EnumButtonEvent.OnClick, BtnChoosePet_Click, EnumPetInheritType.Right);
        UIManager.SetButtonEventHandler(BtnInherit.gameObject, EnumButtonEvent.OnClick, BtnInherit_Click);

        PetUI petUI = UIManager.Instance.GetUI<PetUI>(EnumUIType.thePetUI);

        if (petUI != null)
        {
            leftPet = petUI.LeftPet;
            rightPet = petUI.RightPet;
        }

        // Subscribed here and removed in OnRelease, so a released panel receives no refresh calls.
        MessageController.Instance.AddNotification("ui_PetInfo_Fresh", ResponseRefresh);

        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("ui_PetInfo_Fresh", ResponseRefresh);
        base.OnRelease();
    }

    private void BtnClose_Click(ButtonScript obj, object args, object param1, object param2)
    {
        PetUI petUI = UIManager.Instance.GetUI<PetUI>(EnumUIType.thePetUI);
        if (petUI != null)
        {
            // Inherit mode is reset to None before closing, so later card taps open detail views
            // again.
            petUI.SetPetUIInInheritMode(EnumPetInheritType.None);
            UIManager.Instance.CloseMutexUI(GetUIType());
        }
    }

    protected override void OnLoadData()
    {
        refreshData();
        base.OnLoadData();
    }

	private void refreshData()
    {
        // The cost defaults to 0 and is only replaced when both slots are set and the left pet's
        // level is higher.
        LblCost.text = "0";
        if (leftPet == null)
        {
            LblLeftLevel.gameObject.SetActive(false);   
	        LblLeftName.gameObject.SetActive(false);      
	        BtnLeftAdd.gameObject.SetActive(true);     
	        SpLeftPet.gameObject.SetActive(false);  
        }
        else
        {
            LblLeftLevel.gameObject.SetActive(true);
            LblLeftName.gameObject.SetActive(true);
            BtnLeftAdd.gameObject.SetActive(false);
            SpLeftPet.gameObject.SetActive(true);

            LblLeftName.text = Utilities.GetQualityColorStr(leftPet.PetProData.Quality) + leftPet.PetProData.Name + "[-]";
            LblLeftLevel.text = "LV " + leftPet.PetLevel;
            AtlasManager.SetSpriteName(SpLeftPet, leftPet.PetProData.FullIcon);
        }

        if (rightPet == null)
        {
            LblRightName.gameObject.SetActive(false);
            LblRightLevel.gameObject.SetActive(false);
            BtnRightAdd.gameObject.SetActive(true);
            SpRightPet.gameObject.SetActive(false); 
        }
        else
        {
            LblRightName.gameObject.SetActive(true);
            LblRightLevel.gameObject.SetActive(true);
            BtnRightAdd.gameObject.SetActive(false);
            SpRightPet.gameObject.SetActive(true); 

            LblRightName.text = Utilities.GetQualityColorStr(rightPet.PetProData.Quality) + rightPet.PetProData.Name + "[-]";
            LblRightLevel.text = "LV " + rightPet.PetLevel;
            AtlasManager.SetSpriteName(SpRightPet, rightPet.PetProData.FullIcon);
        }

        if (leftPet != null && rightPet != null && leftPet.PetLevel > rightPet.PetLevel)
        {
            // The cost is five per level of the left pet: a left level of 12 over a right level of
            // 8 costs 60.
            int need = leftPet.PetLevel * 5;
            LblCost.text = need.ToString();
        }
    }

    private void BtnChoosePet_Click(ButtonScript obj, object args, object param1, object param2)
    {
        EnumPetInheritType type = (EnumPetInheritType)param1;

        PetUI petUI = UIManager.Instance.GetUI<PetUI>(EnumUIType.thePetUI);
        if (petUI != null)
        {
            petUI.SetPetUIInInheritMode(type);
            UIManager.Instance.CloseMutexUI(GetUIType());
        }
    }

    private void BtnInherit_Click(ButtonScript obj, object args, object param1, object param2)
    {
        // The request needs two distinct pets, with the left one strictly higher in level; this
        // matches the case in which refreshData shows a cost.
        if (leftPet == null || rightPet == null)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000822));
            return;
        }

        if (leftPet.PetItemID == rightPet.PetItemID)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000822));
            return;
        }
        if (leftPet.PetLevel <= rightPet.PetLevel)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000829));
            return;
        }

		petModule.SendPetInherit(leftPet.PetItemID, rightPet.PetItemID);
    }

    private void ResponseRefresh(Notification notify)
    {
        if (leftPet != null && rightPet != null)
        {
            // Both pets are looked up again by PetItemID to pick up levels changed by the
            // inheritance. A pet no longer in the list becomes null, and its slot falls back to
            // the add button.
            leftPet = petModule.PetList.Find(p => p.PetItemID == leftPet.PetItemID);
            rightPet = petModule.PetList.Find(p => p.PetItemID == rightPet.PetItemID);
            refreshData();
        }
    }
}
