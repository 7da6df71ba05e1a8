/*
 * Sends one copy of a named effect from the attacker's chest toward each target's chest in a
 * straight line at constant speed. OnExecute fills effectObjList, speedList and forwardList in
 * step, one entry per target. OnUpdate moves each effect by its direction and speed, and OnCancel
 * returns the effects to the pool and empties all three lists.
 */
using UnityEngine;
using System.Collections.Generic;
///播放道具飞行效果（抛物线类型）

public class FlyPropUnit : MethodUnit
{
    string effectName;

    List<GameObject> effectObjList = new List<GameObject>();

    List<float> speedList = new List<float>();
    List<Vector3> forwardList = new List<Vector3>();

    public FlyPropUnit() { }
    #region MethodUnit

    protected override void OnExecute()
    {
        for (int i = 0; i < UnderAttackSprites.Count; i++)
        {
            float distance = Vector3.Distance(UnderAttackSprites[i].ChestPoint.transform.position, AttackSprite.ChestPoint.transform.position);
            // Speed is the chest-to-chest distance divided by the show time. E.g. distance 6 and
            // m_fShowTime 2 give 3.
            speedList.Add(distance / m_fShowTime);
            // Direction is fixed at execute time and does not follow a target that moves later.
            forwardList.Add((UnderAttackSprites[i].ChestPoint.transform.position - AttackSprite.ChestPoint.transform.position).normalized);

            EffectSelfData casterData = new EffectSelfData();
            GameObject go = EffectManager.Instance.PlaySingleEffect(effectName, AttackSprite.ChestPoint.transform.position, AttackSprite.transform.rotation.eulerAngles, casterData, m_fShowTime);
            effectObjList.Add(go);
        }

        base.OnExecute();
    }

    protected override void OnCancel()
    {
        for (int i = 0; i < effectObjList.Count; i++)
        {
            if (effectObjList[i] == null)
            {
                continue;
            }

            if (effectObjList[i].particleSystem != null)
            {
                effectObjList[i].particleSystem.Stop();
            }

            Utilities.SetModelsInLayer(effectObjList[i], LayerMask.NameToLayer("Default"));

            ObjectPoolManager.Instance.Despawn(effectObjList[i]);
        }

        effectObjList.Clear();
        speedList.Clear();
        // All three lists are emptied together so their indices stay aligned.
        forwardList.Clear();
        base.OnCancel();
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
        for (int i = 0; i < effectObjList.Count; i++)
        {
            if (effectObjList[i] == null)
            {
                continue;
            }

            // Each step is direction * speed * ElapsedSeconds * 1000; e.g. speed 3 and
            // ElapsedSeconds 0.02 move 60 units. Nothing stops the effect at the target.
            effectObjList[i].transform.position = effectObjList[i].transform.position + forwardList[i] * speedList[i] * ElapsedSeconds * 1000;
        }
        
        base.OnUpdate(ElapsedSeconds);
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
        if (methodParametersFlagList.ContainsKey("effectName"))
        {
            effectName = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["effectName"]);
        }

        base.Init(attackSprite, underAttackSprites, item);

    }

    public override void Load(MethodUnitPrototype prototype)
    {
        base.Load(prototype);

        effectName = ParserStringValue("effectName", prototype);
    }
    #endregion
}
