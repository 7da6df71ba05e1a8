/*
 * Reads a pet row. It copies the prefab and full-icon paths as strings, parses several integer
 * attributes, and builds two maps: PetTalentDic from "petTalent" and dictDropStage from
 * "dropStage". An absent attribute leaves its member at its default, so both maps stay null when
 * their attributes are missing. PetTalentList is not filled by this loader.
 */
using System;
using System.Collections.Generic;
using System.Xml;

public class PetPrototype : BasePrototype
{

    public PetPrototype()
    {

    }

    /// <summary>
    /// 模型路径
    /// </summary>
    public string Prefeb { get; private set; }
    /// <summary>
    /// 初始背印编号
    /// </summary>
    public int InitialPrint { get; private set; }
    /// <summary>
    /// 特技的上限（宠物自己有的最多2个，再加随机的3个）
    /// </summary>
    public int SkillLimit { get; private set; }
    /// <summary>
    /// 宠物技能可产生的最多特技数(最多有孔数的特技，多余的孔会为空)
    /// </summary>
    public int SkillSlots { get; private set; }

    /// <summary>
    /// 三种宠物属性
    /// </summary>
    public List<int> PetTalentList;
    /// <summary>
    /// Talent key mapped to value, parsed from "petTalent".
    /// </summary>
    public Dictionary<int, int> PetTalentDic;

    /**
     * 每个宠物的特殊技能
     */
    public int PetSpecialSkillID;

    /// <summary>
    /// Built from the "dropStage" attribute through GetPrototypeDictionary. Stays null when that
    /// attribute is absent.
    /// </summary>
    public Dictionary<int, int> dictDropStage;

    /**
     * 基础经验
     */
    public int BaseExp { get; private set; }

    /// <summary>
    /// 技能质量
    /// </summary>
    public int SkillQuality { get; private set; }
    /// <summary>
    /// 宠物可封印技能数范围
    /// </summary>
    public int LockNum { get; private set; }
    /// <summary>
    /// UI里面宠物全身像路径
    /// </summary>
    public string FullIcon { get; private set; }
    /**
	 * 加载Xml数据
	 */
    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["prefabPath"] != null)
        {
            Prefeb = data.Attributes["prefabPath"].Value;
        }
        if (data.Attributes["initialPrint"] != null)
        {
            InitialPrint = int.Parse(data.Attributes["initialPrint"].Value);
        }
        if (data.Attributes["skillLimit"] != null)
        {
            SkillLimit = int.Parse(data.Attributes["skillLimit"].Value);
        }
        if (data.Attributes["skillSlots"] != null)
        {
            SkillSlots = int.Parse(data.Attributes["skillSlots"].Value);
        }
        if (data.Attributes["petTalent"] != null)
        {
            Dictionary<int, int> dic = new Dictionary<int, int>();
            // The string is split by hand instead of through GetPrototypeDictionary: "1=10,2=20"
            // gives {1:10, 2:20}. An item without "=" throws, and so does a repeated key.
            string[] talent = data.Attributes["petTalent"].Value.Split(',');
            foreach (string item in talent)
            {
                string[] temp = item.Split('=');
                dic.Add(int.Parse(temp[0]), int.Parse(temp[1]));
            }
            // The map is assigned only after every entry has parsed, so a throw leaves
            // PetTalentDic unchanged.
            PetTalentDic = dic;
        }

        if (data.Attributes["petSpecialSkillID"] != null)
        {
            PetSpecialSkillID = int.Parse(data.Attributes["petSpecialSkillID"].Value);
        }
        if (data.Attributes["dropStage"] != null)
        {
            dictDropStage = new Dictionary<int, int>();
            Dictionary<string, string> dic = GetPrototypeDictionary(data, "dropStage");
            foreach (KeyValuePair<string, string> item in dic)
            {
                dictDropStage.Add(int.Parse(item.Key), int.Parse(item.Value));
            }
        }
        if (data.Attributes["baseExp"] != null)
        {
            BaseExp = int.Parse(data.Attributes["baseExp"].Value);
        }

        if (data.Attributes["skillQuality"] != null)
        {
            SkillQuality = int.Parse(data.Attributes["skillQuality"].Value);
        }

        if (data.Attributes["lockNum"] != null)
        {
            LockNum = int.Parse(data.Attributes["lockNum"].Value);
        }
        if (data.Attributes["fullIcon"] != null)
        {
            FullIcon = data.Attributes["fullIcon"].Value;
        }
        base.OnLoadData(data);
    }
}
