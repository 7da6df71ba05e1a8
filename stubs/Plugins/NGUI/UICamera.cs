// Stand-in for NGUI's UICamera: the component on a UI camera that delivers touches as messages
// (OnPress, OnClick, OnDrag...) to the object under them. There is no input here, so it sends none.
// It keeps the statics the game reads: the camera that handled the last event (set when a UICamera
// wakes or updates) and the object under the pointer.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// The camera that sent the last event.
	/// </summary>
	public static Camera currentCamera = null;

	/// <summary>
	/// The object the pointer is over, if any.
	/// </summary>
	public static GameObject hoveredObject;

	void Awake()
	{
		if (currentCamera == null)
		{
			currentCamera = GetComponent<Camera>();
		}
	}

	void Update()
	{
		if (currentCamera == null)
		{
			currentCamera = GetComponent<Camera>();
		}
	}
}
