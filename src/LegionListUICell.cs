/*
 * Shows one legion row in the legion list and turns its three buttons into requests or screens.
 * Assigning Source redraws every label at once. The Join and Cancel buttons follow the list mode
 * read from the LegionListUI fetched in Awake, so that screen must exist when a cell wakes, and
 * Source must not be set before Awake.
 */
using UnityEngine;

public class LegionListUICell : MonoBehaviour
{
    public UILabel label_LegionName;
    public UILabel label_LegionLevel;
    public UILabel label_LegatusName;
    public UILabel label_LegatusLevel;
    public UILabel label_MembersNum;
    public UILabel label_Manifesto;
    public UILabel label_Rank;

    public UIButton button_Name;
    public UIButton button_Join;
    public UIButton button_Cancel;

    /// <summary>
    /// Rank number last given to SetRankIndex; nothing else in this class reads it.
    /// </summary>
    public int Index = 0;

    private LegionModule legionModule;
    private LegionListUI legionListUI;
    private LegionItemData source;
    public LegionItemData Source
    {
        get { return source; }
        set
        {
            source = value;
            // Every assignment redraws, even when the same object is assigned again.
            Show();
        }
    }

    public void SetRankIndex(int index)
    {
        Index = index;
        // Concatenating with an empty string turns the rank into label text, e.g. 3 becomes "3".
        label_Rank.text = "" + index;
    }

    void Awake()
    {
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();
        legionListUI = UIManager.Instance.GetUI<LegionListUI>(EnumUIType.theLegionListUI);

        UIManager.SetButtonEventHandler(button_Name.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Name);
        UIManager.SetButtonEventHandler(button_Join.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Join);
        UIManager.SetButtonEventHandler(button_Cancel.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Cancel);
    }

    void Show()
    {
        label_LegionName.text = Source.LegionName;
        label_LegionLevel.text = "" + Source.LegionLevel;

        //0男1女
        if (Source.LegionSex == 0)
        {
            label_LegatusName.text = "[00FFFF]" + Source.LegatusName;
        }
        else
        {
            label_LegatusName.text = "[d514f4]" + Source.LegatusName;
        }

        label_LegatusLevel.text = "" + Source.LegatusLevel;
        // Shown as current over maximum, e.g. 12 and 30 give "12/30".
        label_MembersNum.text = Source.CurrentNum + "/" + Source.MaxNum;
        label_Manifesto.text = Source.LegionDeclaration;

        
        // The normal list hides both buttons. The special list hides Join when this legion is
        // already applied to and hides Cancel when it is not, so only the matching button keeps
        // its state.
        switch (legionListUI.currListType)
        { 
            case EnumLegionListType.normal:
                button_Join.gameObject.SetActive(false);
                button_Cancel.gameObject.SetActive(false);
                break;

            case EnumLegionListType.special:
                if (Source.isApply)
                {
                    button_Join.gameObject.SetActive(false);
                }
                else
                {
                    button_Cancel.gameObject.SetActive(false);
                }
                break;
        }
    }

    void ButtonOnClick_Name(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(false, EnumUIType.theLegionLegatusInfoUI, Source);
    }

    void ButtonOnClick_Join(ButtonScript obj, object args, object param1, object param2)
    {
        // Any nonzero cooldown left on the module blocks joining with a tip instead of a request.
        if (legionModule.legionCDTimeSecond != 0)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30120));
            return;
        }
        legionModule.SendLegionJoinOutMessage(Source.LegionId, LegionModule.EnumLegionJoinOutType.join);
    }

    void ButtonOnClick_Cancel(ButtonScript obj, object args, object param1, object param2)
    {
        legionModule.SendLegionJoinOutMessage(Source.LegionId, LegionModule.EnumLegionJoinOutType.cancal);
    }

}
