/*
 * Holds a hero's identity, level, experience and template fields, plus a two-level table of
 * property values keyed first by the system that contributed them and then by property. The set
 * and add writers create a system's inner table on demand and recalculate the player's fight power
 * after each write; clearing leaves fight power untouched. Stat methods return 0 here and are
 * virtual so derived types can compute them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemData {
    public HeroPrototype heroPrototype;
    public Dictionary<int, long> dicHeroEquips = new Dictionary<int, long>();
    public List<FriendshipFlag> friendshipFlags = new List<FriendshipFlag>();
    public List<Talent> Talents = new List<Talent>();

    #region 武将属性
    /// <summary>
    /// 场景物体类型 []
    /// </summary>
    public EnumHeroType Type {
        get;
        protected set;
    }
    /// <summary>
    /// ID []
    /// </summary>
    public long HeroId {
        get;
        protected set;
    }
    /// <summary>
    /// 武将等级 [int]
    /// </summary>
    public int Level {
        get;
        protected set;
    }
    /// <summary>
    /// 武将阶级 [int]
    /// </summary>
    public int ClassLevel {
        get;
        protected set;
    }
    /// <summary>
    /// 武将当前经验 [int]
    /// </summary>
    public int Exp {
        get;
        protected set;
    }
    /// <summary>
    /// 武将模版ID [int]
    /// </summary>
    public int TemplateId {
        get;
        protected set;
    }
    /// <summary>
    /// 物体当前预设路径
    /// </summary>
    public string HeroPrefabPath {
        get;
        protected set;
    }

    public virtual void SetHeroSkinType() {

    }
    #endregion

    #region 武将各系统属性
    /// <summary>
    /// A missing system or property reads as 0 through GetPropertiesBySystem.
    /// </summary>
    protected Dictionary<PropertiesRelationSystem, Dictionary<EnumSpriteProperties, float>> properties = new Dictionary<PropertiesRelationSystem, Dictionary<EnumSpriteProperties, float>>();

    protected float GetPropertiesBySystem(PropertiesRelationSystem system, EnumSpriteProperties property) {
        float value = 0f;
        if (properties.ContainsKey(system)) {
            Dictionary<EnumSpriteProperties, float> dic = properties[system];
            if (dic.ContainsKey(property)) {
                value = dic[property];
            }
        }

        return value;
    }

    /// <summary>
    /// Overwrites: setting 10 and then 5 leaves 5.
    /// </summary>
    public void SetPropertiesBySystem(PropertiesRelationSystem system, EnumSpriteProperties property, float value) {
        Dictionary<EnumSpriteProperties, float> dic;
        if (properties.ContainsKey(system)) {
            dic = properties[system];
        } else {
            dic = new Dictionary<EnumSpriteProperties, float>();
            properties.Add(system, dic);
        }

        if (dic.ContainsKey(property)) {
            dic[property] = value;
        } else {
            dic.Add(property, value);
        }

        PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.FightPower, "" + Utilities.CalcFightValue());
    }

    /// <summary>
    /// Accumulates: 10 followed by adding 5 leaves 15; the first add for a property simply stores
    /// the value.
    /// </summary>
    public void AddPropertiesBySystem(PropertiesRelationSystem system, EnumSpriteProperties property, float value) {
        Dictionary<EnumSpriteProperties, float> dic;
        if (properties.ContainsKey(system)) {
            dic = properties[system];
        } else {
            dic = new Dictionary<EnumSpriteProperties, float>();
            properties.Add(system, dic);
        }

        if (dic.ContainsKey(property)) {
            dic[property] += value;
        } else {
            dic.Add(property, value);
        }

        PlayerPropertyData.Instance.SetPropertyData(EnumBaseProperties.FightPower, "" + Utilities.CalcFightValue());
    }

    /// <summary>
    /// Empties the inner table but keeps its key, and does not recalculate fight power; an unknown
    /// system is ignored.
    /// </summary>
    public void ClearPropertiesBySystem(PropertiesRelationSystem system) {
        if (properties.ContainsKey(system)) {
            Dictionary<EnumSpriteProperties, float> dic = properties[system];
            dic.Clear();
        }
    }

    public virtual float Attack() {
        return 0.0f;
    }

    public virtual float HP() {
        return 0.0f;
    }

    public virtual float PhysicalDefense() {
        return 0.0f;
    }

    public virtual float MagicDefense() {
        return 0.0f;
    }

    public virtual float Force() {
        return 0.0f;
    }

    public virtual float Spirit() {
        return 0.0f;
    }

    public virtual float Godhood() {
        return 0.0f;
    }

    public float GetProperties(EnumSpriteProperties prototypeID) {
        // Reads only the talent system's contribution; other systems are reachable through
        // OutPropertiesBySystem.
        return GetPropertiesBySystem(PropertiesRelationSystem.talent, prototypeID);
    }

    public float OutPropertiesBySystem(PropertiesRelationSystem system, EnumSpriteProperties property) {
        return GetPropertiesBySystem(system, property);
    }
    #endregion

    public int AllExp {
        get {
            // Needs heroPrototype to be set; with a null prototype this throws
            // NullReferenceException.
            int exp = Exp + heroPrototype.GetBaseExp();
            return exp;
        }
    }
}
