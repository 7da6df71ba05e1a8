/*
 * A reusable equipment list row. SetItemCellData fills in the icons, strengthen level,
 * quality-prefixed name, owner label, up to two property rows and the set effect from an
 * EquipItemData. SetEquipCellInfo does the same and then shows or hides the new-item badge. The
 * three buttons are wired once in Awake. Each handler opens a detail, QiangHua or Xilian window
 * and passes it the stored source, so a click acts on whatever data was bound last. The list
 * reuses rows, so each bind resets every element it owns.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipUICell : ListItemBase
{
    /// <summary>
    /// 装备按钮
    /// </summary>
    public UIButton button_Head;
    /// <summary>
    /// 强化按钮
    /// </summary>
    public UIButton button_QiangHua;
    /// <summary>
    /// 洗炼按钮
    /// </summary>
    public UIButton button_Xilian;
    /// <summary>
    /// 强化等级
    /// </summary>
    public UILabel label_Level;
    /// <summary>
    /// 装备名字
    /// </summary>
    public UILabel label_Name;
    /// <summary>
    /// 装备品质
    /// </summary>
    public UILabel label_Zizhi;
    /// <summary>
    /// 装备资质
    /// </summary>
    public UILabel label_Pingzhi;
    /// <summary>
    /// 装备于
    /// </summary>
    public UILabel label_equipHero;
    /// <summary>
    /// 装备头像头底框
    /// </summary>
    public UISprite sprite_HeadBack;
    /// <summary>
    /// 装备头像
    /// </summary>
    public UISprite sprite_Head;
    /// <summary>
    /// 类型
    /// </summary>
    public UISprite sprite_Type;
    /// <summary>
    /// 套装特效
    /// </summary>
    public PlayFrameAnimation suitAnimation;
    /// <summary>
    /// 新获得的标签
    /// </summary>
    public UISprite sprite_NewObtain;
    /// <summary>
    /// 基础属性信息栏
    /// </summary>
    public GameObject[] panel_Prop;
    /// <summary>
    /// 基础属性名字
    /// </summary>
    public UILabel[] label_PropName;
    /// <summary>
    /// 基础属性值
    /// </summary>
    public UILabel[] label_PropValue;
    /// <summary>
    /// 装备
    /// </summary>
    private EquipItemData source;

    /// <summary>
    /// Cached in Awake and used only to look up who wears the bound equipment.
    /// </summary>
    private HeroModule heroModule;

    private void Awake()
    {
        heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        // Handlers are registered once per instance rather than on each bind, so a recycled row
        // does not collect duplicate handlers. They read source when clicked.
        UIManager.SetButtonEventHandler(button_Head.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Head);
        UIManager.SetButtonEventHandler(button_QiangHua.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_QiangHua);
        UIManager.SetButtonEventHandler(button_Xilian.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Xilian);
    }

	public void SetEquipCellInfo(object data, bool isNewObtain) 
	{
        // Order matters: SetItemCellData hides the badge, so the flag must be applied after it or
        // it would always end up hidden.
        SetItemCellData(data);
        Utilities.SetObjIsActive(sprite_NewObtain.gameObject, isNewObtain);
	}

    public override void SetItemCellData(object data)
    {
        source = (EquipItemData)data;

		// Reset on every bind because rows are recycled. A row that last showed a new item would
		// otherwise keep its badge when bound through plain SetItemCellData.
		Utilities.SetObjIsActive(sprite_NewObtain.gameObject, false);

        // Each bind tags all three buttons again with the current prototype id as a string, so a
        // recycled row carries the new item's id.
        UIManager.SetButtonEventHandlerSign(source.equipmentPrototype.PrototypeId + "", button_Head.gameObject);
        UIManager.SetButtonEventHandlerSign(source.equipmentPrototype.PrototypeId + "", button_QiangHua.gameObject);
        UIManager.SetButtonEventHandlerSign(source.equipmentPrototype.PrototypeId + "", button_Xilian.gameObject);
		
		//设置装备图片
        AtlasManager.SetSpriteName(sprite_HeadBack, source.equipmentPrototype.BackIcon1);
        AtlasManager.SetSpriteName(sprite_Head, source.equipmentPrototype.Icon);
        AtlasManager.SetSpriteName(sprite_Type, source.equipmentPrototype.TypeIcon);

        label_Level.text = source.StrengLevel + "";
        label_Name.text = Utilities.GetQualityColorStr(source.equipmentPrototype.Quality) +  source.equipmentPrototype.Name;
        // The label named Zizhi receives Quality, and the one named Pingzhi receives Aptitude.
        label_Zizhi.text = source.equipmentPrototype.Quality + "";
        label_Pingzhi.text = source.equipmentPrototype.Aptitude + "";

        // An EquipHeroId of 0 means nobody wears it. The label is then cleared so a recycled row
        // does not keep the previous owner's text.
        if (source.EquipHeroId != 0)
        {
            HeroItemData tempHeroItemData = heroModule.GetHeroItemData(source.EquipHeroId);
            // A wearer of type Hero shows its prototype name. Any other role type shows the
            // player's own name.
            if (tempHeroItemData.Type == EnumRoleType.Hero)
            {
                label_equipHero.text = "装备于" + tempHeroItemData.heroPrototype.Name;
            }
            else 
            {
                label_equipHero.text = "装备于" + PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.PlayerName);
            }
		}
		else
		{
            label_equipHero.text = string.Empty;
		}

        // Shared by both property slots and overwritten in each filled slot.
        float tempNumber = 0;
		//显示属性
        List<int> tempPropertyIdList = new List<int>(source.equipmentPrototype.dicProperty.Keys);
		int tempPropertyNumber = tempPropertyIdList.Count;
        // Fixed at two slots, so panel_Prop, label_PropName and label_PropValue each need at least
        // two entries. Slots past the property count are hidden; for example, one property shows
        // slot 0 and hides slot 1.
        for (int i = 0; i < 2; i++)
		{
            if (i >= tempPropertyNumber)
			{
                panel_Prop[i].SetActive(false);
			}
			else
			{
                panel_Prop[i].SetActive(true);

				int tempPropertyID = tempPropertyIdList[i];
				// The property id doubles as the text id for the property's display name.
				label_PropName[i].text = LanguageManager.Instance.GetText(tempPropertyID);

				// Base values are read from source.dicProperty with the prototype's keys, so every
				// key must exist there or the indexer throws. A refine bonus is added when
				// present; for example, base 100 plus refine 20 displays "120".
				if(source.dicRefine.ContainsKey(tempPropertyID))
				{
					tempNumber = (float)(source.dicProperty[tempPropertyID] + source.dicRefine[tempPropertyID]);
				}
				else
				{
					tempNumber = (float)source.dicProperty[tempPropertyID];
				}
				// The integer text is the default and truncates, so 12.7 displays "12".
				label_PropValue[i].text = "" +  (int)tempNumber;
                // Values below 1 are fractions shown as a percentage, so 0.05 shows as "5%"
                // instead of being truncated to "0%".
                if (tempNumber < 1)
                {
                    label_PropValue[i].text = "" + tempNumber * 100 + "%";
                }
			}
		}

        //套装内的装备特效
        if (source.equipmentPrototype.SetID != 0)
        {
            // The set effect is active only for prototypes with a nonzero SetID.
            suitAnimation.gameObject.SetActive(true);
        }
        else
        {
            suitAnimation.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 装备按钮按下
    /// </summary>
    private void ButtonOnClick_Head(ButtonScript obj, object args, object param1, object param2)
    {
        // A SetID of 0 opens the plain info window; any other value opens the set window. Both
        // receive theEquipUI as the caller.
        if (source.equipmentPrototype.SetID == 0)
		{
            // The window is opened before GetUI fetches it, so the data call has an instance to
            // fill.
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipInfoUI );
			//刷新UI信息
            EquipInfoUI tempUI = UIManager.Instance.GetUI<EquipInfoUI>(EnumUIType.theEquipInfoUI);
			tempUI.SetEquipInfoUIData(source, EnumUIType.theEquipUI);
		}
		else
		{
			UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipInfoSuitUI );
			//刷新UI信息
			EquipInfoSuitUI tempUI = UIManager.Instance.GetUI<EquipInfoSuitUI>(EnumUIType.theEquipInfoSuitUI);
			tempUI.SetEquipInfoSuitUIData(source, EnumUIType.theEquipUI);
		}
    }

    /// <summary>
    /// 强化装备按钮按下
    /// </summary>
    private void ButtonOnClick_QiangHua(ButtonScript obj, object args, object param1, object param2)
    {
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipUpUI);
        EquipUpUI tempUI = UIManager.Instance.GetUI<EquipUpUI>(EnumUIType.theEquipUpUI);
        tempUI.SetEquipUpUIData(source, EnumUIType.theEquipUI);
    }
    

    /// <summary>
    /// 洗炼装备按钮按下
    /// </summary>
    private void ButtonOnClick_Xilian(ButtonScript obj, object args, object param1, object param2)
    {
        // Xilian is allowed only at quality 4 or above. Lower quality shows tip text 30042 and
        // returns without opening anything.
        if (source.equipmentPrototype.Quality < 4)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30042));
            return;
        }

        UIManager.Instance.OpenMutexUI(true, EnumUIType.theEquipRinseUI);
        EquipRinseUI tempUI = UIManager.Instance.GetUI<EquipRinseUI>(EnumUIType.theEquipRinseUI);
        tempUI.SetEquipRinseUIData(source, EnumUIType.theEquipUI);
    }
}
