/// <summary>
/// Target rules; SkillModule turns each value into the AttackRange class of the same name. Skill tables
/// hold the number.
/// </summary>
public enum EnumAttackRangeType
{
    EnemyFrontSingle,
    EnemyBackSingle,
    SelfAll,
    EnemyAll,
    EnemyFrontRow,
    EnemyBackRow,
    EnemyColumn,
    SelfRandomSingle,
    EnemyRandomSingle,
    SelfRandomMultiple,
    EnemyRandomMultiple,
    Self,
    ConditionSelect,
    SingleAttacker,
    LastTargets,
    MaxHpSingle,
    MinHpSingle,
}
