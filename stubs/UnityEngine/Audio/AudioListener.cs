// Stand-in for Unity's AudioListener and AudioLowPassFilter (UnityEngine): markers; nothing is heard.
namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's AudioListener, this one has no static volume or pause.
	/// </summary>
	public sealed class AudioListener : Behaviour { }
	public sealed class AudioLowPassFilter : Behaviour { }
}
