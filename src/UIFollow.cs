/*
 * Keeps an NGUI element just above a world object. It takes the top of the target's collider
 * bounds plus 0.1, projects that point through the main camera to the screen, and maps it back
 * through the UI camera. It then sets local z to -1. Target must be assigned before Init, because
 * the setter caches the collider. Init caches both cameras, and LateUpdate repeats the placement
 * each frame.
 */
using UnityEngine;

/// <summary>
/// 该脚本用于将NGUI中的节点移动到Unity中的Gameobject的见面中
/// </summary>
public class UIFollow : MonoBehaviour
{
    public bool IsFollow = true;

    private GameObject target;
    private Camera worldCamera;
    private Camera guiCamera;

    private Collider controller;

    public GameObject Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
            // The collider is cached when the target is assigned, so later placement uses this
            // collider's bounds.
            controller = target.transform.collider;
        }
    }

    public void Init()
    {
        guiCamera = UICamera.currentCamera;
        worldCamera = Camera.main;

        // If either camera is missing, LateUpdate also does nothing, because the cameras are only
        // assigned here.
        if ((guiCamera == null) || (worldCamera == null))
        {
            return;
        }
        // The centre y plus the extents y is the top of the bounds, so the point sits 0.1 above
        // the collider at the target's x and z.
        Vector3 pos = new Vector3(target.transform.position.x, controller.bounds.extents.y + controller.bounds.center.y + 0.1f, target.transform.position.z);
        Vector3 screenPos = worldCamera.WorldToScreenPoint(pos);
        screenPos.z = 0;
        pos = guiCamera.ScreenToWorldPoint(screenPos);
        pos.z = 0;
        transform.position = pos;

        // Whatever world z results, the local z is forced to -1 after the world position is set.
        Vector3 endPos = transform.localPosition;
        endPos.z = -1f;
        transform.localPosition = endPos;
    }

    public void LateUpdate()
    {
        if ((guiCamera == null) || (worldCamera == null))
        {
            return;
        }

        if (target == null)
        {
            return;
        }

        Vector3 pos = new Vector3(target.transform.position.x, controller.bounds.extents.y + controller.bounds.center.y + 0.1f, target.transform.position.z);
        Vector3 screenPos = worldCamera.WorldToScreenPoint(pos);
        screenPos.z = 0;
        pos = guiCamera.ScreenToWorldPoint(screenPos);
        transform.position = pos;

        Vector3 endPos = transform.localPosition;
        endPos.z = -1f;
        transform.localPosition = endPos;
    }
}
