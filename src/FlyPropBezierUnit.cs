/*
 * Sends three copies of a named effect from the attacker's chest to each target's chest. Each copy
 * follows its own cubic Bezier curve with randomised control points. OnExecute builds
 * effectObjList and bezierList in step, three entries per target, so index i pairs an effect with
 * its curve. OnUpdate places each effect on its curve by the share of show time used, and OnCancel
 * returns the effects to the pool and empties both lists.
 */
using UnityEngine;
using System.Collections.Generic;
///播放道具飞行效果（贝塞尔曲线类型）

public class FlyPropBezierUnit : MethodUnit
{
    string effectName;

    List<GameObject> effectObjList = new List<GameObject>();

    List<Bezier> bezierList = new List<Bezier>();

    float time;

    public FlyPropBezierUnit() { }
    #region MethodUnit

    protected override void OnExecute()
    {
		for (int i = 0; i < UnderAttackSprites.Count; i++)
        {
			float distance = Vector3.Distance(UnderAttackSprites[i].ChestPoint.transform.position, AttackSprite.ChestPoint.transform.position);

			// Each curve's spread grows with distance. E.g. distance 6 and an attacker chest
			// height of 1 give high0 = 6 / 3 + 1 = 3.
			float high0 = distance / 3f + AttackSprite.ChestPoint.transform.position.y;
			float high1 = distance / 3f + UnderAttackSprites[i].ChestPoint.transform.position.y;

            for (int j = 0; j < 3; j++)
            {
                EffectSelfData casterData = new EffectSelfData();

                GameObject go = EffectManager.Instance.PlaySingleEffect(effectName, AttackSprite.ChestPoint.transform.position, AttackSprite.transform.rotation.eulerAngles, casterData, m_fShowTime);
                effectObjList.Add(go);

				// Picks a value between -high0 and high0, and p2 likewise for high1.
				float p1 = Random.Range(high0, -high0);
				
				float p2 = Random.Range(high1, -high1);

				// The control points are world positions on the x axis with y and z at 0, not
				// offsets from the start or end.
				Vector3 beginPosition = new Vector3(p1, 0 , 0);
				Vector3 endPositionn = new Vector3(p2, 0, 0);
                Bezier bezier = new Bezier(AttackSprite.ChestPoint.transform.position, beginPosition, endPositionn, UnderAttackSprites[i].ChestPoint.transform.position);

                bezierList.Add(bezier);
            }
        }

        // time keeps the full show time. OnUpdate compares it with the current m_fShowTime.
        time = m_fShowTime;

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

        // Both lists are emptied together so OnUpdate has nothing left to move.
        effectObjList.Clear();
        bezierList.Clear();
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

            // If the base lowers m_fShowTime, then 1 - m_fShowTime / time goes from 0 toward 1;
            // e.g. time 2 with 0.5 left gives the point at 0.75.
            effectObjList[i].transform.position = bezierList[i].GetPointAtTime(1 - m_fShowTime / time);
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
