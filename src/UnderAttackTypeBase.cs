/*
 * Base for per-target hit reactions: UnderAttackUnit calls Init once, calls OnExecute every frame
 * until m_bIsFinish is set, and calls Break on cancel.
 */
using DataCenter;
using UnityEngine;

public class UnderAttackTypeBase
{
    public bool m_bIsFinish;
	public FightSprite UnderAttackSprite;
	public FightSprite AttackSprite;
    protected float m_fShowTime;
    public virtual void Init() {}
    public virtual void OnExecute(float ElapsedSeconds) { }
    public virtual void Break() { }
}
