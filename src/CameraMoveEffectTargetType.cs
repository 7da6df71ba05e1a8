/// <summary>
/// Values as the callers use them; nothing ties them to fixed numbers, so they are numbered in order.
/// </summary>
public enum CameraMoveEffectTargetType
{
    EnumMoveToSprite,
    EnumMoveToPosition,
    EnumMoveRestore,
    EnumRotateAroundTarget,
    EnumShake,
    EnumZoom,
    EnumLookAtTarget,
    EnumSetToPosition,
    EnumRotateTo,
    EnumMoveRotateTo,
    EnumFadeTo,
    EnumMoveLookAtTarget,
    EnumFollowTarget,
    EnumFocus,
    EnumAnimation,
    EnumRotateAroundPosition,
    EnumShake2,
    EnumMoveToTarget_ByXXTimeOrXXSpeed,
}
