/*
 * Plays one animation once on every sprite in actionSpriteList. Each sprite returns to a looping
 * "Idle" when it reports that the animation completed, or when the unit is cancelled. Load reads
 * the animation name and speed from the prototype. Init may replace them with the skill's method
 * parameters at its current index, and then scales the speed by 0.001.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationUnit : MethodUnit
{
    public string animation;
    public float animationSpeed;
    public AnimationUnit()
    {
    }
    protected override void OnExecute()
    {
        for (int i = 0; i < actionSpriteList.Count; i++)
        {
            actionSpriteList[i].SetShow(animation, animationSpeed, WrapMode.Once, false);
            // Subscribed right after the animation starts. The handler detaches itself on
            // completion, and OnCancel detaches it from each non-null sprite.
            actionSpriteList[i].SpriteNotify += HandleSpriteNotify;
        }
        base.OnExecute();
    }
    protected override void OnCancel()
    {
        for (int i = 0; i < actionSpriteList.Count; i++)
        {
            if (actionSpriteList[i] != null)
            {
                actionSpriteList[i].SpriteNotify -= HandleSpriteNotify;
                actionSpriteList[i].SetShow("Idle", -1, WrapMode.Loop, false);
            }
        }
        base.OnCancel();
    }
    public override void OnUpdate(float ElapsedSeconds)
    {
        base.OnUpdate(ElapsedSeconds);
    }
    void HandleSpriteNotify(BaseSprite sprite, EnumSpriteNotifyType type, object content)
    {
        if(type == EnumSpriteNotifyType.AnimationComplate)
        {
            // Unsubscribing here means later notifications from this sprite no longer reach this
            // unit.
            sprite.SpriteNotify -= HandleSpriteNotify;
            sprite.SetShow("Idle", -1, WrapMode.Loop, false);

        }
    }
    public override EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }
    public override void Init(FightSprite attackSprite, List<FightSprite> underAttackSprites, SkillItem item)
    {
 		// A key missing from methodParametersFlagList keeps the value that Load read from the
 		// prototype.
 		if(methodParametersFlagList.ContainsKey("animation"))
            this.animation = item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["animation"]);
        if (methodParametersFlagList.ContainsKey("animationSpeed"))
            animationSpeed = float.Parse(item.SKillPrototype.methodParameters[item.currentIndex].GetValueByKey(methodParametersFlagList["animationSpeed"]));
        // The scaling runs whether or not the parameter was present. For example, a speed of 1000
        // becomes 1.0 and 500 becomes 0.5.
        animationSpeed *= 0.001f;
        base.Init(attackSprite, underAttackSprites, item);
    }
    public override void Load(MethodUnitPrototype prototype)
    {
        base.Load(prototype);
        // Init may later overwrite these values and scales the speed.
        this.animation = ParserStringValue("animation", prototype);
        this.animationSpeed = ParserFloatValue("animationSpeed", prototype);
    }
}
