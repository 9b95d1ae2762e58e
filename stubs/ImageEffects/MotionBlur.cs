// Stand-in for Unity's Standard Assets image effect MotionBlur (Pro): a camera component holding its blur amount; nothing is drawn.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
	public float blurAmount = 0.8f;
}
