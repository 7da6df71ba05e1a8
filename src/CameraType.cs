/// <summary>
/// Cameras in CameraManager; Max counts them.
/// </summary>
public enum CameraType
{
    MainCamera,
    QTECamera,
    Max,
}
