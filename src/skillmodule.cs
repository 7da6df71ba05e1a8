/*
 * Runs combat skills as a chain of method prototypes. SkillItem wraps a skill prototype and a
 * cursor, currentIndex, into its methodIDs list. SkillModule builds a Method for a given method
 * prototype, starts it at once with ProcessMethod and keeps it in a list. OnUpdate drops finished
 * methods each frame, and ReleaseMethodList or CancelMethodList ends or cancels every live one
 * before clearing. OnLoad fills lookup tables that map attack enums to classes named after them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 技能类
/// </summary>
public class SkillItem
{
    private int skillID;
    private SkillPrototype skillPrototype;
    public int currentIndex;
    public int skillIndexCount;
    public EnumSkillType skillType;

    public SkillItem(int skillID)
    {
        this.skillID = skillID;
        // skillIndexCount is taken from the prototype's methodIDs, so the prototype must exist and
        // have that list.
        skillPrototype = PrototypeManager.Instance.GetPrototype<SkillPrototype>(skillID);
        skillIndexCount = skillPrototype.methodIDs.Count;
        this.currentIndex = 0;
    }

    /// <summary>
    /// Builds a one-off prototype holding a single parameter parsed from "1:" plus the given text;
    /// skillID, skillIndexCount and methodIDs keep their defaults.
    /// </summary>
    public SkillItem(string methodParameter)
    {
        this.skillPrototype = new SkillPrototype();
        this.skillPrototype.methodParameters = new List<MethodParameter>();
        MethodParameter para = new MethodParameter();
        para.Parse("1:" + methodParameter);
        this.skillPrototype.methodParameters.Add(para);
    }

    public int SkillID
    {
        get
        {
            return skillID;
        }
        set
        {
            this.skillID = value;
        }
    }

    public SkillPrototype SKillPrototype
    {
        get
        {
            return skillPrototype;
        }
    }

    public void OnUpdate(float ElapsedSeconds)
    {
    }

    public bool IsSkillEnd()
    {
        // True when the cursor is on the last method; with 3 methods that is currentIndex 2. With
        // a count of 0 it is never true.
        return (this.currentIndex + 1) == this.skillIndexCount;
    }
}
/// <summary>
/// 技能管理类
/// </summary>
public class SkillModule : BaseObject, ILoadServerSourceData, IUpdate
{
    /// <summary>
    /// Methods started by this module and not yet finished, released or cancelled.
    /// </summary>
    private List<Method> MethodManagerList;
    public Dictionary<EnumUnderAttackType, Type> underAttackTypeList = new Dictionary<EnumUnderAttackType, Type>();
    public Dictionary<EnumAttackRangeType, Type> attackRangeTypeList = new Dictionary<EnumAttackRangeType, Type>();
    public Dictionary<string, Type> BMDMethodUnitTypeList = new Dictionary<string, Type>();

    public SkillModule()
    {
        this.MethodManagerList = new List<Method>();
        this.AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        // These tables use Add, so a second OnLoad on the same instance throws on duplicate keys.
        this.underAttackTypeList.Add(EnumUnderAttackType.EunmUnderAttackTypeNull, typeof(UnderAttackNotHit));
        this.underAttackTypeList.Add(EnumUnderAttackType.EunmUnderAttackTypeHitMove, typeof(UnderAttackTypeHitMove));
        this.underAttackTypeList.Add(EnumUnderAttackType.EunmUnderAttackTypeHit, typeof(UnderAttackTypeHit));

        // Maps the first 16 EnumAttackRangeType values to types whose names equal the enum names,
        // so each value needs a class of that name.
        for (int i = 0; i < 16; i++)
        {
            EnumAttackRangeType enumType = (EnumAttackRangeType)i;
            GameDebug.Log(enumType.ToString());
            this.attackRangeTypeList.Add(enumType, Utilities.CreateTypeByName(enumType.ToString()));
        }

        // Only value 0 of EnumBMDMethodUnitType is registered.
        for (int i = 0; i < 1; i++)
        {
            EnumBMDMethodUnitType enumType = (EnumBMDMethodUnitType)i;
            this.BMDMethodUnitTypeList.Add(enumType.ToString(), Utilities.CreateTypeByName(enumType.ToString()));
        }
        base.OnLoad();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    /// <summary>
    /// 使用技能
    /// </summary>
    /// <param name="item"></param>
    /// <param name="attackSprite"></param>
    /// <param name="underAttackSprites"></param>
    /// <returns></returns>
    public Method UseSkill(SkillItem item, FightSprite attackSprite, List<FightSprite> underAttackSprites)
    {
        // A null item returns null without creating a method.
        if (item == null)
        {
            return null;
        }
        Method method = new Method();
        // Uses the method at the item's currentIndex; the cursor is not advanced here.
        MethodPrototype pro = PrototypeManager.Instance.GetPrototype<MethodPrototype>(item.SKillPrototype.methodIDs[item.currentIndex]);
        method.Init(pro, attackSprite, underAttackSprites, item);
        method.ProcessMethod();
        this.MethodManagerList.Add(method);
        return method;
    }

    /// <summary>
    /// 创建技能方法
    /// </summary>
    /// <param name="methodID"></param>
    /// <param name="attackSprite"></param>
    /// <param name="underAttackSprites"></param>
    /// <returns></returns>
    public Method CreateUnderAttackMethod(int methodID, FightSprite attackSprite, List<FightSprite> underAttackSprites, SkillItem item)
    {
        Method method = new Method();
        MethodPrototype pro = PrototypeManager.Instance.GetPrototype<MethodPrototype>(methodID);
        method.Init(pro, attackSprite, underAttackSprites, item);
        method.ProcessMethod();
        this.MethodManagerList.Add(method);
        return method;
    }

    /// <summary>
    /// 创建技能方法
    /// </summary>
    /// <param name="methodID"></param>
    /// <param name="attackSprite"></param>
    /// <param name="underAttackSprite"></param>
    /// <returns></returns>
    public Method CreateUnderAttackMethod(int methodID, FightSprite attackSprite, FightSprite underAttackSprite, SkillItem item)
    {
        Method method = new Method();
        MethodPrototype pro = PrototypeManager.Instance.GetPrototype<MethodPrototype>(methodID);
        // Same steps as the list overload, with a single target passed to Init.
        method.Init(pro, attackSprite, underAttackSprite, item);
        method.ProcessMethod();
        this.MethodManagerList.Add(method);
        return method;
    }

    /// <summary>
    /// 释放技能集合
    /// </summary>
    public void ReleaseMethodList()
    {
        for (int i = 0; i < this.MethodManagerList.Count; i++)
        {
            Method method = this.MethodManagerList[i];
            // EndMethod runs on every live method before the list is cleared.
            method.EndMethod();
        }
        this.MethodManagerList.Clear();
    }
    /// <summary>
    /// 取消技能集合
    /// </summary>
    public void CancelMethodList()
    {
        for (int i = 0; i < this.MethodManagerList.Count; i++)
        {
            Method method = this.MethodManagerList[i];
            // Same as ReleaseMethodList but calls CancelMethod on each method.
            method.CancelMethod();
        }
        this.MethodManagerList.Clear();
    }
    public void OnUpdate(float ElapsedSeconds)
    {
        for (int i = 0; i < this.MethodManagerList.Count; i++)
        {
            Method method = this.MethodManagerList[i];
            if (method.m_bIsFinish)
            {
                // Stepping i back after RemoveAt keeps the following element from being skipped;
                // with [A finished, B], A is removed, i goes to -1 then 0, and B is checked.
                this.MethodManagerList.RemoveAt(i);
                i--;
            }
        }
    }

    public void OnFixedUpdate(float ElapsedSeconds)
    {
    }

    public void OnLateUpdate(float ElapsedSeconds)
    {
    }

    public EnumUpdateOrder Order
    {
        get
        {
            // Places this module first in the update order.
            return EnumUpdateOrder.First;
        }
    }


    public void LoadServerSource(Dictionary<string, object> jsonData)
    {
    }

    public void ResetServerSource()
    {
    }
}
