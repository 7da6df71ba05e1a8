/*
 * Loads one hero or monster definition from an XML node into typed fields and offers three ways to
 * turn it into combat stats. HeroPrototype parses the attributes and records a static
 * charactor-ID-to-prototype-ID index used by GetHeroProByCharactor. It also provides sale price
 * and base experience helpers. HeroPrototypeCalculate applies level scaling to the base stats,
 * either as read-only properties or by writing the results into a hero record through HeroModule
 * or into an ItemData. MonsterPrototypeCalculate does the same with the unscaled base stats. The
 * scaling formulas are repeated in several places and must be changed together.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class HeroPrototype : BasePrototype
{
    static public float[] bloodBaseGrow = new float[] { 0, 5, 10, 10, 15, 15, 20, 20, 20, 20, 25, 25, 30, 35 };
    /// <summary>
    /// Shared by all HeroPrototype instances. It maps a CharactorID to the PrototypeId of the first
    /// loaded prototype that carried it; later prototypes with the same CharactorID are not
    /// recorded.
    /// </summary>
    static Dictionary<int, int> dicCharactor = new Dictionary<int, int>();
    public string TypeIcon { get; private set; }
    public int CharactorID { get; private set; }
    public string PrefabPath { get; set; }
    public int Male { get; private set; }
    public int Race { get; private set; }
    public int Rank { get; private set; }
    public int NextID { get; private set; }
    public int NextReq { get; private set; }
    public int Aptitude { get; private set; }
    public int Godhood { get; private set; }
    public int Force { get; private set; }
    public int Spirit { get; private set; }
    public float BaseHP { get; private set; }
    public float BaseATK { get; private set; }
    public float BaseDEF { get; private set; }
    public float BaseRES { get; private set; }
    public int HeroAttackType { get; private set; }
    public bool CanSell { get; private set; }
    public bool CanResolve { get; private set; }
    public bool CanSwallow { get; protected set; }
    public bool CanRebirth { get; private set; }
    public bool IsAutoAddHero { get; private set; }
    /// <summary>
    /// Kept as a field rather than an auto-property because OnLoadData writes x, y and z one at a
    /// time, and writing a component of a struct returned by a property does not compile. Stays
    /// Vector3.one when scale is missing or has fewer than three parts.
    /// </summary>
    Vector3 UImoduleScal = Vector3.one;
    public Vector3 UIScal
    {
        get { return UImoduleScal; }
    }
    public int Boss { get; private set; }
    /// <summary>
    /// Same pattern as UImoduleScal, filled from the scaleZ attribute instead.
    /// </summary>
    Vector3 scal = Vector3.one;
    public Vector3 Scal
    {
        get { return scal; }
    }
    /// <summary>
    /// All parts of the prefabPath attribute; PrefabPath takes the first one.
    /// </summary>
    public List<string> prefabPathList;

    /// <summary>
    /// Always holds three entries after loading, in this order: main, sub and counter skill IDs,
    /// with 0 for any that is absent.
    /// </summary>
    public List<int> skillIDList;

    public List<int> friendshipList;
    /// <summary>
    /// The talent, sale price, resolve item, swallow experience and drop stage tables are each
    /// rebuilt on every load from the matching dictionary attribute. Keys and values are parsed as
    /// ints, and a repeated key makes Dictionary.Add throw.
    /// </summary>
    public Dictionary<int, int> dicTtalent;
    public Dictionary<int, int> dicSalePrice;
    public Dictionary<int, int> dicResolve;
    public Dictionary<int, int> dicSwallowExp;
    public Dictionary<int, int> dicDropStage;
    public List<int> buySignList;



    /// <summary>
    /// Reads each optional attribute and leaves the property at its default when the attribute is
    /// absent, then calls base.OnLoadData last. Numbers go through int.Parse or float.Parse, so
    /// malformed text throws FormatException and stops the load.
    /// </summary>
    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["typeIcon"] != null)
        {
            TypeIcon = data.Attributes["typeIcon"].Value;
        }
        if (data.Attributes["charactorID"] != null)
        {
            CharactorID = int.Parse(data.Attributes["charactorID"].Value);
        }
        // Registers this prototype in the static index. It uses CharactorID as parsed just above,
        // which is 0 when the attribute is missing, and PrototypeId as it stands before
        // base.OnLoadData runs.
        if (!dicCharactor.ContainsKey(CharactorID))
        {
            dicCharactor.Add(CharactorID, PrototypeId);
        }
        if (data.Attributes["Atype"] != null)
        {
            HeroAttackType = int.Parse(data.Attributes["Atype"].Value);
        }
        if (data.Attributes["male"] != null)
        {
            Male = int.Parse(data.Attributes["male"].Value);
        }
        if (data.Attributes["race"] != null)
        {
            Race = int.Parse(data.Attributes["race"].Value);
        }
        if (data.Attributes["rank"] != null)
        {
            Rank = int.Parse(data.Attributes["rank"].Value);
        }
        if (data.Attributes["nextID"] != null)
        {
            NextID = int.Parse(data.Attributes["nextID"].Value);
        }
        if (data.Attributes["nextReq"] != null)
        {
            NextReq = int.Parse(data.Attributes["nextReq"].Value);
        }
        if (data.Attributes["aptitude"] != null)
        {
            Aptitude = int.Parse(data.Attributes["aptitude"].Value);
        }
        // 新增自动吞噬字段， 默认 0 ，表示不可自动吞噬 ；1 ，表示可以自动吞噬
        if (data.Attributes["autoSwallow"] != null)
        {
            int autoSwallowValue = int.Parse(data.Attributes["autoSwallow"].Value);
            // Any value other than exactly 1, for example 2, leaves the flag false.
            IsAutoAddHero = (autoSwallowValue == 1) ? true : false;
        }
        if (data.Attributes["godhood"] != null)
        {
            Godhood = int.Parse(data.Attributes["godhood"].Value);
        }
        if (data.Attributes["force"] != null)
        {
            Force = int.Parse(data.Attributes["force"].Value);
        }
        if (data.Attributes["spirit"] != null)
        {
            Spirit = int.Parse(data.Attributes["spirit"].Value);
        }
        if (data.Attributes["baseHP"] != null)
        {
            // The base stats are parsed with the invariant culture, so a decimal point reads the
            // same whatever the device locale.
            BaseHP = float.Parse(data.Attributes["baseHP"].Value, System.Globalization.CultureInfo.InvariantCulture);
        }
        if (data.Attributes["baseATK"] != null)
        {
            BaseATK = float.Parse(data.Attributes["baseATK"].Value, System.Globalization.CultureInfo.InvariantCulture);
        }
        if (data.Attributes["baseDEF"] != null)
        {
            BaseDEF = float.Parse(data.Attributes["baseDEF"].Value, System.Globalization.CultureInfo.InvariantCulture);
        }
        if (data.Attributes["baseRES"] != null)
        {
            BaseRES = float.Parse(data.Attributes["baseRES"].Value, System.Globalization.CultureInfo.InvariantCulture);
        }
        skillIDList = new List<int>();
        if (data.Attributes["mainSkill"] != null)
        {
            skillIDList.Add(int.Parse(data.Attributes["mainSkill"].Value));
        }
        else
        {
            skillIDList.Add(0);
        }
        if (data.Attributes["subSkill"] != null)
        {
            skillIDList.Add(int.Parse(data.Attributes["subSkill"].Value));
        }
        else
        {
            skillIDList.Add(0);
        }

        if (data.Attributes["counterSkill"] != null)
        {
            skillIDList.Add(int.Parse(data.Attributes["counterSkill"].Value));
        }
        else
        {
            skillIDList.Add(0);
        }
        // Indexing [0] needs at least one prefabPath entry; an empty list makes the load throw.
        prefabPathList = GetPrototypeList(data, "prefabPath");
        PrefabPath = prefabPathList[0];
        friendshipList = new List<int>();
        List<string> temp = GetPrototypeList(data, "friendship");
        foreach (var item in temp)
        {
            friendshipList.Add(int.Parse(item));
        }
        dicTtalent = new Dictionary<int, int>();
        Dictionary<string, string> talent = GetPrototypeDictionary(data, "talent");
        foreach (var item in talent)
        {
            dicTtalent.Add(int.Parse(item.Key), int.Parse(item.Value));
        }
        // canSell, canResolve, canSwallow and canRebirth are true only for the value 1; an absent
        // attribute leaves them false.
        if (data.Attributes["canSell"] != null)
        {
            int canSell = int.Parse(data.Attributes["canSell"].Value);
            CanSell = canSell == 1;
        }
        dicSalePrice = new Dictionary<int, int>();
        Dictionary<string, string> salePrice = GetPrototypeDictionary(data, "salePrice");
        foreach (var item in salePrice)
        {
            dicSalePrice.Add(int.Parse(item.Key), int.Parse(item.Value));
        }
        if (data.Attributes["canResolve"] != null)
        {
            int canResolve = int.Parse(data.Attributes["canResolve"].Value);
            CanResolve = canResolve == 1;
        }
        dicResolve = new Dictionary<int, int>();
        Dictionary<string, string> resolveItem = GetPrototypeDictionary(data, "resolveItem");
        foreach (var item in resolveItem)
        {
            dicResolve.Add(int.Parse(item.Key), int.Parse(item.Value));
        }
        if (data.Attributes["canSwallow"] != null)
        {
            int canSwallow = int.Parse(data.Attributes["canSwallow"].Value);
            CanSwallow = canSwallow == 1;
        }
        dicSwallowExp = new Dictionary<int, int>();
        Dictionary<string, string> swallowExp = GetPrototypeDictionary(data, "swallowExp");
        foreach (var item in swallowExp)
        {
            dicSwallowExp.Add(int.Parse(item.Key), int.Parse(item.Value));
        }

        dicDropStage = new Dictionary<int, int>();
        Dictionary<string, string> dropStage = GetPrototypeDictionary(data, "dropStage");
        foreach (var item in dropStage)
        {
            dicDropStage.Add(int.Parse(item.Key), int.Parse(item.Value));
        }


        if (data.Attributes["canRebirth"] != null)
        {
            int canRebirth = int.Parse(data.Attributes["canRebirth"].Value);
            CanRebirth = canRebirth == 1;
        }

        // 模型比例
        if (data.Attributes["scale"] != null)
        {
            List<string> listScale = GetPrototypeList(data, "scale");
            // With fewer than three parts the scale keeps its previous value; any parts after the
            // third are not read.
            if (listScale.Count > 2)
            {
                UImoduleScal.x = float.Parse(listScale[0]);
                UImoduleScal.y = float.Parse(listScale[1]);
                UImoduleScal.z = float.Parse(listScale[2]);
            }
        }

        // 模型比例 Z轴
        if (data.Attributes["scaleZ"] != null)
        {
            List<string> listScaleZ = GetPrototypeList(data, "scaleZ");
            if (listScaleZ.Count > 2)
            {
                scal.x = float.Parse(listScaleZ[0]);
                scal.y = float.Parse(listScaleZ[1]);
                scal.z = float.Parse(listScaleZ[2]);
            }
        }
        // Reset to 0 first, so a missing isBoss attribute gives 0. Any integer present is kept as
        // it is, not just 0 or 1.
        Boss = 0;
        if (data.Attributes["isBoss"] != null)
        {
            int isBoss = int.Parse(data.Attributes["isBoss"].Value);
            Boss = isBoss;
        }
        // Buy sign IDs from the buySign list attribute, one int per part.
        buySignList = new List<int>();
        List<string> signList = GetPrototypeList(data, "buySign");
        foreach (var item in signList)
        {
            buySignList.Add(int.Parse(item));
        }
        base.OnLoadData(data);
    }

    /// <summary>
    /// Returns null when no prototype registered this charactor ID. Otherwise it fetches the
    /// prototype from PrototypeManager by the stored ID, so it only finds prototypes whose
    /// OnLoadData has already run.
    /// </summary>
    public static HeroPrototype GetHeroProByCharactor(int charactorId)
    {
        HeroPrototype charactorPro = null;
        if (dicCharactor.ContainsKey(charactorId))
        {
            charactorPro = PrototypeManager.Instance.GetPrototype<HeroPrototype>(dicCharactor[charactorId]);
        }
        return charactorPro;
    }
    /// <summary>
    /// The first value in dicSalePrice's enumeration, or 0 when the table is empty. With several
    /// entries, which one comes first follows the dictionary's enumeration order, not key order.
    /// Example: a salePrice with a single pair whose value is 500 gives 500.
    /// </summary>
    public int SellPrice
    {
        get
        {
            int currentPrice = 0;
            List<int> priceList = new List<int>(this.dicSalePrice.Values);
            if (priceList != null && priceList.Count > 0)
            {
                currentPrice = priceList[0];
            }


            return currentPrice;
        }
    }
    /// <summary>
    /// 初始经验
    /// </summary>
    /// <returns></returns>
    public int GetBaseExp()
    {
        // Sums the swallow experience entries keyed 100062. Keys are unique, so the result is that
        // one entry's value, or 0 when it is absent.
        int curExp = 0;
        foreach (var item in dicSwallowExp)
        {
            if (item.Key == 100062)
            {
                curExp += item.Value;
            }
        }
        return curExp;
    }
}

/// <summary>
/// 英雄数据 计算工具
/// </summary>
public class HeroPrototypeCalculate
{
    /// <summary>
    /// The stat properties read this directly, so it must be non-null before any of them is used.
    /// </summary>
    public HeroPrototype heroPrototype;
    /// <summary>
    /// Fixed at construction; every stat property scales by it.
    /// </summary>
    private int level;
    /// <summary>
    /// 英雄数据 计算工具
    /// </summary>
    /// <param name="prototypeID">原型id</param>
    /// <param name="level">等级</param>
    public HeroPrototypeCalculate(int prototypeID, int level)
    {
        heroPrototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(prototypeID);
        this.level = level;
    }
    /// <summary>
    /// 英雄数据 计算工具
    /// </summary>
    /// <param name="heroPrototype">HeroPrototype 对象</param>
    /// <param name="level">等级</param>
    public HeroPrototypeCalculate(HeroPrototype heroPrototype, int level)
    {
        this.heroPrototype = heroPrototype;
        this.level = level;
    }
    /// <summary>
    /// 攻击力 
    /// </summary>
    public float Attack
    {
        get
        {
            // Attack rises by Aptitude per level. Example: BaseATK 100, Aptitude 40 and level 5
            // give 100 + 200 = 300.
            return heroPrototype.BaseATK + (float)level * heroPrototype.Aptitude;
        }
    }
    /// <summary>
    /// 血量
    /// </summary>
    public float HP
    {
        get
        {
            // Aptitude / 20f is float division, so Aptitude 30 counts as 1.5. Example: Aptitude
            // 40, Godhood 10 and level 5 give BaseHP + 5 × (2 × 60) = BaseHP + 600.
            return heroPrototype.BaseHP +
                level * (heroPrototype.Aptitude / 20f * (heroPrototype.Godhood + 50f));
        }
    }
    /// <summary>
    /// 物防  攻击力/4 
    /// </summary>
    public float PhysicalDefense
    {
        get
        {
            // Example: Aptitude 40 at level 5 adds 5 × 40 / 4 = 50 on top of BaseDEF.
            return heroPrototype.BaseDEF + (float)level * heroPrototype.Aptitude / 4f;
        }
    }
    /// <summary>
    /// 法防  攻击力/4 
    /// </summary>
    public float MagicDefense
    {
        get
        {
            // Grows at the same quarter rate as PhysicalDefense, on top of BaseRES.
            return heroPrototype.BaseRES + (float)level * heroPrototype.Aptitude / 4f;
        }
    }
    /// <summary>
    /// 添加基础属性
    /// </summary>
    /// <param name="heroID">英雄ID</param>
    /// <param name="prototypeID">原型ID</param>
    /// <param name="level">等级</param>
    static public void AddBasePrototype(long heroID, int prototypeID, int level)
    {
        // Looks the prototype up by ID and passes it to the HeroPrototype overload, which writes
        // the values.
        HeroPrototype heroPro = PrototypeManager.Instance.GetPrototype<HeroPrototype>(prototypeID);
        HeroModule hero = ModuleManager.Instance.GetModule<HeroModule>();
        AddBasePrototype(heroID, heroPro, level);
    }
    /// <summary>
    /// 添加基础攻防数值
    /// </summary>
    /// <param name="heroID">英雄ID</param>
    /// <param name="heroPrototype">基础对象</param>
    /// <param name="level">等级</param>
    static public void AddBasePrototype(long heroID, HeroPrototype heroPrototype, int level)
    {
        // Writes attack, HP and both defences into the bases system of the hero record for heroID,
        // using the same formulas as the HeroPrototypeCalculate properties. Unlike the ItemData
        // overload, it does not write Force, Spirit or Godhood.
        HeroModule hero = ModuleManager.Instance.GetModule<HeroModule>();
        // 添加属性特技
        hero.SetHeroItemData(heroID, PropertiesRelationSystem.bases, EnumSpriteProperties.Attack, heroPrototype.BaseATK + (float)level * heroPrototype.Aptitude);

        hero.SetHeroItemData(heroID, PropertiesRelationSystem.bases, EnumSpriteProperties.HP,
         heroPrototype.BaseHP + level * (heroPrototype.Aptitude / 20f * (heroPrototype.Godhood + 50f)));

        hero.SetHeroItemData(heroID, PropertiesRelationSystem.bases, EnumSpriteProperties.PhysicalDefense,
         heroPrototype.BaseDEF + (float)level * heroPrototype.Aptitude / 4f);

        hero.SetHeroItemData(heroID, PropertiesRelationSystem.bases, EnumSpriteProperties.MagicDefense, heroPrototype.BaseRES + (float)level * heroPrototype.Aptitude / 4f);
    }
    /// <summary>
    /// 添加基础属性
    /// </summary>
    /// <param name="data">ItemData 对象</param>
    /// <param name="prototypeID">原型ID</param>
    /// <param name="level">等级</param>
    static public void AddBasePrototype(ItemData data, int prototypeID, int level)
    {
        HeroPrototype heroPro = PrototypeManager.Instance.GetPrototype<HeroPrototype>(prototypeID);
        AddBasePrototype(data, heroPro, level);
    }
    /// <summary>
    /// 添加基础属性
    /// </summary>
    /// <param name="data">ItemData 对象</param>
    /// <param name="heroPrototype">基础对象</param>
    /// <param name="level">等级</param>
    static public void AddBasePrototype(ItemData data, HeroPrototype heroPrototype, int level)
    {
        // Writes the same four level-scaled values into the ItemData's bases system, then Force,
        // Spirit and Godhood unscaled from the prototype.
        HeroModule hero = ModuleManager.Instance.GetModule<HeroModule>();
        // 添加属性特技
        data.SetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Attack, heroPrototype.BaseATK + (float)level * heroPrototype.Aptitude);

        data.SetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.HP,
         heroPrototype.BaseHP + level * (heroPrototype.Aptitude / 20f * (heroPrototype.Godhood + 50f)));

        data.SetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.PhysicalDefense,
         heroPrototype.BaseDEF + (float)level * heroPrototype.Aptitude / 4f);

        data.SetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.MagicDefense, heroPrototype.BaseRES + (float)level * heroPrototype.Aptitude / 4f);

        data.SetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Force, heroPrototype.Force);
        
        data.SetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Spirit, heroPrototype.Spirit);

        data.SetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Godhood, heroPrototype.Godhood);
    }
}
/// <summary>
/// 怪物数据 计算工具
/// </summary>
public class MonsterPrototypeCalculate
{
    /// <summary>
    /// Monster stats do not depend on level, so no level is stored.
    /// </summary>
    HeroPrototype heroPrototype;
    /// <summary>
    /// 怪物数据 计算工具
    /// </summary>
    /// <param name="prototypeID">原型id</param>
    public MonsterPrototypeCalculate(int prototypeID)
    {
        heroPrototype = PrototypeManager.Instance.GetPrototype<HeroPrototype>(prototypeID);
    }
    /// <summary>
    /// 怪物数据 计算工具
    /// </summary>
    /// <param name="heroPrototype">HeroPrototype 对象</param>
    public MonsterPrototypeCalculate(HeroPrototype heroPrototype)
    {
        this.heroPrototype = heroPrototype;
    }
    /// <summary>
    /// 攻击力 
    /// </summary>
    public float Attack
    {
        get
        {
            // Each monster stat is the prototype's base value with no level scaling.
            return heroPrototype.BaseATK;
        }
    }
    /// <summary>
    /// 血量
    /// </summary>
    public float HP
    {
        get
        {
            return heroPrototype.BaseHP;
        }
    }
    /// <summary>
    /// 物防
    /// </summary>
    public float PhysicalDefense
    {
        get
        {
            return heroPrototype.BaseDEF;
        }
    }
    /// <summary>
    /// 法防
    /// </summary>
    public float MagicDefense
    {
        get
        {
            return heroPrototype.BaseRES;
        }
    }
    /// <summary>
    /// 添加怪物基础属性
    /// <param name="data">ItemData 对象</param>
    /// <param name="prototypeID">原型ID</param>
    /// </summary>
    static public void AddBasePrototype(MonsterItemData data, int prototypeID)
    {
        HeroPrototype heroPro = PrototypeManager.Instance.GetPrototype<HeroPrototype>(prototypeID);
        AddBasePrototype(data, heroPro);
    }
    /// <summary>
    /// 添加怪物基础属性
    /// <param name="data">ItemData 对象</param>
    /// <param name="heroPrototype">基础对象</param>
    /// </summary>
    static public void AddBasePrototype(MonsterItemData data, HeroPrototype heroPrototype)
    {
        // Writes all seven base values unscaled into the monster's bases system, matching the
        // getters above.
        HeroModule hero = ModuleManager.Instance.GetModule<HeroModule>();
        // 添加属性特技
        data.SetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Attack, heroPrototype.BaseATK);

        data.SetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.HP,
         heroPrototype.BaseHP);

        data.SetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.PhysicalDefense,
         heroPrototype.BaseDEF);

        data.SetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.MagicDefense, heroPrototype.BaseRES);

        data.SetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Force, heroPrototype.Force);

        data.SetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Spirit, heroPrototype.Spirit);

        data.SetPropertiesBySystem(PropertiesRelationSystem.bases, EnumSpriteProperties.Godhood, heroPrototype.Godhood);
    }
}
