/*
 * Shows one skill slot in two modes. The PetSkillData overload draws an owned pet's slot. A
 * grid-locked slot or missing data shows a locked frame, SkillID 0 shows an empty frame, and
 * anything else shows the skill with stat bonuses scaled by its level, plus a lock overlay if
 * SkillLock is set. The PetSkillPrototype overload draws base values with no level and leaves
 * curSkillData as it was. A tap opens the skill view only when the cell is clickable and holds a
 * real skill in an unlocked grid.
 */
using UnityEngine;
using System.Collections.Generic;
public class PetSkillCell : MonoBehaviour
{
    public UISprite sprite_SkillHead;
    public UISprite sprite_SkillBg;
    public UISprite sprite_SkillGridLock;
    public UISprite sprite_SkillLock;
    public UILabel lable_SkillName;
    public UILabel lable_SkillLevel;
    public UILabel[] lable_SkillProId;
    public UILabel[] lable_SkillProValue;

    private PetSkillData curSkillData;
    private bool isCanClick;

    void OnClick()
    {
        if (isCanClick && curSkillData != null && !curSkillData.SkillGridLock && curSkillData.SkillID != 0)
        {
            UIManager.Instance.OpenMutexUI(false,EnumUIType.thePetSkillView, curSkillData);
        }
    }

    public void SetSkillItemData(PetSkillData skillData, bool isCanClick = true)
    {
        this.curSkillData = skillData;
        this.isCanClick = isCanClick;
        ShowSkillUI();
    }
    public void SetSkillItemData(PetSkillPrototype psp, bool isCanClick = true)
    {
        this.isCanClick = isCanClick;
        ShowSkillViewAllUI(psp);
    }

    private void ShowSkillViewAllUI(PetSkillPrototype petSkillpro)
    {
        // After the labels are cleared, each dictPrototype entry takes the next label pair, so
        // both arrays need at least as many labels as the prototype has entries.
        for (int i = 0; i < lable_SkillProId.Length; i++)
        {
            lable_SkillProId[i].text = string.Empty;
            lable_SkillProValue[i].text = string.Empty;
        }
        lable_SkillName.gameObject.SetActive(true);
        lable_SkillName.text = petSkillpro.Name;
        AtlasManager.SetSpriteName(sprite_SkillBg, petSkillpro.BackIcon1);

        int index = 0;
        foreach (KeyValuePair<int, int> kvp in petSkillpro.dictPrototype)
        {
            lable_SkillProId[index].text = LanguageManager.Instance.GetText(kvp.Key);
            lable_SkillProId[index].gameObject.SetActive(true);
            int value = kvp.Value;
            // Base values only; there is no level scaling in this mode.
            lable_SkillProValue[index].text = "+" + value;
            lable_SkillProValue[index].gameObject.SetActive(true);
            index++;
        }
        AtlasManager.SetSpriteName(sprite_SkillHead, petSkillpro.Icon);
        AtlasManager.SetSpriteName(sprite_SkillBg, petSkillpro.BackIcon1);
        sprite_SkillLock.gameObject.SetActive(false);
        sprite_SkillHead.gameObject.SetActive(true);
        lable_SkillLevel.gameObject.SetActive(false);
    }

    private void ShowSkillUI()
    {
        // Everything is hidden and cleared first, so a reused cell shows nothing left over from
        // the skill it showed before.
        sprite_SkillHead.gameObject.SetActive(false);
        lable_SkillName.gameObject.SetActive(false);
        lable_SkillLevel.gameObject.SetActive(false);
        sprite_SkillGridLock.gameObject.SetActive(false);
        sprite_SkillLock.gameObject.SetActive(false);

        for (int i = 0; i < lable_SkillProId.Length; i++)
        {
            lable_SkillProId[i].text = string.Empty;
            lable_SkillProValue[i].text = string.Empty;
        }

        if (curSkillData != null)
        {
            // Grid lock takes precedence over an empty or filled slot, and its frame uses the
            // sprite for quality 1.
            if (curSkillData.SkillGridLock)
            {
                sprite_SkillBg.gameObject.SetActive(true);
                sprite_SkillGridLock.gameObject.SetActive(true);
                AtlasManager.SetSpriteName(sprite_SkillBg, Utilities.GetQualityColorSpriteName(1));
            }
            else if (curSkillData.SkillID == 0)
            {
                sprite_SkillBg.gameObject.SetActive(true);
                sprite_SkillGridLock.gameObject.SetActive(false);
            }
            else
            {
                if (curSkillData.SkillLock)
                {
                    sprite_SkillLock.gameObject.SetActive(true);
                }
                // If the stored prototype is not a PetSkillPrototype, only the lock overlay shows.
                if (curSkillData.PetSkillPrototype is PetSkillPrototype)
                {
                    PetSkillPrototype sp = curSkillData.PetSkillPrototype as PetSkillPrototype;
                    lable_SkillName.gameObject.SetActive(true);
                    lable_SkillName.text = sp.Name;
                    lable_SkillLevel.text = curSkillData.SkillLevel.ToString();
                    AtlasManager.SetSpriteName(sprite_SkillBg, sp.BackIcon1);

                    int index = 0;
                    foreach (KeyValuePair<int, int> kvp in sp.dictPrototype)
                    {
                        lable_SkillProId[index].text = LanguageManager.Instance.GetText(kvp.Key);
                        lable_SkillProId[index].gameObject.SetActive(true);
                        int value = kvp.Value;
                        if (sp.dictIntensify.ContainsKey(kvp.Key))
                        {
                            // The bonus grows linearly with level: base 20, intensify 3 and level
                            // 4 show +32. Stats without an intensify entry stay at their base
                            // value.
                            value += sp.dictIntensify[kvp.Key] * curSkillData.SkillLevel;
                        }
                        lable_SkillProValue[index].text = "+" + value;
                        lable_SkillProValue[index].gameObject.SetActive(true);
                        index++;
                    }
                    AtlasManager.SetSpriteName(sprite_SkillHead, sp.Icon);
                    AtlasManager.SetSpriteName(sprite_SkillBg, sp.BackIcon1);
                    sprite_SkillHead.gameObject.SetActive(true);
                    lable_SkillLevel.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // Missing data is drawn like a grid-locked slot.
            sprite_SkillBg.gameObject.SetActive(true);

            sprite_SkillGridLock.gameObject.SetActive(true);
            AtlasManager.SetSpriteName(sprite_SkillBg, Utilities.GetQualityColorSpriteName(1));
        }
    }
}
