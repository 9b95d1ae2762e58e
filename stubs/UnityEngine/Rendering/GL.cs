// Stand-in for Unity's GL and Gizmos (UnityEngine): immediate-mode drawing that draws nothing.
namespace UnityEngine
{
	/// <summary>
	/// These methods and the Gizmos ones below are empty; Unity's draw geometry.
	/// </summary>
	public sealed class GL
	{
		public const int QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadPixelMatrix() { }
		public static void Begin(int mode) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void End() { }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}
}
