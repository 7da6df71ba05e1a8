/*
 * Loads a skill definition from an XML node into several lists and a few scalar properties, then
 * passes the node on to the base prototype loader. Each list attribute is a comma-separated
 * string. Every list is created fresh even when its attribute is absent, so callers get an empty
 * list rather than null. Each list keeps the order of its attribute's values.
 */
using System.Xml;
using System;
using System.Collections.Generic;

public class SkillPrototype : BasePrototype
{
    //方法Id
    public List<int> methodIDs;
    //攻击距离
    public List<EnumAttackRangeType> attackRangeTypes;
    //伤害类型
    public List<EnumDamageType> damageTypes;
    //愤怒值变化值
    public List<int> angerChangeValues;
    //愤怒值变化系数
    public List<float> angerChangeRatios;
    //伤害范围
    public List<DamageRange> damageRanges;
    //方法参数
    public List<MethodParameter> methodParameters;
    //技能名称
    public string Name { get; private set; }
    //技能描述
    public string Desc { get; private set; }
    //技能图片文字
    public string PictureWord { get; private set; }
    //种族
    public int Race { get; private set; }
    //身体技能类型
    public EnumBodySkillType BodySkillType { get; private set; }



    /// <summary>
    /// Every attribute is optional. An absent one leaves its scalar property at its default: null
    /// for strings and 0 for numbers and enums.
    /// </summary>
    protected override void OnLoadData(XmlNode data)
    {
        //技能名称
        if (data.Attributes["name"] != null)
        {
            this.Name = data.Attributes["name"].Value;
        }
        //技能描述
        if (data.Attributes["desc"] != null)
        {
            this.Desc = data.Attributes["desc"].Value;
        }

        //方法Id
        methodIDs = new List<int>();
        // Every list attribute uses this split pattern. A value containing a comma is split and
        // each piece is parsed; a single value is parsed on its own; an empty string adds nothing.
        // Each piece must be a number, or int.Parse throws FormatException and loading stops.
        if (data.Attributes["methodID"] != null)
        {
            string v = data.Attributes["methodID"].Value;
            if (v.Contains(","))
            {
                string[] strArray = v.Split(',');
                foreach (string st in strArray)
                {
                    methodIDs.Add(int.Parse(st));
                }
            }
            else if (!v.Equals(string.Empty))
            {
                methodIDs.Add(int.Parse(v));
            }
        }
        //攻击距离
        attackRangeTypes = new List<EnumAttackRangeType>();
        if (data.Attributes["attackRangeType"] != null)
        {
            string v = data.Attributes["attackRangeType"].Value;
            if (v.Contains(","))
            {
                string[] strArray = v.Split(',');
                foreach (string st in strArray)
                {
                    // The number is cast directly to the enum with no range check, so an undefined
                    // number is kept as it is.
                    attackRangeTypes.Add((EnumAttackRangeType)(int.Parse(st)));
                }
            }
            else if (!v.Equals(string.Empty))
            {
                attackRangeTypes.Add((EnumAttackRangeType)(int.Parse(v)));
            }
        }
        //伤害类型
        damageTypes = new List<EnumDamageType>();
        if (data.Attributes["damageType"] != null)
        {
            string v = data.Attributes["damageType"].Value;
            if (v.Contains(","))
            {
                string[] strArray = v.Split(',');
                foreach (string st in strArray)
                {
                    damageTypes.Add((EnumDamageType)(int.Parse(st)));
                }
            }
            else if (!v.Equals(string.Empty))
            {
                damageTypes.Add((EnumDamageType)(int.Parse(v)));
            }
        }
        //伤害范围
        damageRanges = new List<DamageRange>();
        if (data.Attributes["damageRange"] != null)
        {
            string v = data.Attributes["damageRange"].Value;
            if (v.Contains(","))
            {
                string[] strArray = v.Split(',');
                foreach (string st in strArray)
                {
                    // Each comma-separated piece gets its own DamageRange, filled by that object's
                    // Parse method.
                    DamageRange dr = new DamageRange();
                    dr.Parse(st);
                    damageRanges.Add(dr);
                }
            }
            else if (!v.Equals(string.Empty))
            {
                DamageRange dr = new DamageRange();
                dr.Parse(v);
                damageRanges.Add(dr);

            }
        }

        //愤怒值变化值
        angerChangeValues = new List<int>();
        if (data.Attributes["angerChangeValue"] != null)
        {
            string v = data.Attributes["angerChangeValue"].Value;
            if (v.Contains(","))
            {
                string[] strArray = v.Split(',');
                foreach (string st in strArray)
                {
                    angerChangeValues.Add(int.Parse(st));
                }
            }
            else if (!v.Equals(string.Empty))
            {
                angerChangeValues.Add(int.Parse(v));
            }
        }

        //愤怒值变化系数
        angerChangeRatios = new List<float>();
        if (data.Attributes["angerChangeRatio"] != null)
        {
            string v = data.Attributes["angerChangeRatio"].Value;
            // Ratios are parsed as floats in the invariant culture, so a value such as "0.5"
            // loads as a fraction.
            if (v.Contains(","))
            {
                string[] strArray = v.Split(',');
                foreach (string st in strArray)
                {
                    angerChangeRatios.Add(float.Parse(st, System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            else if (!v.Equals(string.Empty))
            {
                angerChangeRatios.Add(float.Parse(v, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        //方法参数
        methodParameters = new  List<MethodParameter>();
        if (data.Attributes["methodParameter"] != null)
        {
            string v = data.Attributes["methodParameter"].Value;
            if (v.Contains(","))
            {
                string[] strArray = v.Split(',');
                foreach (string st in strArray)
                {
                    // Method parameters follow the same pattern, with one MethodParameter per
                    // comma-separated piece.
                    MethodParameter mp = new MethodParameter();
                    mp.Parse(st);
                    methodParameters.Add(mp);
                }
            }
            else if (!v.Equals(string.Empty))
            {
                MethodParameter mp = new MethodParameter();
                mp.Parse(v);
                methodParameters.Add(mp);
            }
        }

        //种族
        if (data.Attributes["race"] != null)
        {
            // race and skillType are single values, not lists; skillType is stored as the body
            // skill type enum.
            this.Race = int.Parse(data.Attributes["race"].Value);
        }
        //身体技能类型
        if (data.Attributes["skillType"] != null)
        {
            this.BodySkillType = (EnumBodySkillType)(int.Parse(data.Attributes["skillType"].Value));
        }
        //技能图片文字
        if (data.Attributes["pictureWord"] != null)
        {
            this.PictureWord = data.Attributes["pictureWord"].Value;
        }


        // The base class's loading runs last, after all skill fields are set.
        base.OnLoadData(data);
    }
}
