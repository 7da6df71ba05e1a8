/*
 * A hit reaction that plays a shortened Hurt animation and knocks the target back. It pushes the
 * sprite half a unit backward on the first tick and snaps it to its HomePosition after half the
 * show time, again when the animation completes, and when interrupted. Each sprite holds one
 * current reaction, and a new one breaks the old one.
 */
using DataCenter;
using UnityEngine;
using System.Reflection;

public class UnderAttackTypeHitMove : UnderAttackTypeBase
{
    float currentTime;
    bool isMove = false;
    public override void Init()
    {
        // If Hurt cannot play, nothing is set up and the reaction finishes at once.
        bool canPlayHurt = UnderAttackSprite.animationControl.CanPlay("Hurt");
        if (canPlayHurt)
        {
            // Registers this object as the sprite's current reaction; any older reaction has Break
            // called on it first.
            if (UnderAttackSprite.underAttackType == null)
            {
                UnderAttackSprite.underAttackType = this;
            }
            else
            {
                UnderAttackSprite.underAttackType.Break();
                UnderAttackSprite.underAttackType = this;
            }
            // Half the Hurt length: a length of 1.0 gives 0.5, so the snap-back in OnExecute comes
            // once currentTime passes 0.25.
            m_fShowTime = UnderAttackSprite.animationControl.GetAnimationLength("Hurt") * 0.5f;
            UnderAttackSprite.SetShow("Hurt", m_fShowTime, WrapMode.Once, false);
            UnderAttackSprite.animationControl.AnimationOnceComplete += HandleAnimationOnceComplete;
        }
        
        base.Init();
        if (!canPlayHurt)
        {
            m_bIsFinish = true;
        }
    }

    public override void OnExecute(float ElapsedSeconds)
    {
        // A reaction that finished in Init because Hurt could not play never moves the sprite.
        if (!m_bIsFinish )
        {
            if (!isMove)
            {
                // Moves the sprite 0.5 units against its facing, once.
                UnderAttackSprite.transform.position += UnderAttackSprite.transform.forward * (-1) * 0.5f;
                isMove = true;
            }
            else
            {
                // Once past the half-way point, the position is reset on every later tick until
                // the animation ends.
                if (currentTime > m_fShowTime * 0.5f)
                {
                    PropertyItem homePosition = UnderAttackSprite.GetProperty(EnumSpriteProperties.HomePosition);
                    UnderAttackSprite.transform.position = (Vector3)homePosition.Content;
                }
                else
                {
                    currentTime += ElapsedSeconds;
                }
            }
        
        }
        base.OnExecute(ElapsedSeconds);
    }

    void HandleAnimationOnceComplete(object sender, AnimationEventArgs e)
    {
        UnderAttackSprite.animationControl.AnimationOnceComplete -= HandleAnimationOnceComplete;
        m_bIsFinish = true;
        PropertyItem homePosition = UnderAttackSprite.GetProperty(EnumSpriteProperties.HomePosition);
        UnderAttackSprite.transform.position = (Vector3)homePosition.Content;

        UnderAttackSprite.SetShow("Idle", -1f, WrapMode.Loop, false);
    }

    /// <summary>
    /// Unlike the completion handler, Break does not switch the sprite to Idle.
    /// </summary>
    public override void Break()
    {
        UnderAttackSprite.animationControl.AnimationOnceComplete -= HandleAnimationOnceComplete;
        m_bIsFinish = true;
        PropertyItem homePosition = UnderAttackSprite.GetProperty(EnumSpriteProperties.HomePosition);
        UnderAttackSprite.transform.position = (Vector3)homePosition.Content;

    }
}
