using System;
using UnityEngine;

/// <summary>
/// Camera effect that orbits the camera around target until the accumulated turn reaches angle,
/// optionally keeping it aimed at target.
/// </summary>
public class RotateCameraEffect : BaseCameraEffect
{
    /// <summary>
    /// 旋转类型
    /// </summary>
    public CameraMoveEffectRotateType type;

    /// <summary>
    /// 围绕的物体
    /// </summary>
    public GameObject target;

    /// <summary>
    /// 转动速度
    /// </summary>
    public float speed;

    /// <summary>
    /// 转动角度
    /// </summary>
    public float angle;

    /// <summary>
    /// 转速加速度
    /// </summary>
    public float acc;

    /// <summary>
    /// Total angle turned so far, counted with the speed's magnitude so a negative speed still
    /// advances toward angle.
    /// </summary>
    private float tmpAngle;

    /// <summary>
    /// 摄像机朝向target
    /// </summary>
    public bool isLookAt = true;

    public RotateCameraEffect()
        : base()
    {
    }

    public override void Update(float ElapsedSeconds)
    {
        if (IsFinish) return;

        // A destroyed or unset camera ends the effect at once instead of throwing on every frame.
        if (camera == null)
        {
            IsFinish = true;
            return;
        }

        if (type == CameraMoveEffectRotateType.EnumRotateXY)
        {
            speed += acc * ElapsedSeconds;

            tmpAngle += ElapsedSeconds * Math.Abs(speed);

            // On the overshooting frame the step is rescaled. With angle 90, tmpAngle 95 after a 10
            // degree step and speed 10, the step becomes 0.5 s, a 5 degree turn.
            if (tmpAngle - angle >= 0)
            {
                ElapsedSeconds -= (tmpAngle - angle) / Math.Abs(speed);
            }

            // Horizontal orbit around the world up axis. The sign of speed picks the direction.
            camera.transform.RotateAround(target.transform.position, Vector3.up, ElapsedSeconds * speed);
        }
        else if (type == CameraMoveEffectRotateType.EnumRotateXZ)
        {
            speed += acc * ElapsedSeconds;

            tmpAngle += ElapsedSeconds * Math.Abs(speed);

            if (tmpAngle - angle >= 0)
            {
                ElapsedSeconds -= (tmpAngle - angle) / Math.Abs(speed);
            }

            // Vertical orbit around target's own right axis, so it follows the target's facing.
            camera.transform.RotateAround(target.transform.position, target.transform.right, ElapsedSeconds * speed);
        }

        if (isLookAt) 
        {
            camera.transform.LookAt(target.transform);
        }
        
        // Checked after rotating so the final partial step is still applied on the finishing
        // frame.
        if (tmpAngle >= angle)
        {
            IsFinish = true;
        }
    }
}
