/*
 * Turns a fight sprite's shadow on or off. The sprite is looked up at Init. If it exists when
 * OnExecute runs, the change is applied and the unit finishes at once. Otherwise OnUpdate looks
 * the sprite up each frame and applies the change when it appears.
 */
using System.Xml;
using UnityEngine;

public class HideShadowEffectUnit : EffectUnit
{
    private int spriteID;
    private bool isShow;
    private BaseSprite m_SpecialSprite;
    public HideShadowEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        base.Init(data);
        if (data.Attributes["spriteID"] != null)
        {
            spriteID = int.Parse(data.Attributes["spriteID"].Value);
        }
        if (data.Attributes["isShow"] != null)
        {
            // Only the value 1 shows the shadow; any other integer hides it.
            isShow = int.Parse(data.Attributes["isShow"].Value) == 1 ? true : false;
        }
        m_SpecialSprite = scene.GetSpriteByID(spriteID);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        // Polls only while the sprite is still missing, and once it is found this does nothing
        // more.
        if (m_SpecialSprite == null)
        {
            m_SpecialSprite = scene.GetSpriteByID(spriteID);
            if (m_SpecialSprite != null)
            {
                FightSprite pSprite = m_SpecialSprite as FightSprite;
                pSprite.ShowShadow(isShow);
                Destroy();
                Finish();
            }
        }
    }

    public EnumUpdateOrder Order

    {
        get
        {
            return EnumUpdateOrder.First;
        }
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        if (m_SpecialSprite != null)
        {
            FightSprite pSprite = m_SpecialSprite as FightSprite;
            pSprite.ShowShadow(isShow);
            Destroy();
            Finish();
            return;
        }
        base.OnExecute();
    }
}
