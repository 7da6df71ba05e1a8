// Stand-in for the Unity engine: UnityEngine.Camera. Nothing is drawn; it keeps its settings, and the
// screen/world conversions are computed for real from its transform, field of view and viewport rect.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public float depth;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		// Kept; the view is drawn in perspective.
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}

		// The enabled cameras of active objects.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (GameObject go in PlayerLoop.Objects)
					if (go.activeInHierarchy)
						foreach (Camera c in go.GetComponents<Camera>())
							if (c.enabled)
								list.Add(c);
				return list.ToArray();
			}
		}

		Rect PixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		// Half the view's height and width at distance z.
		void HalfSize(float z, out float halfWidth, out float halfHeight)
		{
			Rect pixels = PixelRect;
			float aspect = pixels.height > 0f ? pixels.width / pixels.height : 1f;
			halfHeight = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
			halfWidth = halfHeight * aspect;
		}

		// Pixels (z = distance in front of the camera) to a world point.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect pixels = PixelRect;
			float halfWidth, halfHeight;
			HalfSize(position.z, out halfWidth, out halfHeight);
			float vx = ((position.x - pixels.x) / pixels.width * 2f - 1f) * halfWidth;
			float vy = ((position.y - pixels.y) / pixels.height * 2f - 1f) * halfHeight;
			return transform.position + transform.rotation * new Vector3(vx, vy, position.z);
		}

		// A world point to pixels; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Rect pixels = PixelRect;
			float halfWidth, halfHeight;
			HalfSize(v.z, out halfWidth, out halfHeight);
			float sx = halfWidth != 0f ? v.x / halfWidth : 0f;
			float sy = halfHeight != 0f ? v.y / halfHeight : 0f;
			return new Vector3(pixels.x + (sx + 1f) * 0.5f * pixels.width, pixels.y + (sy + 1f) * 0.5f * pixels.height, v.z);
		}

		public Ray ScreenPointToRay(Vector3 position) { return new Ray(); }
	}
}
