// Stand-in for the Unity engine: Camera (the main camera and perspective conversions, full-screen).
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		private float setAspect = -1f;

		// Unity 3 names both: the enabled camera tagged MainCamera on an active object.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.all)
				{
					if (!go.active || go.tag != "MainCamera") continue;
					Camera c = go.GetComponent(typeof(Camera)) as Camera;
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		public float aspect
		{
			get { return setAspect > 0f ? setAspect : (float)Screen.width / Screen.height; }
			set { setAspect = value; }
		}

		private float TanHalfFov { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float t = TanHalfFov;
			// Only perspective projection is done here; Unity also projects orthographic cameras.
			return new Vector3(0.5f + 0.5f * p.x / (p.z * t * aspect), 0.5f + 0.5f * p.y / (p.z * t), p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		/// <summary>
		/// The viewport here always spans the whole screen, while Unity scales by the camera's own
		/// pixel rect, which can be smaller.
		/// </summary>
		public Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z); }

		public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewportPoint(position);
			float t = TanHalfFov;
			Vector3 local = new Vector3((v.x * 2f - 1f) * t * aspect, (v.y * 2f - 1f) * t, 1f);
			return new Ray(transform.position + transform.rotation * (local * nearClipPlane), transform.rotation * local);
		}
	}
}
