/*
 * One row of the legion hall build list. Assigning Source immediately redraws it, showing the
 * entry's nickname and the LegionDevote reward of the LegionDevotePrototype whose ID is parsed
 * from Source.Content.
 */
using UnityEngine;

public class LegionHallUICell : MonoBehaviour
{
    #region 属性
    public UILabel label_Name;
    public UILabel label_Num;

    private LegionModule legionModule;
    private LegionHistoryItemData source;
    public LegionHistoryItemData Source
    {
        get { return source; }
        set
        {
            source = value;
            Show();
        }
    }
    #endregion

    void Awake()
    {
        legionModule = ModuleManager.Instance.GetModule<LegionModule>();
    }

    #region 数据操作
    private void Show()
    {
        label_Name.text = Source.NickName;
        // Content must hold a decimal integer; otherwise int.Parse throws.
        LegionDevotePrototype prototype = PrototypeManager.Instance.GetPrototype<LegionDevotePrototype>(int.Parse(Source.Content));
        int num = prototype.dicDevoteReward[(int)EnumBaseProperties.LegionDevote];
        label_Num.text = "" + num;
    }
	#endregion
}
