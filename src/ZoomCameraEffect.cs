/*
 * Moves the camera along its forward axis toward a point distance units ahead, fixed in Init, with
 * speed growing by acc every second. Update ends the effect by snapping to that point once the
 * camera is within 0.05 units of it or the gap stops shrinking, which also catches an overshoot.
 * Init must run before Update so finalPosition and lastDis are set.
 */
using UnityEngine;

public class ZoomCameraEffect : BaseCameraEffect
{
    /// <summary>
    /// zoom速度
    /// </summary>
    public float speed;

    /// <summary>
    /// speed加速度
    /// </summary>
    public float acc;

    /// <summary>
    /// 镜头拉伸距离
    /// </summary>
    public float distance;

    private Vector3 finalPosition;
    private float lastDis;

    public ZoomCameraEffect()
        : base()
    {
    }

    public override void Init()
    {
        finalPosition = camera.transform.position + camera.transform.forward * distance;
        // Starts at the absolute value of distance and is the baseline for the first overshoot
        // check.
        lastDis = Vector3.Distance(camera.transform.position, finalPosition);
    }

    public override void Update(float ElapsedSeconds)
    {
        if (IsFinish) return;

        speed += acc * ElapsedSeconds;

        camera.transform.position += camera.transform.forward * speed * ElapsedSeconds;

        float dis = Vector3.Distance(camera.transform.position, finalPosition);

        if (dis < 0.05f)
        {
            camera.transform.position = finalPosition;
            IsFinish = true;
        }

        // 防止超过终点距离
        if (dis >= lastDis)
        {
            camera.transform.position = finalPosition;
            IsFinish = true;
        }

        // Stored each frame, so a frame with no movement (zero speed or zero elapsed time) also
        // ends the effect, because the distance does not shrink.
        lastDis = dis;
    }
}
