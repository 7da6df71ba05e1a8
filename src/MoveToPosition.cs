/*
 * Walks the attacker to a point set relative to the scene's position group, mirrored for the
 * non-hero camp. Load reads an offset, and Init replaces it with the skill's current parameter
 * when the attribute was a '%' placeholder. OnExecute places a marker GameObject at the goal and
 * registers for updates. OnUpdate moves toward the marker and, on arrival, destroys it and
 * finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MoveToPosition : MethodUnit {

    /// <summary>
    /// 目标点
    /// </summary>
    GameObject targetPoint;

    /// <summary>
    /// 位置偏移量
    /// </summary>
    Vector3 offset = Vector3.zero;

    public MoveToPosition() {

    }

    protected override void OnExecute() {

        BaseScene currentScene = Game.Instance.CurrentScene;
        Vector3 sceneCenter = currentScene.sceneRender.positionGroupObj.transform.position;
        targetPoint = new GameObject();
        PropertyItem camp = AttackSprite.GetProperty(EnumSpriteProperties.Camp);
        // Camp must hold a boxed int. Outside the hero camp x and z are negated, so an offset of
        // (2, 0, 3) puts the goal at center + (−2, 0, −3); y is kept.
        EnumCampType belong = (EnumCampType)((int)camp.Content);
        if (belong == EnumCampType.EnumHeroCamp) {
            targetPoint.transform.position = sceneCenter + offset;
        }
        else {
            offset.x *= -1;
            offset.z *= -1;
            targetPoint.transform.position = sceneCenter + offset;
        }

        AttackSprite.transform.LookAt(targetPoint.transform);
        AttackSprite.SetShow("Run", 0.2f, WrapMode.Loop, false);
        base.OnExecute();
        
    }

    /// <summary>
    /// A cancelled move jumps to the home position and rotation rather than to the goal.
    /// </summary>
    protected override void OnCancel() {
        PropertyItem item = AttackSprite.GetProperty(EnumSpriteProperties.HomePosition);
        AttackSprite.transform.position = (Vector3)item.Content;
        item = AttackSprite.GetProperty(EnumSpriteProperties.HomeRotation);
        AttackSprite.transform.rotation = Quaternion.Euler((Vector3)item.Content);
        base.OnCancel();
    }

    public override void OnUpdate(float ElapsedSeconds) {
        // Moves at 20 units per second; on arrival the attacker turns to its home rotation rather
        // than keeping the run direction.
        AttackSprite.transform.position = Vector3.MoveTowards(AttackSprite.transform.position, targetPoint.transform.position, ElapsedSeconds * 20);
        if (Vector3.Distance(AttackSprite.transform.position, targetPoint.transform.position) < 0.005f) {
            AttackSprite.transform.position = targetPoint.transform.position;
            PropertyItem item = AttackSprite.GetProperty(EnumSpriteProperties.HomeRotation);
            AttackSprite.transform.rotation = Quaternion.Euler((Vector3)item.Content);
            Game.Instance.UnRegisterUpdateObject(this);
            GameObject.Destroy(targetPoint);
            Finish();
        }
    }

    public override EnumUpdateOrder Order {
        get {
            return EnumUpdateOrder.First;
        }
    }

    public override void Init(FightSprite attackSprite, List<FightSprite> underAttackSprites, SkillItem item) {
        // Resolved before base.Init, this parameter replaces the zero that Load returned for the
        // placeholder; the value needs three comma-separated numbers.
        if (methodParametersFlagList.ContainsKey("offset")) {
            string attributesStr = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["offset"]);
            string[] values = attributesStr.Split(',');
            offset.x = float.Parse(values[0]);
            offset.y = float.Parse(values[1]);
            offset.z = float.Parse(values[2]);
        }
        base.Init(attackSprite, underAttackSprites, item);
    }

    public override void Load(MethodUnitPrototype prototype) {

        offset = ParserVector3Value("offset", prototype);

        base.Load(prototype);
    }
}
