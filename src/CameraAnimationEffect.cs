/*
 * Plays a named clip on the camera's Animation component and marks itself finished once the
 * elapsed seconds passed to Update add up to the clip's length.
 */
using UnityEngine;

public class CameraAnimationEffect : BaseCameraEffect
{
    private float time;
    public string animationName;
    public override void Init()
    {
        Animation  animation  =  camera.GetComponent<Animation>();
        time =  animation[animationName].length;
        animation.Play(animationName);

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
