/*
 * Turns the camera toward fixed Euler angles at speed degrees per second, changed by acc each
 * second, and ends on arrival or when a time limit runs out.
 */
using UnityEngine;
/// <summary>
/// 匀速将相机旋转到指定的角度
/// </summary>
public class MoveRotateToEffect : BaseCameraEffect
{
    public float speed;
    public float acc;
    public Vector3 rotation;
    private Quaternion targetQuaternion;
    public float time;

    public override void Init()
    {
        targetQuaternion = Quaternion.Euler(rotation);
        float angle = Quaternion.Angle(camera.transform.rotation,targetQuaternion);
        // The time limit is the starting angle over the starting speed: 90 degrees at 45 per
        // second gives 2 s.
        time = angle/speed;
    }

    public override void Update(float ElapsedSeconds)
    {
        if (IsFinish)
        {
            return;
        }
        speed += acc * ElapsedSeconds;
        camera.transform.rotation = Quaternion.RotateTowards(camera.transform.rotation, targetQuaternion, ElapsedSeconds * speed);

        // Equals compares quaternion components exactly, unlike ==; the time limit below can end
        // the effect first, for example when a negative acc slows the turn.
        if (camera.transform.rotation.Equals(targetQuaternion))
        {
            IsFinish = true;
        }
        time -= ElapsedSeconds;
        if (time <= 0)
        {
            IsFinish = true;
        }

    }


}
