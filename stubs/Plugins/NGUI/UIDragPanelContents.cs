// Stand-in for NGUI's UIDragPanelContents (with the game's selfDragMoved/selfPressMoved hooks): put on
// the content of a draggable panel, it passes the OnPress and OnDrag messages it gets on to the
// panel, then to its own hooks.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
	public delegate void OnSelfDragMoved(Vector2 delta);
	public delegate void OnSelfPressMoved(bool pressed);

	/// <summary>
	/// The panel to drag; the nearest one above this object when not set.
	/// </summary>
	public UIDraggablePanel draggablePanel;

	public OnSelfDragMoved selfDragMoved;
	public OnSelfPressMoved selfPressMoved;

	void Start()
	{
		if (draggablePanel == null)
		{
			for (Transform t = transform; t != null && draggablePanel == null; t = t.parent)
			{
				draggablePanel = t.GetComponent<UIDraggablePanel>();
			}
		}
	}

	void OnPress(bool pressed)
	{
		if (enabled && gameObject.activeInHierarchy && draggablePanel != null)
		{
			draggablePanel.Press(pressed);
		}
		if (selfPressMoved != null)
		{
			selfPressMoved(pressed);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && gameObject.activeInHierarchy && draggablePanel != null)
		{
			draggablePanel.Drag(delta);
		}
		if (selfDragMoved != null)
		{
			selfDragMoved(delta);
		}
	}
}
