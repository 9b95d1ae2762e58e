// Stand-in for Unity's Joint (UnityEngine): holds its connected body, whose colliders then send it no collision messages; nothing is solved or broken.
namespace UnityEngine
{
	public class Joint : Component
	{
		public Rigidbody connectedBody;
	}
}
