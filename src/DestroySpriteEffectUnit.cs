/*
 * Removes the sprite with the configured id from the current scene when executed. The unit ends
 * itself on its first update.
 */
using System.Xml;
using UnityEngine;

public class DestroySpriteEffectUnit : EffectUnit
{
    private int spriteID;

    public DestroySpriteEffectUnit()
    {
    }

    public override void Init(XmlNode data)
    {
        if (data.Attributes["spriteID"] != null)
        {
            spriteID = int.Parse(data.Attributes["spriteID"].Value);
        }
        base.Init(data);
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        Finish();
        Destroy();
    }

    protected override void OnCancel()
    {
        base.OnCancel();
    }

    protected override void OnExecute()
    {
        BaseSprite bs = scene.GetSpriteByID(spriteID);
        scene.RemoveSprite(bs);
        base.OnExecute();
    }
}
