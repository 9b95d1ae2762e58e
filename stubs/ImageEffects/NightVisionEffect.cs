// Stand-in for the night vision camera image effect (NightVisionEffect): a camera component switched on and off by NightVisionToggle; nothing is drawn.
using UnityEngine;

public class NightVisionEffect : MonoBehaviour
{
}
