/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum RewardState
{
    Reward_None,
    Reward_Ready,
    Reward_Start,
    Reward_End,
}
