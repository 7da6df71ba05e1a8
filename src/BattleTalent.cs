/*
 * Defines configurable talent effects: a base class whose Load, DoTalent and DoTalentInBattle
 * hooks do nothing, and four subclasses that parse a config string in Load and later apply it to a
 * sprite. Each hook has one overload for FightSprite and one for SpriteBattleData. A subclass
 * overrides only the hooks it uses, so the rest stay no-ops. Load must run before any DoTalent
 * call, since the parsed fields start at zero. TalentModule creates these by type name and calls
 * Load, and an executor then calls DoTalent before battle or DoTalentInBattle during it.
 */
using System;
using UnityEngine;

/// <summary>
/// 战斗天赋
/// </summary>
public class BattleTalent
{
    public BattleTalent()
    {
    }

    /// <summary>
    /// 加载配置
    /// </summary>
    /// <param name="data"></param>
    public virtual void Load(string data)
    {

    }

    /// <summary>
    /// Runs before battle. The base version does nothing, so a talent that overrides only
    /// DoTalentInBattle has no pre-battle effect.
    /// </summary>
    public virtual void DoTalent(FightSprite sprite)
    {

    }



    public virtual void DoTalent(SpriteBattleData sprite)
    {
                
    }

    /// <summary>
    /// 仅仅在战斗中起作用的天赋
    /// </summary>
    /// <param name="sprite"></param>
    public virtual void DoTalentInBattle(FightSprite sprite)
    {

    }

    /// <summary>
    /// 仅仅在战斗中起作用的天赋
    /// </summary>
    /// <param name="sprite"></param>
    public virtual void DoTalentInBattle(SpriteBattleData sprite)
    {
    }
}

/// <summary>
/// 增加buff
/// </summary>
public class AddBuffTalent : BattleTalent
{
    /// <summary>
    /// Effect prototype id read by Load; it stays 0 until Load runs.
    /// </summary>
    int buffID;
    public AddBuffTalent()
        : base()
    {
    }

    public override void Load(string data)
    {
        // The whole string must be one integer, e.g. "1201" gives buffID 1201; any other text
        // makes int.Parse throw.
        buffID = int.Parse(data);
    }

    public override void DoTalent(FightSprite sprite)
    {
        EffectPrototype proto = PrototypeManager.Instance.GetPrototype<EffectPrototype>(buffID);
        SpriteEffect effect = proto.CreateEffect();
        // The sprite receiving the buff is also recorded as its caster.
        effect.caster = sprite;
        sprite.AddEffect(effect);
    }

    public override void DoTalent(SpriteBattleData sprite)
    {
        EffectPrototype proto = PrototypeManager.Instance.GetPrototype<EffectPrototype>(buffID);
        SpriteEffect effect = proto.CreateEffect();
        effect.caster = sprite;
        sprite.AddEffect(effect);
    }
}

/// <summary>
/// 免疫buff
/// </summary>
public class ImmuneBuffTalent : BattleTalent
{
    int buffType;

    public ImmuneBuffTalent()
        : base()
    {

    }

    public override void Load(string data)
    {
        // Same format as AddBuffTalent: a single integer, here an effect type added to the
        // sprite's immunity list.
        buffType = int.Parse(data);
    }

    public override void DoTalent(FightSprite sprite)
    {
        sprite.immuneEffectTypeList.Add(buffType);
    }


    public override void DoTalent(SpriteBattleData sprite)
    {
        sprite.immuneEffectTypeList.Add(buffType);
    }
}

/// <summary>
/// 更改技能
/// </summary>
public class ChangeSkillTalent : BattleTalent
{
    public int skillIndex;//skill的位置
    public int skillID;//skill的id
    public ChangeSkillTalent():base()
    {

    }

    public override void Load(string data)
    {
        // The format is "index=skillId", e.g. "2=1003" gives skillIndex 2 and skillID 1003. A
        // string without '=' makes values[1] throw.
        string[] values = data.Split('=');
        skillIndex = int.Parse(values[0]);
        skillID = int.Parse(values[1]);
    }

    public override void DoTalent(FightSprite sprite)
    {
        sprite.Skills[skillIndex] = new SkillItem(skillID);
        // The slot index is reused as the skill type, so slot 2 gets (EnumSkillType)2.
        sprite.Skills[skillIndex].skillType =(EnumSkillType)skillIndex;
    }

    public override void DoTalent(SpriteBattleData sprite)
    {
        // This overload puts the skill prototype into the slot and sets no skill type.
        sprite.skillList[skillIndex] = PrototypeManager.Instance.GetPrototype<SkillPrototype>(skillID);
    }
}

/// <summary>
/// 光环天赋
/// </summary>
public class HaloTalent : BattleTalent
{
    int propertyID;
    float value;

    public HaloTalent() :base()
    {

    }

    /// <summary>
    /// The config format is "propertyId=value", for example "5=0.2". The value is parsed with the
    /// invariant culture's decimal separator.
    /// </summary>
    public override void Load(string data)
    {
        string[] values = data.Split('=');
        this.propertyID = int.Parse(values[0]);
        this.value = float.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture);
    }

    public override void DoTalentInBattle(FightSprite sprite)
    {
        BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;
        FightSprite[][] fightSpites = battleScene.GetShowBattleSpriteList();
        //获取此灵魂所在队伍的灵魂
        PropertyItem camp = sprite.GetProperty(EnumSpriteProperties.Camp);
        // The camp value is used directly as the index into the per-camp arrays.
        FightSprite[] teamSprite = fightSpites[(int)camp.Content];
        for (int i = 0; i < teamSprite.Length; i++)
        {
            
            // Matches every sprite of the same camp and race, including the talent's own sprite.
            // Empty slots are skipped.
            if (teamSprite[i] != null && (int)teamSprite[i].GetProperty(EnumSpriteProperties.Race).Content == (int)sprite.GetProperty(EnumSpriteProperties.Race).Content)
            {
                PropertyItem property = teamSprite[i].GetProperty((EnumSpriteProperties)this.propertyID);
                // The value overwrites the property rather than adding to it. With value 0.2, an
                // int property becomes FloorToInt(0.2) = 0 and a float property becomes 0.2.
                // Properties of any other type are left as they are.
                if (property.Content.GetType() == typeof(int))
                {
                    property.Content = Mathf.FloorToInt(value);
                }
                else if (property.Content.GetType() == typeof(float))
                {
                    property.Content = value;
                }
            }
        }
    }

    public override void DoTalentInBattle(SpriteBattleData sprite)
    {
        BattleScene battleScene = Game.Instance.CurrentScene as BattleScene;
        SpriteBattleData[][] fightSpites = battleScene.GetSpritePropertyDataList();
        //获取此灵魂所在队伍的灵魂
        SpriteBattleData[] teamSprite = fightSpites[(int)sprite.camp];
        for (int i = 0; i < teamSprite.Length; i++)
        {

            // Same rule as the FightSprite overload, applied to the scene's SpriteBattleData lists
            // and using the sprite's camp field.
            if (teamSprite[i] != null && (int)teamSprite[i].GetProperty(EnumSpriteProperties.Race).Content == (int)sprite.GetProperty(EnumSpriteProperties.Race).Content)
            {
                PropertyItem property = teamSprite[i].GetProperty((EnumSpriteProperties)this.propertyID);
                if (property.Content.GetType() == typeof(int))
                {
                    property.Content = Mathf.FloorToInt(value);
                }
                else if (property.Content.GetType() == typeof(float))
                {
                    property.Content = value;
                }
            }
        }
    }
}
