/*
 * Plays the target's Hurt animation once and stays unfinished until that animation's completion
 * event arrives. It then unsubscribes, marks itself finished and returns the sprite to a looping
 * Idle.
 */
using DataCenter;
using UnityEngine;

public class UnderAttackTypeHit : UnderAttackTypeBase
{
    public override void Init()
    {
        UnderAttackSprite.SetShow("Hurt", -1f, WrapMode.Once, false);
        UnderAttackSprite.animationControl.AnimationOnceComplete += HandleAnimationOnceComplete;
        base.Init();
    }

    public override void OnExecute(float ElapsedSeconds)
    {
        base.OnExecute(ElapsedSeconds);
    }

    void HandleAnimationOnceComplete(object sender, AnimationEventArgs e)
    {
        UnderAttackSprite.animationControl.AnimationOnceComplete -= HandleAnimationOnceComplete;
        m_bIsFinish = true;
        UnderAttackSprite.SetShow("Idle", -1f, WrapMode.Loop, false);
    }
}
