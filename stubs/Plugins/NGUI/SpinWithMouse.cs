// Stand-in for NGUI's SpinWithMouse: turns the target (or itself) about the y axis as it is dragged
// (the OnDrag message), half a degree per pixel times speed.
using UnityEngine;

public class SpinWithMouse : MonoBehaviour
{
	public Transform target;
	public float speed = 1f;

	void OnDrag(Vector2 delta)
	{
		Transform t = (target != null) ? target : transform;
		t.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * t.localRotation;
	}
}
