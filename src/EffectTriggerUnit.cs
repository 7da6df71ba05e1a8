/*
 * Plays a named pooled effect, using parameters from Load or from the skill step in Init. With
 * isCenter, it plays once at a point one third of the way along the caster camp's formation line
 * from position 1 to position 4, plus offset. Otherwise it plays once at the chosen mount point of
 * each sprite in actionSpriteList. Cancelling stops the effect held in effectObj, resets its layer
 * and returns it to the object pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectTriggerUnit : MethodUnit
{
    public string effectName;

    bool isCenter;

    GameObject effectObj;

    Vector3 offset = Vector3.zero;

    /// <summary>
    /// Chest is the mount point used when no mountPoint parameter sets another.
    /// </summary>
    SpriteMountPoint spriteMountPoint = SpriteMountPoint.Chest;

    public EffectTriggerUnit() { }

    #region MethodUnit

    protected override void OnExecute()
    {
        if (isCenter)
        {
            // The camp comes from the first entry of actionSpriteList, so the list must not be
            // empty here.
            EnumCampType currentSpriteCampType = (EnumCampType)(int)actionSpriteList[0].GetProperty(EnumSpriteProperties.Camp).Content;
            Vector3 start = Game.Instance.CurrentScene.sceneRender.positionGroup.GetPosition(currentSpriteCampType, 1);
            Vector3 end = Game.Instance.CurrentScene.sceneRender.positionGroup.GetPosition(currentSpriteCampType, 4);
            float distance = Vector3.Distance(start, end);

            Vector3 forword = end - start;
            forword.Normalize();

            // E.g. start (0,0,0) and end (6,0,0) give distance 6 and forward (1,0,0), so the
            // effect plays near (2,0,0) plus offset.
            start = start + forword * distance * 0.33333f + offset;

            EffectSelfData casterData = new EffectSelfData();
            // Every effect takes its rotation from the attacker, not from the sprite it plays on.
            effectObj = EffectManager.Instance.PlaySingleEffect(effectName, start, AttackSprite.transform.rotation.eulerAngles, casterData, m_fShowTime);
        }
        else
        {
            for (int i = 0; i < actionSpriteList.Count; i++)
            {
                EffectSelfData casterData = new EffectSelfData();
                // effectObj keeps only the last effect spawned in this loop, and that is the
                // object OnCancel handles.
                effectObj = EffectManager.Instance.PlaySingleEffect(effectName, actionSpriteList[i].GetMountPoint(spriteMountPoint).transform.position, AttackSprite.transform.rotation.eulerAngles, casterData, m_fShowTime);
            }
        }
        base.OnExecute();
    }

    protected override void OnCancel()
    {
        if (effectObj != null)
        {
            if (effectObj.particleSystem != null)
            {
                effectObj.particleSystem.Stop();
            }

            // Resets the object's layer to Default before handing it back to the pool.
            Utilities.SetModelsInLayer(effectObj,LayerMask.NameToLayer("Default"));
            ObjectPoolManager.Instance.Despawn(effectObj);
        }

        base.OnCancel();
    }

    public override void OnUpdate(float ElapsedSeconds)
    {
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
        if (methodParametersFlagList.ContainsKey("isCenter"))
        {
            string content = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["isCenter"]);
            isCenter = int.Parse(content) == 1;
        }
        if (methodParametersFlagList.ContainsKey("offset"))
        {
            string content = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["offset"]);
            string[] str = content.Split(',');
            // The offset text must hold at least three comma-separated floats, e.g. "0,1.5,0".
            // With fewer parts, the index runs out of range.
            offset.x = float.Parse(str[0]);
            offset.y = float.Parse(str[1]);
            offset.z = float.Parse(str[2]);
        }

        if (methodParametersFlagList.ContainsKey("mountPoint"))
        {
            string content = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["mountPoint"]);
            // mountPoint is an integer cast directly to SpriteMountPoint.
            spriteMountPoint = (SpriteMountPoint)(int.Parse(content));
        }


        base.Init(attackSprite, underAttackSprites, item);
    }

    public override void Load(MethodUnitPrototype prototype)
    {
        base.Load(prototype);
        effectName = ParserStringValue("effectName", prototype);
        isCenter = ParserIntValue("isCenter", prototype) == 1;
        offset = ParserVector3Value("offset", prototype);
        int type = ParserIntValue("mountPoint", prototype);
        // A value of -1 leaves the Chest default in place.
        if (type != -1)
        {
            spriteMountPoint = (SpriteMountPoint)type;
        }
    }
    #endregion
}
