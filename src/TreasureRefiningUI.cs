/*
 * Screen for refining one treasure: it shows the current and next refine level, the property gain,
 * the silver cost and the material cells, and it sends the refine request. SetTreasureRefiningData
 * stores the return screen and the treasure, then redraws through ShowRefiningUI. That redraw also
 * records whether silver (isEnough) and materials (isRefining) suffice, which the refine button
 * checks. The server answer arrives as the RefineTalisman notification registered in OnLoad. It
 * updates the bag module, plays effects and, after a short delay, redraws from the bag module's
 * copy of the treasure.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// 宝物提炼界面
/// </summary>
public class TreasureRefiningUI : BaseUI
{
    //经验道具ID（特殊判断）
    const int selfPropsId = 9999;
    //升级花费粮草面板
    public UIPanel panel_NeedCostPanel;
    //头像
    public UISprite sprite_Head;

    //宝物名称1
    public UILabel lable_NameOne;
    //宝物名2
    public UILabel lable_NameTwo;
    //宝物强化等级
    public UILabel lable_StrengthenLevel;
    //宝物强化等级
    public UILabel lable_RefiningStrengthenLevel;
    //提炼属性种类
    public UILabel lable_ProId;
    //提炼属性数值
    public UILabel lable_ProValue;
    //预测属性种类
    public UILabel lable_RefiningProId;
    //预测属性数值
    public UILabel lable_RefiningProValue;
    //花费银币
    public UILabel lable_Consume;
    //返回按钮
    public UIButton button_Back;
    //提炼按钮
    public UIButton button_Refining;
    //前景头像
    public UISprite sprite_FrontHead;
    //前景提炼显示
    public RefiningSpriteInfo[] refiningFront;

    //背景提炼显示
    public RefiningSpriteInfo[] refiningBack;
    //花费银币图标
    public UISprite sprite_Coin;
    //花费提炼标题
    public UISprite sprite_CostCoinDesc;
    //达到最大提炼显示信息
    public UILabel lable_RefineMaxDesc;
    //物品
    private GameObject objgoodsCell;
    //是否足够
    bool isEnough;
    //背包model层
    private BagModule bagModule;
    //宝物数据
    private TreasureItemData curTreasureData;
    //材料是否足够
    private bool isRefining = true;
    /// <summary>
    /// Screen opened by the back button. It stays none until SetTreasureRefiningData sets it.
    /// </summary>
    private EnumUIType backUIType = EnumUIType.none;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.theTreasureRefiningUI;
    }

    protected override void OnLoad()
    {
        bagModule = ModuleManager.Instance.GetModule<BagModule>();
        UIManager.SetButtonEventHandler(button_Back.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Back);
        UIManager.SetButtonEventHandler(button_Refining.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_Refining);

        // Prefab cloned once per material cell in ShowRefiningUI.
        objgoodsCell = ResourcesManager.Instance.ResourcesLoad("Prefabs/UI/Control/GoodsCell") as GameObject;

        // Paired with RemoveNotification in OnRelease, so a released screen stops receiving refine
        // results.
        MessageController.Instance.AddNotification("RefineTalisman", RefineTalisman);
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        MessageController.Instance.RemoveNotification("RefineTalisman", RefineTalisman);
        base.OnRelease();
    }

    protected override void OnDoDestroy()
    {
        // Removes the refine-success font sprite effect when the screen is destroyed.
        UIFontSpriteEffectManager.Instance.DelectEffect(FontSpriteEffectEnum.FontSprite_RefineSucced);
        base.OnDoDestroy();
    }

    /// <summary>
    /// 设置提炼宝物数据
    /// </summary>
    /// <param name="uitype">返回类型</param>
    /// <param name="treasureData">提炼宝物数据</param>
    public void SetTreasureRefiningData(EnumUIType uitype, TreasureItemData treasureData)
    {
        backUIType = uitype;
        curTreasureData = treasureData;
        ShowRefiningUI();
    }

    /// <summary>
    /// 显示UI数据
    /// </summary>
    private void ShowRefiningUI()
    {
        // Old material cells are destroyed first because each redraw adds a fresh set. isRefining
        // is reset to true so that only the materials counted in this pass can clear it.
        ClearGoodsCell();
        isRefining = true;
        //提炼等级
        int curRefinlevel = curTreasureData.RefineLevel;
        // For display the level is clamped to RefineMax, and the refine button is disabled once
        // the cap is reached.
        if (curTreasureData.RefineLevel >= curTreasureData.talismanPrototype.RefineMax)
        {
            curRefinlevel = curTreasureData.talismanPrototype.RefineMax;
            button_Refining.isEnabled = false;
        }
        else
        {
            button_Refining.isEnabled = true;
        }

        // Front marks show the levels already reached: level 3 lights indices 0, 1 and 2, and
        // level 0 lights none.
        for (int i = 0; i < refiningFront.Length; i++)
        {
            refiningFront[i].sprite_Refiningmark.gameObject.SetActive(false);
            if (curRefinlevel >= 1 && i <= curRefinlevel - 1)
            {
                refiningFront[i].sprite_Refiningmark.gameObject.SetActive(true);
            }
        }


        // Back marks light one more than the front marks to preview the next level: level 3 lights
        // indices 0 to 3, and level 0 lights index 0.
        for (int i = 0; i < refiningBack.Length; i++)
        {
            refiningBack[i].sprite_Refiningmark.gameObject.SetActive(false);
            if (i <= curRefinlevel)
            {
                refiningBack[i].sprite_Refiningmark.gameObject.SetActive(true);
            }
        }

        AtlasManager.SetSpriteName(sprite_Head, curTreasureData.talismanPrototype.Icon);
        AtlasManager.SetSpriteName(sprite_FrontHead, curTreasureData.talismanPrototype.Icon);

        lable_NameOne.text = string.Empty + Utilities.GetQualityColorStr(curTreasureData.talismanPrototype.Quality) + curTreasureData.talismanPrototype.Name;
        lable_NameTwo.text = string.Empty + Utilities.GetQualityColorStr(curTreasureData.talismanPrototype.Quality) + curTreasureData.talismanPrototype.Name;

        lable_StrengthenLevel.text = string.Empty + curTreasureData.StrengLevel;
        lable_RefiningStrengthenLevel.text = string.Empty + curTreasureData.StrengLevel;
     
        int id = 0;
        float value = 0f;
        bool isShow = false;
        // Looked up with the unclamped RefineLevel. If it yields null, no cost text or material
        // cells are built below.
        IntensifyPrototype refiningPrototype = IntensifyPrototype.GetIntensifyPrototype(curTreasureData.talismanPrototype.Quality, curTreasureData.RefineLevel);
        if (curTreasureData.talismanPrototype.GetTalismanRefiningPro(out id, out value))
        {
            lable_ProId.text = string.Empty + LanguageManager.Instance.GetText(id);
            
            // Values below 1 are treated as fractions and shown as percentages. Value 0.02 at
            // level 3 shows about 6% now and 8 % for the next level, while value 5 at level 2
            // shows 10 and 15.
            isShow = value < 1;
            lable_ProValue.text = string.Empty + curRefinlevel * value;
            if (isShow)
            {
                lable_ProValue.text = string.Empty + (curRefinlevel * value) * 100f + "%";
            }

            lable_RefiningProId.text = string.Empty + LanguageManager.Instance.GetText(id);
            lable_RefiningProValue.text = string.Empty + (value * (curRefinlevel + 1));
            if (isShow)
            {
                lable_RefiningProValue.text = string.Empty + (value * (curRefinlevel + 1)) * 100f + " %";
            }

            //已达到最大
            if (curRefinlevel >= curTreasureData.talismanPrototype.RefineMax)
            {
                lable_RefiningProValue.text = string.Empty + (value * curRefinlevel);
                if (isShow)
                {
                    lable_RefiningProValue.text = string.Empty + (value * curRefinlevel) * 100f + "%";
                }
              
                Utilities.SetObjIsActive(lable_Consume.gameObject, false);
                Utilities.SetObjIsActive(button_Refining.gameObject, false);
                Utilities.SetObjIsActive(sprite_Coin.gameObject, false);
                Utilities.SetObjIsActive(sprite_CostCoinDesc.gameObject, false);
                Utilities.SetObjIsActive(lable_RefineMaxDesc.gameObject, true);
            }
            else
            {
                Utilities.SetObjIsActive(lable_Consume.gameObject, true);
                Utilities.SetObjIsActive(button_Refining.gameObject, true);
                Utilities.SetObjIsActive(sprite_Coin.gameObject, true);
                Utilities.SetObjIsActive(sprite_CostCoinDesc.gameObject, true);
                Utilities.SetObjIsActive(lable_RefineMaxDesc.gameObject, false);
            }


        }


        // Silver comes back as text and is parsed as a long before it is compared with NeedMoney.
        string bornSilver = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Silver);
        if (refiningPrototype != null)
        {
            isEnough = long.Parse(bornSilver) >= refiningPrototype.NeedMoney;
            

            lable_Consume.text = string.Empty + refiningPrototype.NeedMoney;
            Vector3 itemPosition = Vector3.zero;
            float itemSpacing = 54f; //间隔+宽度

            // Cells are laid out left to right from x = -82.53 in steps of 54, giving -82.53,
            // -28.53 and 25.47. i grows only when a cell is placed, so skipped entries leave no
            // gap.
            Vector2 posStart = new Vector2(-82.53f, 0f);
            int i = 0;
            BasePrototype proto = null;
            GameObject sortItemObj = null;
            foreach (KeyValuePair<int, int> pair in refiningPrototype.DictNeedProp)
            {
                //以自己本书为道具
                if (pair.Key == selfPropsId)
                {
                    // For the treasure's own kind, the cell shows this treasure's icons, and
                    // GetNeedTreasureNum counts matches by its prototype id and this item's id.
                    sortItemObj = NGUITools.AddChild(panel_NeedCostPanel.gameObject, objgoodsCell);
                    itemPosition = sortItemObj.transform.localPosition;
                    itemPosition.x = posStart.x + i * itemSpacing;
                    sortItemObj.transform.localPosition = itemPosition;

                    GoodsCell surtItemcell = sortItemObj.GetComponent<GoodsCell>();
                    surtItemcell.SetGoodsCellData(curTreasureData.TemplateID, curTreasureData.talismanPrototype.BackIcon1, curTreasureData.talismanPrototype.Icon,
                             string.Empty + GetNeedTreasureNum(pair.Value, curTreasureData.talismanPrototype.PrototypeId, curTreasureData.ItemId) + "/" + pair.Value,
                        string.Empty, EnumGoodsCellNumPos.Right, false, false, -1, true);
                    i++;
                }
                else
                {
                    proto = PrototypeManager.Instance.GetPrototype<BasePrototype>(pair.Key);
                    // Keys with no prototype are skipped and get no cell.
                    if (proto != null)
                    {
                        sortItemObj = NGUITools.AddChild(panel_NeedCostPanel.gameObject, objgoodsCell);
                        itemPosition = sortItemObj.transform.localPosition;
                        itemPosition.x = posStart.x + i * itemSpacing;
                        sortItemObj.transform.localPosition = itemPosition;

                        GoodsCell surtItemcell = sortItemObj.GetComponent<GoodsCell>();
                        surtItemcell.SetGoodsCellData(proto.PrototypeId, proto.BackIcon1, proto.Icon,
                             string.Empty + GetNeedTreasureNum(pair.Value, pair.Key, curTreasureData.ItemId) + "/" + pair.Value,
                             string.Empty,EnumGoodsCellNumPos.Right, false, false, -1, true);
                        i++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获得需要宝物数量
    /// </summary>
    private string GetNeedTreasureNum(int needNum, int needTemplateId, long curItemId)
    {
        string matterial = string.Empty;
        // Only the count decides the text. If 2 are needed and 1 is found, the result is
        // "[FF0000]1", so the cell reads 1/2 in red and isRefining becomes false. With none found
        // it shows a red 0, and with enough it shows the plain count.
        List<TreasureItemData> canUseTreaureList = bagModule.GetTreasureRefiningMatList(needTemplateId, curItemId);

        //背包内无法提交
        if (canUseTreaureList.Count < 1)
        {
            isRefining = false;
            matterial = "[FF0000]" + 0;
        }
        else if (canUseTreaureList.Count < needNum)
        {
            isRefining = false;
            matterial = "[FF0000]" + canUseTreaureList.Count;
        }
        else
        {
            matterial = string.Empty + canUseTreaureList.Count;
        }

        return matterial;
    }

    /// <summary>
    /// 清除之前的GoodsCell
    /// </summary>
    private void ClearGoodsCell()
    {
        // DestroyImmediate removes the cells at once, before the new ones are added in the same
        // redraw.
        GoodsCell[] sortCells = panel_NeedCostPanel.GetComponentsInChildren<GoodsCell>();
        for (int i = 0; i < sortCells.Length; i++)
        {
            DestroyImmediate(sortCells[i].gameObject);
        }
    }

    /// <summary>
    /// 返回按钮回调
    /// </summary>
    private void ButtonOnClick_Back(ButtonScript obj, object args, object param1, object param2)
    {
        // The bag screen reopens on its treasure list tab, and the team screen gets an extra false
        // argument. Any other type is reopened as it is.
        if (backUIType == EnumUIType.theBagUI)
        {
            UIManager.Instance.OpenMutexUI(true, EnumUIType.theBagUI, EnumBagUIListType.Bag_TreasureList);
            return;
        }
        else if (backUIType == EnumUIType.theTeamUI)
        {
            UIManager.Instance.OpenMutexUI(true, backUIType, false);
            return;
        }

        UIManager.Instance.OpenMutexUI(true, backUIType);


    }

    /// <summary>
    /// 提交回调
    /// </summary>
    private void ButtonOnClick_Refining(ButtonScript obj, object args, object param1, object param2)
    {
        // Checks run in order: level cap, then silver, then materials. The request is sent only
        // when all pass, and the screen then waits for the RefineTalisman notification.
        if (curTreasureData.RefineLevel >= curTreasureData.talismanPrototype.RefineMax)
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(1000795));
            return;
        }

        // isEnough and isRefining reflect the last ShowRefiningUI pass, not a fresh check at click
        // time.
        if (!isEnough)
        {
            UIManager.Instance.OpenMessageTips("[ff0000]"+LanguageManager.Instance.GetText(30068)+"[-]");
            return;
        }

        if (isRefining)
        {
            bagModule.TreasureRefining(curTreasureData.ItemId);
        }
        else
        {
            UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30069));
        }
    }

    /// <summary>
    /// 消息返回
    /// </summary>
    private void RefineTalisman(Notification notify)
    {
        if (notify != null)
        {
            AudioManager.Instance.PlayGameAudio(1031379);

            // Content is expected to be a string-keyed dictionary. Through the as cast, any other
            // type reaches the bag module as null.
            Dictionary<string, object> dicRet = notify.Content as Dictionary<string, object>;
            bagModule.ResponseTreasureRefining(dicRet);

            UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_GeneralAdvance);
            // The general effect plays now, and the coroutine redraws after its delay.
            StartCoroutine(ComplateEffect());

        }
    }

    /// <summary>
    /// 开始特效
    /// </summary>
    /// <returns></returns>
    IEnumerator ComplateEffect()
    {
        // This wait lets the general advance effect play before the success effect and the redraw.
        yield return new WaitForSeconds(0.54f);

        UIParticleEffectManager.Instance.PlayUINormalParticleEffect(UIParticleEnum.UIParticleEnum_TreasureRefineSucced);

        // Fetched again by ItemId, so the redraw uses the data the bag module holds after handling
        // the response.
        TreasureItemData data=bagModule.GetTreasureData(curTreasureData.ItemId);

        // Keeps the same return screen for the redraw.
        SetTreasureRefiningData(backUIType,data);
    }
}
