/*
 * Displays one arena shop item and handles its two buttons: viewing the item's details and
 * exchanging prestige for it. SetShopCellInfo stores the shop prototype and a purchase count and
 * fills the labels, and both click handlers later read that stored state. Exchanging checks the
 * player's level, then prestige, then bag space, and stops at the first failure; after that it
 * either sends a single exchange or opens a batch window. The details handler picks an info window
 * from the runtime type of the item's prototype.
 */
using UnityEngine;

public class ArenaShopCell : BagCheckFull
{
    public UIButton button_Exchange, button_Info;
    public UISprite sprite_Head, sprite_QualityBorder;
    public UILabel lable_Name, lable_Introduce;
    public UILabel lable_Num, lable_NeedReputation;
    public GameObject obj_Limit;
    public UILabel lable_NeedLimit;
    public GameObject obj_Everyday;
    public UILabel lable_EverydayTime;
    public GameObject obj_Lifelong;
    public UILabel lable_LifelongTime;

    /// <summary>
    /// This is the count passed to SetShopCellInfo. It is shown in both limit labels, and the
    /// exchange click uses it to choose between a single exchange and the batch window.
    /// </summary>
    private int limitCount;

    private ArenaShopPrototype curShopInfo;

    private void Awake()
    {
        UIManager.SetButtonEventHandler(button_Info.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_HeadInfo);
        UIManager.SetButtonEventHandler(button_Exchange.gameObject, EnumButtonEvent.OnClick, ButtonOnClick_ExChange);
    }

    /// <summary>
    /// A null shopInfo still stores null and the count but leaves every label unchanged; the
    /// exchange click then does nothing.
    /// </summary>
    public void SetShopCellInfo(ArenaShopPrototype shopInfo, int num)
    {
        curShopInfo = shopInfo;
        limitCount = num;
        if (shopInfo != null)
        {
            //头像
            int iconId = 0;
            int cellCount = 0;
            // GetShopInfo gives the item's prototype ID and the count shown in lable_Num; an ID of
            // 0 leaves the icon, name and description as they were.
            if (shopInfo.GetShopInfo(out iconId,out cellCount))
            {
                if (iconId != 0)
                {
                    BasePrototype basePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(iconId);
                    AtlasManager.SetSpriteName(sprite_Head, basePrototype.Icon);
                    AtlasManager.SetSpriteName(sprite_QualityBorder, basePrototype.BackIcon1);

                    lable_Name.text = Utilities.GetQualityColorStr(basePrototype.Quality) + basePrototype.Name;
                    lable_Introduce.text = basePrototype.Desc;
                    lable_Num.text = string.Empty + cellCount;
                }
            }
            //声望数量
            int propsId = 0;
            // The value read here is the same price the exchange click compares with the player's
            // prestige, and it goes straight into the price label.
            if (shopInfo.GetShopPrice(out propsId))
            {
                lable_NeedReputation.text = string.Empty + propsId;
            }
            //限购次数
            int key= 0 ;
            int value = 0;
            // The key picks which of the two limit panels is visible; any other key leaves both
            // panels as they were. Both labels get the same count, so whichever panel is shown
            // displays it.
            if (shopInfo.GetAmountLimit(out key,out value))
            {
                if (key == 1000116)
                {
                    obj_Lifelong.SetActive(false);
                    obj_Everyday.SetActive(true);
                    //每日限购
                }
                else if (key == 1000117)
                {
                    obj_Everyday.SetActive(false);
                    obj_Lifelong.SetActive(true);
                    //终身限购
                }                
                lable_EverydayTime.text = string.Empty + num;
                lable_LifelongTime.text = string.Empty + num;
            }
            //等级限制
            if (shopInfo.LevelLimit == 1)
            {
                //1级不需要限制
                obj_Limit.SetActive(false);
            }
            lable_NeedLimit.text = string.Empty + shopInfo.LevelLimit;
        }
    }

    /// <summary>
    /// The branches test the prototype's type in order, so an object matching an earlier type never
    /// reaches a later branch. A failed GetShopInfo opens nothing.
    /// </summary>
    private void ButtonOnClick_HeadInfo(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        int iconId, modelId;
        if (curShopInfo.GetShopInfo(out iconId, out modelId))
        {
            BasePrototype basePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(iconId);
            if (basePrototype is EquipmentPrototype)
            {
                EquipmentPrototype equipmentPrototype = (EquipmentPrototype)basePrototype;
                // A SetID of 0 opens the plain equipment window and any other value opens the suit
                // window; both are told they were opened from the arena UI.
                if (equipmentPrototype.SetID == 0)
                {
                    //普通装备信息
                    UIManager.Instance.OpenMutexUI(false, EnumUIType.theEquipInfoUI);
                    EquipInfoUI tempUI1 = UIManager.Instance.GetUI<EquipInfoUI>(EnumUIType.theEquipInfoUI);
                    tempUI1.SetEquipInfoUIData(EquipItemData.GetEquipItemData(equipmentPrototype.PrototypeId), EnumUIType.theArenaUI);
                }
                else
                {
                    //套装装备信息
                    UIManager.Instance.OpenMutexUI(false, EnumUIType.theEquipInfoSuitUI);
                    EquipInfoSuitUI tempUI2 = UIManager.Instance.GetUI<EquipInfoSuitUI>(EnumUIType.theEquipInfoSuitUI);
                    tempUI2.SetEquipInfoSuitUIData(EquipItemData.GetEquipItemData(equipmentPrototype.PrototypeId), EnumUIType.theArenaUI);
                }
            }
            else if (basePrototype is PropsItemPrototype)
            {
                PropsItemPrototype propsItemPrototype = (PropsItemPrototype)basePrototype;
                UIManager.Instance.OpenMutexUI(false, EnumUIType.thePropInfoUI, propsItemPrototype.Icon, propsItemPrototype.BackIcon1, propsItemPrototype.Name, propsItemPrototype.Desc, propsItemPrototype.Quality, modelId);
            }
            else if (basePrototype is TalismanPrototype)
            {
                TalismanPrototype talismanPrototype = (TalismanPrototype)basePrototype;
                //手工计算羁绊人数大于0，则说明有羁绊
                if (talismanPrototype.dicFetter.Count > 0)
                {
                    //有羁绊武将的珍宝信息
                    UIManager.Instance.OpenMutexUI(false, EnumUIType.theTreasureInfoUI, EnumUIType.none, talismanPrototype);

                }
                else
                {
                    UIManager.Instance.OpenMutexUI(false, EnumUIType.theNoFetterTreasureInfoUI, EnumUIType.none, talismanPrototype);
                }

            }
            else if (basePrototype is HeroPrototype)
            {
                HeroPrototype heroPrototype = null;
                // A hero compose prototype is resolved through TargetId to the hero it produces,
                // so the hero window shows that hero.
                if (basePrototype is HeroComposePrototype)
                {
                    HeroComposePrototype heroComposePrototype = (HeroComposePrototype)basePrototype;
                    heroPrototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(heroComposePrototype.TargetId);
                }
                else
                {
                    heroPrototype = (HeroPrototype)basePrototype;
                }

                //武将信息
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theHeroInfoUI);
                HeroInfoUI tempUI = UIManager.Instance.GetUI<HeroInfoUI>(EnumUIType.theHeroInfoUI);
                tempUI.SetHeroInfoUIData(HeroItemData.GetHeroItemData(heroPrototype.PrototypeId), EnumUIType.none, EnumHeroUIListType.heroList , 0);

            }
            else if (basePrototype is EquipmentComposePrototype || basePrototype is HeroComposePrototype || basePrototype is TalismanComposePrototype)
            {
                //合成信息按钮
                UIManager.Instance.OpenMutexUI(false, EnumUIType.theAwardDescUI, iconId);
            }
        }
    }

    private void ButtonOnClick_ExChange(ButtonScript obj, System.Object args, System.Object param1, System.Object param2)
    {
        if (curShopInfo != null)
        {
            // Level and prestige come back as strings and are parsed. A level below LevelLimit
            // shows one message and too little prestige shows another; both return before the bag
            // check.
            string levelLimit = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.MajorLevel);
            int levelLimitStr = int.Parse(levelLimit);
            if (levelLimitStr < curShopInfo.LevelLimit)
            {
                UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30063));
                return;
            }
            int needPrice = 0;
            // If GetShopPrice fails, the prestige check is skipped and needPrice stays 0 for the
            // batch window.
            if (curShopInfo.GetShopPrice(out needPrice))
            {
                string mineMoney = PlayerPropertyData.Instance.GetPropertyData(EnumBaseProperties.Prestige);
                int mineProperty = int.Parse(mineMoney);
                if (mineProperty < needPrice)
                {
                    UIManager.Instance.OpenMessageTips(LanguageManager.Instance.GetText(30064));
                    return;
                }
            }
            //背包是否有空间
            if (CheckBagFull(BagType.BagType_Props, BagType.BagType_Treasure, BagType.BagType_Equip, BagType.BagType_Generals))
            {
                return;
            }
            // A count of 0 or 1 sends an exchange of exactly one item. A count of 5, for example,
            // instead opens the batch window with 5 passed as its limit.
            if (limitCount <= 1)
            {
                //执行兑换操作
                ArenaModule arenaModule = ModuleManager.Instance.GetModule<ArenaModule>();
                arenaModule.SendExchangeShopItem(curShopInfo.PrototypeId, 1);
            }
            else
            {
                //批量兑换
                int iconId = 0, modelId = 0;
                if (curShopInfo.GetShopInfo(out iconId, out modelId))
                {
                    BasePrototype basePrototype = PrototypeManager.Instance.GetPrototype<BasePrototype>(iconId);
                    // MoneyType is looked up only to give the batch window the currency icon. The
                    // window also gets the coloured item name, the player's current count of the
                    // item and the unit price.
                    BasePrototype basePrototype1 = PrototypeManager.Instance.GetPrototype<BasePrototype>(curShopInfo.MoneyType);
                    //具体物品信息
                    UIManager.Instance.OpenMutexUI(false, EnumUIType.theBatchExchangeUI);
                    BatchExchangeItemUI tempUI = UIManager.Instance.GetUI<BatchExchangeItemUI>(EnumUIType.theBatchExchangeUI);
                    tempUI.SetExchangePropsSelectNumberData(curShopInfo.PrototypeId, Utilities.GetQualityColorStr(basePrototype.Quality) + basePrototype.Name, Utilities.GetUserGoodsNum(iconId), limitCount, needPrice, basePrototype1.Icon, EnumBaseProperties.Prestige);
                }
            }
        }
    }
}
