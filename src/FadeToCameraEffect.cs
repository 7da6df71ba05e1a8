/*
 * Adds iTween's camera fade and fades to amount over time, then counts time down so the effect is
 * marked finished when the fade duration has elapsed.
 */
using UnityEngine;

public class FadeToCameraEffect : BaseCameraEffect
{
    public float amount;
    public float time;
    private Vector3 finalPosition;


    public override void Init()
    {
        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(amount, time);
    }

    public override void Update(float ElapsedSeconds)
    {
        if (IsFinish)
        {
            return;
        }
        time -= ElapsedSeconds;
        if (time <= 0)
        {
            IsFinish = true;
        }
    }
}
