using UnityEngine;

[System.Serializable]
public class AudioVolumer : MonoBehaviour
{
}
