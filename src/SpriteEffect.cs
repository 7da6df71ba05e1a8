/*
 * Base for buffs attached to an IDynamicProperty. The constructor reads the property id and value
 * from the prototype's parameter string. Attach and Detach bracket the virtual OnAttach and
 * OnDetach hooks, and each DoEffect call uses up one round of Duration.
 */
using System;
using UnityEngine;

/// <summary>
/// 角色Effect类,对Buff进行封装
/// </summary>
public class SpriteEffect : ISpriteEffect
{
  
    protected IDynamicProperty owner;        //作用者
    public IDynamicProperty caster;         //释放者
    protected int duration;                     //持续时间
    
    protected EffectPrototype prototype;        //效果原型
    //属性参数---Buff获取后改变影响值
    protected int propertyID;
    protected int propertyValue;
    protected float propertyValueFloat;

    protected float propertyPercent;
    //效果类型
    public int effectType;

    public SpriteEffect(EffectPrototype prototype)
    {
        this.prototype = prototype;
        if (prototype.mParams != string.Empty)
        {
            //----mParams
            string[] datas = Utilities.Params2Array(prototype.mParams);
            // datas[0] is the property id; TryParse leaves it at 0 when it is not a number.
            int.TryParse(datas[0], out propertyID);
            // A leading * marks a percentage: *1.5 sets propertyPercent to 1.5 and leaves both
            // value fields at 0. This check comes first, so it wins even for the float ids below.
            if (datas[1].Substring(0, 1) == "*")
            {
                datas[1] = datas[1].Substring(1, datas[1].Length - 1);
                propertyPercent = (float)Convert.ToDouble(datas[1]);
            }
            //不能使用int  只能用float
            else if (propertyID == 100012 || propertyID == 100013 || propertyID == 100014 || propertyID == 100022 || propertyID == 100094 || propertyID == 100095)
            {
                propertyValueFloat = float.Parse(datas[1]);
            }
            else
            {
                propertyValue = int.Parse(datas[1]);
            }
        }

        Duration = prototype.duration; //持续回合
        effectType = prototype.effectType;
    }

    public IDynamicProperty Owner
    {
        get { return owner; }
    }

    public int PrototypeID
    {
        get
        {
            return prototype.PrototypeId;
        }
    }

    /// <summary>
    /// Owner must be set before OnAttach, since subclasses read it there.
    /// </summary>
    public void Attach(IDynamicProperty owner)
    {
        this.owner = owner;
        OnAttach();
    }

    protected virtual void OnAttach()
    {
    }

    public void Detach()
    {
        // OnDetach runs before owner is cleared, so subclasses can still read and restore the
        // owner's properties.
        OnDetach();
        owner = null;
    }

    protected virtual void OnDetach()
    {
    }

    public int Duration { get { return duration; } set { duration = value; } }

    //技能作用效果 每回合持续一段时间
    public virtual void DoEffect()
    {
        //可能有技能  持续使用“加血”效果等	
        Duration = Duration - 1;
    }
}
