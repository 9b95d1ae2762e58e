// Stand-in for Unity's UnityEngine.Events namespace: the game names the namespace in a using directive only.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
