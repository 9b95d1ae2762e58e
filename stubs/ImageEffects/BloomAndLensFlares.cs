// Stand-in for Unity's Standard Assets image effect BloomAndLensFlares (Pro): a camera component the options switch on and off; nothing is drawn.
using UnityEngine;

public class BloomAndLensFlares : MonoBehaviour
{
}
