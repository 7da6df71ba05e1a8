/*
 * Runs one skill effect as an ordered set of steps. Init builds a MethodUnit from each unit
 * prototype, gives every unit the same attacker and target list, and adds it to a Process, which
 * ProcessMethod starts. When the process raises ProcessCompleted, MethodCompleted sets m_bIsFinish
 * and tells a sprite, chosen by the prototype's type. EndMethodWithoutStop swaps that handler so
 * that completion only sets the flag, while EndMethod stops and clears the process at once. Init
 * must run before any other call, because every other method uses the process it creates.
 */
using UnityEngine;
using System.Collections.Generic;

public class Method {

    private Process m_MethodUnitProcess;

    private MethodPrototype m_Prototype;

    /// <summary>
    /// 发动攻击单位
    /// </summary>
    private FightSprite m_AttackSprite;

    /// <summary>
    /// 受击单位
    /// </summary>
    private FightSprite m_UnderAttackSprite;

    public bool m_bIsFinish;

    public Method() {

    }

    public int GetMethodType() {
        return m_Prototype.m_nType;
    }

    public void Start() {
    }

    /// <summary>
    /// 发动型特效初始化
    /// </summary>
    public void Init(MethodPrototype prototype, FightSprite attackSprite, List<FightSprite> underAttackSprites, SkillItem item) {

        m_AttackSprite = attackSprite;
        m_Prototype = prototype;

        m_MethodUnitProcess = new Process();
        m_MethodUnitProcess.ProcessCompleted += new ProcessCompletedHandler(MethodCompleted);

        // Every unit gets the same underAttackSprites list, so each step acts on the whole target
        // group.
        foreach (MethodUnitPrototype unitPrototype in prototype.m_MethodUnitList) {
            MethodUnit unitAction =null;
            unitAction = unitPrototype.CreateMethodUnit();
            unitAction.Init(attackSprite, underAttackSprites, item);
            m_MethodUnitProcess.Add(unitAction);
        }

    }

    /// <summary>
    /// 受击型特效初始化
    /// </summary>
    public void Init(MethodPrototype prototype, FightSprite attackSprite, FightSprite underAttackSprite, SkillItem item) {

        m_AttackSprite = attackSprite;
        m_Prototype = prototype;

        m_MethodUnitProcess = new Process();
        m_UnderAttackSprite = underAttackSprite;

        m_MethodUnitProcess.ProcessCompleted += new ProcessCompletedHandler(MethodCompleted);

        // The single target goes into a one-element list because MethodUnit.Init takes a list;
        // m_UnderAttackSprite is kept so that a type 0 completion can notify it.
        List<FightSprite> actionSprites = new List<FightSprite>();
        actionSprites.Add(underAttackSprite);
        foreach (MethodUnitPrototype unitPrototype in prototype.m_MethodUnitList) {

            MethodUnit unitAction = null;
            unitAction = unitPrototype.CreateMethodUnit();
            unitAction.Init(attackSprite, actionSprites, item);
            m_MethodUnitProcess.Add(unitAction);
        }
    }

    public void ProcessMethod() {
        m_MethodUnitProcess.Start();
    }

    public void EndMethod() {
        m_bIsFinish = true;
        // Unsubscribing before Stop means any completion raised while stopping no longer reaches
        // MethodCompleted, so no sprite is notified.
        m_MethodUnitProcess.ProcessCompleted -= new ProcessCompletedHandler(MethodCompleted);
        m_MethodUnitProcess.Stop();
        m_MethodUnitProcess.Clear(true);

    }

    private void HandleNodeActionStateChanged(IAction sender, EnumActionState state) {
    }

    public void MethodCompleted(IProcess sender, bool stoped) {
        m_MethodUnitProcess.ProcessCompleted -= new ProcessCompletedHandler(MethodCompleted);
        m_bIsFinish = true;
        // The type picks who is told: 1, 2 and 3 notify the attacker, and 0 notifies the single
        // target stored by the second Init overload; any other type only sets the flag.
        if (m_Prototype.m_nType == 1) {
            m_AttackSprite.ActionCompleted();
        } else if (m_Prototype.m_nType == 2) {
            m_AttackSprite.BlkCompleted();
        } else if (m_Prototype.m_nType == 0) {
            m_UnderAttackSprite.MethodCompleted();
        } else if (m_Prototype.m_nType == 3) {
            m_AttackSprite.TalentCompleted();
        }
    }

    /// <summary>
    /// 结束特效但不终止动作
    /// </summary>
    public void EndMethodWithoutStop() {
        m_MethodUnitProcess.ProcessCompleted -= new ProcessCompletedHandler(MethodCompleted);
        // The units keep running; when the process later completes, MethodCompletedWithoutStop
        // only sets m_bIsFinish and sends no sprite callback.
        m_MethodUnitProcess.ProcessCompleted += new ProcessCompletedHandler(MethodCompletedWithoutStop);
    }

    public void MethodCompletedWithoutStop(IProcess sender, bool stoped) {
        m_MethodUnitProcess.ProcessCompleted -= new ProcessCompletedHandler(MethodCompletedWithoutStop);
        m_bIsFinish = true;
    }

    /// <summary>
    /// 取消特效
    /// </summary>
    public void CancelMethod() {
        m_MethodUnitProcess.Clear(true);
    }
}
