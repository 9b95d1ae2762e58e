// Stand-in for Unity's Camera (UnityEngine): a perspective projection from the transform for the point and ray conversions; nothing is drawn.
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour
	{
		float _fieldOfView = 60f, _near = 0.3f, _far = 1000f, _aspect = -1f, _depth;
		int _cullingMask = -1;
		CameraClearFlags _clearFlags = CameraClearFlags.Skybox;
		Color _backgroundColor = new Color(49f / 255f, 77f / 255f, 121f / 255f, 5f / 255f);

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
					foreach (Camera c in go.GetComponents<Camera>()) if (c.enabled) return c;
				return null;
			}
		}

		public float fieldOfView { get { return _fieldOfView; } set { _fieldOfView = value; } }
		public float nearClipPlane { get { return _near; } set { _near = value; } }
		public float farClipPlane { get { return _far; } set { _far = value; } }
		public float aspect { get { return _aspect > 0f ? _aspect : (float)pixelWidth / pixelHeight; } set { _aspect = value; } }
		public float depth { get { return _depth; } set { _depth = value; } }
		public int cullingMask { get { return _cullingMask; } set { _cullingMask = value; } }
		public CameraClearFlags clearFlags { get { return _clearFlags; } set { _clearFlags = value; } }
		public Color backgroundColor { get { return _backgroundColor; } set { _backgroundColor = value; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		float TanHalf { get { return Mathf.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float z = p.z, d = Mathf.Abs(z) < 1e-6f ? 1e-6f : z, t = TanHalf;
			return new Vector3(p.x / (d * t * aspect) * 0.5f + 0.5f, p.y / (d * t) * 0.5f + 0.5f, z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float t = TanHalf;
			Vector3 local = new Vector3((position.x * 2f - 1f) * t * aspect * position.z, (position.y * 2f - 1f) * t * position.z, position.z);
			return transform.position + transform.rotation * local;
		}
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, _near));
			return new Ray(near, near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(new Vector3(position.x / pixelWidth, position.y / pixelHeight, 0f)); }
	}
}
