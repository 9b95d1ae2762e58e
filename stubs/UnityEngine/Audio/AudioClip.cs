// Stand-in for Unity's AudioClip (UnityEngine): a blank clip with a name and a length in seconds.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float _length = 1f;
		public float length { get { return _length; } set { _length = Mathf.Max(0f, value); } }
	}
}
