/*
 * Parses one hero definition row: identity and class numbers, promotion links, base stats, skill
 * ids, friendship ids, and item dictionaries for talent, sale, resolve, swallow experience and
 * drop stage. Scalar attributes that are absent keep their defaults. Every list and dictionary is
 * created fresh on each load, so callers can enumerate them without null checks. Yes/no flags come
 * from integer attributes, and the float stats come from invariant-culture text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

public class MajorHeroPrototype : BasePrototype
{
    public Int32 CharactorID { get; private set; }

    public Int32 Male { get; private set; }  //性别

    public Int32 Race { get; private set; }  //职业

    public Int32 Rank { get; private set; }  //品阶

    /// <summary>
    /// NextID and NextReq are stored as raw integers; nothing in this class resolves them to other
    /// rows.
    /// </summary>
    public Int32 NextID { get; private set; }  //下阶ID分配

    public Int32 NextReq { get; private set; }  //下阶合成需求分配


    public Int32 Aptitude { get; private set; }  //资质

    public Int32 Godhood { get; private set; } //仙魂

    public Dictionary<Int32, Int32> dicTtalent;

    public Int32 Force { get; private set; } //力量

    public Int32 Spirit { get; private set; } //灵力

    public Single BaseHP { get; private set; } //生命

    public Single BaseATK { get; private set; } //物攻

    public Single BaseDEF { get; private set; }  //物挡

    public Single BaseRES { get; private set; } //法挡

    public List<Int32> skillIDList;
    //100：主动技能
    //200：被动技能1
    //300：被动技能2

    public Int32 HeroAttackType { get; private set; }

    public String PrefabPath { get; private set; }

    public List<Int32> friendshipList;

    public Boolean CanSell { get; private set; }  //是否可出售

    public Dictionary<Int32, Int32> dicSalePrice;  //出售价格

    public Boolean CanResolve { get; private set; }  //是否可分解

    public Dictionary<Int32, Int32> dicResolve;  //分解得

    /// <summary>
    /// Unlike the other properties, this setter is protected, so a subclass may change the flag
    /// after loading.
    /// </summary>
    public Boolean CanSwallow { get; protected set; }  //是否可吞噬

    public Dictionary<Int32, Int32> dicSwallowExp;  //吞噬得经验

    public Dictionary<Int32, Int32> dicDropStage;  //掉落关卡

    public Boolean CanRebirth { get; private set; }  //是否可重生

    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["charactorID"] != null)
        {
            CharactorID = Int32.Parse(data.Attributes["charactorID"].Value);
        }

        // The attribute is named Atype while the property is HeroAttackType; the XML must use the
        // attribute name.
        if (data.Attributes["Atype"] != null)
        {
            HeroAttackType = Int32.Parse(data.Attributes["Atype"].Value);
        }

        if (data.Attributes["male"] != null)
        {
            Male = Int32.Parse(data.Attributes["male"].Value);
        }

        if (data.Attributes["race"] != null)
        {
            Race = Int32.Parse(data.Attributes["race"].Value);
        }

        if (data.Attributes["rank"] != null)
        {
            Rank = Int32.Parse(data.Attributes["rank"].Value);
        }

        if (data.Attributes["nextID"] != null)
        {
            NextID = Int32.Parse(data.Attributes["nextID"].Value);
        }

        if (data.Attributes["nextReq"] != null)
        {
            NextReq = Int32.Parse(data.Attributes["nextReq"].Value);
        }

        if (data.Attributes["aptitude"] != null)
        {
            Aptitude = Int32.Parse(data.Attributes["aptitude"].Value);
        }

        if (data.Attributes["godhood"] != null)
        {
            Godhood = Int32.Parse(data.Attributes["godhood"].Value);
        }

        if (data.Attributes["force"] != null)
        {
            Force = Int32.Parse(data.Attributes["force"].Value);
        }

        if (data.Attributes["spirit"] != null)
        {
            Spirit = Int32.Parse(data.Attributes["spirit"].Value);
        }

        // The stats are parsed with Single.Parse using the invariant culture's number
        // format.
        if (data.Attributes["baseHP"] != null)
        {
            // The invariant culture makes "12.5" parse as 12.5 whatever the device locale; a
            // locale using ',' as its decimal separator would otherwise reject it or read it
            // differently.
            BaseHP = Single.Parse(data.Attributes["baseHP"].Value, CultureInfo.InvariantCulture);
        }

        if (data.Attributes["baseATK"] != null)
        {
            BaseATK = Single.Parse(data.Attributes["baseATK"].Value, CultureInfo.InvariantCulture);
        }

        if (data.Attributes["baseDEF"] != null)
        {
            BaseDEF = Single.Parse(data.Attributes["baseDEF"].Value, CultureInfo.InvariantCulture);
        }

        if (data.Attributes["baseRES"] != null)
        {
            BaseRES = Single.Parse(data.Attributes["baseRES"].Value, CultureInfo.InvariantCulture);
        }

        // skillIDList always holds exactly three entries in a fixed order: mainSkill, subSkill,
        // counterSkill. A 0 marks an absent skill, so code can index positions 0 to 2 without
        // bounds checks.
        skillIDList = new List<int>();
        if (data.Attributes["mainSkill"] != null)
        {
            skillIDList.Add(Int32.Parse(data.Attributes["mainSkill"].Value));
        }
        else 
        {
            skillIDList.Add(0);
        }

        // subSkill and counterSkill follow the same present-or-zero rule, which keeps positions 1
        // and 2 fixed.
        if (data.Attributes["subSkill"] != null)
        {
            skillIDList.Add(Int32.Parse(data.Attributes["subSkill"].Value));
        }
        else
        {
            skillIDList.Add(0);
        }
        if (data.Attributes["counterSkill"] != null)
        {
            skillIDList.Add(Int32.Parse(data.Attributes["counterSkill"].Value));
        }
        else
        {
            skillIDList.Add(0);
        }
        if (data.Attributes["prefabPath"] != null)
        {
            PrefabPath = data.Attributes["prefabPath"].Value;
        }

        // friendship is a ','-separated id list such as "2001,2002"; empty pieces are dropped and
        // other non-numeric pieces throw.
        friendshipList = new List<int>();
        List<string> famousFriend = GetPrototypeList(data, "friendship");
        foreach (string item in famousFriend)
        {
            friendshipList.Add(Int32.Parse(item));
        }


        // talent uses "key=value" pairs; both sides must be integers, and a repeated key throws.
        dicTtalent = new Dictionary<int, int>();
        Dictionary<string, string> dicTalentNum = GetPrototypeDictionary(data, "talent");
        foreach (KeyValuePair<string, string> item in dicTalentNum)
        {
            dicTtalent.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
        }

        // Only the value 1 sets the flag; 0, 2 or any other number leaves it false, and an absent
        // attribute keeps the default false. The same rule applies to canResolve, canSwallow and
        // canRebirth.
        if (data.Attributes["canSell"] != null)
        {
            Int32 canSell = Int32.Parse(data.Attributes["canSell"].Value);
            CanSell = canSell == 1;
        }

        // salePrice, resolveItem, swallowExp and dropStage are each read as integer "key=value"
        // maps like "1001=5", and an absent attribute gives an empty dictionary.
        dicSalePrice = new Dictionary<int, int>();
        Dictionary<string, string> dicSalePriceNum = GetPrototypeDictionary(data, "salePrice");
        foreach (KeyValuePair<string, string> item in dicSalePriceNum)
        {
            dicSalePrice.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
        }

        if (data.Attributes["canResolve"] != null)
        {
            Int32 canResolve = Int32.Parse(data.Attributes["canResolve"].Value);
            CanResolve = canResolve == 1;
        }

        dicResolve = new Dictionary<int, int>();
        Dictionary<string, string> dicResolveNum = GetPrototypeDictionary(data, "resolveItem");
        foreach (KeyValuePair<string, string> item in dicResolveNum)
        {
            dicResolve.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
        }

        if (data.Attributes["canSwallow"] != null)
        {
            Int32 canSwallow = Int32.Parse(data.Attributes["canSwallow"].Value);
            CanSwallow = canSwallow == 1;
        }

        // The swallow experience map is filled whether or not CanSwallow is true; the flag and the
        // map are independent here.
        dicSwallowExp = new Dictionary<int, int>();
        Dictionary<string, string> dicSwallowExpNum = GetPrototypeDictionary(data, "swallowExp");
        foreach (KeyValuePair<string, string> item in dicSwallowExpNum)
        {
            dicSwallowExp.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
        }

        dicDropStage = new Dictionary<int, int>();
        Dictionary<string, string> dicDropStageNum = GetPrototypeDictionary(data, "dropStage");
        foreach (KeyValuePair<string, string> item in dicDropStageNum)
        {
            dicDropStage.Add(Int32.Parse(item.Key), Int32.Parse(item.Value));
        }

        if (data.Attributes["canRebirth"] != null)
        {
            Int32 canRebirth = Int32.Parse(data.Attributes["canRebirth"].Value);
            CanRebirth = canRebirth == 1;
        }

        base.OnLoadData(data);
    }
}
