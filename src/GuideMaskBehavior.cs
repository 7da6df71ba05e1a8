/// <summary>
/// What a guide mask step waits for besides its button (GuideMaskEffectUnit's behaviorId
/// attribute; 0 waits for nothing else).
/// </summary>
public enum GuideMaskBehavior
{
    None = 0,
    /// <summary>
    /// Done once the team slot named by behaviorIndex holds a hero.
    /// </summary>
    GuidMaskButton_Battle = 1,
}
