/*
 * Effect AI that copies the followed object's position plus offsetPosition into this effect every
 * frame, and separately its euler rotation plus offsetRotation. Each copy happens only when its
 * flag is set and followOBj is not null.
 */
using UnityEngine;

public class FollowObjEffectAI : EffectAI
{
    public override void Enter()
    {
        base.Enter();
    }

    public override void Update()
    {
        //当特效跟随其他对象的位置和参数的上下文相同则跟随处理
        if (effectSelfData.followOBj != null)
        {
            if (effectSelfData.isFollow)
            {
                Vector3 position = effectSelfData.followOBj.transform.position;
                gameObject.transform.position = position + effectSelfData.offsetPosition;
            }

            if (effectSelfData.isFollowRotate)
            {
                gameObject.transform.rotation = Quaternion.Euler(effectSelfData.followOBj.transform.rotation.eulerAngles + effectSelfData.offsetRotation);
            }
        }
        
    }
}
