/*
 * Shows or hides one fight sprite by id when executed, and skips silently if no FightSprite has
 * that id. OnUpdate finishes and destroys the unit on the first update it receives.
 */
using System.Xml;
using UnityEngine;

public class HideSpriteEffectUnit : EffectUnit
{
    private int spriteID;
    private bool isShow;

    public HideSpriteEffectUnit()
    {
    }

    public override void Init(XmlNode data)

    {

        if (data.Attributes["spriteID"] != null)
        {
            spriteID = int.Parse(data.Attributes["spriteID"].Value);
        }
        if (data.Attributes["isShow"] != null)
        {
            // Only the value 1 shows the sprite; any other value hides it.
            isShow = int.Parse(data.Attributes["isShow"].Value) == 1 ? true : false;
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
        // The sprite is looked up at execute time, not at Init.
        FightSprite pSprite = scene.GetSpriteByID(spriteID) as FightSprite;
        if (pSprite != null)
        {
            if (isShow)
            {
                pSprite.Show();
            }
            else
            {
                pSprite.Hide();
            }
        }
        base.OnExecute();
    }
}
