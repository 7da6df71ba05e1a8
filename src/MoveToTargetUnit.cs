/*
 * Runs the attacker up to stand in front of the first target and face it. OnExecute picks that
 * target and works out a stand-off point along the target's forward direction from both
 * characters' collider sizes. It then starts the run animation and registers for updates; OnUpdate
 * moves the attacker there and finishes on arrival.
 */
using UnityEngine;

public class MoveToTargetUnit : MethodUnit
{

    GameObject targetObj;

    Vector3 targetPosition;

    Vector3 forward = Vector3.zero;

    public MoveToTargetUnit()
    {

    }

    protected override void OnExecute()
    {
        FightSprite sprite;
        // With an empty list there is no target, so the unit finishes at once.
        if (UnderAttackSprites.Count > 0)
        {
            sprite = UnderAttackSprites[0];
            targetObj = sprite.gameObject;
        }
        else
        {
            targetObj = null;
            Finish();
            return;
        }

        AttackSprite.gameObject.transform.LookAt(targetObj.transform);
        forward = AttackSprite.transform.position - targetObj.transform.position;
        forward.Normalize();

        // Both objects must carry a CharacterController, because their radii and centers set the
        // gap.
        CharacterController tarController = targetObj.GetComponent<CharacterController>();
        CharacterController attController = AttackSprite.gameObject.GetComponent<CharacterController>();
        targetPosition = targetObj.transform.position + targetObj.transform.forward;
        //计算敌方模型边缘到攻击中心点
        if (tarController.radius + tarController.center.z + attController.radius + attController.center.z + 0.7f > 1f)
        {
            targetPosition = targetObj.transform.position + targetObj.transform.forward * (tarController.radius + tarController.center.z + attController.radius + attController.center.z + 0.7f);
        }

        AttackSprite.SetShow("Run", 0.2f, WrapMode.Loop, false);
        base.OnExecute();

    }

    /// <summary>
    /// Cancel sends the attacker straight home instead of finishing the run.
    /// </summary>
    protected override void OnCancel()
    {
        PropertyItem item = AttackSprite.GetProperty(EnumSpriteProperties.HomePosition);
        AttackSprite.transform.position = (Vector3)item.Content;
        item = AttackSprite.GetProperty(EnumSpriteProperties.HomeRotation);
        AttackSprite.transform.rotation = Quaternion.Euler((Vector3)item.Content);
        base.OnCancel();
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        // Moves at 20 units per second and snaps onto the goal within 0.005 units, then turns to
        // face the target again.
        AttackSprite.transform.position = Vector3.MoveTowards(AttackSprite.transform.position, targetPosition, ElapsedSeconds * 20);
        if (Vector3.Distance(AttackSprite.transform.position, targetPosition) < 0.005f)
        {
            AttackSprite.transform.position = targetPosition;
            AttackSprite.transform.LookAt(targetObj.transform);
            Game.Instance.UnRegisterUpdateObject(this);
            Finish();
        }
    }

    public override EnumUpdateOrder Order
    {
        get
        {
            return EnumUpdateOrder.First;
        }
    }

    public override void Init(FightSprite attackSprite, System.Collections.Generic.List<FightSprite> underAttackSprites, SkillItem item)
    {
        base.Init(attackSprite, underAttackSprites, item);
    }

    public override void Load(MethodUnitPrototype prototype)
    {
        base.Load(prototype);
    }

}
