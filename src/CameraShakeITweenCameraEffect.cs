/*
 * Starts an iTween position shake on the camera at Init and reports finished once the elapsed time
 * has passed the delay plus the shake time.
 */
using UnityEngine;

public class CameraShakeITweenCameraEffect : BaseCameraEffect
{
    public float time;
    public float delay;
    public Vector3 shakePositionAmount;
    float allTime = 0;

    public override void Init()
    {
        // Example: time 0.5 and delay 0.2 finish after 0.7 s.
        allTime = time + delay;
        iTween.ShakePosition(camera.gameObject, iTween.Hash("amount", shakePositionAmount, "time", time, "delay", delay));
    }

    public override void Update(float ElapsedSeconds)
    {
        if (IsFinish)
        {
            return;
        }
        allTime -= ElapsedSeconds;
        if (allTime <= 0)
        {
            IsFinish = true;
        }
    }
}
