/*
 * Action defaulting to wait for completion, with an owning sprite.
 */
using System;


public class SpriteAction : Action
{
    public bool ToWaitingShow;
    public SpriteAction()
    {
         WaitingToCompleted=true;
    }

    public BaseSprite Owner { get; set; }
}
