/*
 * Turns a soldier's level into property bonuses from the table entry whose ID is the soldier's
 * GreatSoldierPro.HeroAttackType. The entry's property list is indexed by (level - 1) % 10, so the
 * pattern repeats every ten levels. The amount is ceil(level / 5) times Quality, and ten times
 * that for property 100011. One overload gives the bonus for the current level; the other gives
 * one bonus for every level from 1 up to it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// One bonus produced by the list overload: the property ID and the amount it adds.
/// </summary>
public class LikeabilityAddAttribute
{
    public int proId;
    public int proValue;
}
public class LikeabilityPrototype : BasePrototype
{
    public LikeabilityPrototype()
    {

    }
    /// <summary>
    /// 等级
    /// </summary>
    public int Level { get; private set; }

    /// <summary>
    /// Property IDs by slot; slot n serves levels n+1, n+11, n+21 and so on. Stays null when the
    /// entry has no property attribute.
    /// </summary>
    public List<int> Prototype { get; private set; }


    protected override void OnLoadData(XmlNode data)
    {
        if (data.Attributes["level"] != null)
        {
            Level = Int32.Parse(data.Attributes["level"].Value);
        }
        //属性
        if (data.Attributes["property"] != null)
        {
            Prototype = new List<int>();
            List<string> proList = GetPrototypeList(data, "property");
            for (int i = 0; i < proList.Count; i++)
            {
                Prototype.Add(Int32.Parse(proList[i]));
            }
        }
        //调用父类的实现
        base.OnLoadData(data);
    }
    /// <summary>
    /// 根据派系类型，将要添加的属性及对应的数值计算出来
    /// </summary>
    /// <param name="tempItemData">数据</param>
    /// <param name="pId">属性id</param>
    /// <param name="proValue">数值</param>
    /// <returns></returns>
    public static bool GetGreatSoldierProperty(GreatSoldierItemData tempItemData, out int pId, out int proValue)
    {
        // Both outputs are zeroed first, so every false return leaves them at 0.
        pId = 0;
        proValue = 0;
        //根据武将原型Id从原表中找到派系类型
        LikeabilityPrototype data = PrototypeManager.Instance.GetPrototype<LikeabilityPrototype>(tempItemData.GreatSoldierPro.HeroAttackType);
        if (data != null)
        {
            if (tempItemData.Level > 0)
            {
                //重复执行
                int checkTimes = (tempItemData.Level - 1) % 10;
                // Example: Level 13 gives slot 12 % 10 = 2. With Quality 4 the amount is ceil(13 /
                // 5) = 3, times 4, which is 12, or 120 for property 100011. A slot past the end of
                // the list falls through to false.
                if (checkTimes >= 0 && checkTimes < data.Prototype.Count)
                {
                    pId = data.Prototype[checkTimes];
                    //当属性为血量时
                    if (pId == 100011)
                    {
                        proValue = (Mathf.CeilToInt(((float)(tempItemData.Level)) / 5) * tempItemData.GreatSoldierPro.Quality) * 10;
                    }
                    else
                    {
                        proValue = Mathf.CeilToInt(((float)(tempItemData.Level)) / 5) * tempItemData.GreatSoldierPro.Quality;
                    }
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// 重置一键培养属性数值
    /// </summary>
    /// <param name="tempItemData">数据</param>
    /// <param name="addAttributeList">属性数值</param>
    /// <returns></returns>
    public static bool GetGreatSoldierProperty(GreatSoldierItemData tempItemData, out List<LikeabilityAddAttribute> addAttributeList)
    {
        // Created before any check, so a false return still hands back an empty list, not null.
        addAttributeList = new List<LikeabilityAddAttribute>();
        //根据武将原型Id从原表中找到派系类型
        LikeabilityPrototype data = PrototypeManager.Instance.GetPrototype<LikeabilityPrototype>(tempItemData.GreatSoldierPro.HeroAttackType);
        if (data != null)
        {
            if (tempItemData.Level > 0)
            {
                //重复执行
                for (int j = 1; j <= tempItemData.Level; j++)
                {
                    int checkTimes = (j - 1) % 10;
                    // Levels whose slot is not in the list are skipped, so the result may be
                    // shorter than Level. Entries stay in level order, and one property ID can
                    // recur with growing amounts.
                    if (checkTimes >= 0 && checkTimes < data.Prototype.Count)
                    {

                        LikeabilityAddAttribute tempAttribute = new LikeabilityAddAttribute();
                        tempAttribute.proId = data.Prototype[checkTimes];
                        //当属性为血量时
                        if (tempAttribute.proId == 100011)
                        {
                            tempAttribute.proValue = (Mathf.CeilToInt(((float)(j)) / 5) * tempItemData.GreatSoldierPro.Quality) * 10;
                        }
                        else
                        {
                            tempAttribute.proValue = Mathf.CeilToInt(((float)(j)) / 5) * tempItemData.GreatSoldierPro.Quality;
                        }
                        addAttributeList.Add(tempAttribute);
                    }
                }
                // True even when no level produced an entry.
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }
}
