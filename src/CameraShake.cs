using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes one camera back and forth, then puts it back where it was and calls the caller back.
/// CameraManager sets the fields on the shared instance before each Shake.
/// </summary>
public class CameraShake : MonoBehaviour
{
    private static CameraShake shakeInstance;

    /// <summary>
    /// The shared shaker, made on first use on an object kept through scene loads.
    /// </summary>
    public static CameraShake instance
    {
        get
        {
            if (shakeInstance == null)
            {
                GameObject obj = new GameObject("CameraShake");
                DontDestroyOnLoad(obj);
                shakeInstance = obj.AddComponent<CameraShake>();
            }
            return shakeInstance;
        }
    }

    public Camera currentCamera;
    /// <summary>
    /// Swings out and back; each one smaller than the one before by decay (0.2 keeps 80%).
    /// </summary>
    public int numberOfShakes;
    /// <summary>
    /// Direction and size of the position swing, scaled by distance.
    /// </summary>
    public Vector3 shakeAmount;
    /// <summary>
    /// Euler angles of the rotation swing, scaled by distance.
    /// </summary>
    public Vector3 rotationAmount;
    public float distance;
    /// <summary>
    /// Swing phase speed, radians per second.
    /// </summary>
    public float speed;
    public float decay;
    /// <summary>
    /// Extra vertical swing, scaled by distance like the others.
    /// </summary>
    public float Yoffset;

    public static void Shake(CameraEffectFinishHandler callBack)
    {
        instance.StartCoroutine(instance.DoShake(callBack));
    }

    private IEnumerator DoShake(CameraEffectFinishHandler callBack)
    {
        Transform cameraTransform = currentCamera.transform;
        Vector3 originalPosition = cameraTransform.localPosition;
        Quaternion originalRotation = cameraTransform.localRotation;
        int shakesLeft = numberOfShakes;
        float amplitude = distance;
        float phase = 0;
        while (shakesLeft > 0 && speed > 0)
        {
            phase += speed * Time.deltaTime;
            if (phase >= Mathf.PI * 2)
            {
                phase -= Mathf.PI * 2;
                shakesLeft--;
                amplitude *= Mathf.Clamp01(1 - decay);
            }
            float swing = Mathf.Sin(phase) * amplitude;
            cameraTransform.localPosition = originalPosition + shakeAmount * swing + new Vector3(0, Yoffset * swing, 0);
            cameraTransform.localRotation = originalRotation * Quaternion.Euler(rotationAmount * swing);
            yield return null;
        }
        cameraTransform.localPosition = originalPosition;
        cameraTransform.localRotation = originalRotation;
        if (callBack != null)
        {
            callBack();
        }
    }
}
