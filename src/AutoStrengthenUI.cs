/*
 * Shows the result of an automatic equipment strengthening: one text row per strengthened item,
 * plus a row of digit sprites for the fight value gained. OnLoad records where the digit row sits
 * and hides every text row. SetUI takes the gain as its first parameter and builds the display
 * through OnShowUI and SetFightValue, reading item data from the equipment module. ShowFinished
 * closes the UI through the manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoStrengthenUI : BaseUI {
    //战力增加的面板
    public UISprite[] sprite_IncreaseFightValue;
    public UILabel[] strengthenTips;
    //增加数字的起始位置
    Vector3 fightValueSrcPos = Vector3.zero;

    int fightValue = 0;
    EquipsModule equipModule;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.theAutoStrengthenUI;
    }
    protected override void OnLoad()
    {
        fightValueSrcPos = sprite_IncreaseFightValue[0].transform.parent.localPosition;
        int length = strengthenTips.Length;
        for (int i = 0; i < length; ++i) {
            Utilities.SetObjIsActive(strengthenTips[i].gameObject, false);
        }
        equipModule = ModuleManager.Instance.GetModule<EquipsModule>();
        base.OnLoad();
    }
    protected override void SetUI(params object[] uiParams)
    {
        if (uiParams.Length > 0)
        {
            // The first parameter must be a boxed int, and the display is only rebuilt when a
            // parameter is passed.
            fightValue = (int)uiParams[0];
            this.OnShowUI();
        }
        base.SetUI(uiParams);
    }

    private void OnShowUI() {
        List<EquipAutoStrengthenItemData> autoStrengthenData = equipModule.GetAutoStrengthenData();
        if (autoStrengthenData != null) {
            string playerQualityColor = string.Empty;
            EquipItemData equipData = null;
            for (int i = 0; i < autoStrengthenData.Count; ++i) {
                equipData = equipModule.GetEquipItemData(autoStrengthenData[i].EquipId);
                // Entry i of the strengthen data fills tip row i. Entries past the number of rows,
                // or whose equipment isn't found, are skipped. Rows are only switched on here; the
                // hiding is done in OnLoad.
                if (equipData != null && i < strengthenTips.Length) {
                    Utilities.SetObjIsActive(strengthenTips[i].gameObject, true);
                    strengthenTips[i].text = string.Empty;
                    playerQualityColor = Utilities.GetQualityColorStr(equipData.equipmentPrototype.Quality);
                    // Builds NGUI colour markup: the quality colour wraps the name, then the
                    // current level and the added levels follow in green, each closed by [-].
                    strengthenTips[i].text += playerQualityColor + equipData.equipmentPrototype.Name + "[-]";
                    strengthenTips[i].text += "          等级";
                    strengthenTips[i].text += "[00FF00]" + equipData.StrengLevel + "[-]";
                    strengthenTips[i].text += "        (";
                    strengthenTips[i].text += "[00FF00]+" + autoStrengthenData[i].StrengLevel + "[-])";
                }
            }
        }
        Transform fightValueTransform = sprite_IncreaseFightValue[0].transform.parent;
        if (fightValueTransform != null) {
            // The panel is hidden first and only shown again for a positive gain, so a gain of
            // zero or less leaves it hidden.
            fightValueTransform.gameObject.SetActive(false);
        }
        if (this.fightValue > 0) {
            if (fightValueTransform != null) {
                fightValueTransform.gameObject.SetActive(true);
            }
            char[] charArray = this.fightValue.ToString().ToCharArray();
            SetFightValue(charArray);
        }
    }

    /// <summary>
    /// 设置战力增加的动画
    /// </summary>
    /// <param name="fightValueArry"></param>
    private void SetFightValue(char[] fightValueArry)
    {
        Transform fightValueTransform = sprite_IncreaseFightValue[0].transform.parent;
        if (fightValueTransform == null || fightValueArry == null || fightValueArry.Length < 1)
        {
            if (fightValueTransform != null)
            {
                fightValueTransform.gameObject.SetActive(false);
            }
            return;
        }
        fightValueTransform.localPosition = fightValueSrcPos;
        for (int i = 0; i < sprite_IncreaseFightValue.Length; ++i)
        {
            sprite_IncreaseFightValue[i].gameObject.SetActive(false);
            if (i < fightValueArry.Length)
            {
                sprite_IncreaseFightValue[i].gameObject.SetActive(true);
                sprite_IncreaseFightValue[i].spriteName = "00" + fightValueArry[i];
            }
        }
        if (sprite_IncreaseFightValue.Length > 0)
        {
            // Shifts the row by half the unused sprite slots so the shown digits are centred. With
            // 5 sprites of x scale 20 and a gain of 350, three digits show (sprite names 003, 005,
            // 000), and the row moves (5 - 3) * 0.5 * 21 = 21 to the right.
            float offset = (sprite_IncreaseFightValue.Length - fightValueArry.Length) * 0.5f * (sprite_IncreaseFightValue[0].transform.localScale.x + 1);
            Vector3 partTransPos = new Vector3(fightValueTransform.localPosition.x, fightValueTransform.localPosition.y, fightValueTransform.localPosition.z);
            partTransPos.x = fightValueTransform.localPosition.x + offset;
            fightValueTransform.localPosition = partTransPos;
        }
    }

    public void ShowFinished(UITweener tween) {
        // Takes the finished tweener, ignores it, and closes this UI by its own type.
        UIManager.Instance.CloseMutexUI(GetUIType());
    }
}
