/*
 * Attaches a buff to a sprite found by ID. Init reads spriteID and buffID from the XML node and
 * looks the sprite up in the battle scene. If the sprite exists when the unit executes, OnExecute
 * builds the effect from the EffectPrototype for buffID, sets the sprite as caster, adds the
 * effect and ends the unit. Otherwise OnUpdate looks the sprite up again each frame and does the
 * same once it appears.
 */
using UnityEngine;
using System.Xml;

/// <summary>
/// 添加buff效果单元
/// </summary>

public class AddBuffEffectUnit : EffectUnit
{
    int spriteID;

    int buffID;

    private BaseSprite m_SpecialSprite;

    private BattleScene battleScene;

    public AddBuffEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        base.Init(data);
        // Each ID stays 0 when its attribute is absent, and int.Parse throws on text that is not
        // an integer.
        if (data.Attributes["spriteID"] != null)
        {
            spriteID = int.Parse(data.Attributes["spriteID"].Value);
        }
        if (data.Attributes["buffID"] != null)
        {
            buffID = int.Parse(data.Attributes["buffID"].Value);
        }
        // Kept in a field so that OnUpdate can repeat the lookup on later frames.
        battleScene = scene as BattleScene;
        m_SpecialSprite = battleScene.GetSpriteByID(spriteID);//查找执行技能精灵
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        // Once the sprite has been found this block is skipped, and base.OnUpdate is never called
        // from here.
        if (m_SpecialSprite == null)
        {
            //查找执行精灵
            m_SpecialSprite = battleScene.GetSpriteByID(spriteID);
            if (m_SpecialSprite!=null)
            {
                EffectPrototype prototype = PrototypeManager.Instance.GetPrototype<EffectPrototype>(buffID);
                SpriteEffect effect = prototype.CreateEffect();
                effect.caster = m_SpecialSprite;
                m_SpecialSprite.AddEffect(effect);
                Destroy();
                Finish();
            }
        }
    }

    public EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        if (m_SpecialSprite!=null)
        {
            EffectPrototype prototype = PrototypeManager.Instance.GetPrototype<EffectPrototype>(buffID);
            SpriteEffect effect = prototype.CreateEffect();
            effect.caster = m_SpecialSprite;
            m_SpecialSprite.AddEffect(effect);
            Destroy();
            Finish();
            return;
        }
        base.OnExecute();
    }
}
