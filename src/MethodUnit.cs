/*
 * Defines the base step of a skill effect and one step that walks a fighter back to its home spot.
 * A step is set up from an XML prototype in Load, bound to its attacker and targets in Init, and
 * then run. OnExecute registers it for per-frame updates, and OnUpdate counts down the show time
 * and calls Finish. The Parser helpers read XML attributes; a value starting with '%' is saved as
 * a placeholder name, so a subclass's Init can look the real value up in the current skill's
 * parameters. MoveToHomeUnit replaces the countdown with movement toward the stored home position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MethodUnit : Action, IUpdate {

    protected bool isCancel;

    /// <summary>
    /// Show time in milliseconds: OnUpdate subtracts ElapsedSeconds × 1000 from it on each update.
    /// </summary>
    public float m_fShowTime;

    public EnumMethodUnitType m_nType;

    /// <summary>
    /// 目标类型
    /// </summary>
    public EnumActionTarget target;

    /// <summary>
    /// 受击目标序列
    /// </summary>
    private List<FightSprite> m_UnderAttackSprites;

    /// <summary>
    /// 发动目标
    /// </summary>
    private FightSprite m_AttackSprite;

    /// <summary>
    /// 特效显示的作用的目标列表
    /// </summary>
    public List<FightSprite> actionSpriteList;

    /// <summary>
    /// 场景
    /// </summary>
    public BaseScene scene;

    /// <summary>
    /// 参数变量列表
    /// </summary>
    protected Dictionary<string, string> methodParametersFlagList = new Dictionary<string, string>();

    /// <summary>
    /// 接收相应目标组
    /// </summary>
    public List<FightSprite> UnderAttackSprites {
        get {
            return m_UnderAttackSprites;
        }
        set {
            m_UnderAttackSprites = value;
        }
    }

    /// <summary>
    /// 发动目标
    /// </summary>
    public FightSprite AttackSprite {
        get {
            return m_AttackSprite;
        }
        set {
            m_AttackSprite = value;
        }
    }

    /// <summary>
    /// The check runs before the subtraction, so Finish comes one update after the time runs out.
    /// With 500 ms and 0.2 s frames the time goes 500 → 300 → 100 → −100, and the fourth update
    /// finishes the step; a show time of 0 or less finishes on the first update.
    /// </summary>
    public virtual void OnUpdate(float ElapsedSeconds) {
        if (m_fShowTime <= 0) {
            Game.Instance.UnRegisterUpdateObject(this);
            Finish();
        }
        m_fShowTime -= ElapsedSeconds * 1000;
    }

    public virtual void OnFixedUpdate(float ElapsedSeconds) { }

    public virtual void OnLateUpdate(float ElapsedSeconds) { }

    /// <summary>
    /// Subclasses call this and their Parser helpers here, and those helpers fill
    /// methodParametersFlagList before Init reads it, so Load must come before Init.
    /// </summary>
    public virtual void Load(MethodUnitPrototype prototype) {
        m_fShowTime = prototype.m_fShowTime;
        WaitingToCompleted = prototype.m_bIsWaitingToCompleted;
        target = (EnumActionTarget)prototype.m_nTarget;
        scene = Game.Instance.CurrentScene;
    }

    protected override void OnExecute() {
        // Registration is what makes OnUpdate run; OnUpdate and OnCancel unregister the step
        // again.
        Game.Instance.RegisterUpdateObject(this);
        base.OnExecute();
    }

    protected override void OnCancel() {
        isCancel = true;
        Game.Instance.UnRegisterUpdateObject(this);
        base.OnCancel();
    }

    public virtual EnumUpdateOrder Order {
        get { return EnumUpdateOrder.First; }
    }

    public virtual void Init() { }

    public virtual void Init(FightSprite attackSprite, List<FightSprite> underAttackSprites, SkillItem item) {

        m_AttackSprite = attackSprite;
        m_UnderAttackSprites = underAttackSprites;

        // target is set in Load, so Load must run before this call; a target other than the two
        // handled here leaves actionSpriteList unchanged.
        if (target == EnumActionTarget.EnumAttackSprite) {
            actionSpriteList = new List<FightSprite>();
            actionSpriteList.Add(attackSprite);
        }
        else if (target == EnumActionTarget.EnumUnderAttackSprites) {
            // The caller's list itself is stored, not a copy, so later changes to that list are
            // seen here.
            actionSpriteList = m_UnderAttackSprites;
        }

    }

    /// <summary>
    /// A missing attribute returns 0. A value such as "%ratioKey" stores "ratioKey" under keyName
    /// in methodParametersFlagList and also returns 0, so subclasses check that dictionary, not the
    /// result. Dictionary.Add throws if the same keyName is parsed twice on one instance, and a
    /// non-numeric value makes float.Parse throw.
    /// </summary>
    protected float ParserFloatValue(string keyName, MethodUnitPrototype prototype) {
        if (prototype.xmlNode.Attributes[keyName] != null) {
            string attributesStr = prototype.xmlNode.Attributes[keyName].Value;
            if (attributesStr.IndexOf('%') == 0) {
                methodParametersFlagList.Add(keyName, prototype.xmlNode.Attributes[keyName].Value.Remove(0, 1));
                return 0;
            }
            return float.Parse(prototype.xmlNode.Attributes[keyName].Value);
        }
        return 0;
    }

    /// <summary>
    /// Uses the same placeholder rule as ParserFloatValue and returns null both for a missing
    /// attribute and for a placeholder.
    /// </summary>
    protected string ParserStringValue(string keyName, MethodUnitPrototype prototype) {
        if (prototype.xmlNode.Attributes[keyName] != null) {
            string attributesStr = prototype.xmlNode.Attributes[keyName].Value;
            if (attributesStr.IndexOf('%') == 0) {
                methodParametersFlagList.Add(keyName, prototype.xmlNode.Attributes[keyName].Value.Remove(0, 1));
                return null;
            }
            return prototype.xmlNode.Attributes[keyName].Value;
        }
        return null;
    }

    /// <summary>
    /// Returns -1 both for a missing attribute and for a placeholder, so -1 also reaches any enum
    /// the caller casts the result to.
    /// </summary>
    protected int ParserIntValue(string keyName, MethodUnitPrototype prototype) {
        if (prototype.xmlNode.Attributes[keyName] != null) {
            string attributesStr = prototype.xmlNode.Attributes[keyName].Value;
            if (attributesStr.IndexOf('%') == 0) {
                methodParametersFlagList.Add(keyName, prototype.xmlNode.Attributes[keyName].Value.Remove(0, 1));
                return -1;
            }
            return int.Parse(prototype.xmlNode.Attributes[keyName].Value);
        }
        return -1;
    }

    /// <summary>
    /// Expects "x,y,z"; for example, "1,0,2.5" gives (1, 0, 2.5). Parts after the third are
    /// ignored, and fewer than three throw IndexOutOfRangeException. A missing or placeholder value
    /// gives Vector3.zero.
    /// </summary>
    protected UnityEngine.Vector3 ParserVector3Value(string keyName, MethodUnitPrototype prototype) {
        if (prototype.xmlNode.Attributes[keyName] != null) {
            string attributesStr = prototype.xmlNode.Attributes[keyName].Value;
            if (attributesStr.IndexOf('%') == 0) {
                methodParametersFlagList.Add(keyName, prototype.xmlNode.Attributes[keyName].Value.Remove(0, 1));
                return UnityEngine.Vector3.zero;
            }
            Vector3 v = new Vector3();
            string[] strList = prototype.xmlNode.Attributes[keyName].Value.Split(',');
            v.x = float.Parse(strList[0]);
            v.y = float.Parse(strList[1]);
            v.z = float.Parse(strList[2]);
            return v;
        }

        return UnityEngine.Vector3.zero;
    }

    protected List<float> ParserFloatListValue(string keyName, MethodUnitPrototype prototype) {
        return null;
    }

    protected List<string> ParserStringListValue(string keyName, MethodUnitPrototype prototype) {
        return null;
    }

    protected List<int> ParserIntListValue(string keyName, MethodUnitPrototype prototype) {
        return null;
    }
}

public class MoveToHomeUnit : MethodUnit {

    public MoveToHomeUnit() {
        
    }

    protected override void OnExecute() {
        // With no attacker, base.OnExecute never runs, so this step is not registered for
        // updates and finishes at once.
        if (AttackSprite == null || AttackSprite.gameObject == null) {
            Finish();
            return;
        }

        if (AttackSprite.IsDead()) {
            Finish();
            return;
        }

        PropertyItem item = AttackSprite.GetProperty(EnumSpriteProperties.HomePosition);

        // HomePosition must hold a boxed Vector3; homePosition is kept so that OnUpdate can read
        // it.
        homePosition = (Vector3)item.Content;
        AttackSprite.gameObject.transform.LookAt(homePosition);
        AttackSprite.SetShow("Run", 0.2f, WrapMode.Loop, false);
        // OnUpdate below replaces the show-time countdown, so this step ends only on arrival or
        // cancel.
        base.OnExecute();
    }

    /// <summary>
    /// Cancelling snaps the attacker straight to its home position and rotation instead of walking
    /// there.
    /// </summary>
    protected override void OnCancel() {
        PropertyItem item = AttackSprite.GetProperty(EnumSpriteProperties.HomePosition);
        AttackSprite.transform.position = (Vector3)item.Content;
        item = AttackSprite.GetProperty(EnumSpriteProperties.HomeRotation);
        AttackSprite.transform.rotation = Quaternion.Euler((Vector3)item.Content);
        base.OnCancel();
    }

    public override void OnUpdate(float ElapsedSeconds) {
        // Moves at most 50 units per second. Within 0.005 units the position snaps exactly onto
        // homePosition, the home rotation and the Idle animation are restored, and the step
        // finishes.
        AttackSprite.transform.position = Vector3.MoveTowards(AttackSprite.transform.position, homePosition, ElapsedSeconds * 50);
        if (Vector3.Distance(AttackSprite.transform.position, homePosition) < 0.005f) {
            AttackSprite.transform.position = homePosition;
            PropertyItem item = AttackSprite.GetProperty(EnumSpriteProperties.HomeRotation);
            AttackSprite.transform.rotation = Quaternion.Euler((Vector3)item.Content);
            AttackSprite.SetShow("Idle", -1, WrapMode.Loop, false);
            Game.Instance.UnRegisterUpdateObject(this);
            Finish();
        }
    }

    Vector3 homePosition;

    public override EnumUpdateOrder Order {
        get {
            return EnumUpdateOrder.First;
        }
    }

    public override void Init(FightSprite attackSprite, List<FightSprite> underAttackSprites, SkillItem item) {
        base.Init(attackSprite, underAttackSprites, item);
    }

    public override void Load(MethodUnitPrototype prototype) {
        base.Load(prototype);
    }

}
