using UnityEngine;

/// <summary>
/// Turns left-button drags into camera movement through DragCamera. A press that lands on a
/// layer-12 object is held as a tap instead. While a mutex UI is open only a release is taken.
/// </summary>
public class MainUIController : MonoBehaviour
{
    private Transform thisTrans;

    private bool mIsTriggerUI;              // 是否触发到UI
    private Trigger3DUI mCurrTriggerUI;     // 当前触发到的UI
    private bool mIsMouseDown;          // 鼠标是否按下
    private bool mIsMouseUp;            // 鼠标是否弹起
    private Vector3 mLastMousePos = Vector3.zero;   // 上次鼠标按下的位置
    private bool isCheck = true;
    private DragCamera dragcamera;

    // 鼠标拖拽移动地图速度  
    public float mDragSpeedParam = 0.08f;

    void Awake()
    {
        thisTrans = transform;

        dragcamera = thisTrans.GetComponent<DragCamera>();
    }

	private void Start ()
    {
        MessageController.Instance.AddNotification("ui_open_mutex", OpenMutexUI);
        MessageController.Instance.AddNotification("ui_close_mutex", CloseMutexUI);
	}

    private void OnDestroy()
    {
        MessageController.Instance.RemoveNotification("ui_open_mutex", OpenMutexUI);
        MessageController.Instance.RemoveNotification("ui_close_mutex", CloseMutexUI);
    }

    void Update()
    {
        if (!isCheck)
        {
            // A release while a mutex UI is open still ends the drag, so it does not go on after
            // the UI closes.
            if (Input.GetMouseButtonUp(0) && mIsMouseDown && !mIsMouseUp)
            {
                dragcamera.Press(false);
                mIsMouseDown = false;
                mIsMouseUp = true;
            }
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            mIsMouseUp = false;
            mIsMouseDown = true;

            mLastMousePos = Input.mousePosition;
            // A press on a layer-12 collider starts as a tap, so LateUpdate does not drag the
            // camera for it.
            mIsTriggerUI = IsTriggerUI(mLastMousePos, out mCurrTriggerUI);

            dragcamera.Press(true);
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (mIsTriggerUI && mCurrTriggerUI != null)
            {
                mIsTriggerUI = false;
                mIsMouseDown = false;
                mIsMouseUp = true;
                dragcamera.Press(false);

                return;
            }

            if (mIsMouseDown && !mIsMouseUp && !mIsTriggerUI)
            {
                dragcamera.Press(false);
            }

            mIsMouseDown = false;
            mIsMouseUp = true;
        }

        if (mIsTriggerUI)
        {
            // A squared distance over 3 means a move of more than about 1.73 pixels, which turns
            // the tap into a drag.
            if ((Input.mousePosition - mLastMousePos).sqrMagnitude > 3.0f)
            {
                mIsTriggerUI = false;
            }
        }
    }

    void LateUpdate()
    {
        if (!isCheck)
            return;

        if (mIsMouseDown && !mIsMouseUp && !mIsTriggerUI)
        {
            Vector2 OffsetValue = (Vector2)Input.mousePosition;

            Vector2 DragValue = new Vector2(OffsetValue.x - mLastMousePos.x, OffsetValue.y - mLastMousePos.y);
            // For example, a 50 pixel move at 0.08 drags the camera by 4 units.
            DragValue = DragValue * mDragSpeedParam;

            dragcamera.Drag(DragValue);

            // The position is stored every frame, so each Drag call gets only this frame's
            // movement and not the total since the press.
            mLastMousePos = Input.mousePosition;
        }
    }

    private void OpenMutexUI(Notification notify)
    {
        // While a mutex UI is open, LateUpdate returns at once and Update only takes a release.
        isCheck = false;
    }


    private void CloseMutexUI(Notification notify)
    {
        isCheck = true;
    }

    private bool IsTriggerUI(Vector3 rayPos, out Trigger3DUI triggerui)
    {
        triggerui = null;

        Ray ray = Camera.main.ScreenPointToRay(rayPos);

        RaycastHit hit;
        int mask = 1 << 12;

        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, mask))
        {
            triggerui = hit.collider.gameObject.GetComponent<Trigger3DUI>();

            return true;
        }

        return false;
    }
}
