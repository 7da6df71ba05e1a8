/// <summary>
/// How a camera move is timed. CameraUnit (EnumSpeed) and CameraEffectUnit (EnumConstant) take the
/// speed path for their member and the time path otherwise, as MoveCameraEffect does with speed and
/// time, so the speed names share one value; time is MoveCameraEffect's default.
/// </summary>
public enum CameraMoveType
{
    time = 0,
    speed = 1,
    EnumSpeed = speed,
    EnumConstant = speed,
}
