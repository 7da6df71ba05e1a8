/*
 * Snapshot of one camera's settings, with rotation kept as Euler angles, which CameraManager
 * captures and later writes back.
 */
using UnityEngine;

public class CameraData
{
    public Vector3  position;     
    public Vector3  rotation;
    public CameraClearFlags   clearFlag;
    public int  cullingMask;
    public float  farClipPlane;            
    public float  nearClipPlane;       
    public float     fieldOfView;   
    public float  depth;
}
