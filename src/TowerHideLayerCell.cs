/*
 * Represents one hidden tower layer entry. InitCell loads its HideTowerPrototype, sets the icons,
 * stores the info and resets the counter to 1. AddCount and SetTime are called from outside to
 * update the counter and the time label. IsTimeOut is also set from outside and blocks the battle
 * button.
 */
using UnityEngine;

public class TowerHideLayerCell : MonoBehaviour
{
    public UILabel label_Count;
    public UILabel label_Time;
    public UILabel label_Vitatly;
    public UIButton button_Battle;
    public UISprite button_Icon;
    public UISprite button_RaceIcon;
    public int count;


    public bool IsTimeOut
    {
        get;
        set;
    }

    private HideTowerPrototype hideTowerPrototype;
    private TowerHideInfo hideInfo;

    public void InitCell(TowerHideInfo hideInfo)
    {
        hideTowerPrototype = PrototypeManager.Instance.GetPrototype<HideTowerPrototype>(hideInfo.TemplateID);

        AtlasManager.SetSpriteName(button_Icon, hideTowerPrototype.Icon);
        AtlasManager.SetSpriteName(button_RaceIcon, hideTowerPrototype.raceIcon);

        this.hideInfo = hideInfo;

        count = 1;
        // The "5" shown here matches the vitality threshold checked in ButtonOnClick_Battle;
        // change both together.
        label_Vitatly.text = "5";
        label_Count.text = count.ToString();

        UIManager.SetButtonEventHandler(button_Battle.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Battle, null, null);
    }

    /// <summary>
    /// If timed out, it shows a tip. If vitality is below 5, it opens the vitality purchase UI.
    /// Only when both checks pass does it start the hidden tower battle with this cell's prototype
    /// and info.
    /// </summary>
    private void ButtonOnClick_Battle(ButtonScript obj, object args, object param1, object param2)
    {
        if (IsTimeOut)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30190));
            return;
        }

        // The property string is parsed as a float, so a value that is not numeric makes
        // float.Parse throw.
        float currVitality = float.Parse(PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Vitatly));
        if (currVitality < 5)
        {
            UIManager.Instance.OpenMutexUI(false, EnumUIType.thePVEBuyVitalityUI, PVEBuyVitalityType.Vitatly);
            return;
        }

        TowerModule module = ModuleManager.Instance.GetModule<TowerModule>();
        module.BeginHideTowerBattle(hideTowerPrototype,hideInfo); 
    }

    public void AddCount()
    {
        count++;
        label_Count.text = count.ToString();
    }

    public void SetTime(string time)
    {
        label_Time.text = time;
    }
}
