/*
 * Shows one battle soul entry in a bag list and opens the upgrade screen for it. A caller passes
 * the data to SetBattleSoulData, which stores it and fills the labels. The upgrade click later
 * reuses that stored data, so the cell must be given data before the button is pressed.
 */
using UnityEngine;

/// <summary>
/// 战魂背包Cell
/// </summary>
public class BattleSoulBagCell : MonoBehaviour 
{
    //增益属性
    public UILabel lable_AdditionProperty;
    //名字
    public UILabel lable_Name;
    //提升等级
    public UILabel lable_Level;
    //资质
    public UILabel lable_Grade;
    // 品阶
    public UILabel lable_Quality;
    // 升级按钮
    public UIButton button_Upgrade;
    //头像按钮
    public UIButton button_Head;
    //战魂数据
    private BattleSoulItemData curBattleSoulData;
	#region LifeCircle

	private void Awake()
	{
        // Bound once here. The handler reads curBattleSoulData at click time, so it acts on
        // whatever data was set last.
        UIManager.SetButtonEventHandler(button_Upgrade.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Upgrade,true);
	}

	#endregion 

    /// <summary>
    /// 设置战魂数据
    /// </summary>
    /// <param name="battlesoulData"></param>
    public void SetBattleSoulData(BattleSoulItemData battlesoulData)
    {
        curBattleSoulData = battlesoulData;
        ShowBattleUI();
    }

    /// <summary>
    /// 显示战魂信息
    /// </summary>
    private void ShowBattleUI()
    {
        if (curBattleSoulData != null)
        {
            // Cleared first so a soul with no bonus property shows nothing. When GetProperty
            // succeeds, the text is the localized property name, a plus sign and the value, so
            // value 15 gives the name followed by "+15".
            lable_AdditionProperty.text = string.Empty;
            int id = 0;
            int value = 0;
            if (curBattleSoulData.BattleSoulProInfo.GetProperty(out id, out value))
            {
                lable_AdditionProperty.text = LanguageManager.Instance.GetText(id)+"+"+value;
            }

            lable_Name.text = curBattleSoulData.BattleSoulProInfo.Name;
            // Prefixing string.Empty turns the numeric values into label text.
            lable_Level.text = string.Empty + curBattleSoulData.Level;
            lable_Grade.text = string.Empty + curBattleSoulData.BattleSoulProInfo.Aptitude;
            lable_Quality.text = string.Empty + curBattleSoulData.BattleSoulProInfo.Quality;
        }
    }


    /// <summary>
    /// 战魂升级界面
    /// </summary>
    private void ButtonOnClick_Upgrade(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theBattleSoulUpgradeUI);
        BattleSoulUpgradeUI ui = UIManager.Instance.GetUI<BattleSoulUpgradeUI>(EnumUIType.theBattleSoulUpgradeUI);
        // Passes the battle soul screen as the screen to return to, along with the stored data.
        ui.SetUpgradeUIData(EnumUIType.theBattleSoulUI, curBattleSoulData);
    }
}
