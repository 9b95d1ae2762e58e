// Stand-in for Unity's Standard Assets image effect AntialiasingAsPostEffect and its AAMode: holds the mode the options choose; nothing is drawn.
using UnityEngine;

public enum AAMode { FXAA2 = 0, FXAA3Console = 1, FXAA1PresetA = 2, FXAA1PresetB = 3, NFAA = 4, SSAA = 5, DLAA = 6 }

public class AntialiasingAsPostEffect : MonoBehaviour
{
	public AAMode mode = AAMode.FXAA3Console;
}
