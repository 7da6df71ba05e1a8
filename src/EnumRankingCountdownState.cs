/// <summary>
/// Older name for the arena ranking countdown state; callers compare it with ArenaUI.CountdownState,
/// for the time the countdown to the reward runs.
/// </summary>
public static class EnumRankingCountdownState
{
    public const ArenaRewardState InCountDown = ArenaRewardState.RewardState_Wait;
}
