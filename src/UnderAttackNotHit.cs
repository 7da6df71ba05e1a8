/*
 * A reaction that shows no hit: it counts m_fShowTime down in milliseconds and marks itself
 * finished once the value reaches zero or below.
 */
using DataCenter;
using UnityEngine;


public class UnderAttackNotHit : UnderAttackTypeBase
{
    public override void OnExecute(float ElapsedSeconds)
    {
        m_fShowTime -= ElapsedSeconds * 1000;
        if (m_fShowTime <= 0)
        {
            m_bIsFinish = true;
        }
        else
        {
            base.OnExecute( ElapsedSeconds);
        }
    }
}
