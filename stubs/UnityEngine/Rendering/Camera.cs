// Stand-in for Unity's Camera (UnityEngine): a perspective projection from the transform for WorldToViewportPoint; nothing is drawn.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		float _fieldOfView = 60f, _aspect = -1f;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
					foreach (Camera c in go.GetComponents<Camera>()) if (c.enabled) return c;
				return null;
			}
		}

		public float aspect { get { return _aspect > 0f ? _aspect : (float)pixelWidth / pixelHeight; } set { _aspect = value; } }
		/// <summary>
		/// Always the full screen size here; Unity's pixel size shrinks with the camera's viewport
		/// rect.
		/// </summary>
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		float TanHalf { get { return Mathf.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float z = p.z, d = Mathf.Abs(z) < 1e-6f ? 1e-6f : z, t = TanHalf;
			return new Vector3(p.x / (d * t * aspect) * 0.5f + 0.5f, p.y / (d * t) * 0.5f + 0.5f, z);
		}
	}
}
