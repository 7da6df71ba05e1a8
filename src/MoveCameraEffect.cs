/*
 * Moves the camera in a straight line toward the point where the target stood when Init ran, in
 * either a given-speed or a given-time mode. It snaps onto that point when it comes within 0.05 or
 * stops getting closer.
 */
using UnityEngine;

public class MoveCameraEffect : BaseCameraEffect
{
    public GameObject target;
    public float speed;
    public float acc;
    public float time;

    public CameraMoveType moveType = CameraMoveType.time;
    private Vector3 forward;
    private Vector3 finalPosition;

    private float lastDis;


    public override void Init()
    {
        //从摄像机位置到目标的方向=单位化（目标位置-当前摄像机位置）
        if (moveType == CameraMoveType.speed)
        {
            finalPosition = target.transform.position;
            forward = finalPosition - camera.transform.position;
            forward.Normalize();
            lastDis = Vector3.Distance(camera.transform.position, finalPosition);
        }
        else
        {
            finalPosition = target.transform.position;
            forward = finalPosition - camera.transform.position;
            forward.Normalize();
            lastDis = Vector3.Distance(camera.transform.position, finalPosition);
            // Example: 10 units with time 2 gives speed 5.
            speed = lastDis / time;
        }

    
    }

    public override void Update(float ElapsedSeconds)
    {
        if (IsFinish)
        {
            return;
        }

        speed = speed + acc * ElapsedSeconds;
        camera.transform.position += forward * speed * ElapsedSeconds;
        //当与物体的距离小于阈值的时候，使得摄像机定位到物体的位置
        float nextDis = Vector3.Distance(camera.transform.position, finalPosition);
        if (nextDis < 0.05f)
        {
            camera.transform.position = finalPosition;
            IsFinish = true;
        }
        // A distance that does not shrink means the camera has passed the point, or its speed has
        // fallen to zero or below, so it snaps instead of drifting away; e.g. 0.3 away, then 0.2
        // past the point, then 0.7 ends it.
        if (nextDis >= lastDis)
        {
            camera.transform.position = finalPosition;
            IsFinish = true;
        }
        lastDis = nextDis;

    }

}
