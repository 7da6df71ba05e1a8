/*
 * Turns the camera at speed degrees per second toward the direction of the target as seen from the
 * camera when Init ran.
 */
using UnityEngine;

/// <summary>
/// 相机通过旋转角度来看向目标的效果类
/// </summary>
public class MoveLookAtTargetEffect : BaseCameraEffect
{
    public GameObject target;
    public float speed;
    public float acc;
    private Quaternion targetQuaternion;
  

    public override void Init()
    {
        Vector3 targetForward = target.transform.position - camera.transform.position;
        targetQuaternion = Quaternion.LookRotation(targetForward, Vector3.up);
    }

    public override void Update(float ElapsedSeconds)
    {
        if (IsFinish)
        {
            return;
        }
        camera.transform.rotation = Quaternion.RotateTowards(camera.transform.rotation, targetQuaternion, ElapsedSeconds * speed);

        // Unity's Quaternion == treats nearly equal rotations as equal, so the effect ends once
        // RotateTowards has brought the camera within that tolerance of the goal.
        if (camera.transform.rotation == targetQuaternion)
        {
            IsFinish = true;
        }
    }
}
