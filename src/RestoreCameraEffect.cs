/*
 * Carries the camera back to a stored position and rotation, moving at moveSpeed units per second
 * and closing the rotation gap by a fraction each frame. Position and rotation are handled
 * independently, each snapping to its target once within 0.05, and the effect finishes only when
 * both have arrived.
 */
using UnityEngine;
/// <summary>
/// 镜头恢复到原始状态的特效类
/// </summary>
public class RestoreCameraEffect : BaseCameraEffect
{
    public float moveSpeed,rotateSpeed;
    public Vector3 finalPosition;
    public Vector3 finalRotation;

    private Vector3 forward;
    private Vector3 currentRotate;
    /// <summary>
    /// Each flag stops its half of Update once set, so a finished move is not redone while the
    /// rotation is still converging.
    /// </summary>
    private bool moveFinish = false;
    private bool rotateFinish = false;
    private float maxTime;
    public override void Init()
    {
        forward = finalPosition - camera.transform.position;
        forward.Normalize();
        currentRotate = camera.transform.rotation.eulerAngles;
        Vector3 current_Final = (finalRotation - currentRotate) / rotateSpeed;
        maxTime = current_Final.x > current_Final.y ? current_Final.x : current_Final.y;
        maxTime = maxTime > current_Final.z ? maxTime : current_Final.z;
    }

    public override void Update(float ElapsedSeconds)
    {
        if (IsFinish)
        {
            return;
        }
        if( !moveFinish)
        {
            // MoveTowards never overshoots: with moveSpeed 5 and 0.02 s frames the camera advances
            // at most 0.1 units and lands exactly on the target at the end.
            camera.transform.position = Vector3.MoveTowards(camera.transform.position, finalPosition, moveSpeed * ElapsedSeconds);
            //当与物体的距离小于阈值的时候，使得摄像机定位到物体的位置
            float moveDis = Vector3.Distance(camera.transform.position, finalPosition);
            if (moveDis < 0.05f)
            {
                camera.transform.position = finalPosition;
                moveFinish = true;
            }
        }
        if (! rotateFinish)
        {
            // Each frame covers the fraction ElapsedSeconds * rotateSpeed of the remaining rotation.
            // Example: 0.1 closes 10% of the gap, and Slerp clamps any fraction of 1 or
            // more to a snap.
            camera.transform.rotation = Quaternion.Slerp(camera.transform.rotation, Quaternion.Euler(finalRotation), ElapsedSeconds * rotateSpeed);
            float rotateDis = Quaternion.Angle(camera.transform.rotation, Quaternion.Euler(finalRotation));
            // The 0.05 threshold is in degrees, from Quaternion.Angle; a Slerp fraction below 1
            // only approaches the goal, so this snap is what ends the rotation.
            if (rotateDis < 0.05f)
            {
                camera.transform.rotation = Quaternion.Euler(finalRotation);
                rotateFinish = true;
            }
        }
       

        if (moveFinish==true && rotateFinish==true)
        {
            IsFinish = true;
        }
    }
}
