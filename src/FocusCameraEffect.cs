/*
 * Turns the camera toward the target on every update and never finishes by itself; a null target
 * leaves it idle.
 */
using UnityEngine;

/// <summary>
/// 对焦目标的特效
/// </summary>
public class FocusCameraEffect : BaseCameraEffect
{
    public GameObject target;

    public override void Update(float ElapsedSeconds)
    {
        if (target != null)
        {
            camera.transform.LookAt(target.transform);
        }
    }

}
