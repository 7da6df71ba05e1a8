/*
 * Drives the treasure strengthening screen: it shows a treasure's stats, previews the experience
 * that the chosen material treasures would add, and sends the strengthen request. SetTheItemUIData
 * is the entry point. It stores the treasure, sums the experience of the item ids in the bag
 * module's addTreasureExpList, and shows the silver cost and the preview bar. That list is shared
 * with the chooser screen and with auto-add. A strengthen click goes to the bag module. The
 * "StrengTalisman" notification then plays effects, applies the response and refreshes the screen
 * after a short delay. OnUpdate pulses the preview overlay while it is visible.
 */
using System.Collections.Generic;

public class BagTreasureStrengthenUI : BaseUI
{
    public  UILabel[] lable_ProId = new UILabel[3];
    public  UILabel[] lable_ProValue = new UILabel[3];
    public  UILabel[] lable_UnlockProId = new UILabel[2];
    public  UILabel[] lable_UnLockProValue = new UILabel[2];
    public  UIButton[] button_StrengthenExp = new UIButton[5];
    public  UISprite[] sprite_StrengthenExp = new UISprite[5];
    public  UISprite[] sprite_StrengthenButton = new UISprite[5];

    public  UIButton button_Strengthen;
    public  UIButton button_AutoAdd;
    public  UIButton button_Back;
    public  UILabel lable_Name;
    public  UILabel lable_StrengthenLevel;
    public  UILabel label_Silver;
    public  UILabel lable_Exp;
    public  UISprite sprite_TreasureHead;
    public  UISprite sprite_Back;
    public  UISlider slider_Exp;

    /// <summary>
    /// Current alpha of the preview overlay and its level label. OnUpdate moves it by signAlpha
    /// each frame.
    /// </summary>
    private float sliderCentergroundAlpha = 0;
    /// <summary>
    /// Per-frame alpha step. Its sign gives the fade direction, and it flips at the 0 and 1 bounds.
    /// </summary>
    private float signAlpha = 0.01f;
    public  UISprite sprite_SliderCenterground;
    public  UILabel lable_CentergroundLevel;
    /// <summary>
    /// Full-size scale of the overlay, captured in OnLoad. ShowAddExpInfo scales only x against it
    /// to draw the preview fraction.
    /// </summary>
    private UnityEngine.Vector3 sliderCentergroundScale = UnityEngine.Vector3.one;

    /// <summary>
    /// Default atlas and sprite of the first material slot button, used to reset every slot before
    /// the slots are refilled.
    /// </summary>
    private UIAtlas strengthenAtlas;
    private string strengthenSpriteName = string.Empty;

    /// <summary>
    /// Set on release so the delayed refresh coroutine and the particle callback do nothing once
    /// the screen is gone.
    /// </summary>
    private bool isRelease = false;
    /// <summary>
    /// Total experience of the selected materials. It is recomputed from zero on each
    /// SetTheItemUIData call.
    /// </summary>
    private int strengthenExp = 0;

    private BagModule bagModule;
    private TreasureItemData TreasureSource;
    /// <summary>
    /// Screen to return to on Back. It is kept across refreshes, which pass it back in.
    /// </summary>
    private EnumUIType backUIype;

    /// <summary>
    /// ui类型
    /// </summary>
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTreasureStrengthenUI;
    }

    /// <summary>
    /// load时
    /// </summary>
    protected override void OnLoad()
    {
        // Handlers are bound once per load. The notification added here is removed in OnRelease,
        // so the two calls must stay paired.
        this.bagModule = ModuleManager.Instance.GetModule<BagModule>();

        UIManager.SetButtonEventHandler(this.button_Strengthen.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Strengthen, null, null);
        UIManager.SetButtonEventHandler(this.button_AutoAdd.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_AutoAdd, null, null);
        UIManager.SetButtonEventHandler(this.button_Back.gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_Back, null, null);
        MessageController.Instance.AddNotification("StrengTalisman", TreasureStrengthen);

        // Every material slot button shares one handler, so the slot that was clicked does not
        // affect what opens.
        for (int i = 0; i < this.button_StrengthenExp.Length; i++)
        {
            UIManager.SetButtonEventHandler(this.button_StrengthenExp[i].gameObject, EnumButtonEvent.OnClick, this.ButtonOnClick_AddExp, null, null);
        }

        // Info labels stay hidden until ShowStrengthenInfo or SetTheItemUIData fills them with
        // data.
        Utilities.SetObjIsActive(this.lable_Name.gameObject, false);
        Utilities.SetObjIsActive(this.lable_StrengthenLevel.gameObject, false);
        Utilities.SetObjIsActive(this.label_Silver.gameObject, false);
        Utilities.SetObjIsActive(this.lable_Exp.gameObject, false);
        Utilities.SetObjIsActive(this.sprite_TreasureHead.gameObject, false);

        for (int i = 0; i < this.lable_ProId.Length; i++)
        {
            Utilities.SetObjIsActive(lable_ProId[i].gameObject, false);
            Utilities.SetObjIsActive(lable_ProValue[i].gameObject, false);
        }

        for (int i = 0; i < lable_UnlockProId.Length; i++)
        {
            Utilities.SetObjIsActive(lable_UnlockProId[i].gameObject, false);
            Utilities.SetObjIsActive(lable_UnLockProValue[i].gameObject, false);
        }

        if (this.sprite_StrengthenButton.Length > 0)
        {
            this.strengthenAtlas = this.sprite_StrengthenButton[0].atlas;
            this.strengthenSpriteName = this.sprite_StrengthenButton[0].spriteName;
        }

        this.sliderCentergroundScale = this.sprite_SliderCenterground.transform.localScale;
        this.lable_CentergroundLevel.gameObject.SetActive(false);
        this.sprite_SliderCenterground.gameObject.SetActive(false);

        base.OnLoad();
    }

    /// <summary>
    /// UI释放
    /// </summary>
    protected override void OnRelease()
    {
        this.isRelease = true;
        MessageController.Instance.RemoveNotification("StrengTalisman", TreasureStrengthen);
        base.OnRelease();
    }

    protected override void OnUpdate(float deltaTime)
    {
        // The step is fixed per frame and does not use deltaTime. ShowAddExpInfo sets signAlpha to
        // 0, so the first frame hits the lower bound and switches to +0.05. About 20 frames later
        // the alpha reaches 1 and the fade turns downward. The main level label is hidden while
        // the overlay level label is shown, and the two swap back at 0.
        if (this.sprite_SliderCenterground.gameObject.activeSelf)
        {
            this.sliderCentergroundAlpha += this.signAlpha;
            if (this.sliderCentergroundAlpha >= 1)
            {
                this.signAlpha = -0.05f;
                this.lable_StrengthenLevel.alpha = 0;
                this.lable_CentergroundLevel.gameObject.SetActive(true);
            }

            if (this.sliderCentergroundAlpha <= 0)
            {
                this.signAlpha = 0.05f;
                this.lable_StrengthenLevel.alpha = 1;
                this.lable_CentergroundLevel.gameObject.SetActive(false);
            }

            this.lable_CentergroundLevel.alpha = this.sliderCentergroundAlpha;
            this.sprite_SliderCenterground.alpha = this.sliderCentergroundAlpha;
        }

        base.OnUpdate(deltaTime);
    }

    /// <summary>
    /// Stores the treasure and origin screen, then rebuilds the material slots from
    /// addTreasureExpList. Pass true to empty that list first, as after a strengthen. Pass false to
    /// keep it, as after auto-add.
    /// </summary>
    public void SetTheItemUIData(EnumUIType uiType, TreasureItemData treasureData, bool isResetExpList)
    {
        this.backUIype = uiType;
        this.strengthenExp = 0;
        this.TreasureSource = treasureData;
        if (isResetExpList)
        {
            this.bagModule.addTreasureExpList.Clear();
        }

        ShowStrengthenInfo();

        List<long> expList = this.bagModule.addTreasureExpList;
        // All slots are first reset to the default empty button look. Only slots that resolve to a
        // treasure are filled below.
        for (int i = 0; i < this.sprite_StrengthenExp.Length; i++)
        {
            this.sprite_StrengthenExp[i].gameObject.SetActive(false);
            this.sprite_StrengthenButton[i].gameObject.SetActive(true);
            this.sprite_StrengthenButton[i].atlas = this.strengthenAtlas;
            this.sprite_StrengthenButton[i].spriteName = this.strengthenSpriteName;
        }

        TreasureItemData tempTreasureItemData = null;
        if (expList != null)
        {
            int tempExp = 0;
            // Slot index follows list index, so an id that no longer resolves leaves a gap instead
            // of shifting later items forward.
            for (int i = 0; i < expList.Count; i++)
            {
                tempTreasureItemData = this.bagModule.GetTreasureData(expList[i]);
                if (tempTreasureItemData == null)
                {
                    continue;
                }
                this.sprite_StrengthenExp[i].gameObject.SetActive(true);
                this.sprite_StrengthenButton[i].gameObject.SetActive(true);

                AtlasManager.SetSpriteName(this.sprite_StrengthenExp[i], tempTreasureItemData.talismanPrototype.Icon);
                AtlasManager.SetSpriteName(this.sprite_StrengthenButton[i], tempTreasureItemData.talismanPrototype.BackIcon1);

                tempExp = 0;
                // Each material gives its prototype's dictExp entry for key 100063, or 0 when that
                // key is absent, plus its own CumulativeExp. For example, 20 + 5 adds 25.
                if (tempTreasureItemData.talismanPrototype.dictExp.ContainsKey(100063))
                {
                    tempExp = tempTreasureItemData.talismanPrototype.dictExp[100063];
                }

                this.strengthenExp += tempExp + tempTreasureItemData.CumulativeExp;
            }
        }

        Utilities.SetObjIsActive(this.label_Silver.gameObject, true);
        // Silver cost is 15 per point of experience, so 25 experience costs 375.
        this.label_Silver.text = string.Empty + this.strengthenExp * 15;
        Utilities.SetObjIsActive(this.lable_Exp.gameObject, true);
        this.lable_Exp.text = string.Empty + this.strengthenExp;

        ShowAddExpInfo();
    }

    /// <summary>
    /// Fills the name, level, icons, property rows, unlock rows and the current experience bar from
    /// TreasureSource. It does nothing when no treasure is set.
    /// </summary>
    private void ShowStrengthenInfo()
    {
        if (this.TreasureSource != null)
        {
            TalismanPrototype prototype = this.TreasureSource.talismanPrototype;

            Utilities.SetObjIsActive(this.lable_Name.gameObject, true);
            this.lable_Name.text = Utilities.GetQualityColorStr(prototype.Quality) + prototype.Name;
            Utilities.SetObjIsActive(this.lable_StrengthenLevel.gameObject, true);
            this.lable_StrengthenLevel.text = string.Empty + this.TreasureSource.StrengLevel;
            Utilities.SetObjIsActive(this.sprite_TreasureHead.gameObject, true);
            AtlasManager.SetSpriteName(this.sprite_TreasureHead, prototype.Icon);
            AtlasManager.SetSpriteName(this.sprite_Back, prototype.BackIcon1);

            int index = 0;
            float tempValue = 0;
            // Each base property gains StrengLevel times its dicIntensify value when one exists.
            // For example, base 0.1 at level 3 with 0.02 per level gives 0.16.
            foreach (System.Collections.Generic.KeyValuePair<int, float> kv in prototype.dicProperty)
            {
                tempValue = kv.Value;

                Utilities.SetObjIsActive(this.lable_ProId[index].gameObject, true);
                Utilities.SetObjIsActive(this.lable_ProValue[index].gameObject, true);

                if (prototype.dicIntensify.ContainsKey(kv.Key))
                {
                    tempValue = kv.Value + this.TreasureSource.StrengLevel * prototype.dicIntensify[kv.Key];
                }

                // Values below 5 are treated as ratios and shown as a percentage with two
                // decimals, so 0.16 becomes "+16.00%". Larger values are shown as plain numbers.
                if (tempValue < 5)
                {
                    this.lable_ProValue[index].text = "+" + (tempValue * 100).ToString("0.00") + "%";
                }
                else
                {
                    this.lable_ProValue[index].text = "  +" + (tempValue).ToString();
                }

                this.lable_ProId[index].text = LanguageManager.Instance.GetText(kv.Key);

                index++;
            }

            index = 0;
            Dictionary<int, float> tempDictionary = null;
            // The outer key is the strengthen level that unlocks the entry. Only as many entries
            // as there are unlock label slots are shown, in dictionary order.
            foreach (System.Collections.Generic.KeyValuePair<int, Dictionary<int, float>> kv in prototype.unlockPrototype)
            {
                if (index < this.lable_UnLockProValue.Length)
                {
                    tempDictionary = kv.Value;
                    // Each inner property writes into the same slot, so when there are several,
                    // the last one's text remains.
                    foreach (System.Collections.Generic.KeyValuePair<int, float> kv1 in tempDictionary)
                    {
                        Utilities.SetObjIsActive(this.lable_UnlockProId[index].gameObject, true);
                        Utilities.SetObjIsActive(this.lable_UnLockProValue[index].gameObject, true);
                        this.lable_UnLockProValue[index].color = UnityEngine.Color.gray;

                        this.lable_UnlockProId[index].text = LanguageManager.Instance.GetText(kv1.Key);
                        if (kv1.Value < 1)
                        {
                            this.lable_UnLockProValue[index].text = "  +" + kv1.Value * 100 + "%";
                        }
                        else
                        {
                            this.lable_UnLockProValue[index].text = "  +" + kv1.Value;
                        }
                    }

                    // Entries are drawn gray and turn green once the treasure's level has reached
                    // the unlock level.
                    if (this.TreasureSource.StrengLevel >= kv.Key)
                    {
                        this.lable_UnlockProId[index].color = UnityEngine.Color.green;
                        this.lable_UnLockProValue[index].color = UnityEngine.Color.green;
                    }
                }

                index++;
            }

            // Bar fill is the treasure's accumulated experience divided by the total that
            // getTalismanNextExp gives for the next level.
            this.slider_Exp.sliderValue = this.TreasureSource.CumulativeExp / this.getTalismanNextExp(this.TreasureSource.StrengLevel + 1, this.TreasureSource.talismanPrototype.Quality);
        }
    }

    //宝具升级计算
    private int getTalismanExpLevel(int quality, float exp, int level)
    {
        // Walks upward from the given level and returns the level before the first one whose total
        // requirement exceeds exp. With quality 2 and exp 50, level 1 needs 30 and level 2 needs
        // 90, so it returns 1. If no level up to 9999 exceeds exp, the starting level is returned.
        for (int i = level; i < 9999; i++)
        {
            float quantity = getTalismanNextExp(i, quality);
            if (quantity > exp)
            {
                return i - 1;
            }
        }

        return level;
    }

    //能升级的等级所需要的总经验
    private float getTalismanNextExp(int level, int quality)
    {
        // expFormula is the sum of squares 1..level. The total is quality*5*sum +
        // level*quality*10. With quality 2, level 1 gives 10 + 20 = 30, and level 2 gives 50 + 40
        // = 90.
        float baseExp = expFormula(level);
        baseExp = quality * 5f * baseExp + level * quality * 10f;
        return baseExp;
    }

    //经验公式
    private float expFormula(int level)
    {
        return level * (level + 1f) * (2f * level + 1f) / 6f;
    }

    /// <summary>
    /// 按钮点击 强化
    /// </summary>
    private void ButtonOnClick_Strengthen(ButtonScript obj, object args, object param1, object param2)
    {
        // Level 40 is the cap. At the cap, a tip is shown and no request is sent.
        if (this.TreasureSource.StrengLevel >= 40)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000768));
            return;
        }

        this.bagModule.TreasureStrengthen(this.TreasureSource.ItemId);
    }

    /// <summary>
    /// 强化回调
    /// </summary>
    private void TreasureStrengthen(Notification notify)
    {
        // Runs when the server's strengthen result arrives through the "StrengTalisman"
        // notification.
        if (notify != null)
        {
            AudioManager.Instance.PlayGameAudio(1031380);

            // One particle flies from each selected material slot. Only the last one carries the
            // completion callback, so the success effect plays once.
            for (int i = 0; i < this.bagModule.addTreasureExpList.Count; i++)
            {
                if (i == this.bagModule.addTreasureExpList.Count - 1)
                {
                    UIParticleEffectManager.Instance.PlayUIMoveParticleEffect(UIParticleEnum.UIParticleEnum_StrengThenExp, this.ComplateStrengThen, this.sprite_StrengthenExp[i].transform.position, new UnityEngine.Vector3(-0.2f, 0.3f));
                }
                else
                {
                    UIParticleEffectManager.Instance.PlayUIMoveParticleEffect(UIParticleEnum.UIParticleEnum_StrengThenExp, null, this.sprite_StrengthenExp[i].transform.position, new UnityEngine.Vector3(-0.2f, 0.3f));
                }
            }

            Dictionary<string, object> dic = notify.Content as Dictionary<string, object>;
            // The response is applied to the bag module first. The delayed refresh then reads the
            // updated item from it.
            this.bagModule.ResponseTreasureStrengthen(dic);
            StartCoroutine(this.TreasureUpdateData());
        }
    }

    private void ComplateStrengThen()
    {
        if (!this.isRelease)
        {
            UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_StrengThenSucced, null);
        }
    }

    private System.Collections.IEnumerator TreasureUpdateData()
    {
        // The 0.54 second delay gives the flying particles time to play before the slots are
        // rebuilt.
        yield return new UnityEngine.WaitForSeconds(0.54f);

        if (!isRelease)
        {
            // The item is looked up again by id so the screen shows the post-strengthen level and
            // experience. Passing true empties the consumed material list.
            TreasureItemData itemData = this.bagModule.GetTreasureData(this.TreasureSource.ItemId);
            ShowStrengthenInfo();
            this.SetTheItemUIData(backUIype, itemData, true);
        }
    }

    /// <summary>
    /// 按钮点击 一键添加
    /// </summary>
    private void ButtonOnClick_AutoAdd(ButtonScript obj, object args, object param1, object param2)
    {
        TreasureItemData tempData = null;
        // The list is replaced, not appended to. Up to one candidate per material slot is
        // requested, and the current treasure's id is passed to the query.
        this.bagModule.addTreasureExpList.Clear();
        List<TreasureItemData> canAddList = this.bagModule.GetCanAutoAddTreasureExpList(this.button_StrengthenExp.Length, this.TreasureSource.ItemId);

        for (int i = 0; i < canAddList.Count; i++)
        {
            tempData = canAddList[i];
            this.bagModule.addTreasureExpList.Add(tempData.ItemId);
        }

        // False keeps the list just filled so the slots show the auto-selected materials.
        this.SetTheItemUIData(this.backUIype, this.TreasureSource, false);
    }

    /// <summary>
    /// 按钮点击 返回
    /// </summary>
    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        // Returning to the bag opens its treasure list tab. The team screen gets an extra false
        // argument, and any other origin opens with no extra argument.
        if (this.backUIype == EnumUIType.theBagUI)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theBagUI, EnumBagUIListType.Bag_TreasureList);
        }
        else if (this.backUIype == EnumUIType.theTeamUI)
        {
            UIManager.Instance.OpenMutexUI(true, this.backUIype, false);
        }
        else
        {
            UIManager.Instance.OpenMutexUI(true, this.backUIype);
        }
    }

    /// <summary>
    /// 按钮点击 添力量
    /// </summary>
    private void ButtonOnClick_AddExp(ButtonScript obj, object args, object param1, object param2)
    {
        // Opens the chooser and hands it this screen's type and treasure, which it gets through
        // the UI manager once the chooser is open.
        UIManager.Instance.OpenMutexUI(true, EnumUIType.theTreasureStrengthenChoseUI);
        TreasureStrengthenChoseUIManager treasure = UIManager.Instance.GetUI<TreasureStrengthenChoseUIManager>(EnumUIType.theTreasureStrengthenChoseUI);
        treasure.SetItemData(EnumUIType.theTreasureStrengthenUI, this.TreasureSource);
    }

    /// <summary>
    /// Shows the preview overlay only when materials add experience. Otherwise it restores the main
    /// level label and stops.
    /// </summary>
    private void ShowAddExpInfo()
    {
        this.sprite_SliderCenterground.gameObject.SetActive(false);
        this.lable_CentergroundLevel.gameObject.SetActive(false);
        if (this.strengthenExp <= 0)
        {
            this.lable_StrengthenLevel.alpha = 1;
            return;
        }

        this.sprite_SliderCenterground.gameObject.SetActive(true);
        this.lable_CentergroundLevel.gameObject.SetActive(true);

        this.sliderCentergroundAlpha = 0;
        // This alpha lasts only until the next OnUpdate, which overwrites it with
        // sliderCentergroundAlpha starting from 0.
        this.sprite_SliderCenterground.alpha = 1;
        this.signAlpha = 0f;
        float tempTreasureExp = 0;
        int tempTreasureLevel = this.TreasureSource.StrengLevel;

        if (this.TreasureSource != null)
        {
            // The preview fraction uses the experience after adding materials against the next
            // level's requirement. It is clamped below to between 0.01 and 1, so the overlay never
            // collapses to zero width.
            tempTreasureExp = (this.TreasureSource.CumulativeExp + this.strengthenExp) / this.getTalismanNextExp(this.TreasureSource.StrengLevel + 1, this.TreasureSource.talismanPrototype.Quality);

            // 最大强化等级
            tempTreasureLevel = this.getTalismanExpLevel(this.TreasureSource.talismanPrototype.Quality, this.TreasureSource.CumulativeExp + this.strengthenExp, this.TreasureSource.StrengLevel);
            // The previewed level is shown as at least 1, even when getTalismanExpLevel returns 0
            // or less.
            if (tempTreasureLevel <= 1)
            {
                tempTreasureLevel = 1;
            }
        }

        if (tempTreasureExp > 1)
        {
            tempTreasureExp = 1;
        }

        if (tempTreasureExp <= 0)
        {
            tempTreasureExp = 0.01f;
        }

        // For example, a fraction of 0.5 with a captured x scale of 2 sets the overlay's x scale
        // to 1. The y and z scales keep their captured values.
        float tempX = tempTreasureExp * this.sliderCentergroundScale.x;
        this.lable_CentergroundLevel.text = string.Empty + tempTreasureLevel;
        this.sprite_SliderCenterground.transform.localScale = new UnityEngine.Vector3(tempX, this.sliderCentergroundScale.y, this.sliderCentergroundScale.z);
    }
}
