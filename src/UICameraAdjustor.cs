/*
 * Makes the orthographic UI camera size larger on screens narrower than a 720x1280 portrait
 * layout, so the layout fits across the width. It runs once, in Awake, using the screen size at
 * that moment.
 */
using UnityEngine;

[RequireComponent(typeof(UICamera))]
public class UICameraAdjustor : MonoBehaviour {
    private float device_width;
    private float device_height;

    private float standard_width = 720f;

    private float standard_height = 1280f;

    private void Awake()
    {
        device_width = Screen.width;
        device_height = Screen.height;

        SetCameraSize();
    }

    private void SetCameraSize()
    {
        float adjustor = 0;
        float standard_wh = standard_width / standard_height;
        float device_wh = device_width / device_height;

        // Only narrower screens are changed. For example, 1080x2340 gives 0.4615 against 0.5625,
        // so the size becomes 0.5625 / 0.4615 ≈ 1.22. Wider screens keep the camera's existing
        // size.
        if (device_wh < standard_wh)
        {
            adjustor = standard_wh / device_wh;
            camera.orthographicSize = adjustor;
        }
    }
}
